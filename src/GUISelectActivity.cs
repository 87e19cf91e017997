/*
 * Click handler that, for an assigned activity, checks the player's requirements and adjusted
 * karma-creds cost, then opens the invite list; unmet requirements show a notice popup.
 */
using UnityEngine;

public class GUISelectActivity : MonoBehaviour
{
	public Activity activity;
	
	private void ClickSelectActivity(GameObject go)
	{
		if(activity != null)
		{
			if(GameMain.Instance.thePlayer.DoRequirements(activity.Requirement))
			{
				if(GameMain.Instance.thePlayer.CheckKarmaCredsPurchase(GameMain.Instance.thePlayer.AdjustedActivityCostKarmaCreds(activity), true))
				{
					GameMain.Instance.theSpacebookGUI.gameObject.GetComponent<GUIActivities>().SetupInvitesList(activity);
				}
			}
			else
			{
				GameMain.Instance.guiController.windows.CreateNoticePopup("Sorry, you don't meet the requirements.");
			}
		}
	}
}
