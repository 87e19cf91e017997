using UnityEngine;

/// <summary>
/// Pages the activities list with the mouse wheel: scrolling up shows the next page, scrolling down
/// the previous one.
/// </summary>
public class GUIActivityInput : MonoBehaviour
{
	public GUIActivities activities;
	
	// Use this for initialization
	void Start () 
	{
	}

	void Update()
	{
		// Input.GetAxis returns zero when the wheel has not moved, so at most one page step is
		// taken per frame.
		if(Input.GetAxis("Mouse ScrollWheel") > 0 )
		{
			// Paging is blocked while the invite window is open so the list does not change under
			// it.
			if(activities.showingInviteWindow == false)
				activities.ShowNext(GameObject.Find("RightButton"));
		}
		else if( Input.GetAxis("Mouse ScrollWheel") < 0 )
		{
			if(activities.showingInviteWindow == false)
				activities.ShowPrevious(GameObject.Find("LeftButton"));
		}
	}
}
