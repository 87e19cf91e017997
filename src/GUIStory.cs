/*
 * Shows the story-mode hint window. ShowStoryPanel builds the panel from a prefab, wires its
 * buttons, shows the countdown, and locks each category checkbox whose station trigger has not
 * fired. Checkbox changes are sent to this object, where each StoryDisplay method clears
 * contentTable and lists the player's story hints, either all of them or those with a given
 * category number from 1 to 5. ShowStoryPanel must run first, because the display methods rely on
 * contentTable being set.
 */
using UnityEngine;

public class GUIStory : GUIWindowsPanels {
	UIPanel storyPanel;
	UICheckbox career, wealth, charisma, relationship, bribery;
	UILabel topLabel;
	UITable contentTable;
	
	public void ShowStoryPanel(){
		
		// Outside story mode nothing is built, and the panel fields stay unset.
		if(GameMain.Instance.theStation.isStoryMode){
			
			// Any open tutorial window is closed before the story panel appears.
			GameMain.Instance.tutorialController.closeTutorialWindow(null);
			
			GameObject storyPanelPrefab = (GameObject) Resources.Load("Panels/StoryWindow");
			storyPanelPrefab = NGUITools.AddChild(mainPanel.gameObject, storyPanelPrefab);
			storyPanelPrefab.name = "StoryWindow";
			storyPanel = storyPanelPrefab.GetComponent<UIPanel>();
			
			UIImageButton[] gameBtns = storyPanelPrefab.GetComponentsInChildren<UIImageButton>();
			for(int i=0; i<gameBtns.Length; i++){
				if(gameBtns[i].name == "CloseButton"){
					// The close button gets a GUIAttachCloseTarget pointing at this panel and
					// closes it through windowZMgr.
					gameBtns[i].gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = storyPanelPrefab.GetComponent<UIPanel>();
					UIEventListener.Get(gameBtns[i].gameObject).onClick = closeStoryWindow;
				}
				else if(gameBtns[i].name == "ScrollUp"){
					UIEventListener.Get(gameBtns[i].gameObject).onClick = ScrollUp;
				}
				else if(gameBtns[i].name == "ScrollDown"){
					UIEventListener.Get(gameBtns[i].gameObject).onClick = ScrollDown;
				}
			}
			
			UILabel[] gameLabels = storyPanelPrefab.GetComponentsInChildren<UILabel>();
			for(int j=0; j<gameLabels.Length; j++){
				if(gameLabels[j].name == "TopLabel"){
					topLabel = gameLabels[j];
					// DaysTillTheEnd is read once, when the panel opens; the text does not update
					// while the panel stays open.
					topLabel.text = "IT SEEMS SOMETHING SIGNIFICANT IS HAPPENING IN " + GameMain.Instance.theStation.DaysTillTheEnd + " DAYS. THAT IS ALL YOU KNOW.";
				}
			}
			
			contentTable = storyPanelPrefab.GetComponentInChildren<UITable>();
			
			UICheckbox[] checkboxes = storyPanelPrefab.GetComponentsInChildren<UICheckbox>();
			foreach(UICheckbox checkbox in checkboxes){
				
				// Every checkbox reports to this object, where the StoryDisplay methods receive
				// the checked state as param.
				checkbox.eventReceiver = this.gameObject;
				if(checkbox.name == "CareerButton"){
					career = checkbox;
					// A category that has not been triggered shows "??", and its button is
					// disabled so the filter cannot be chosen.
					if (!GameMain.Instance.theStation.triggeredCareers){
						career.GetComponentInChildren<UILabel>().text = "??";
						career.GetComponent<UIButton>().isEnabled = false;
					}
				}
				else if(checkbox.name == "WealthButton"){
					wealth = checkbox;
					if (!GameMain.Instance.theStation.triggeredMoney){
						wealth.GetComponentInChildren<UILabel>().text = "??";
						wealth.GetComponent<UIButton>().isEnabled = false;
					}
				}
				else if(checkbox.name == "CharismaButton"){
					charisma = checkbox;
					if (!GameMain.Instance.theStation.triggeredSchmoozing){
						charisma.GetComponentInChildren<UILabel>().text = "??";
						charisma.GetComponent<UIButton>().isEnabled = false;
					}
				}
				else if(checkbox.name == "LoveButton"){
					relationship = checkbox;
					if (!GameMain.Instance.theStation.triggeredRelationship){
						relationship.GetComponentInChildren<UILabel>().text = "??";
						relationship.GetComponent<UIButton>().isEnabled = false;
					}
				}
				else if(checkbox.name == "BriberyButton"){
					bribery = checkbox;
					if (!GameMain.Instance.theStation.triggeredBribery){
						bribery.GetComponentInChildren<UILabel>().text = "??";
						bribery.GetComponent<UIButton>().isEnabled = false;
					}
				}
			}
			
			// The panel is registered with windowZMgr only after all wiring is done.
			GameMain.Instance.windowZMgr.AddPanel(storyPanel);
		}
	}
	
	private void closeStoryWindow(GameObject go){
		GameMain.Instance.windowZMgr.ClosePanel(storyPanel);
	}
	
	public void StoryDisplayAll(bool param)
	{
		// Only the checked state acts; unchecking is ignored, so the list stays until another box
		// is checked.
		if (param) {
			Clear();
			foreach(PlayerStoryHint h in GameMain.Instance.theStation.myStoryHints){
				AddStoryItem(h);
			}
		}
	}
	
	public void StoryDisplayCareer(bool param)
	{
		if (param) {
			Clear();
			foreach(PlayerStoryHint h in GameMain.Instance.theStation.myStoryHints){
				// The career filter keeps hints whose Categories include 1; the other filters use
				// 2 through 5 in the same way.
				if(GameMain.Instance.storyHints.getItem(h.hintID).Categories.Contains(1)){
					AddStoryItem(h);
				}
			}
		}
	}
	
	public void StoryDisplayWealth(bool param)
	{
		if (param) {
			Clear();
			foreach(PlayerStoryHint h in GameMain.Instance.theStation.myStoryHints){
				if(GameMain.Instance.storyHints.getItem(h.hintID).Categories.Contains(2)){
					AddStoryItem(h);
				}
			}
		}
	}
	
	public void StoryDisplayCharisma(bool param)
	{
		if (param) {
			Clear();
			foreach(PlayerStoryHint h in GameMain.Instance.theStation.myStoryHints){
				if(GameMain.Instance.storyHints.getItem(h.hintID).Categories.Contains(3)){
					AddStoryItem(h);
				}
			}
		}
	}
	
	public void StoryDisplayLove(bool param)
	{
		if (param) {
			Clear();
			foreach(PlayerStoryHint h in GameMain.Instance.theStation.myStoryHints){
				if(GameMain.Instance.storyHints.getItem(h.hintID).Categories.Contains(4)){
					AddStoryItem(h);
				}
			}
		}
	}
	
	public void StoryDisplayBribery(bool param)
	{
		if (param) {
			Clear();
			foreach(PlayerStoryHint h in GameMain.Instance.theStation.myStoryHints){
				if(GameMain.Instance.storyHints.getItem(h.hintID).Categories.Contains(5)){
					AddStoryItem(h);
				}
			}
		}
	}
	
	
	private void AddStoryItem(PlayerStoryHint h){
		
		GameObject storyItem = Resources.Load ("Panels/Components/StoryWindowItem") as GameObject;
		storyItem = NGUITools.AddChild(contentTable.gameObject, storyItem);
		UILabel label = storyItem.GetComponentInChildren<UILabel>();
		// The hint text comes from storyHints, with [TARGET] filled in per hint.
		label.text = ProcessTargetTexts(GameMain.Instance.storyHints.getItem(h.hintID).Text, h);
		// Repositioned after every added item, so the layout stays correct as the list grows.
		contentTable.Reposition();
	}
	
	private void Clear()
	{
		// Destroy only takes effect at the end of the frame, so each child is also deactivated at
		// once; the child count stays stable while the loop runs.
		for(int i=0; i<contentTable.transform.childCount; i++){
			Transform child = contentTable.transform.GetChild(i);
			NGUITools.SetActive(child.gameObject, false);
			Destroy(child.gameObject);
		}
		
		contentTable.Reposition();
	}
	
	public string ProcessTargetTexts(string storyhinttext, PlayerStoryHint playerhint)
	{
		string target = string.Empty;	
		string output = string.Empty;	
		
		// Only NPC targets with a non-zero ID supply a name; otherwise [TARGET] is replaced by an
		// empty string. Example: "Meet [TARGET]" with NPC 12 becomes "Meet " followed by that
		// NPC's full name.
		if(playerhint.targetID != 0 && playerhint.targetType == "NPC"){
			target += GameMain.Instance.npcs.GetNPC(playerhint.targetID).GetFullName();
		}
		
		// Null hint text yields an empty string.
		if(storyhinttext != null){
			output = storyhinttext.Replace("[TARGET]", target);
		}
		
		return output;
	}
	
}
