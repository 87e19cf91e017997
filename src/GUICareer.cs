/*
 * Builds the career window and the scrollable career tree. ShowCareerPanel opens the window,
 * closes any open friends window, finds the content panel by name and hands off to
 * PopulateCareerPanel. That method fills the panel from the player's current job and wires its
 * career button to ShowCareerTree. ShowCareerTree creates a new tree, hooks up its close and
 * scroll buttons, registers it with the Z window manager and starts a coroutine that scrolls to
 * the player's career rank. The shared careerTree field is read at click time, so the handlers act
 * on the tree created most recently.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUICareer : GUIWindowsPanels {

	GameObject xpBarPrefab;
	GameObject go;

	/// <summary>
	/// Re-read from the player on each PopulateCareerPanel call.
	/// </summary>
	CharacterJob playerJob;

	/// <summary>
	/// Assigned by ShowCareerPanel; PopulateCareerPanel reads it without a null check, so
	/// ShowCareerPanel must have found it first.
	/// </summary>
	protected					UIPanel						ContentPanel;

	//contains other panels and information
	protected					UITable						currentCareerTable;

	/// <summary>
	/// Overwritten on every ShowCareerTree call; the close and scroll handlers use whatever
	/// instance it holds when clicked.
	/// </summary>
	GameObject careerTree;

	public void ShowCareerPanel() {
		//contextual tutorial
		if(GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.openedCareerWindow) {
			GameMain.Instance.tutorialController.ShowStep_openedCareerWindow();
		}


		//don't allow to open allow two panels at onec
		if(GameObject.Find ("FriendsOfWindow") != null) {
			GameObject friendWindow = GameObject.Find("FriendsOfWindow");
			GameMain.Instance.windowZMgr.ClosePanel(friendWindow.GetComponent<UIPanel>());
		}

		UIPanelX AboutPanel = SetupWindow("Career Panel");
		AboutPanel.leftwindow = true;

		UILabel LabelTitle = AboutPanel.GetComponentInChildren<UILabel>();
		LabelTitle.text = "CAREER MANAGEMENT";
		
		GameMain.Instance.windowXMgr.AddPanel(AboutPanel);
		
		UIPanel[] panels = AboutPanel.GetComponentsInChildren<UIPanel>();
		// If several children share this name, the last one found wins.
		for(int i=0; i<panels.Length; i++) {
			if(panels[i].name == "WindowContentPanel") {
				ContentPanel = panels[i];
			}
		}
		
		//put stuff in the content panel
		if(ContentPanel != null) {
			PopulateCareerPanel();
		}
	}

	public void PopulateCareerPanel() {
		//destroy anything we have in the container already
		for(int i = 0; i < ContentPanel.transform.childCount; ++i) {
			Object.Destroy(ContentPanel.transform.GetChild(i).gameObject);
		}

		GameObject currentCareerPrefab = Resources.Load("Panels/Components/CareerContent") as GameObject;

		
		GameObject currentCareer = NGUITools.AddChild (ContentPanel.gameObject, currentCareerPrefab);
		currentCareer.transform.localPosition = new Vector3(0, 0, -5);
		currentCareerTable = currentCareer.GetComponentInChildren<UITable>();


		playerJob = GameMain.Instance.thePlayer.myJob;

		Job theCurrentJob = GameMain.Instance.jobs.getJob (playerJob.JobID);
	
		UILabel[] labels = currentCareer.GetComponentsInChildren<UILabel>();
		UISlider xpSlider = currentCareer.GetComponentInChildren<UISlider>();

		// Float division: 150 of 600 XP gives 0.25. An XPNeeded of zero yields infinity or NaN
		// rather than an exception.
		xpSlider.sliderValue = (float)playerJob.JobXP / (float)playerJob.XPNeeded;

		string rewardText = GameMain.Instance.thePlayer.DisplayRewardText(theCurrentJob.Reward);

		// Labels are matched by GameObject name from the prefab; a label with any other name keeps
		// its prefab text.
		foreach(UILabel label in labels) {
			if(label.name == "CurrentCareerLabel") {
				label.text = theCurrentJob.Name.ToUpper()+"\n";
			} else if(label.name == "XPLabel") {
				label.text = playerJob.JobXP+" OF "+playerJob.XPNeeded+" XP";
			} else if(label.name == "RankLabel") {
				label.text = "THIS IS A RANK "+playerJob.ThisJobRank+" JOB.";
			} else if(label.name == "LevelLabel") {
				if(playerJob.isMaster == false) {
					label.text = "NOT YET MASTERED";
				} else {
					label.text = "MASTER";				
				}
			} else if(label.name == "CurrentBenefitsLabel") {
				label.text = rewardText;
			}
		}

		UIButton[] buttons = currentCareer.GetComponentsInChildren<UIButton>();

		for (int i = 0; i < buttons.Length; i++) {
			if(buttons[i].name == "CareerButton") {
				UIEventListener.Get(buttons[i].gameObject).onClick = ShowCareerTree;
			}
		}
	}


	//OPEN THE INTERACTIVE CAREER TREE
	public void ShowCareerTree(GameObject go) {
	
		//start contextual tutorial if need be
		if(GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.openedCareerTree) {
			GameMain.Instance.tutorialController.ShowStep_openedCareerTree();
		}


		GameObject careerTreePrefab = (GameObject)Resources.Load("Panels/Components/CareerTree");

		// A new tree is added under the main GUI panel on each call; the earlier one is left as it
		// is.
		careerTree = NGUITools.AddChild(GameMain.Instance.guiController.mainPanel.gameObject, careerTreePrefab);
		careerTree.name = "Career Tree";
		careerTree.transform.localPosition = new Vector3(0, 0, 10);
		
		UIButton[] buttons = careerTree.GetComponentsInChildren<UIButton>();
		GUICareerButton[] careerButtons = careerTree.GetComponentsInChildren<GUICareerButton>();
		
		foreach(UIButton button in buttons) {
			if(button.name == "Close Button") {
				UIEventListener.Get(button.gameObject).onClick = CareerTreeClose;
			}
		}
		
		UIImageButton[] images =  careerTree.GetComponentsInChildren<UIImageButton>();
		
		foreach(UIImageButton image in images) {
			if(image.name == "ScrollLeftButton") {
				UIEventListener.Get(image.gameObject).onClick = CareerTreeScrollLeft;
			}
			else if(image.name == "ScrollRightButton") {
				UIEventListener.Get(image.gameObject).onClick = CareerTreeScrollRight;
			}
		}

		
		// The same friends-window check as ShowCareerPanel, repeated because the tree can be
		// opened from a button.
		if(GameObject.Find ("FriendsOfWindow") != null) {
			GameObject friendWindow = GameObject.Find("FriendsOfWindow");
			GameMain.Instance.windowZMgr.ClosePanel(friendWindow.GetComponent<UIPanel>());
		}

		GameMain.Instance.windowZMgr.AddPanel(careerTree.GetComponent<UIPanel>());

		// Scrolling is deferred to the coroutine, which waits a fixed-update step before reading
		// the tree's scrollbar.
		StartCoroutine(CareerTreeScrollToCurrentJob());

	}

	public void CareerTreeClose(GameObject go) {
		// Only closes the tree when it carries a UIPanel, which is what the Z window manager was
		// given in ShowCareerTree.
		if (careerTree.GetComponent<UIPanel> ()) {
			GameMain.Instance.windowZMgr.ClosePanel (careerTree.GetComponent<UIPanel> ());
		}
	}

	public void CareerTreeScrollLeft(GameObject go) {
		UIScrollBar sb = careerTree.GetComponentInChildren<UIScrollBar> ();
		// Each click moves the scrollbar a tenth of its range; ten clicks cover it fully.
		sb.scrollValue -=0.1f;
	}

	public void CareerTreeScrollRight(GameObject go) {
		UIScrollBar sb = careerTree.GetComponentInChildren<UIScrollBar> ();
		sb.scrollValue +=0.1f;
	}



	//slides the ui scrollbar to show the job that matters
	IEnumerator CareerTreeScrollToCurrentJob() {

		yield return new WaitForFixedUpdate();
		UIScrollBar scrollbar = careerTree.GetComponentInChildren<UIScrollBar> ();

		// Rank maps to a scroll position: rank 3 gives 0.5, ranks 6 and 7 both give 1.0. Rank 0
		// and any rank outside 0 to 7 leave the scrollbar where it is.
		switch(GameMain.Instance.thePlayer.CareerRank) {
		
		case 0:
			break;
		case 1:
			scrollbar.scrollValue = 0.1f;
			break;
		case 2:
			scrollbar.scrollValue = 0.3f;
			break;
		case 3:
			scrollbar.scrollValue = 0.5f;
			break;
		case 4:
			scrollbar.scrollValue = 0.7f;
			break;
		case 5:
			scrollbar.scrollValue = 0.9f;
			break;
		case 6:
			scrollbar.scrollValue = 1.0f;
			break;
		case 7:
			scrollbar.scrollValue = 1.0f;
			break;
		}

		

		// Ends the coroutine one frame later; no work follows.
		yield return null;
	}

}
