/*
 * Posts a player status from a randomly chosen template. Start wires eight buttons. The work and
 * vaguebook buttons post at once, while the three NPC buttons store an interaction kind and open a
 * friend picker; clicking a friend there posts with that friend tagged. Every post goes through
 * AddNewStatus, which spends the action, writes the entry, returns to the Spacebook window and
 * closes this panel. FixedUpdate also closes the panel whenever neither the feed nor a profile is
 * showing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIStatusUpdate : MonoBehaviour {
	
	public UIImageButton npcGeneralBtn;
	public UIImageButton npcFlirtBtn;
	public UIImageButton npcInsultBtn;
	public UIImageButton workPositiveBtn;
	public UIImageButton workNegativeBtn;
	public UIImageButton vbSongLyricsBtn;
	public UIImageButton vbQuotesBtn;
	public UIImageButton vbFeelingsBtn;
	
	/// <summary>
	/// Set by the NPC buttons and read when a friend portrait is clicked, so the last NPC button
	/// pressed decides the category.
	/// </summary>
	private NPCInteraction npcInteraction;
	private string targetType = "NPC";
	
	void Start()
	{
		// All eight buttons must be assigned before Start runs.
		UIEventListener.Get(npcGeneralBtn.gameObject).onClick = PostNPCGeneralStatus;
		UIEventListener.Get(npcFlirtBtn.gameObject).onClick = PostNPCFlirtStatus;
		UIEventListener.Get(npcInsultBtn.gameObject).onClick = PostNPCInsultStatus;
		UIEventListener.Get(workPositiveBtn.gameObject).onClick = PostWorkPositiveStatus;
		UIEventListener.Get(workNegativeBtn.gameObject).onClick = PostWorkNegativeStatus;
		UIEventListener.Get(vbSongLyricsBtn.gameObject).onClick = PostVBSongLyrics;
		UIEventListener.Get(vbQuotesBtn.gameObject).onClick = PostVBQuotes;
		UIEventListener.Get(vbFeelingsBtn.gameObject).onClick = PostVBFeelings;
	}
	
	void FixedUpdate()
	{
		// Checked on every physics step, so leaving the feed or profile closes this panel without
		// further input.
		if(!GameMain.Instance.theSpacebookGUI.showFeed && !GameMain.Instance.theSpacebookGUI.showProfile){
			GameMain.Instance.windowZMgr.ClosePanel(gameObject.GetComponent<UIPanel>());
		}
	}
	
	void AddNewStatus(int templateID, List<int> NPCIDs, Spacebook.statusCategories category)
	{	
		// When the action is refused, no entry is made, but the window still switches back and
		// this panel closes.
		if(GameMain.Instance.CheckPlayerAction())
		{
			if(GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.updatedStatus){
				GameMain.Instance.tutorialController.ShowStep_updatedStatus();
			}
			
			// targetType is always "NPC", even for work and vaguebook posts, where NPCIDs is null.
			SpacebookEntry e = GameMain.Instance.spacebook.AddStatusOrWallPost(0, 0, templateID, category, targetType, -1, NPCIDs, -1);
			GameMain.Instance.theSpacebookGUI.WriteToSpacebook(e);
			GameMain.Instance.DoPlayerAction();
			GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.statusUpdated);
		}
		GameMain.Instance.theSpacebookGUI.ShowSpacebookWindow(true);
		GameMain.Instance.windowZMgr.ClosePanel(gameObject.GetComponent<UIPanel>());
	}
	
	private void ShowNPCDisplay(){
		GameObject npcTag = Resources.Load ("Spacebook/StatusUpdateTagNPC") as GameObject;
		// The fixed name lets the NPC buttons find an existing picker with GameObject.Find, which
		// avoids building a second picker.
		npcTag = NGUITools.AddChild(this.gameObject, npcTag);
		npcTag.name = "StatusUpdateTagNPC";
		
		// TUTORIAL - select a friend tutorial
		if(GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.clickedUpdateStatusNPC){
			GameMain.Instance.tutorialController.ShowStep_clickedUpdateStatusNPC();
		}
		
		UIGrid grid = npcTag.GetComponentInChildren<UIGrid>();
		// Friends of character 0 are shuffled, and at most 14 are shown; for example, 20 friends
		// yield a random 14.
		List<Character> Friends = GameMain.Instance.relationships.GetSpacebookFriendsFor(0);
		Utility.Shuffle<Character>(Friends);
		int listSize = Friends.Count;
		if(listSize > 14) {listSize = 14;}
		for(int i=0; i<listSize; i++){
			Character c = Friends[i];
			// Null list entries are skipped but still count toward the limit of 14.
			if(c != null)
			{
				GameObject npcItem = (GameObject) Resources.Load ("Panels/Components/SpacebookUserPrefab");
				npcItem = NGUITools.AddChild(grid.gameObject, npcItem);
				GUIProfilePicture npcItemPicture = npcItem.GetComponent<GUIProfilePicture>();
				npcItemPicture.character = GameMain.Instance.GetCharacter(c.ID);
				npcItemPicture.DrawProfilePicture(GUIProfilePicture.picSizes.SmallMed, true);
				
				// The picture's first child carries the GUIProfileManager. Setting disableClick
				// stops it from opening a profile, so a click only posts.
				GameObject npc = npcItemPicture.transform.GetChild(0).gameObject;
				npc.GetComponent<GUIProfileManager>().ID = c.ID;
				npc.GetComponent<GUIProfileManager>().disableClick = true;
				
				UIEventListener.Get(npc).onClick = PostNPCStatus;
			}
		}
	}
	
	private void PostNPCGeneralStatus(GameObject go) {
		npcInteraction = NPCInteraction.General;
		
		// GameObject.Find matches only active objects by name, anywhere in the scene.
		GameObject npcExists = GameObject.Find("StatusUpdateTagNPC");
		if(npcExists == null){
			ShowNPCDisplay();
		}
	}
	
	private void PostNPCFlirtStatus(GameObject go) {
		npcInteraction = NPCInteraction.Flirt;
		
		GameObject npcExists = GameObject.Find("StatusUpdateTagNPC");
		if(npcExists == null){
			ShowNPCDisplay();
		}
	}
	
	private void PostNPCInsultStatus(GameObject go) {
		npcInteraction = NPCInteraction.Insult;
		
		GameObject npcExists = GameObject.Find("StatusUpdateTagNPC");
		if(npcExists == null){
			ShowNPCDisplay();
		}
	}
	
	private void PostNPCStatus(GameObject go) {
		// go is a portrait child set up in ShowNPCDisplay, so its ID is the tagged friend.
		int NPCID = go.GetComponent<GUIProfileManager>().ID;
		List<SBInputTemplateItem> T = new List<SBInputTemplateItem>();
		Spacebook.statusCategories category = Spacebook.statusCategories.none;
		
		if(npcInteraction == NPCInteraction.Flirt){
			category = Spacebook.statusCategories.people_flirts;
		}else if(npcInteraction == NPCInteraction.Insult){
			category = Spacebook.statusCategories.people_insults;
		}else if(npcInteraction == NPCInteraction.General){
			category = Spacebook.statusCategories.people_general;
		}else{
			Debug.LogError("ERROR: PROBLEM WITH ASSIGNING STATUS UPDATE POST CATEGORY");
		}
		
		// The template list is filtered by category and by the player, with an empty string as the
		// second argument.
		T = GameMain.Instance.statusUpdateTemplates.getItems(category, string.Empty, GameMain.Instance.thePlayer);
		
		// The integer Random.Range excludes its maximum, so the index falls in [0, Count); at
		// least one template must match, or T[0] throws.
		int randID = Random.Range(0, T.Count);
		int templateID = T[randID].ID;
		
		List<int> NPCIDs = new List<int>();
		NPCIDs.Add(NPCID);
		
		// The friend is marked as seen today before AddNewStatus checks whether an action is
		// allowed.
		GameMain.Instance.thePlayer.AddCharacterSeenToday(NPCID);
		
		AddNewStatus(templateID, NPCIDs, category);
		
		// Closes any open tooltip at once, since the clicked portrait may be showing one.
		UITooltip.InstaClose();
	}
	
	private void PostWorkPositiveStatus(GameObject go) {
		List<SBInputTemplateItem> T = new List<SBInputTemplateItem>();
		Spacebook.statusCategories category = Spacebook.statusCategories.work_positive;
		
		// Same random-template pattern as the NPC path, but with no tagged character.
		T = GameMain.Instance.statusUpdateTemplates.getItems(category, string.Empty, GameMain.Instance.thePlayer);
		
		int randID = Random.Range(0, T.Count);
		int templateID = T[randID].ID;
		
		AddNewStatus(templateID, null, category);
	}
	
	private void PostWorkNegativeStatus(GameObject go) {
		List<SBInputTemplateItem> T = new List<SBInputTemplateItem>();
		Spacebook.statusCategories category = Spacebook.statusCategories.work_negative;
		
		T = GameMain.Instance.statusUpdateTemplates.getItems(category, string.Empty, GameMain.Instance.thePlayer);
		
		
		int randID = Random.Range(0, T.Count);
		int templateID = T[randID].ID;
		
		AddNewStatus(templateID, null, category);
	}
	
	private void PostVBSongLyrics(GameObject go) {
		Spacebook.statusCategories category = Spacebook.statusCategories.vaguebook_lyrics;
		List<SBInputTemplateItem> T = new List<SBInputTemplateItem>();
		
		T = GameMain.Instance.statusUpdateTemplates.getItems(category, string.Empty, GameMain.Instance.thePlayer);
		
		int randID = Random.Range(0, T.Count);
		int templateID = T[randID].ID;
		
		AddNewStatus(templateID, null, category);
	}
	
	private void PostVBQuotes(GameObject go) {
		Spacebook.statusCategories category = Spacebook.statusCategories.vaguebook_quotes;
		List<SBInputTemplateItem> T = new List<SBInputTemplateItem>();
		
		T = GameMain.Instance.statusUpdateTemplates.getItems(category, string.Empty, GameMain.Instance.thePlayer);
		
		int randID = Random.Range(0, T.Count);
		int templateID = T[randID].ID;
		
		AddNewStatus(templateID, null, category);
	}
	
	private void PostVBFeelings(GameObject go) {
		Spacebook.statusCategories category = Spacebook.statusCategories.vaguebook_feelings;
		List<SBInputTemplateItem> T = new List<SBInputTemplateItem>();
		
		T = GameMain.Instance.statusUpdateTemplates.getItems(category, string.Empty, GameMain.Instance.thePlayer);
		
		int randID = Random.Range(0, T.Count);
		int templateID = T[randID].ID;
		
		AddNewStatus(templateID, null, category);
	}
	
	enum NPCInteraction {General, Flirt, Insult};
	
}
