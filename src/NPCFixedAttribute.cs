using UnityEngine;

public class NPCFixedAttribute 
{
	public Character.FixedAttribIndex Attrib;
	public int profileIndex;
	/// <summary>
	/// Holds the disliked species when Attrib is Hates.
	/// </summary>
	public int spareID;
	public NPCFixedAttribute()
	{

	}
}
