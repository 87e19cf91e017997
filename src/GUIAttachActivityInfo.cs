using UnityEngine;

/// <summary>
/// GUI Attach activity info.
/// This script "attaches" an ID to the game object it's attached to,
/// which can then be easily retrieved for use with GUI displays in sb
/// or button presses.
/// </summary>

public class GUIAttachActivityInfo : MonoBehaviour 
{
	/// <summary>
	/// Only the carried values are held here; GUICheckIns fills them in before wiring the click to
	/// ShowActivity.
	/// </summary>
	public int ActivityID;
	public string ActivityType = string.Empty;

	
}
