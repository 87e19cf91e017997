/*
 * Builds and fills the personal log window. ShowLogPanel instantiates the window prefab under
 * mainPanel, wires its close and scroll buttons by child name, and registers the window with the
 * z-order manager. It then stores the content panel and its table in the shared fields
 * ContentPanel and ContentTable. PopulatePersonalLog sorts the player's adjustments into five day
 * buckets relative to the station date. AddRecord then adds one log item per bucket to
 * ContentTable, with coloured text lines and a collider sized to the printed text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class GUIPersonalLog : GUIWindowsPanels
{
	protected UIPanel ContentPanel;

	private UITable ContentTable;

	public void ShowLogPanel()
	{
		// The tutorial step fires only while contextual tutorials are on and the log has not yet
		// been marked as opened.
		if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.openedPersonalLog)
		{
			GameMain.Instance.tutorialController.ShowStep_openedPersonalLog();
		}
		GameObject logWindow = (GameObject)Resources.Load("Panels/PersonalLogWindow");
		// AddChild instantiates the loaded prefab under mainPanel, so from here on logWindow holds
		// the instance rather than the prefab asset.
		logWindow = NGUITools.AddChild(base.mainPanel.gameObject, logWindow);
		logWindow.name = "PersonalLogWindow";
		UIPanel panel = logWindow.GetComponent<UIPanel>();
		UIImageButton[] buttons = logWindow.GetComponentsInChildren<UIImageButton>();
		for (int i = 0; i < buttons.Length; i++)
		{
			// Buttons are matched by exact GameObject name, and any button with another name is
			// left without a handler.
			if (buttons[i].name == "CloseButton")
			{
				buttons[i].gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = logWindow.GetComponent<UIPanel>();
				UIEventListener.Get(buttons[i].gameObject).onClick = closeZWindow;
			}
			else if (buttons[i].name == "ScrollUp")
			{
				UIEventListener.Get(buttons[i].gameObject).onClick = ScrollUp;
			}
			else if (buttons[i].name == "ScrollDown")
			{
				UIEventListener.Get(buttons[i].gameObject).onClick = ScrollDown;
			}
		}
		GameMain.Instance.windowZMgr.AddPanel(panel);
		UIPanel[] panels = panel.GetComponentsInChildren<UIPanel>();
		// If more than one child panel is named WindowContentPanel, the last one found replaces
		// the earlier ones.
		for (int j = 0; j < panels.Length; j++)
		{
			if (panels[j].name == "WindowContentPanel")
			{
				ContentPanel = panels[j];
				ContentTable = panels[j].GetComponentInChildren<UITable>();
			}
		}
		// Population runs only when a WindowContentPanel child was found, because AddRecord
		// parents its items under ContentTable.
		if (ContentPanel != null)
		{
			PopulatePersonalLog();
		}
	}

	private void PopulatePersonalLog()
	{
		List<Adjustment> todayAdjustments = new List<Adjustment>();
		List<Adjustment> yesterdayAdjustments = new List<Adjustment>();
		List<Adjustment> twoDaysAgoAdjustments = new List<Adjustment>();
		List<Adjustment> threeDaysAgoAdjustments = new List<Adjustment>();
		List<Adjustment> upToFiveDaysAgoAdjustments = new List<Adjustment>();
		foreach (Adjustment myAdjustment in GameMain.Instance.thePlayer.myAdjustments)
		{
			// Only calendar dates are compared, so time of day is ignored, and continue makes the
			// first matching bucket win. Example: if the station date is the 10th, an entry from
			// the 7th goes to three days ago. Entries from the 5th or 6th go to up to five days
			// ago. Entries from the 4th or earlier, or dated after the 10th, are dropped.
			if (myAdjustment.Timestamp.Date == GameMain.Instance.theStation.stationTime.Date)
			{
				todayAdjustments.Add(myAdjustment);
				continue;
			}
			DateTime date = GameMain.Instance.theStation.stationTime.Date;
			if (myAdjustment.Timestamp.Date == date.AddDays(-1.0))
			{
				yesterdayAdjustments.Add(myAdjustment);
				continue;
			}
			if (myAdjustment.Timestamp.Date == date.AddDays(-2.0))
			{
				twoDaysAgoAdjustments.Add(myAdjustment);
				continue;
			}
			if (myAdjustment.Timestamp.Date == date.AddDays(-3.0))
			{
				threeDaysAgoAdjustments.Add(myAdjustment);
				continue;
			}
			if (myAdjustment.Timestamp.Date < date.AddDays(-3.0) && myAdjustment.Timestamp.Date >= date.AddDays(-5.0))
			{
				upToFiveDaysAgoAdjustments.Add(myAdjustment);
			}
		}
		// Each bucket gets a record even when it is empty, which shows its title with an empty
		// info label.
		AddRecord(todayAdjustments, "TODAY");
		AddRecord(yesterdayAdjustments, "YESTERDAY");
		AddRecord(twoDaysAgoAdjustments, "TWO DAYS AGO");
		AddRecord(threeDaysAgoAdjustments, "THREE DAYS AGO");
		AddRecord(upToFiveDaysAgoAdjustments, "UP TO FIVE DAYS AGO");
	}

	private void AddRecord(List<Adjustment> adjustments, string title)
	{
		GameObject logItem = Resources.Load("Panels/Components/PersonalLogItem") as GameObject;
		logItem = NGUITools.AddChild(ContentTable.gameObject, logItem);
		UILabel[] labels = logItem.GetComponentsInChildren<UILabel>();
		// Only z is changed, to -5, while the table-assigned x and y are kept.
		logItem.transform.localPosition = new Vector3(logItem.transform.localPosition.x, logItem.transform.localPosition.y, -5f);
		BoxCollider itemCollider = logItem.GetComponent<BoxCollider>();
		string logText = string.Empty;
		foreach (Adjustment adjustment in adjustments)
		{
			string categoryText = string.Empty;
			// A TypeField that matches no branch leaves categoryText empty, so its line shows only
			// the value and the reason.
			if (adjustment.TypeField == "Skill")
			{
				categoryText = "[FF6600]Skill: " + GameMain.Instance.skills.SkillName(adjustment.TypeID);
			}
			else if (adjustment.TypeField == "Attribute")
			{
				categoryText = "[CC99FF]" + CharacterSupportMethods.GetAttributeName(adjustment.TypeID);
			}
			else if (adjustment.TypeField == "Relationship")
			{
				categoryText = "[FF0066]Relationship with " + GameMain.Instance.npcs.GetNPC(adjustment.TypeID).GetFullName();
			}
			else if (adjustment.TypeField == "Romance")
			{
				categoryText = "[FFF1FB]Romance with " + GameMain.Instance.npcs.GetNPC(adjustment.TypeID).GetFullName();
			}
			else if (adjustment.TypeField == "Job")
			{
				categoryText = "[00FF00]Job XP";
			}
			else if (adjustment.TypeField == "Interest")
			{
				categoryText = "[FF6600]Interest: " + GameMain.Instance.interests.getInterest(adjustment.TypeID).Name;
			}
			else if (adjustment.TypeField == "Charisma")
			{
				categoryText = "[CC99FF]Charisma: ";
			}
			else if (adjustment.TypeField == "Jealousy")
			{
				categoryText = "[5A6351]" + GameMain.Instance.npcs.GetNPC(adjustment.TypeID).GetFullName() + " is feeling jealous.";
			}
			else if (adjustment.TypeField == "RomanticHappening")
			{
				// Only TypeID 1 and -1 get a label. Any other value leaves categoryText empty, and the
				// line shows just the number and reason.
				if (adjustment.TypeID == 1)
				{
					categoryText = "[FFF1FB] NEW RELATIONSHIP: " + adjustment.Reason;
				}
				else if (adjustment.TypeID == -1)
				{
					categoryText = "[5A6351]BREAK UP: " + adjustment.Reason;
				}
			}
			else if (adjustment.TypeField == "KarmaCreds")
			{
				categoryText = "KarmaCreds: ";
			}
			// A value of exactly zero adds no line. The "n0" format rounds to a whole number with
			// group separators in the current culture, for example 1234.6 becomes "+1,235".
			if (adjustment.Value > 0.0)
			{
				logText += "[FFFFFF]+" + adjustment.Value.ToString("n0") + " " + categoryText.ToUpper() + "[FFFFFF] (" + adjustment.Reason + ")\n";
			}
			else if (adjustment.Value < 0.0)
			{
				logText += "[FFFFFF]" + adjustment.Value.ToString("n0") + " " + categoryText.ToUpper() + "[FFFFFF] (" + adjustment.Reason + ")\n";
			}
		}
		foreach (UILabel label in labels)
		{
			if (label.name == "DateLabel")
			{
				label.text = title;
			}
			else if (label.name == "InfoLabel")
			{
				label.text = logText;
				Vector2 printedSize = label.mFont.CalculatePrintedSize(label.text, label.supportEncoding, label.symbolStyle);
				// The collider height is the printed text height times the label scale plus 100.
				// For example, a printed height of 3 at a scale of 20 gives 160.
				float colliderHeight = printedSize.y * label.transform.localScale.y + 100f;
				itemCollider.size = new Vector3(itemCollider.size.x, colliderHeight, 0f);
				// Centering at minus half the height makes the collider extend downward from the
				// item's origin, covering the text below it.
				itemCollider.center = new Vector3(itemCollider.center.x, 0f - colliderHeight / 2f, 0f);
			}
		}
	}
}
