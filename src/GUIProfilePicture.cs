/*
 * Builds an NGUI profile-picture widget for `character` as a child of this object and caches its
 * pieces for later calls. A draw method loads a prefab and does the following: it tints the rank
 * background and swaps or removes a boss/coworker indicator, binds the character's portrait, and
 * sizes a relationship slider. ShowName, FillBars and the hover tooltips depend on the profilePic,
 * relBar, relBarFG and ship fields cached by a draw method, so one must run first. `character`
 * must be assigned before any of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIProfilePicture : MonoBehaviour
{
	/// <summary>
	/// Assigned by the caller; every draw, name and tooltip path reads it without a null check,
	/// except FillBars.
	/// </summary>
	public Character character;
	UITexture profilePic;
	UISlider relBar;
	UIFilledSprite relBarFG;
	/// <summary>
	/// Set only when a relationship is looked up. A later draw that skips the lookup keeps any
	/// earlier value. While null, both tooltips show only the profile hint.
	/// </summary>
	protected Relationship ship;
	/// <summary>
	/// Read only by OnInviteTooltip, which needs it non-null to highlight interests.
	/// </summary>
	public Activity activity;
	UILabel nameLabel;
	public bool isScrollable = true;
	
	/// <summary>
	/// Adds a name button beside the portrait and returns its first label, inactive ones included.
	/// It reads profilePic, so a draw method must run first. The offset is the portrait's x scale
	/// plus 10: a portrait scaled 64 puts the name at x = 74. `size` scales the label on both x and
	/// y.
	/// </summary>
	public UILabel ShowName(int size)
	{
		GameObject namePrefab = (GameObject)Resources.Load("Panels/Components/NameButton");
		namePrefab = NGUITools.AddChild(gameObject, namePrefab);
		
		UILabel[] uiLabels = namePrefab.GetComponentsInChildren<UILabel>(true);
		uiLabels[0].text = character.GetFullName().ToUpper();
		uiLabels[0].transform.localScale = new Vector3(size,size,0f);
		namePrefab.GetComponent<GUIProfileManager>().ID = character.ID;
		
		float neededScale = profilePic.transform.localScale.x + 10f;
		
		namePrefab.transform.localPosition = new Vector3(neededScale,0f,0f);
		nameLabel = uiLabels[0];
		
		return nameLabel;
	}
	
	public GameObject DrawProfilePicture(picSizes t, bool showRelationship = true)
	{
		// Passing false for invitePage selects the ordinary tooltip.
		return DrawProfilePicture(t, showRelationship, false);
	}
	
	public GameObject DrawProfilePicture(picSizes t, bool showRelationship, bool invitePage)
	{		
		// Instantiate
		GameObject picContents;
		// Picks the prefab by size. Normal, and any other value, falls through to the default
		// prefab.
		if (t == picSizes.Large)
			picContents = (GameObject)Resources.Load("Panels/Components/ProfilePicContentsLrg");
		else if (t == picSizes.SmallMed)
			picContents = (GameObject)Resources.Load("Panels/Components/ProfilePicContentsSmMedium");
		else if (t == picSizes.Small)
			picContents = (GameObject)Resources.Load("Panels/Components/ProfilePicContentsSmall");
		else
			picContents = (GameObject)Resources.Load("Panels/Components/ProfilePicContents");
		picContents = NGUITools.AddChild(gameObject, picContents);
		picContents.name = "ProfilePicContents";
		// Keeps the prefab's x and y but forces z to -1.
		picContents.transform.localPosition = new Vector3(picContents.transform.localPosition.x, picContents.transform.localPosition.y, -1.0f);
		
		UISprite[] uiSprites = picContents.GetComponentsInChildren<UISprite>(true);
		UITexture[] uiTextures = picContents.GetComponentsInChildren<UITexture>(true);
		for (int i = 0; i < uiSprites.Length; i++)
		{
			if (uiSprites[i].name == "RankBG")
			{
				// Tints by rank against the player's total rank. With a total rank of 5, rank 7 or
				// more is red, 4 to 6 green, and 3 or less dark gray.
				if (character.CareerRank > GameMain.Instance.thePlayer.TotalRank + 1)
					uiSprites[i].color = new Color(1.0f, 0.0f, 0.0f, 0.8f);
				else if (character.CareerRank <= GameMain.Instance.thePlayer.TotalRank + 1 && character.CareerRank >=  GameMain.Instance.thePlayer.TotalRank - 1)
					uiSprites[i].color = new Color(0.0f, 1.0f, 0.0f, 0.8f);
				else if (character.CareerRank < GameMain.Instance.thePlayer.TotalRank - 1)
					uiSprites[i].color = new Color(0.1f, 0.1f, 0.1f, 0.8f);
			}
			else if (uiSprites[i].name == "BG" && character.ID != GameMain.Instance.thePlayer.ID && character.myJob != null)
			{
				// Only non-player characters with a job get an indicator. Checks go in order: the
				// player's boss (tinted green), then a character who is their own job's boss, then
				// a coworker on the player's job. With no match, or if the lookups throw a
				// UnityException, the indicator is destroyed. Unity defers Destroy to the end of
				// the frame, so the loop's array stays valid.
				try {
					if(GameMain.Instance.thePlayer.myJob.BossID() == character.ID)
					{
						if(t != picSizes.Large)
							uiSprites[i].spriteName = "SBIndicatorBoss_Sm";
						else
							uiSprites[i].spriteName = "SBIndicatorBoss_Lrg";
						uiSprites[i].color = Color.green;
					}
					else if (character.myJob.BossID() == character.ID)
					{
						if(t != picSizes.Large)
							uiSprites[i].spriteName = "SBIndicatorBoss_Sm";
						else 
							uiSprites[i].spriteName = "SBIndicatorBoss_Lrg";
					}
					else if(GameMain.Instance.stationJobRecords.GetWorkersJob(GameMain.Instance.thePlayer.myJob.JobID).Contains(character.ID))
					{
						if(t != picSizes.Large)
							uiSprites[i].spriteName = "SBIndicatorCoworker_Sm";
						else 
							uiSprites[i].spriteName = "SBIndicatorCoworker_Lrg";
					}
					else
						Destroy(uiSprites[i].gameObject);
				}
				catch (UnityException)
				{
					Destroy(uiSprites[i].gameObject);
				}
			}
		}
		// If several textures are named "Sprite", the last wins. If none is, profilePic stays null
		// and the material assignment below throws.
		for(int i=0; i < uiTextures.Length; i++)
		{
			if(uiTextures[i].name == "Sprite")
			{
				profilePic = uiTextures[i];
			}
		}
				
		// Takes the first slider found, inactive ones included.
		relBar = picContents.GetComponentsInChildren<UISlider>(true)[0];
		relBarFG = relBar.foreground.GetComponent<UIFilledSprite>();
		GUIProfileManager n = picContents.GetComponent<GUIProfileManager>();
		n.ID = character.ID;
		profilePic.material = character.characterPicMat;
		profilePic.material.mainTexture = character.characterPic;
		profilePic.depth = 95;		
		if (invitePage == true)
		{
			UIEventListener.Get(picContents).onHover = OnInviteTooltip;
		}
		else
		{
			UIEventListener.Get(picContents).onHover = OnTooltip;
		}
		// A reference comparison with the player. The bar is kept only for other characters when
		// showRelationship is true; FillBars then sets its value and colour.
		if(character != GameMain.Instance.thePlayer && showRelationship == true)
		{
			ship = GameMain.Instance.relationships.GetRelationship(0, character.ID);
			FillBars();
		}
		else{
			// Removes the bar for the player or when the bar is not wanted.
			Destroy(relBar.gameObject);
		}
		return picContents;
	}
		
	public void DrawProfilePictureRelationships()
	{
		// Relationship-list layout. It writes the upper-case full name into the prefab's first
		// label. The hover tooltip is attached only for non-player characters.
		GameObject picContents = (GameObject)Resources.Load("Panels/Components/ProfilePicContentsRelationship");
		picContents = NGUITools.AddChild(gameObject, picContents);
		picContents.name = "ProfilePicContents";

		UITexture[] uiTextures = picContents.GetComponentsInChildren<UITexture>(true);
		for(int i=0; i < uiTextures.Length; i++)
		{
			if(uiTextures[i].name == "Sprite")
			{
				profilePic = uiTextures[i];
			}
		}
		
		// Unlike the other draw method, this finds only an active slider.
		relBar = picContents.GetComponentInChildren<UISlider>();	
		relBarFG = relBar.foreground.GetComponent<UIFilledSprite>();
		GUIProfileManager n = picContents.GetComponent<GUIProfileManager>();
		n.ID = character.ID;
		profilePic.material = character.characterPicMat;
		profilePic.material.mainTexture = character.characterPic;
		profilePic.depth = 95;
		
		picContents.GetComponentInChildren<UILabel>().text = character.GetFullName().ToUpper();
		if(character != GameMain.Instance.thePlayer)
		{
			ship = GameMain.Instance.relationships.GetRelationship(0, character.ID);
			FillBars();
			UIEventListener.Get(picContents).onHover = OnTooltip;
		}
		else{
			Destroy(relBar.gameObject);
		}
	}
	
	/// <summary>
	/// Hover handler. show = true displays the text and false clears it by passing null. Rank is
	/// green up to one above the player's total rank, else red. Only the first matching of boss,
	/// coworker or hiring manager is added. It reads thePlayer.myJob without a null check.
	/// </summary>
	void OnTooltip(GameObject go, bool show)
	{
		string tooltipString;
		
		if (ship != null)
		{
			tooltipString = "[4c98c8]Your relationship \nwith " + character.FirstName + ": [FFFFFF]" +  ship.Strength.ToString("n0");
			tooltipString += "\n[4c98c8]Spacebook Friends:[ffffff] ";
			if (character.IsSpacebookFriendsWith(0) == true)
				tooltipString += "Yes";
			else
				tooltipString += "No";

			tooltipString += "\n[4c98c8]Their Rank: ";
			if ((character.CareerRank <= GameMain.Instance.thePlayer.TotalRank + 1) )
			{
				tooltipString += "[00FF00]" + character.CareerRank;
			}
			else
			{
				tooltipString += "[FF0000]" + character.CareerRank;
			}
			if (GameMain.Instance.thePlayer.myJob.BossID() == character.ID)
			{
				tooltipString += "\n[008000]This is your boss.";
			}
			else if (GameMain.Instance.stationJobRecords.GetWorkersJob(GameMain.Instance.thePlayer.myJob.JobID).Contains(character.ID))
			{
				tooltipString += "\n[008000]This is your coworker.";
			}
			else if (character.myJob != null && character.myJob.BossID() == character.ID)
			{
				tooltipString += "\n[008000]This is a hiring manager for " + GameMain.Instance.jobs.getJob(character.myJob.JobID).Name;
			}
			
			tooltipString += "\n[4c98c8]Their Interests:[ffffff] ";
			List<CharacterInterest> characterInterests = character.GetTopInterests();
			// Joins interests with commas, greening those that are also the player's top
			// interests. Colour resets to white before each comma so the separators stay white.
			for (int ind = 0; ind < characterInterests.Count; ind++)
			{
				if (GameMain.Instance.thePlayer.IsTopInterest(characterInterests[ind].InterestID) == true)
				{
					tooltipString += "[00FF00]";
				}
				else
				{
					tooltipString += "[FFFFFF]";
				}
				tooltipString += GameMain.Instance.interests.getInterest(characterInterests[ind].InterestID).Name;
				if (ind < characterInterests.Count - 1)
				{
					tooltipString += "[FFFFFF], ";
				}
			}
		}
		else
		{
			tooltipString = "Click here to see their Spacebook profile.";
		}
		
		UITooltip.ShowText(show ? tooltipString : null);
	}
	
	/// <summary>
	/// Same layout as OnTooltip, but the job lines are yellow. Interests are highlighted yellow
	/// when their ID is in the activity's interest list rather than the player's top interests.
	/// </summary>
	void OnInviteTooltip(GameObject go, bool show)
	{
		string tooltipString;
		
		if (ship != null)
		{
			tooltipString = "[4c98c8]Your relationship \nwith " + character.FirstName + ": [FFFFFF]" +  ship.Strength.ToString("n0");
			tooltipString += "\n[4c98c8]Spacebook Friends:[ffffff] ";
			if (character.IsSpacebookFriendsWith(0) == true)
				tooltipString += "Yes";
			else
				tooltipString += "No";

			tooltipString += "\n[4c98c8]Their Rank: ";
			if ((character.CareerRank <= GameMain.Instance.thePlayer.TotalRank + 1) )
			{
				tooltipString += "[00FF00]" + character.CareerRank;
			}
			else
			{
				tooltipString += "[FF0000]" + character.CareerRank;
			}
			if (GameMain.Instance.thePlayer.myJob.BossID() == character.ID)
			{
				tooltipString += "\n[FFFF00]This is your boss.";
			}
			else if (GameMain.Instance.stationJobRecords.GetWorkersJob(GameMain.Instance.thePlayer.myJob.JobID).Contains(character.ID))
			{
				tooltipString += "\n[FFFF00]This is your coworker.";
			}
			else if (character.myJob != null && character.myJob.BossID() == character.ID)
			{
				tooltipString += "\n[FFFF00]This is a hiring manager for " + GameMain.Instance.jobs.getJob(character.myJob.JobID).Name;
			}
			
			tooltipString += "\n[4c98c8]Their Interests:[ffffff] ";
			List<CharacterInterest> characterInterests = character.GetTopInterests();
			List<int> interestsWeCareAbout = activity.GetActivityInterests();
			for (int ind = 0; ind < characterInterests.Count; ind++)
			{
				if (interestsWeCareAbout.Contains(characterInterests[ind].InterestID) == true)
				{
					tooltipString += "[FFFF00]";
				}
				else
				{
					tooltipString += "[FFFFFF]";
				}
				tooltipString += GameMain.Instance.interests.getInterest(characterInterests[ind].InterestID).Name;
				if (ind < characterInterests.Count - 1)
				{
					tooltipString += "[FFFFFF], ";
				}
			}
		}
		else
		{
			tooltipString = "Click here to see their Spacebook profile.";
		}
		
		UITooltip.ShowText(show ? tooltipString : null);
	}
	
	/// <summary>
	/// Passes the scroll delta to the nearest UIDraggablePanel among g's parents. It does nothing
	/// when there is none.
	/// </summary>
	void OnScroll(GameObject g, float delta)
	{
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(g);
		if (drag != null)
			drag.Scroll(delta);
	}
	
	/// <summary>
	/// Maps a strength from -100..100 onto 0..1 by (value + 100) / 200, and colours the bar fill on
	/// the way. 40 gives 0.7 and green; -20 gives 0.4 and red. Exactly 0 gives 0.5 and leaves the
	/// current colour. Inputs outside -100..100 map outside 0..1.
	/// </summary>
	double ConvertForDisplay(double value)
	{
		double val = value;
		val += 100;
		val = val / 200;
		if (val > 0.5)
		{
			relBarFG.color = Color.green;
		}
		else if (val < 0.5)
		{
			relBarFG.color = Color.red;
		}
		return val;
	}
	
	
	public enum picSizes
	{
		/// <summary>
		/// Default size; any value not matched explicitly also loads this prefab.
		/// </summary>
		Normal,
		SmallMed,
		Small,
		Large,
	}
	
	/// <summary>
	/// Sets the slider from the cached relationship strength. Without a relationship it shows 0,
	/// the midpoint 0.5. It skips a null character and the player, and needs relBar from a draw
	/// method.
	/// </summary>
	public void FillBars()
	{
		if(character != null && character != GameMain.Instance.thePlayer)
		{
			if (ship != null)
			{
				relBar.sliderValue = (float)(ConvertForDisplay(ship.Strength));
			}
			else
			{
				relBar.sliderValue = (float)(ConvertForDisplay(0.0f));
			}
		}
	}
	
}
