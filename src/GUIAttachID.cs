/*
 * Unity component that attaches two public integers and a public string to a GameObject.
 */
using UnityEngine;


public class GUIAttachID : MonoBehaviour{

	/// <summary>
	/// Starts at -1 unless set in the Inspector or by code.
	/// </summary>
	public int ID = -1;
	public int otherUsefulNumber;
	public string usefulString;

}
