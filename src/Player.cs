/*
 * Holds the player's own game state on top of the shared Character data and runs the player's
 * daily checks: action budget, extra-action pricing, shop-item rewards, expiry and recycle or
 * repair prices, romance status, and aspirations. Create seeds a new player and writes it with
 * Save, which serializes the object to XML, encrypts the text and writes it as UTF-8. Load
 * reverses those steps and returns a fresh instance. CheckProgress is the turn-level entry point:
 * it evaluates aspirations first, then skill level-ups, then job mastery, and finally refreshes
 * the job panel. Most methods read shared game state through GameMain.Instance, such as station
 * time, the shop catalogue, relationships and NPCs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;

using UnityEngine;

/// <summary>
/// Saved whole through XmlSerializer, so every public field here is written into the save file;
/// renaming or retyping one changes the XML element it maps to.
/// </summary>
[Serializable]
public class Player : Character
{

	/// <summary>
	/// Initialised to -1; BuyActions adds purchased actions directly onto whatever value it holds.
	/// </summary>
	public int TodayActions = -1;

	/// <summary>
	/// AspirationReplaceCost multiplies this count by 50.
	/// </summary>
	public int AspirationsReplaced;
	
	/// <summary>
	/// CheckAspirations keeps generating aspirations until the number of unachieved ones reaches
	/// this value.
	/// </summary>
	public int AspirationsTotalTarget = 3;
	/// <summary>
	/// Serialized as a MessageThreads element holding one MessageThread element per thread;
	/// getMessageThread and getMessageThreadWithNPC search this list linearly.
	/// </summary>
	[XmlArray("MessageThreads")]
	[XmlArrayItem(typeof(CharacterSBMsgThread), ElementName = "MessageThread")]
	public List<CharacterSBMsgThread> MessageThreads = new List<CharacterSBMsgThread>();
	public bool ShouldIgnoreWork = true;

	public PlayerAvatar myAvatar;

	public string ProfileDescriptionLine = "THIS IS YOUR SPACEBOOK PROFILE";
	
	/// <summary>
	/// Raised by BuyActions; each unit adds one more multiple of the combined rank to
	/// ExtraActionCost.
	/// </summary>
	public int extraActionsBoughtToday;
	
	public bool ReachedOutOfActions;
	public bool EverWorked;
	public bool HasEatenLately;
	public int DaysSinceLastEaten;
	
	
    public int NoOfRomances;
	
	
	public Player()
	{
	}
		
	#region Properties

	/// <summary>
	/// Per-day cap taken from the station clock, not the real clock: 6 on Saturday and Sunday, 4 on
	/// other days.
	/// </summary>
	public int MaxActions
	{
		get
		{
			int actions = 0;

			if(GameMain.Instance.theStation.stationTime.DayOfWeek == System.DayOfWeek.Saturday || GameMain.Instance.theStation.stationTime.DayOfWeek == System.DayOfWeek.Sunday)
				actions = 6;
			else
				actions = 4;
			
			return actions;
		}
	}
	
	/// <summary>
	/// The combined rank is one more than the higher of CareerRank and CharismaRank, and the price
	/// grows with the actions already bought today. Example: CareerRank 2, CharismaRank 1 and one
	/// action bought so far gives (1 + 1) * (2 + 1) * 100 = 600.
	/// </summary>
	public int ExtraActionCost
	{
		get
		{
			int CombinedRank = 0;

			if (CareerRank >= CharismaRank)
			{
				CombinedRank = CareerRank + 1;
			}
			else
			{
				CombinedRank = CharismaRank + 1;
			}

			int cost = ((extraActionsBoughtToday + 1) * CombinedRank) * 100;
			return cost;
		}
	}
		
	#endregion
	
	#region methods

	/// <summary>
	/// Seeds a new player's starting state and immediately saves it to playerDataFilePath,
	/// returning this same object. Names are defaulted only when FirstName is null, so an existing
	/// first name is kept along with whatever LastName holds.
	/// </summary>
	public Player Create(string playerDataFilePath, string profilePicsPath)
	{

		if(FirstName == null)
		{
			FirstName = "NoName";
			LastName = "AnyPerson";
		}
		
		
		Happiness = -25;
		// Unity's integer Random.Range excludes the upper bound, so starting health falls in -30
		// to 29.
		Health = UnityEngine.Random.Range(-30, 30);
		
		// Only the Spacebook object is replaced; the asset and skills below are appended to the
		// lists already on the character.
		this.mySpacebook = new CharacterSpacebook();
		
		CharacterAsset myAsset = new CharacterAsset();
		myAsset.AssetID = 3;
		myAsset.Quantity = 1;
		this.myAssets.Add(myAsset);
		
		this.fixedAttribute.Attrib = Character.FixedAttribIndex.Quirkiness;
		
			ShouldIgnoreWork = true;

			//give player 3 random skills
			List<int> GivenSkillIDs = new List<int>();

			// Draws three distinct skill IDs from 2 to 11, redrawing any repeat; with ten possible
			// IDs and only three picks, the redraw loop always finds a free one. Each skill starts
			// with 8 XP.
			for(int i = 0; i < 3; i++)
			{
				int skillId = UnityEngine.Random.Range(2, 12);

				while(GivenSkillIDs.Contains(skillId))
				{
					skillId = UnityEngine.Random.Range(2, 12);
				}

				GivenSkillIDs.Add(skillId);

				CharacterSkill skill = new CharacterSkill();
				skill.SkillID = skillId;
				skill.SkillXP = 8;
				this.mySkills.Add(skill);
			}

		
		return this.Save(playerDataFilePath);
		
	}
	
	/// <summary>
	/// Reads the whole file, decrypts it with Utility.DecryptXML and deserializes a new Player; the
	/// current instance is left untouched, so callers must use the returned object.
	/// </summary>
	public Player Load(string path)
	{

		Debug.Log("[Loading YOU, the player...]");

		XmlSerializer serializer = new XmlSerializer(typeof(Player));
		using (StreamReader reader = new StreamReader(path))
		{
			string encryptedXML = reader.ReadToEnd();
			reader.Close();

			encryptedXML = Utility.DecryptXML(encryptedXML);

			return serializer.Deserialize(new StringReader(encryptedXML)) as Player;
		}
	}
	
	/// <summary>
	/// Serializes into memory first, encrypts the whole XML string with Utility.EncryptXML, then
	/// writes its UTF-8 bytes. FileMode.Create replaces any existing file at path, so a save always
	/// overwrites rather than appends. Returning this lets Create hand back the saved object.
	/// </summary>
	public Player Save (string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(Player));
		using (StringWriter textWriter = new StringWriter())
		{
			using (FileStream fileStream = new FileStream(path, FileMode.Create))
			{
				serializer.Serialize(textWriter, this);

				string xmlString = textWriter.ToString();

				//encrypt the xml file

				xmlString = Utility.EncryptXML(xmlString);

				// The byte count is computed from the same string as the byte array, so the whole
				// encoded text is written.
				fileStream.Write(UTF8Encoding.UTF8.GetBytes(xmlString), 0, UTF8Encoding.UTF8.GetByteCount(xmlString));
				fileStream.Close();
			}
			textWriter.Close();
		}
		
		return this;
	}	
		
	/// <summary>
	/// Charges cost through SpendKarmaCreds with a log label, then credits the actions to today's
	/// pool and to the purchase counter, which raises the next ExtraActionCost. The side panel is
	/// refreshed last so it shows the new totals.
	/// </summary>
	public void BuyActions(int actions, int cost)
	{
		
		SpendKarmaCreds(cost, "Bought " + actions + " Actions");
		TodayActions += actions;
		extraActionsBoughtToday += actions;
	
		GameMain.Instance.peripheralInfoPanel.setDisplay();
	}
	
	/// <summary>
	/// Returns the first thread whose ThreadID matches, or null when none does;
	/// getMessageThreadWithNPC does the same on FriendID.
	/// </summary>
	public CharacterSBMsgThread getMessageThread(int ID)
	{
		foreach(CharacterSBMsgThread thread in this.MessageThreads)
		{
			if(thread.ThreadID == ID) return thread;
		}
		return null;
	}
	
	public CharacterSBMsgThread getMessageThreadWithNPC(int ID)
	{
		foreach(CharacterSBMsgThread thread in this.MessageThreads)
		{
			if(thread.FriendID == ID) return thread;
		}
		return null;
	}
	
	/// <summary>
	/// Aspirations are checked and rewarded first, so any changes their rewards make are already in
	/// place when skill and job progress are checked; the job panel is refreshed after all three.
	/// </summary>
	public void CheckProgress()
	{
		CheckAspirations();
		
		CheckSkillsProgress();
		CheckJobsProgress();

		GameMain.Instance.playerActions.UpdateJobPanel();
	}
	
	/// <summary>
	/// Gathers every skill reporting HasLevelledUp into one list, so the player gets a single
	/// interrupt covering all of them. The contextual tutorial step is shown only while contextual
	/// tutorials are on and the levelledSkill step is still false.
	/// </summary>
	public void CheckSkillsProgress()
	{
		List<CharacterSkill> LeveledUpSkills = new List<CharacterSkill>();
		for(int i = 0; i < mySkills.Count; i++)
		{
			if(mySkills[i].HasLevelledUp()==true)
			{
				LeveledUpSkills.Add(mySkills[i]);
				
				if(GameMain.Instance.playerTutorialProgress.displayContextualTutorial == true)
				{
					if(GameMain.Instance.playerTutorialProgress.levelledSkill == false)
					{
						GameMain.Instance.tutorialController.ShowStep_levelledSkill();
					}			
				}
			}

		}
		
		if(LeveledUpSkills.Count > 0)
		{
			GameMain.Instance.playerActions.SkillsLevelUpInterrupt(LeveledUpSkills);
		}
	}
	
	/// <summary>
	/// Expects myJob to be set; the job level-up interrupt fires whenever it reports mastery.
	/// </summary>
	public void CheckJobsProgress()
	{
		if(myJob.HasMastered())
		{
				GameMain.Instance.playerActions.JobLevelUpInterrupt();
		}
	}
		
	/// <summary>
	/// Repeats cost more: the factor starts at 1 and gains 1 for every entry in myLastEvents with
	/// the same Type and a RefID equal to the activity's ID. Example: base cost 20 with two
	/// matching past events gives 20 * 3 = 60. An empty history leaves the base cost.
	/// </summary>
	public int AdjustedActivityCostKarmaCreds(Activity activity)
	{
		int factor = 1;
		int cost = activity.CostKarmaCreds;
		
		if(myLastEvents.Count > 0)
		{
			for(int i=myLastEvents.Count-1;i>=0;i--)
			{
				if((myLastEvents[i].Type == activity.Type) && (myLastEvents[i].RefID == activity.ID))
				{
					factor++;
				}
			}
		}
			
		int finalCost = cost * factor;
			
		return finalCost;
	}
	
	/// <summary>
	/// Applies the daily dating effects and returns the text to show; the result is empty when the
	/// player is not dating or RelationshipWith is -1. Seeing the partner today gives +4 happiness.
	/// Otherwise the player gets +2 happiness and the partner gets 30 jealousy, and the wording
	/// depends on whether IncreaseJealousy reports that hurt behaviour developed.
	/// </summary>
	public string CheckRomanticPartnerStatus()
	{
		string infoString = string.Empty;
		
		if((RelationshipStatus == (int)RelationshipType.dating) && (RelationshipWith != -1))
		{
			Relationship relationship = GameMain.Instance.relationships.GetRelationship(0, RelationshipWith);
			
			Character dater = GameMain.Instance.GetCharacter(RelationshipWith);
			
			bool spenttimeWith = false;
			
			// Scans all of today's contacts without stopping early; a single match is enough to
			// set the flag.
			foreach(CharacterSeenToday person in peopleSeenToday)
			{
				if(person.ID == RelationshipWith)
				{
					spenttimeWith = true;
				}
			}
			
			//happiness for continuing dating
			
			if(spenttimeWith)
			{
				AdjustVariableAttribute(VariableAttribIndex.Happiness, 4, "Continued relationship with " + dater.FirstName);
				
				infoString = infoString + "GAINED HAPPINESS FOR CONTINUING ROMANTIC RELATIONSHIP WITH " + dater.FirstName;
			
				// Measured in station time, so the commitment achievement fires only on a day the
				// partner was seen, more than 21 days after dating began.
				TimeSpan dateStartDif = GameMain.Instance.theStation.stationTime - relationship.startedDating;
				
				if(dateStartDif.TotalDays > 21)
				{
					Steamworks.DoAchievement("ACH_MISC_COMMITMENT");	
				}
				
			}else{
				
				AdjustVariableAttribute(VariableAttribIndex.Happiness, 2, "Continued relationship with " + dater.FirstName);
				
				infoString = infoString + "GAINED HAPPINESS FOR CONTINUING ROMANTIC RELATIONSHIP WITH " + dater.FirstName.ToUpper();
				
				bool developgedHurtBehavior = relationship.IncreaseJealousy(30, RelationshipWith);
				
					if(developgedHurtBehavior)
					{
						infoString = infoString + ", BUT THEY'RE FEELING HURT AND NEGLECTED BY YOU.";
					}else{
						infoString = infoString + ", BUT THEY FEEL A BIT JEALOUS YOU DIDN'T SEE THEM TODAY.";
					}
			}
			
				// Checked whether or not the partner was seen: more than 10 turns since the last
				// romantic event appends a request line. Example: last romantic turn 5 triggers it
				// at turn 16 but not at turn 15.
				if(GameMain.Instance.theStation.TurnsTaken > (relationship.LastRomanticThingTurn + 10))
				{
					infoString = infoString + "\n" + dater.FirstName + 
					" WANTS TO DO MORE ROMANTIC EVENTS WITH YOU.".ToUpper();
				}
				
		}
		
		return infoString;
	}
	
	/// <summary>
	/// Uses the same 10-turn gap as CheckRomanticPartnerStatus. Once the gap has passed,
	/// Random.Range(0, 100) &gt; 40 sends a message through spacebookMessages with the partner's ID
	/// on 59 of 100 draws (41 to 99). The last argument is drawn from 6 to 13.
	/// </summary>
	public void CheckRomanticPartnerEvents()
	{
		if((RelationshipStatus == (int)RelationshipType.dating) && (RelationshipWith != -1))
		{
			Relationship relationship = GameMain.Instance.relationships.GetRelationship(0, RelationshipWith);
			
			Character dater = GameMain.Instance.GetCharacter(RelationshipWith);
			
			if(GameMain.Instance.theStation.TurnsTaken > (relationship.LastRomanticThingTurn + 10))
			{
				if(UnityEngine.Random.Range(0, 100) > 40)
				{
					GameMain.Instance.spacebookMessages.SendMessage(
					dater.ID,
					0, 
					null,
					true,
					UnityEngine.Random.Range(6, 14));
				}
			}			
		}
	}
	
	/// <summary>
	/// Walks every owned asset whose catalogue entry has RecurringEffect and is not marked expired.
	/// Rewards are granted only while Quantity is above 0 and fewer than 10 whole days
	/// (TimeSpan.Days) have passed since purchase. Each rewarding item adds its name and its
	/// DoRewards text on new lines; if nothing paid out, the whole result is replaced by " NONE.".
	/// </summary>
	public string DoDailySHOPRewards()
	{
		string infoString = string.Empty;
		
		bool anyRewards = false;
		
			foreach(CharacterAsset asset in myAssets)
			{
				if((GameMain.Instance.shopAssets.getAsset(asset.AssetID).RecurringEffect) && (!asset.expired))
				{
					// The asset with ID 28 grants one randomly drawn reward instead of the Rewards
					// listed in its catalogue entry.
					if(GameMain.Instance.shopAssets.getAsset(asset.AssetID).AssetID == 28)
					{
						//random item!
						
						TimeSpan stationUsedDif = GameMain.Instance.theStation.stationTime - asset.dateBought;
						
						if(asset.Quantity > 0 && stationUsedDif.Days < 10)
						{
							anyRewards = true;
							
							infoString = infoString + "\n" + GameMain.Instance.shopAssets.getAsset(asset.AssetID).Name;
							
							Reward reward = new Reward();
							
							// Range(0, 4) yields 0 to 3 with equal odds: attribute 0 by 50,
							// attribute 4 by 50, charisma by 50, or 200 XP to one of the player's
							// existing skills.
							int rewardChance = UnityEngine.Random.Range(0,4);
								
								switch(rewardChance)
								{
									case 0:
										reward.Type = "Attribute";
										reward.ID = 0;
										reward.Value = 50;
										break;
									case 1:
										reward.Type = "Attribute";
										reward.ID = 4;
										reward.Value = 50;
										break;
									case 2:
										reward.Type = "Charisma";
										reward.ID = 0;
										reward.Value = 50;
										break;
									case 3:
										int RandomSkillNo = UnityEngine.Random.Range(0,mySkills.Count);
										CharacterSkill skill = mySkills[RandomSkillNo];
										reward.Type = "Skill";
										reward.ID = skill.SkillID;
										reward.Value = 200;
										break;
									default:
										reward.Type = "Attribute";
										reward.ID = 0;
										reward.Value = 50;
										break;
								}
							
							List<Reward> rewards = new List<Reward>();
							rewards.Add(reward);
							infoString += DoRewards(rewards, "Daily Item Random Reward");
							
						}
						
					}else{
						
						TimeSpan stationUsedDif = GameMain.Instance.theStation.stationTime - asset.dateBought;
						
						if(asset.Quantity > 0 && 
							stationUsedDif.Days < 10)
						{
							anyRewards = true;
							
							infoString = infoString + "\n" + GameMain.Instance.shopAssets.getAsset(asset.AssetID).Name;
							infoString += DoRewards(GameMain.Instance.shopAssets.getAsset(asset.AssetID).Rewards, "Daily Item Reward");
						}
					}
				}
			}			
		
		if(!anyRewards)
		{
			infoString = " NONE.";
		}
				
		return infoString;
	}

	/// <summary>
	/// Finds the given asset by reference among myAssets and reports AssetExpiry minus the floored
	/// days since purchase. Example: expiry 10 with 3.7 days elapsed gives 10 - 3 = 7 DAYS LEFT. A
	/// negative result shows EFFECTS HAVE EXPIRED, while exactly 0 still shows 0 DAYS LEFT. An
	/// asset not in the list gives an empty string.
	/// </summary>
	public string GetAssetDaysLeft(CharacterAsset myAsset)
	{
		foreach(CharacterAsset asset in myAssets)
		{
			if(asset == myAsset)
			{
				TimeSpan stationUsedDif = GameMain.Instance.theStation.stationTime - asset.dateBought;

				int daysLeft = GameMain.Instance.shopAssets.getAsset(asset.AssetID).AssetExpiry - (int)Math.Floor(stationUsedDif.TotalDays);

				if(daysLeft < 0)
				{
					return "EFFECTS HAVE EXPIRED";
				}

				return daysLeft + " DAYS LEFT";
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Uses the same days-left formula as GetAssetDaysLeft but treats 0 as expired. It sets the
	/// expired flag so that this method and DoDailySHOPRewards skip the item afterwards, and it
	/// gathers all newly expired names into one popup.
	/// </summary>
	public void CheckAssetExpiry()
	{
		bool showNotification = false;
		string infoString = string.Empty;

			foreach(CharacterAsset asset in myAssets)
			{
				if((GameMain.Instance.shopAssets.getAsset(asset.AssetID).RecurringEffect) && (!asset.expired))
				{
					TimeSpan stationUsedDif = GameMain.Instance.theStation.stationTime - asset.dateBought;

					int daysLeft = GameMain.Instance.shopAssets.getAsset(asset.AssetID).AssetExpiry - (int)Math.Floor(stationUsedDif.TotalDays);

					if(daysLeft <= 0)
					{
						showNotification = true;
						infoString = infoString + GameMain.Instance.shopAssets.getAsset(asset.AssetID).Name + "\n";
						asset.expired = true;
					}
				}
			}
			

			
		if(showNotification)
		{
			string notification = "The following items are no longer effective:\n";
			notification += infoString;
			notification += "\nIf you would like to repair them, you may do so at the amazing price of: their original market value.";

			GameMain.Instance.guiController.windows.CreateOverlayPopup("WARNING: EXPIRED INVENTORY ITEMS", notification, false);

		}
		
	}

	//SHOP INVENTORY METHODS

	public int RecycleAssetCost(int myAssetID)
	{
		// Returns 0 when the player does not own the asset, or when a recurring item has already
		// expired. For an active recurring item, the purchase price is spread over AssetExpiry
		// days and 90% of the unused days' share is returned, rounded up. Example: price 100,
		// expiry 10 and 3.5 days used gives daysLeft 7, and 10 * 7 * 0.9 = 63. Other items return
		// 10% of the price, rounded up, so a price of 95 gives 10.
		int cost = 0;

		CharacterAsset asset = this.GetMyAsset(myAssetID);
		Asset thisAsset = GameMain.Instance.shopAssets.getAsset(myAssetID);

		if(asset != null)
		{
			if(thisAsset.RecurringEffect)
			{
				if(!asset.expired)
				{
					TimeSpan stationUsedDif = GameMain.Instance.theStation.stationTime - asset.dateBought;
					
					int daysLeft = thisAsset.AssetExpiry - (int)Math.Floor(stationUsedDif.TotalDays);

					double recycleVal = GameMain.Instance.shopAssets.getAsset(myAssetID).PurchaseCostKarmaCreds;

					recycleVal *= (1.0 / thisAsset.AssetExpiry); //essentially a spread of the cost of the item over the duration

					recycleVal = recycleVal * daysLeft * 0.9;

					cost = Convert.ToInt32(Math.Ceiling(recycleVal));
				}
			}else{

				double recycleVal = (float)GameMain.Instance.shopAssets.getAsset(myAssetID).PurchaseCostKarmaCreds * 0.1;

				cost = Convert.ToInt32(Math.Ceiling(recycleVal));
			}
		}

		return cost;
	}

	/// <summary>
	/// Reads the owned asset's expired flag, so it expects the player to own the asset. For an
	/// active recurring item it charges 90% of the price share for whole days used, rounded up; an
	/// expired one costs the full purchase price. Example: price 100, expiry 10 and 4 days used
	/// gives 10 * 4 * 0.9 = 36. Non-recurring items return 0.
	/// </summary>
	public int RepairAssetCost(int myAssetID)
	{
		CharacterAsset asset = this.GetMyAsset(myAssetID);

		Asset myAsset = GameMain.Instance.shopAssets.getAsset(myAssetID);

		int repairCost = 0;

		if(myAsset.RecurringEffect)
		{
			if(!asset.expired)
			{
				TimeSpan stationUsedDif = GameMain.Instance.theStation.stationTime - asset.dateBought;

				int daysUsed = (int)Math.Floor(stationUsedDif.TotalDays);

				double repairVal = GameMain.Instance.shopAssets.getAsset(myAssetID).PurchaseCostKarmaCreds;
				
				repairVal *= (1.0 / myAsset.AssetExpiry);
				
				repairVal = repairVal * daysUsed * 0.9;
				
				repairCost = Convert.ToInt32(Math.Ceiling(repairVal));

				// Days used can exceed AssetExpiry before CheckAssetExpiry flags the item, and
				// this cap keeps the repair cost no higher than the purchase price.
				if(repairCost > myAsset.PurchaseCostKarmaCreds)
				{
					repairCost = myAsset.PurchaseCostKarmaCreds;
				}
				
			}else{
				
				repairCost = myAsset.PurchaseCostKarmaCreds;
			}
		}

		return repairCost;
	}
	
	//END SHOP METHODS
	
	public string DisplayRewardText(List<Reward> rewards)
	{
		// Builds one display line per reward and applies nothing. Attribute rewards appear only
		// for Happiness and Health and are shown through ScaledAttribute; Job rewards appear only
		// when ID is -1; other types add nothing. Positive values get a leading +, while zero
		// prints bare, and an Interest reward shows ++ only for a positive value and -- otherwise.
		string info = string.Empty;
		
		foreach(Reward reward in rewards)
		{
			switch(reward.Type)
			{
				case "Attribute":
					
					if(reward.ID == (int)VariableAttribIndex.Happiness || reward.ID == (int)VariableAttribIndex.Health)
					{
						info = info + CharacterSupportMethods.GetAttributeName( reward.ID).ToUpper() + ": ";
						if(reward.Value > 0)
						{
							info = info + "+" + ScaledAttribute(reward.Value) + "\n";
						}else{
							info = info + ScaledAttribute(reward.Value) + "\n";
						}
					}
					break;
				case "Skill":
					info = info + "SKILL: "
						+ GameMain.Instance.skills.SkillName(reward.ID).ToUpper() + ": ";
						
						if(reward.Value > 0)
						{
							info = info + "+" + reward.Value + "\n";
						}else{
							info = info + reward.Value + "\n";
						}
						
					break;
				case "Interest":
					info = info + "INTEREST: "
						+ GameMain.Instance.interests.getInterest(reward.ID).Name.ToUpper();
						
						if(reward.Value > 0)
						{
							info = info + "++\n";
						}else{
							info = info + "--\n";
						}
						
					break;
				case "Job":
					if(reward.ID == -1)
					{
						info = info + "CURRENT JOB XP: +" + reward.Value + "\n";
					}
					break;
				case "KarmaCreds":
						info = info + "KARMACREDS: ";
						
						if(reward.Value > 0)
						{
							info = info + "+" + reward.Value + "\n";
						}else{
							info = info + reward.Value + "\n";
						}
						
					break;
				case "Charisma":
						info = info + "CHARISMA: ";
						
						if(reward.Value > 0)
						{
							info = info + "+" + reward.Value + "\n";
						}else{
							info = info + reward.Value + "\n";
						}
						
					break;
			}		
		}
		
		return info;
	}
		
	/// <summary>
	/// Grows linearly with past replacements: the first replacement is free, and the third costs 50
	/// * 2 = 100.
	/// </summary>
	public int AspirationReplaceCost()
	{
		int cost = 50 * this.AspirationsReplaced;
		
		return cost;
	}
	
	/// <summary>
	/// The index is a position within CurrentAspirations, the unachieved subset, not within
	/// myAspirations; it is -1 if the ID is absent. The list is rebuilt on every loop step.
	/// </summary>
	public int GetAspirationIndex(int aspID)
	{
		for(int i=0;i<CurrentAspirations().Count;i++)
		{
			if(CurrentAspirations()[i].ID == aspID)
			{
				return i;
			}
		}
		
		return -1;
	}
	
	#region Aspirations
	
	/// <summary>
	/// Returns a new list on each call, so adding to or removing from it leaves myAspirations
	/// unchanged, though the aspiration objects are shared.
	/// </summary>
	public List<CharacterAspiration> CurrentAspirations()
	{
		List<CharacterAspiration> result = new List<CharacterAspiration>();
		
		for(int i=0;i<myAspirations.Count;i++)
		{
			if(!myAspirations[i].Achieved)
			{
				result.Add(myAspirations[i]);
			}
		}
		
		return result;
	}
	
	public int UnachievedAspirations()
	{
		return CurrentAspirations().Count;
	}
	
	/// <summary>
	/// Tests each unachieved aspiration against its catalogue condition, marks matches Achieved,
	/// grants their Rewards, then generates new aspirations until UnachievedAspirations reaches
	/// AspirationsTotalTarget. The alert shows completed and new aspirations together, or only the
	/// new ones when nothing was completed. Condition fields with no branch here stay unachieved.
	/// </summary>
	public void CheckAspirations()
	{
		List<CharacterAspiration> NewCompletedAspirations = new List<CharacterAspiration>();
		List<CharacterAspiration> NewAspirationsGenerated = new List<CharacterAspiration>();
		
		for(int i=0;i<myAspirations.Count;i++)
		{
			if(!myAspirations[i].Achieved)
			{
				Aspiration asp = GameMain.Instance.aspirations.GetAspiration(myAspirations[i].ID);
			
				switch(asp.Type)
				{
					case "Special":
						if(asp.ConditionField == "Likes")
						{
							
							// Achieved when any fetched status has strictly more likers than
							// ConditionValue; with ConditionValue 3, a status needs 4 likes.
							List<SpacebookEntry> statuses = GameMain.Instance.spacebook.getStatusesFor(0, myAspirations[i].Target);
								
							for(int j=0;j<statuses.Count;j++)
							{
								if(statuses[j].LikedBy.Count > asp.ConditionValue)
								{
									myAspirations[i].Achieved = true;
									NewCompletedAspirations.Add(myAspirations[i]);
									Steamworks.DoAchievement("ACH_MISC_FOUR_LIKES");
									break;
								}
							}
						
						}else if(asp.ConditionField == "isSpacebookFriends")
						{
							Relationship rel = GameMain.Instance.relationships.GetRelationship(0, myAspirations[i].Target);
							
							if(rel != null)
							{
								if(rel.isSpacebookFriends)
								{
									myAspirations[i].Achieved = true;
									NewCompletedAspirations.Add(myAspirations[i]);
									
									// The first-name check only picks the extra achievement; the
									// aspiration is achieved either way.
									if(GameMain.Instance.npcs.GetNPC(myAspirations[i].Target).FirstName == "Astra")
									{
										Steamworks.DoAchievement("ACH_NEWB_ADD_ASTRA");
									}
								}
							}
							
						}else if(asp.ConditionField == "myAssets")
						{
							// Fixed at 6 owned assets, independent of ConditionValue.
							if(this.myAssets.Count >= 6)
							{
								myAspirations[i].Achieved = true;
								NewCompletedAspirations.Add(myAspirations[i]);
							}
						}
						break;
					case "NPC":
						// Fetched once for all NPC conditions. isDating and Strength dereference
						// it directly, so those aspirations need an existing relationship;
						// isSpacebookFriends allows for null.
						Relationship relationship = GameMain.Instance.relationships.GetRelationship(0, myAspirations[i].Target);
						
						if(asp.ConditionField == "isDating")
						{
							if(relationship.isDating)
							{
								myAspirations[i].Achieved = true;
								NewCompletedAspirations.Add(myAspirations[i]);
							}
						}else if(asp.ConditionField == "Strength")
						{
							if(relationship.Strength >= Convert.ToInt32(asp.ConditionValue))
							{
								myAspirations[i].Achieved = true;
								NewCompletedAspirations.Add(myAspirations[i]);
							}
						}else if(asp.ConditionField == "isSpacebookFriends")
						{
							if(relationship != null)
							{
								if(relationship.isSpacebookFriends)
								{
									myAspirations[i].Achieved = true;
									NewCompletedAspirations.Add(myAspirations[i]);
								}
							}
						}else if(asp.ConditionField == "mentions")
						{
							List<SpacebookEntry> statuses = GameMain.Instance.spacebook.getStatusesFor(myAspirations[i].Target);
								
							for(int j=0;j<statuses.Count;j++)
							{
								// A status counts only if it is newer than the aspiration's own
								// Timestamp and its TargetNPCIDs include 0.
								if(DateTime.Compare(statuses[j].Timestamp, myAspirations[i].Timestamp) > 0 && statuses[j].TargetNPCIDs.Contains(0))
								{
									myAspirations[i].Achieved = true;
									NewCompletedAspirations.Add(myAspirations[i]);
									break;
								}
							}
						}
						break;
					case "Item":
						if(this.CheckAssetOwnership(myAspirations[i].Target))
						{

							myAspirations[i].Achieved = true;
							NewCompletedAspirations.Add(myAspirations[i]);
						}
						break;
					case "Attribute":
						// Target holds the attribute index, and AttributeValue the threshold fixed
						// when the aspiration was generated.
						if(this.getAttributeValue(myAspirations[i].Target) >= myAspirations[i].AttributeValue)
						{

							myAspirations[i].Achieved = true;
							NewCompletedAspirations.Add(myAspirations[i]);
						}
						break;
					case "Job":
						// Job aspirations require the current job to equal Target; currentJobID is
						// met simply by holding that job, while isMaster also needs it mastered.
						if(this.myJob.JobID == myAspirations[i].Target)
						{
							if(asp.ConditionField == "isMaster")
							{
								if(myJob.isMaster)
								{
									myAspirations[i].Achieved = true;
									NewCompletedAspirations.Add(myAspirations[i]);
								}
							}else if(asp.ConditionField == "currentJobID")
							{
								myAspirations[i].Achieved = true;
								NewCompletedAspirations.Add(myAspirations[i]);
							}
						}
						break;
				}
			}
		}
		
		// Rewards are granted after the scan, once per aspiration completed in this call, in
		// completion order.
		for(int i=0;i<NewCompletedAspirations.Count;i++)
		{
			this.DoRewards(GameMain.Instance.aspirations.GetAspiration(NewCompletedAspirations[i].ID).Rewards, "Completed aspiration");
		}
		
		// Ends because each GenerateAspiration call adds exactly one unachieved aspiration to
		// myAspirations.
		while(this.UnachievedAspirations() < this.AspirationsTotalTarget)
		{
			CharacterAspiration newAsp = this.GenerateAspiration(false);
			NewAspirationsGenerated.Add(newAsp);
		}
		
		if(NewCompletedAspirations.Count > 0)
		{
			GameMain.Instance.playerActions.DisplayAspirationChangeAlert(NewCompletedAspirations,NewAspirationsGenerated);	
		}else if(NewAspirationsGenerated.Count > 0)
		{
			GameMain.Instance.playerActions.DisplayAspirationChangeAlert(null,NewAspirationsGenerated);
		}

		// Counts only aspirations completed in this single call.
		if(NewCompletedAspirations.Count >= 4) //at ONCE?!
		{
			Steamworks.DoAchievement("ACH_MISC_ASPIRATIONS");
		}
	}
	
	/// <summary>
	/// Skips achieved entries, so an ID the player has already completed can be drawn again by
	/// GenerateAspiration.
	/// </summary>
	public CharacterAspiration GetAspirationByID(int ID)
	{
		foreach(CharacterAspiration asp in myAspirations)
		{
			if(asp.ID == ID && !asp.Achieved) return asp;
		}
		
		return null;
	}
	
	/// <summary>
	/// Draws catalogue IDs from 1 to Aspirations.Count - 1 until one is not among the player's
	/// unachieved aspirations, then builds it. The draw has no cap, so at least one ID in that
	/// range must be free.
	/// </summary>
	public CharacterAspiration GenerateAspiration(bool looped)
	{
		int chosenAsp = 0;
		
		do
		{
			chosenAsp = UnityEngine.Random.Range(1,GameMain.Instance.aspirations.Aspirations.Count);
		}while(this.GetAspirationByID(chosenAsp) != null);
		
		return GenerateAspiration(chosenAsp, looped);
	}
	
	/// <summary>
	/// Fills in a target for aspiration asp_id according to its Type and ConditionField, and adds
	/// it to myAspirations only once a target is settled. When no suitable target exists, it
	/// returns GenerateAspiration(true), which draws a fresh random ID; looped only switches on the
	/// retry log line. The abandoned charAsp is never stored.
	/// </summary>
	public CharacterAspiration GenerateAspiration(int asp_id, bool looped)
	{
		if(looped)
		{
			UnityEngine.Debug.Log("Trying AGAIN to generate an aspiration with ID " + asp_id);
		}
		
		Aspiration aspiration = GameMain.Instance.aspirations.GetAspiration(asp_id);
		CharacterAspiration charAsp = new CharacterAspiration();
		charAsp.ID = aspiration.ID;
		
		switch(aspiration.Type)
		{
			case "Item":
				
				bool foundItem = false;
				
				// Candidates are non-consumable catalogue items within the player's TotalRank.
				// Random retries stop once their count reaches the number of candidates; foundItem
				// becomes true only when that limit is hit, and that path restarts with another
				// aspiration.
				List<Asset> assets = GameMain.Instance.shopAssets.GetAssetsNonConsumableWithinRank(this.TotalRank, GameMain.Instance.theStation.SpecialSHOPEnabled);
				
				int assetID = UnityEngine.Random.Range(0,assets.Count);
				
				int AssetLoopCount = 0;
				
				while(CheckAssetOwnership(assets[assetID].AssetID))
				{
					assetID = UnityEngine.Random.Range(0,assets.Count); 
					AssetLoopCount++;
					
					if(AssetLoopCount >= assets.Count)
					{
						foundItem = true;
						break;
					}
				}
				
				if(foundItem)
				{
					return GenerateAspiration(true);
				}else{
					charAsp.Target = assets[assetID].AssetID;
				}
				
				break;
			case "NPC":
				if(aspiration.ConditionField == "isDating")
				{
					bool appropNPCfound = true;
					
					int chosenNPC = 0;
					
					// If the player is dating an NPC whose HasTicket is true, no dating target is
					// chosen and the aspiration is regenerated; InterestedIn must also be above
					// -1.
					if(this.RelationshipStatus == (int)RelationshipType.dating)
					{
						NPC rel = GameMain.Instance.npcs.GetNPC(this.RelationshipWith);
						if(rel.HasTicket)
						{
							//you are dating!
							appropNPCfound = false;
						}
					}
					
					if(appropNPCfound && InterestedIn > -1)
					{
						
						//check valid candidates
						chosenNPC = UnityEngine.Random.Range(1,GameMain.Instance.npcs.NPCs.Count);
						NPC candidate = GameMain.Instance.npcs.GetNPC(chosenNPC);
						
						Relationship candidate_relationship = GameMain.Instance.relationships.GetRelationship(0, chosenNPC);
						
						int BreakLoopCount = 0;
					
						// A candidate must never have been dated, must be alive and within the
						// player's range, and must match romantic preference in both directions.
						// After as many redraws as there are NPCs, the search gives up.
						while(
						(candidate_relationship.timesDated > 0) ||
						(candidate.isDead || !candidate.IsWithinPlayerRange() || 
						!this.CheckRomanticPreference(candidate) || 
						!candidate.CheckRomanticPreference(this)))
						{
							chosenNPC = UnityEngine.Random.Range(1,GameMain.Instance.npcs.NPCs.Count + 1); 
							candidate = GameMain.Instance.npcs.GetNPC(chosenNPC);
							candidate_relationship = GameMain.Instance.relationships.GetRelationship(0, chosenNPC);
							
							if(BreakLoopCount >= GameMain.Instance.npcs.NPCs.Count)
							{
								appropNPCfound = false;
								break;
							}
							BreakLoopCount++;
						}
					}else{
						appropNPCfound = false;
						
					}
					
					if(appropNPCfound)
					{
						charAsp.Target = chosenNPC;
					}else{
						return GenerateAspiration(true);
					}
					
				}else if(aspiration.ConditionField == "isSpacebookFriends")
				{
					bool appropNPCfound = true;
						
						//check valid candidates
						int chosenNPC = UnityEngine.Random.Range(1,GameMain.Instance.npcs.NPCs.Count);
						NPC candidate = GameMain.Instance.npcs.GetNPC(chosenNPC);
						
						int BreakLoopCount = 0;
					
						// Rejects NPCs for which IsSpacebookFriendsWith(0) is true, dead NPCs and
						// NPCs out of range, with the same NPC-count retry limit.
						while(candidate.IsSpacebookFriendsWith(0) || candidate.isDead || !candidate.IsWithinPlayerRange())
						{
							chosenNPC = UnityEngine.Random.Range(1,GameMain.Instance.npcs.NPCs.Count); 
							candidate = GameMain.Instance.npcs.GetNPC(chosenNPC);
							
							BreakLoopCount++;
							
							if(BreakLoopCount >= GameMain.Instance.npcs.NPCs.Count)
							{
								appropNPCfound = false;
								break;
							}
						}
						
					
					if(appropNPCfound)
					{
						charAsp.Target = chosenNPC;
					}else{
						return GenerateAspiration(true);
					}
				}else{
					// Any other NPC condition only needs a living candidate within the player's
					// range.
					bool appropNPCfound = true;
					
						//check valid candidates
						int chosenNPC = UnityEngine.Random.Range(1,GameMain.Instance.npcs.NPCs.Count);
						NPC candidate = GameMain.Instance.npcs.GetNPC(chosenNPC);
						
						int BreakLoopCount = 0;
					
						while(candidate.isDead || !candidate.IsWithinPlayerRange())
						{
							chosenNPC = UnityEngine.Random.Range(1,GameMain.Instance.npcs.NPCs.Count); 
							candidate = GameMain.Instance.npcs.GetNPC(chosenNPC);
							
							BreakLoopCount++;
							
							if(BreakLoopCount >= GameMain.Instance.npcs.NPCs.Count)
							{
								appropNPCfound = false;
								break;
							}
						}
						
					
					if(appropNPCfound)
					{
						charAsp.Target = chosenNPC;
					}else{
						return GenerateAspiration(true);
					}
				}
				break;
			case "Attribute":
				// Target is 0 on draws 4 and 5 out of 0 to 5 (2 in 6), otherwise 4. Only an
				// attribute currently below 50 qualifies, and the goal is its current value plus
				// 35 to 49. Example: current 30 gives a target between 65 and 79. At 50 or above,
				// the aspiration is regenerated.
				if(UnityEngine.Random.Range(0,6) > 3)
				{
					charAsp.Target = 0;
				}else{
					charAsp.Target = 4;
				}
				
				int targetAttribVal = GameMain.Instance.thePlayer.getAttributeValue(charAsp.Target);
				
				if(targetAttribVal < 50)
				{
					charAsp.AttributeValue = getAttributeValue(charAsp.Target) + UnityEngine.Random.Range(35, 50);
					
				}else{
					return GenerateAspiration(true);	
				}
				
				break;
			case "Job":

				bool appropJobFound = true;
				// Draws a job ID from the current JobID up to (valueFactor + ThisJobRank) * 3,
				// exclusive, until it is above the current JobID. From the tenth retry on,
				// valueFactor grows by one each pass, widening the range by 3; after Jobs.Count -
				// 3 retries, the search gives up. Example: JobID 4 with rank 1 gives the range 4
				// to 5, so only 5 is accepted.
				if(aspiration.ConditionField == "currentJobID")
				{
					int valueFactor = 1;
					int InitialJobID = myJob.JobID;
					int chosenJob = UnityEngine.Random.Range(InitialJobID, (valueFactor + myJob.ThisJobRank) * 3);
					
					int BreakLoopCount = 0;
					
					//check whether choice is over any potential job rank up
					while(GameMain.Instance.thePlayer.myJob.JobID >= chosenJob)
					{
						chosenJob = UnityEngine.Random.Range(InitialJobID, (valueFactor + myJob.ThisJobRank) * 3);
						
						BreakLoopCount++;
						
						if(BreakLoopCount >= 10)
						{
							valueFactor++;
						}
						
						if(BreakLoopCount >= (GameMain.Instance.jobs.Jobs.Count - 3))
						{
							//Ran out of possible chosenJobs, going on to create default aspiration
							appropJobFound = false;
							break;
						}
					}
					
					if(appropJobFound)
					{
						charAsp.Target = chosenJob;
					}else{
						return GenerateAspiration(true);
					}
					

				}else if(aspiration.ConditionField == "isMaster")
				{
					
					// Uses the same range but rejects jobs the player has already mastered. A job
					// with no record from getMyJobRecord counts as not mastered, so it is accepted
					// at once. The same retry limits apply.
					int BreakLoopCount = 0;
					
					int valueFactor = 1;
					int InitialJobID = myJob.JobID;
					int chosenJob = UnityEngine.Random.Range(InitialJobID, (valueFactor + myJob.ThisJobRank) * 3);
					
					bool choiceIsMaster = false;
					
						CharacterJob myJobEx = GameMain.Instance.thePlayer.getMyJobRecord(chosenJob);
						if(myJobEx != null)
						{
							if(myJobEx.isMaster)
							{
								choiceIsMaster = true;
							}
						}
					
					while(choiceIsMaster)
					{
						chosenJob = UnityEngine.Random.Range(InitialJobID, (valueFactor + myJob.ThisJobRank) * 3);
						myJobEx = GameMain.Instance.thePlayer.getMyJobRecord(chosenJob);
						
						if(myJobEx != null)
						{ 
							if(myJobEx.isMaster)
							{
								choiceIsMaster = true;
							}else{
								choiceIsMaster = false;
							}
						}else{
							choiceIsMaster = false;
						}
						
						BreakLoopCount++;
						
						if(BreakLoopCount >= 10)
						{
							valueFactor++;
						}
						
						if(BreakLoopCount >= (GameMain.Instance.jobs.Jobs.Count - 3))
						{
							return GenerateAspiration(true);	
							//Ran out of possible chosenJobs, going on to create default aspiration
						}
					}
					
						charAsp.Target = chosenJob;

				}
					
					
				break;
			case "Special":
				// Likes targets mySpacebook.LastStatusRead, which CheckAspirations later passes to
				// getStatusesFor. An Item condition is regenerated when the player already owns at
				// least ConditionValue assets.
				if(aspiration.ConditionField == "Likes")
				{
					charAsp.Target = mySpacebook.LastStatusRead;
				}else if(aspiration.ConditionField == "Item")
				{
					if(myAssets.Count >= aspiration.ConditionValue)
					{
						return GenerateAspiration(true);
					}
				}
		
				break;
		}
		
		// Reached only after a target is settled; every retry path returns before this line.
		myAspirations.Add(charAsp);
		return charAsp;
	}

	#endregion
	#endregion
}
