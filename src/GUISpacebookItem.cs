/*
 * Holds an integer ID on a Spacebook UI object.
 */
using UnityEngine;

public class GUISpacebookItem : MonoBehaviour {
	
	public int ID;
	
}
