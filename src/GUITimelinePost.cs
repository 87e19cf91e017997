/*
 * Posts to another character's wall from a profile page. Three buttons set the interaction kind
 * (general, flirt or insult), and PostNPCStatus picks a random wall-post template of the matching
 * category that tags wallOwnerID. After a post, or a refused action, AddNewStatus reopens the
 * Spacebook window on that profile and closes this panel. FixedUpdate closes the panel as soon as
 * no profile is showing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUITimelinePost : MonoBehaviour {
	
	public UIImageButton npcGeneralBtn;
	public UIImageButton npcFlirtBtn;
	public UIImageButton npcInsultBtn;
	
	public UILabel writeLabel;
	private NPCInteraction npcInteraction;
	/// <summary>
	/// −1 means no owner has been set yet; whoever opens this panel must assign the owner before a
	/// button is pressed.
	/// </summary>
	public int wallOwnerID = -1;
	private string targetType = "NPC";
	
	void Start()
	{
		UIEventListener.Get(npcGeneralBtn.gameObject).onClick = PostNPCGeneralStatus;
		UIEventListener.Get(npcFlirtBtn.gameObject).onClick = PostNPCFlirtStatus;
		UIEventListener.Get(npcInsultBtn.gameObject).onClick = PostNPCInsultStatus;
	}
	
	void FixedUpdate()
	{
		if(!GameMain.Instance.theSpacebookGUI.showProfile){
			GameMain.Instance.windowZMgr.ClosePanel(gameObject.GetComponent<UIPanel>());
		}
	}
	
	void AddNewStatus(int templateID, List<int> NPCIDs, Spacebook.statusCategories category)
	{
		if(GameMain.Instance.CheckPlayerAction())
		{
			
			// The tutorial step is shown only while contextual tutorials are on and the player has
			// not yet posted to a timeline.
			if(GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.postedToTimeline){
				GameMain.Instance.tutorialController.ShowStep_postedToTimeline();
			}
			
			SpacebookEntry e = GameMain.Instance.spacebook.AddStatusOrWallPost(0, 1, templateID, category, "NPC", -1, NPCIDs, -1);
			GameMain.Instance.theSpacebookGUI.WriteToSpacebook(e);
			GameMain.Instance.DoPlayerAction();
		}
		GameMain.Instance.theSpacebookGUI.ShowSpacebookWindow(true);
		// Returns to the wall owner's profile whether or not the post was made.
		GameMain.Instance.theSpacebookGUI.ShowProfilePage(wallOwnerID);
		GameMain.Instance.windowZMgr.ClosePanel(gameObject.GetComponent<UIPanel>());
	}
	
	private void PostNPCGeneralStatus(GameObject go) {
		npcInteraction = NPCInteraction.General;
		// Each button sets the kind and posts immediately, with no picker step.
		PostNPCStatus();
	}
	
	private void PostNPCFlirtStatus(GameObject go) {
		npcInteraction = NPCInteraction.Flirt;
		PostNPCStatus();
	}
	
	private void PostNPCInsultStatus(GameObject go) {
		npcInteraction = NPCInteraction.Insult;
		PostNPCStatus();
	}
	
	private void PostNPCStatus() {
		int NPCID = wallOwnerID;
		List<SBInputTemplateItem> T = new List<SBInputTemplateItem>();
		Spacebook.statusCategories category = Spacebook.statusCategories.none;
		
		if(npcInteraction == NPCInteraction.Flirt){
			category = Spacebook.statusCategories.wallpost_flirts;
		}else if(npcInteraction == NPCInteraction.Insult){
			category = Spacebook.statusCategories.wallpost_insults;
		}else if(npcInteraction == NPCInteraction.General){
			category = Spacebook.statusCategories.wallpost_general;
		}else{
			Debug.LogError("ERROR: PROBLEM WITH ASSIGNING WALL POST CATEGORY");
		}
		
		// Uses the wall-post template set, not the status templates.
		T = GameMain.Instance.wallPostTemplates.getItems(category, string.Empty, GameMain.Instance.thePlayer);
		// When no template matches, nothing is posted and the panel stays open, though the tooltip
		// still closes.
		if(T.Count > 0){
			int randID = Random.Range(0, T.Count);
			int templateID = T[randID].ID;
			
			List<int> NPCIDs = new List<int>();
			NPCIDs.Add(NPCID);
			
			// The owner is marked as seen today before AddNewStatus checks whether an action is
			// allowed.
			GameMain.Instance.thePlayer.AddCharacterSeenToday(NPCID);
			
			AddNewStatus(templateID, NPCIDs, category);
		}
		UITooltip.InstaClose();
	}
	
	enum NPCInteraction {General, Flirt, Insult};
	
}
