using UnityEngine;

public class NPCFixedAttribute 
{
	public Character.FixedAttribIndex Attrib;
	public int profileIndex;
	/// <summary>
	/// Holds the disliked species when Attrib is Bigotry.
	/// </summary>
	public int spareID;
	public NPCFixedAttribute()
	{

	}
}
