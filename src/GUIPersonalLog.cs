using System;
using System.Collections.Generic;
using UnityEngine;
public class GUIPersonalLog : GUIWindowsPanels
{
	protected UIPanel ContentPanel;

	private UITable ContentTable;

	public void ShowLogPanel()
	{
		if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.openedPersonalLog)
		{
			GameMain.Instance.tutorialController.ShowStep_openedPersonalLog();
		}
		GameObject gameObject = (GameObject)Resources.Load("Panels/PersonalLogWindow");
		gameObject = NGUITools.AddChild(base.mainPanel.gameObject, gameObject);
		gameObject.name = "PersonalLogWindow";
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		UIImageButton[] componentsInChildren = gameObject.GetComponentsInChildren<UIImageButton>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			if (componentsInChildren[i].name == "CloseButton")
			{
				componentsInChildren[i].gameObject.AddComponent<GUIAttachCloseTarget>().closePanel = gameObject.GetComponent<UIPanel>();
				UIEventListener.Get(componentsInChildren[i].gameObject).onClick = closeZWindow;
			}
			else if (componentsInChildren[i].name == "ScrollUp")
			{
				UIEventListener.Get(componentsInChildren[i].gameObject).onClick = ScrollUp;
			}
			else if (componentsInChildren[i].name == "ScrollDown")
			{
				UIEventListener.Get(componentsInChildren[i].gameObject).onClick = ScrollDown;
			}
		}
		// The window is registered with the z-order manager before it is populated.
		GameMain.Instance.windowZMgr.AddPanel(panel);
		UIPanel[] componentsInChildren2 = panel.GetComponentsInChildren<UIPanel>();
		for (int j = 0; j < componentsInChildren2.Length; j++)
		{
			if (componentsInChildren2[j].name == "WindowContentPanel")
			{
				ContentPanel = componentsInChildren2[j];
				ContentTable = componentsInChildren2[j].GetComponentInChildren<UITable>();
			}
		}
		// The log is only filled when the prefab contains a panel named WindowContentPanel,
		// because AddRecord parents its items to that panel's table.
		if (ContentPanel != null)
		{
			PopulatePersonalLog();
		}
	}

	/// <summary>
	/// Buckets the player's adjustments by calendar day of station time: today, each of the three
	/// previous days, then days four and five together. Entries older than five days, or dated
	/// after today, are dropped.
	/// </summary>
	private void PopulatePersonalLog()
	{
		List<Adjustment> list = new List<Adjustment>();
		List<Adjustment> list2 = new List<Adjustment>();
		List<Adjustment> list3 = new List<Adjustment>();
		List<Adjustment> list4 = new List<Adjustment>();
		List<Adjustment> list5 = new List<Adjustment>();
		foreach (Adjustment myAdjustment in GameMain.Instance.thePlayer.myAdjustments)
		{
			if (myAdjustment.Timestamp.Date == GameMain.Instance.theStation.stationTime.Date)
			{
				list.Add(myAdjustment);
				continue;
			}
			DateTime date = GameMain.Instance.theStation.stationTime.Date;
			if (myAdjustment.Timestamp.Date == date.AddDays(-1.0))
			{
				list2.Add(myAdjustment);
				continue;
			}
			if (myAdjustment.Timestamp.Date == date.AddDays(-2.0))
			{
				list3.Add(myAdjustment);
				continue;
			}
			if (myAdjustment.Timestamp.Date == date.AddDays(-3.0))
			{
				list4.Add(myAdjustment);
				continue;
			}
			// The bounds cover exactly days four and five, since days one to three were taken
			// above. With station date 10th, this keeps the 6th and 7th.
			if (myAdjustment.Timestamp.Date < date.AddDays(-3.0) && myAdjustment.Timestamp.Date >= date.AddDays(-5.0))
			{
				list5.Add(myAdjustment);
			}
		}
		// AddRecord is called even for an empty list, so every heading always appears, in this
		// order, with a blank body when nothing happened that day.
		AddRecord(list, "TODAY");
		AddRecord(list2, "YESTERDAY");
		AddRecord(list3, "TWO DAYS AGO");
		AddRecord(list4, "THREE DAYS AGO");
		AddRecord(list5, "UP TO FIVE DAYS AGO");
	}

	private void AddRecord(List<Adjustment> list, string title)
	{
		GameObject original = Resources.Load("Panels/Components/PersonalLogItem") as GameObject;
		original = NGUITools.AddChild(ContentTable.gameObject, original);
		UILabel[] componentsInChildren = original.GetComponentsInChildren<UILabel>();
		// Places the item at z -5 and keeps its x and y.
		original.transform.localPosition = new Vector3(original.transform.localPosition.x, original.transform.localPosition.y, -5f);
		BoxCollider component = original.GetComponent<BoxCollider>();
		string text = string.Empty;
		foreach (Adjustment item in list)
		{
			string text2 = string.Empty;
			if (item.TypeField == "Skill")
			{
				text2 = "[FF6600]Skill: " + GameMain.Instance.skills.SkillName(item.TypeID);
			}
			else if (item.TypeField == "Attribute")
			{
				text2 = "[CC99FF]" + CharacterSupportMethods.GetAttributeName(item.TypeID);
			}
			else if (item.TypeField == "Relationship")
			{
				text2 = "[FF0066]Relationship with " + GameMain.Instance.npcs.GetNPC(item.TypeID).GetFullName();
			}
			else if (item.TypeField == "Romance")
			{
				text2 = "[FFF1FB]Romance with " + GameMain.Instance.npcs.GetNPC(item.TypeID).GetFullName();
			}
			else if (item.TypeField == "Job")
			{
				text2 = "[00FF00]Job XP";
			}
			else if (item.TypeField == "Interest")
			{
				text2 = "[FF6600]Interest: " + GameMain.Instance.interests.getInterest(item.TypeID).Name;
			}
			else if (item.TypeField == "Charisma")
			{
				text2 = "[CC99FF]Charisma: ";
			}
			else if (item.TypeField == "Jealousy")
			{
				text2 = "[5A6351]" + GameMain.Instance.npcs.GetNPC(item.TypeID).GetFullName() + " is feeling jealous.";
			}
			else if (item.TypeField == "RomanticHappening")
			{
				// Only TypeID 1 and -1 get a label. Any other value leaves text2 empty, and the
				// line shows just the number and reason.
				if (item.TypeID == 1)
				{
					text2 = "[FFF1FB] NEW RELATIONSHIP: " + item.Reason;
				}
				else if (item.TypeID == -1)
				{
					text2 = "[5A6351]BREAK UP: " + item.Reason;
				}
			}
			else if (item.TypeField == "KarmaCreds")
			{
				text2 = "KarmaCreds: ";
			}
			// An entry with a Value of exactly zero adds no line, so romantic happenings and
			// jealousy only show when they carry a nonzero value.
			if (item.Value > 0.0)
			{
				string text3 = text;
				// Bracketed hex codes are NGUI colour tags. The leading white tag colours the sign
				// and number, the category text takes its own colour, and white is restored before
				// the reason.
				text = text3 + "[FFFFFF]+" + item.Value.ToString("n0") + " " + text2.ToUpper() + "[FFFFFF] (" + item.Reason + ")\n";
			}
			else if (item.Value < 0.0)
			{
				string text4 = text;
				text = text4 + "[FFFFFF]" + item.Value.ToString("n0") + " " + text2.ToUpper() + "[FFFFFF] (" + item.Reason + ")\n";
			}
		}
		UILabel[] array = componentsInChildren;
		foreach (UILabel uILabel in array)
		{
			if (uILabel.name == "DateLabel")
			{
				uILabel.text = title;
			}
			else if (uILabel.name == "InfoLabel")
			{
				uILabel.text = text;
				// Sizes the item's collider to the printed text height plus 100 units of padding.
				// The centre is moved down by half that height so the collider extends downward
				// from the item's top. For a printed height of 200 at scale 1, size.y is 300 and
				// center.y is -150.
				Vector2 vector = uILabel.mFont.CalculatePrintedSize(uILabel.text, uILabel.supportEncoding, uILabel.symbolStyle);
				float num = vector.y * uILabel.transform.localScale.y + 100f;
				component.size = new Vector3(component.size.x, num, 0f);
				component.center = new Vector3(component.center.x, 0f - num / 2f, 0f);
			}
		}
	}
}
