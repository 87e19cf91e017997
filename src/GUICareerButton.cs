/*
 * Drives one node of the career tree: it labels and colors the node by how the player stands with
 * its job, and builds the shared details panel when clicked. Start caches the node's sprite, label
 * and button, looks up the job by jobID and classifies it as current, past, available or
 * unavailable, trying the hiring manager's relationship before marking it unavailable. The current
 * job's node opens its own details at once, so the panel starts on the current job. ShowJobDetails
 * rebuilds the object named "Details Panel" from a prefab, adds one row per requirement and
 * reward, wires the apply button and writes hiring-manager text from the relationship strength.
 * Several nodes share that one panel, and each click replaces what the previous click built.
 */
using UnityEngine;

public class GUICareerButton : MonoBehaviour {

	/// <summary>
	/// The job this node shows; Start passes it to the jobs lookup.
	/// </summary>
	public int 											jobID;
	
	
	/// <summary>
	/// Each state color is given to both the sprite and the button's default color, so the button
	/// returns to the state color after hover.
	/// </summary>
	Color												currentJobColor = new Color(0.25f, 0.75f, 1.0f, 1.0f);
	Color 												pastJobColor = new Color (0f, 0.25f, 0.5f, 1.0f);
	
	Color 												availableJobColor = new Color (0.5f, 1.0f, 0.5f, 1.0f);
	Color 												unavailableJobColor = new Color (0.5f, 0.125f, 0.125f, 1.0f);
	
	/// <summary>
	/// Set once in Start by the classification below.
	/// </summary>
	private JobState									myState;
	
	private UISlicedSprite								buttonSprite;
	private UILabel										buttonLabel;
	private UIButton									btn;

	Job													thisJob;

	/// <summary>
	/// Explicit values 0 to 3 for the four states, with JOB_MAX as the count.
	/// </summary>
	private enum JobState {
		JOB_CURRENT = 0,
		JOB_PAST = 1,
		JOB_AVAILABLE = 2,
		JOB_UNAVAILABLE = 3,
		JOB_MAX = 4,
	}

	void Start () {
		//find the relvant properties
		buttonSprite = this.gameObject.GetComponentInChildren<UISlicedSprite> ();
		buttonLabel = this.gameObject.GetComponentInChildren<UILabel> ();
		btn = this.gameObject.GetComponent<UIButton> ();
		btn.hover = Color.cyan;
		
		
		//find the player
		Player player = GameMain.Instance.thePlayer;
		
		// With no player, the node stays as the prefab made it, with no label text, colors or
		// click handler.
		if(player == null) {
			return;
		}
		
		// Placeholder that stays visible if the job lookup below returns null.
		buttonLabel.text = "JOB ID NOT FOUND: [FFFF00]"+jobID;
		
		
		//find this job & add a handler
		thisJob = GameMain.Instance.jobs.getJob(jobID);
		
		// An unknown job gets no click handler and no state color.
		if(thisJob == null) { return; }
		
		buttonLabel.text = thisJob.Name;

		UIEventListener.Get(btn.gameObject).onClick = ShowJobDetails;

		
		//setup colours
		if(thisJob.JobID == player.myJob.JobID) {
			myState = JobState.JOB_CURRENT;
			buttonSprite.color = currentJobColor;
			btn.defaultColor = currentJobColor;
			
			// Builds the details for the current job as soon as its node starts.
			ShowJobDetails (btn.gameObject);

		} else if( player.getMyJobRecord(thisJob.JobID) != null && player.getMyJobRecord(thisJob.JobID).JobXP > 0) {
			myState = JobState.JOB_PAST;
			buttonSprite.color = pastJobColor;
			btn.defaultColor = pastJobColor;
			
		} else {
			
			
			if(player.DoRequirements(thisJob.Requirement)) {
				
				myState = JobState.JOB_AVAILABLE;
				buttonSprite.color = availableJobColor;
				btn.defaultColor = availableJobColor;
				
				
			} else {
				
				// Only reached when the full requirement check fails; a hiring manager with a
				// strong enough relationship can still make the job available.
				Character hiringMgr = GameMain.Instance.GetCharacter(GameMain.Instance.stationJobRecords.GetBossofJob(thisJob.JobID));
				
				
				// Either a missing manager or a missing relationship with id 0 leads to
				// unavailable.
				Relationship relation = hiringMgr != null ? GameMain.Instance.relationships.GetRelationship(0, hiringMgr.ID) : null;
				
				if(relation != null) {
					// Both the threshold and the requirement check with its second argument set to
					// true must pass.
					if(relation.Strength >= Station.HiringMgrStrengthThreshold && player.DoRequirements(thisJob.Requirement, true)) {
						myState = JobState.JOB_AVAILABLE;
						buttonSprite.color = availableJobColor;
						btn.defaultColor = availableJobColor;
					} else {
						myState = JobState.JOB_UNAVAILABLE;
						buttonSprite.color = unavailableJobColor;
						btn.defaultColor = unavailableJobColor;
					}
				} else {
					myState = JobState.JOB_UNAVAILABLE;
					buttonSprite.color = unavailableJobColor;
					btn.defaultColor = unavailableJobColor;
				}
			}
			
			
		}
		
	}

	void ShowJobDetails(GameObject go) {
		Player player = GameMain.Instance.thePlayer;
		
		if(player == null) {
			return;
		}
		
		//destroy all of the skill buttons
		GameObject container = GameObject.Find ("Details Panel");
		
		for(int i = 0; i < container.transform.GetChildCount(); ++i) {
			Object.Destroy(container.transform.GetChild(i).gameObject);
		}
		
		GameObject detailPanelPrefab = (GameObject)Resources.Load("Panels/Components/CareerDetailsPrefab");
		
		detailPanelPrefab = NGUITools.AddChild(container, detailPanelPrefab);
		detailPanelPrefab.name = "DetailsPanelChild";
		
		//hide the promoted from button if we already hold this job
		UILabel[] labels = detailPanelPrefab.GetComponentsInChildren<UILabel>();
		
		UIButton detailsButton = detailPanelPrefab.GetComponentInChildren<UIButton>();
		
		// FindChild with a plain name looks only at direct children of the details prefab.
		Transform reqTable = detailPanelPrefab.transform.FindChild("NextJobRequirements");
		Transform rewTable = detailPanelPrefab.transform.FindChild("NextJobBenefits");
		


		//finish
		if(jobID == player.myJob.JobID) {
			// Both the component and its NGUI enabled state are switched off, so the button can't
			// be clicked.
			detailsButton.enabled = false;
			detailsButton.isEnabled = false;
		} else {
			if(GameMain.Instance.CheckPlayerAction(1, false)) {
				// The attached id lets the shared promotion handler know which job was applied
				// for.
				UIEventListener.Get(detailsButton.gameObject).onClick = GameMain.Instance.playerActions.ApplyForPromotionDelegate;
				GUIAttachID attachID = detailsButton.gameObject.AddComponent<GUIAttachID>();
				attachID.ID = jobID;
			} else {
				detailsButton.enabled = false;
				detailsButton.isEnabled = false;
			}
		}
		
		
		
		//requirements section
		
		if(thisJob.JobID == player.myJob.JobID) {
			GameObject reqEntry = Resources.Load("Panels/Components/CareerSkillButton") as GameObject;
			reqEntry = NGUITools.AddChild (reqTable.gameObject, reqEntry);
			reqEntry.transform.localPosition = new Vector3(0, 0, 0);
			
			UIButton reqBtn = reqEntry.GetComponent<UIButton>();
			reqBtn.enabled = false;
			reqBtn.isEnabled = false;
			
			UILabel jobText = reqEntry.GetComponentInChildren<UILabel>();
			jobText.text = "[173B0B]THIS IS YOUR CURRENT JOB.";
			
			
		} else {
			// The row offset grows only for requirement types listed below, so an unknown type
			// leaves no gap. Skill, Attribute and Job rows sit at y 0, -24 and -48.
			int offset = 0;
			for(int i = 0; i < thisJob.Requirement.Count; ++i) {
				string reqText = string.Empty;
				switch(thisJob.Requirement[i].Type) {
				case "Skill":
				
				
				
					bool hasSkillReq = false;
					// Met when any owned skill with the required ID has at least the required
					// level; the scan continues past a match without changing the result.
					for(int j = 0; j < GameMain.Instance.thePlayer.mySkills.Count; ++j) {
						if(GameMain.Instance.thePlayer.mySkills[j].SkillID == thisJob.Requirement[i].ID && GameMain.Instance.thePlayer.mySkills[j].SkillLevel >= thisJob.Requirement[i].Value) {
							hasSkillReq = true;
						}
						
					}
					
					reqText += "Skill: "+GameMain.Instance.skills.SkillName(thisJob.Requirement[i].ID).ToUpper()+" (LEVEL "+thisJob.Requirement[i].Value+")\n";
					
					GameObject reqEntry = Resources.Load("Panels/Components/CareerSkillButton") as GameObject;
					reqEntry = NGUITools.AddChild (reqTable.gameObject, reqEntry);
					reqEntry.transform.localPosition = new Vector3(0, -24 * offset, 0);
					
					
					UILabel reqLabel = reqEntry.GetComponentInChildren<UILabel>();
					
					
					reqLabel.text = reqText;
					if(hasSkillReq) {
						// Green when met, dark red when not; the other requirement types use the
						// same pair.
						reqLabel.color = new Color(0f, 0.4f, 0f, 1.0f);
					}
					else {
						reqLabel.color = new Color(0.5f, 0f, 0f, 1.0f);
					}
					
					// Skill and interest rows carry their ID and open the matching detail view;
					// attribute and job rows get no click handler.
					reqEntry.AddComponent<GUIAttachID>().ID = thisJob.Requirement[i].ID;
					
					UIEventListener.Get(reqEntry).onClick = GameMain.Instance.guiController.GetComponent<GUISkills>().ShowSkillDetail;
					
					++offset;
					
					break;
				case "Attribute":
					reqText += "Attribute: "+CharacterSupportMethods.GetAttributeName(thisJob.Requirement[i].ID).ToUpper()+" ("+thisJob.Requirement[i].Value+")\n";
					
					GameObject reqEntryAttrib = Resources.Load("Panels/Components/CareerSkillButton") as GameObject;
					reqEntryAttrib = NGUITools.AddChild (reqTable.gameObject, reqEntryAttrib);
					reqEntryAttrib.transform.localPosition = new Vector3(0, -24 * offset, 0);

					UIButton reqBtnAttrib = reqEntryAttrib.GetComponent<UIButton>();
					// Attribute rows keep their button enabled but don't change the cursor, since
					// nothing handles their click.
					reqBtnAttrib.changeCursor = false;

					UILabel reqLabelAttrib = reqEntryAttrib.GetComponentInChildren<UILabel>();
					
					
					reqLabelAttrib.text = reqText;					
					
					if(GameMain.Instance.thePlayer.getAttributeValue(thisJob.Requirement[i].ID) >= thisJob.Requirement[i].Value) {
						reqLabelAttrib.color = new Color(0f, 0.4f, 0f, 1.0f);
					}
					else {
						reqLabelAttrib.color = new Color(0.5f, 0f, 0f, 1.0f);
					}
					
					++offset;	
					break;
				case "Job":

					// Here the requirement's ID holds a rank number, shown as is and passed to
					// MasterOfRankJob.
					reqText += "MASTER OF ANY RANK "+thisJob.Requirement[i].ID.ToString()+" JOB\n";


					GameObject reqSkillEntry = Resources.Load("Panels/Components/CareerSkillButton") as GameObject;
					reqSkillEntry = NGUITools.AddChild (reqTable.gameObject, reqSkillEntry);
					reqSkillEntry.transform.localPosition = new Vector3(0, -24 * offset, 0);
					
					UIButton reqBtnSkill = reqSkillEntry.GetComponent<UIButton>();
					reqBtnSkill.changeCursor = false;
					
					
					UILabel reqLabelSkill = reqSkillEntry.GetComponentInChildren<UILabel>();
					
					
					reqLabelSkill.text = reqText;					
					
					if(GameMain.Instance.thePlayer.MasterOfRankJob(thisJob.Requirement[i].ID)) {
						reqLabelSkill.color = new Color(0f, 0.4f, 0f, 1.0f);
					}
					else {
						reqLabelSkill.color = new Color(0.5f, 0f, 0f, 1.0f);
					}
					
					++offset;	
					break;
				case "Interest":
					reqText += "Top Interest: "+GameMain.Instance.interests.getInterest(thisJob.Requirement[i].ID).Name.ToUpper()+"\n";
					
					GameObject reqEntryInterest = Resources.Load("Panels/Components/CareerSkillButton") as GameObject;
					reqEntryInterest = NGUITools.AddChild (reqTable.gameObject, reqEntryInterest);
					reqEntryInterest.transform.localPosition = new Vector3(0, -24 * offset, 0);
					
					
					UILabel reqLabelInterest = reqEntryInterest.GetComponentInChildren<UILabel>();
					
					
					reqLabelInterest.text = reqText;					
					
					if(GameMain.Instance.thePlayer.IsTopInterest(thisJob.Requirement[i].ID)) {
						reqLabelInterest.color = new Color(0f, 0.4f, 0f, 1.0f);
					}
					else {
						reqLabelInterest.color = new Color(0.5f, 0f, 0f, 1.0f);
					}
					
					reqEntryInterest.AddComponent<GUIAttachID>().ID = thisJob.Requirement[i].ID;

					UIEventListener.Get(reqEntryInterest).onClick = GameMain.Instance.guiController.GetComponent<GUISkills>().ShowInterestDetail;

					++offset;	
					
					break;
				}
			}
		}
		
		
		
		
		//rewards section
		int offsetReward = 0;
		for(int i = 0; i < thisJob.Reward.Count; ++i) {
			string rewText = string.Empty;
			switch(thisJob.Reward[i].Type) {
			case "Skill":
				rewText += "Skill: "+GameMain.Instance.skills.SkillName(thisJob.Reward[i].ID).ToUpper()+": +"+thisJob.Reward[i].Value+"\n";
				
				GameObject rewEntry = Resources.Load("Panels/Components/CareerSkillButton") as GameObject;
				rewEntry = NGUITools.AddChild (rewTable.gameObject, rewEntry);
				rewEntry.transform.localPosition = new Vector3(0, -23 * offsetReward, 0);
				
				UILabel rewLabel = rewEntry.GetComponentInChildren<UILabel>();
				rewLabel.text = rewText;
				rewLabel.color = Color.black;

				rewEntry.AddComponent<GUIAttachID>().ID = thisJob.Reward[i].ID;
				UIEventListener.Get(rewEntry).onClick = GameMain.Instance.guiController.GetComponent<GUISkills>().ShowSkillDetail;


				++offsetReward;
				break;
			case "Attribute":
				// The sign is tested on the raw value while the scaled value is shown; a
				// non-negative value gets an explicit plus, a negative one shows the minus from
				// its scaled number.
				if(thisJob.Reward[i].Value >= 0) {
					rewText += "Attribute: "+CharacterSupportMethods.GetAttributeName(thisJob.Reward[i].ID).ToUpper()+": +"+GameMain.Instance.thePlayer.ScaledAttribute(thisJob.Reward[i].Value)+"\n";
				} else {
					rewText += "Attribute: "+CharacterSupportMethods.GetAttributeName(thisJob.Reward[i].ID).ToUpper()+": "+GameMain.Instance.thePlayer.ScaledAttribute(thisJob.Reward[i].Value)+"\n";
				}
				
				GameObject rewEntryAttrib = Resources.Load("Panels/Components/CareerSkillButton") as GameObject;
				rewEntryAttrib = NGUITools.AddChild (rewTable.gameObject, rewEntryAttrib);
				rewEntryAttrib.transform.localPosition = new Vector3(0, -23 * offsetReward, 0);
				
				UIButton rewBtnAttrib = rewEntryAttrib.GetComponent<UIButton>();
				rewBtnAttrib.enabled = false;
				rewBtnAttrib.isEnabled = false;
				
				UILabel rewLabelAttrib = rewEntryAttrib.GetComponentInChildren<UILabel>();
				
				
				rewLabelAttrib.text = rewText;
				rewLabelAttrib.color = Color.black;
				
								
				++offsetReward;	
				break;
			case "Charisma":

				// Shown unscaled: 5 becomes "Charisma: +5", -3 becomes "Charisma: -3".
				if(thisJob.Reward[i].Value >= 0) {
					rewText += "Charisma: +"+thisJob.Reward[i].Value+"\n";
				} else {
					rewText += "Charisma: "+thisJob.Reward[i].Value+"\n";
				}
				
				GameObject rewEntryChar = Resources.Load("Panels/Components/CareerSkillButton") as GameObject;
				rewEntryChar = NGUITools.AddChild (rewTable.gameObject, rewEntryChar);
				rewEntryChar.transform.localPosition = new Vector3(0, -23 * offsetReward, 0);
				
				UIButton rewBtnChar = rewEntryChar.GetComponent<UIButton>();
				rewBtnChar.enabled = false;
				rewBtnChar.isEnabled = false;
				
				UILabel charLabelAttrib = rewEntryChar.GetComponentInChildren<UILabel>();
				
				
				charLabelAttrib.text = rewText;
				charLabelAttrib.color = Color.black;
				
				
				++offsetReward;	
				break;
			case "KarmaCreds":
				
				// ToUpper applies only to the newline literal, so the "KarmaCreds" text keeps its
				// case.
				rewText += "KarmaCreds: +"+thisJob.Reward[i].Value.ToString()+"\n".ToUpper();
				
				GameObject rewEntryLiv = Resources.Load("Panels/Components/CareerSkillButton") as GameObject;
				rewEntryLiv = NGUITools.AddChild (rewTable.gameObject, rewEntryLiv);
				rewEntryLiv.transform.localPosition = new Vector3(0, -23 * offsetReward, 0);
				
				UIButton rewBtnLiv = rewEntryLiv.GetComponent<UIButton>();
				rewBtnLiv.enabled = false;
				rewBtnLiv.isEnabled = false;
				
				UILabel livLabelAttrib = rewEntryLiv.GetComponentInChildren<UILabel>();
				
				
				livLabelAttrib.text = rewText;
				++offsetReward;
				livLabelAttrib.color = Color.black;
				
				break;
			case "Interest":
				// Interest rewards show a "++" suffix rather than a number.
				rewText += "Interest: "+GameMain.Instance.interests.getInterest(thisJob.Reward[i].ID).Name.ToUpper()+"++\n";
				
				GameObject rewEntryInterest = Resources.Load("Panels/Components/CareerSkillButton") as GameObject;
				rewEntryInterest = NGUITools.AddChild (rewTable.gameObject, rewEntryInterest);
				rewEntryInterest.transform.localPosition = new Vector3(0, -23 * offsetReward, 0);
				
				
				UILabel rewLabelInterest = rewEntryInterest.GetComponentInChildren<UILabel>();
				
				
				rewLabelInterest.text = rewText;					
				rewLabelInterest.color = Color.black;
				
				rewEntryInterest.AddComponent<GUIAttachID>().ID = thisJob.Reward[i].ID;
				UIEventListener.Get(rewEntryInterest).onClick = GameMain.Instance.guiController.GetComponent<GUISkills>().ShowInterestDetail;


				++offsetReward;	
				
				break;
			}
		}
		
		
		// The same manager lookup as in Start; a null result makes both manager labels read
		// "CLASSIFIED" and skips the profile picture.
		Character relevantCharacter = GameMain.Instance.GetCharacter(GameMain.Instance.stationJobRecords.GetBossofJob(thisJob.JobID));
		
		
		//finally!
		foreach(UILabel label in labels) {
			if(label.name == "NextCareerLabel") {
				
				label.text = thisJob.Name.ToUpper();
				
			} else if(label.name == "NextCareerDesc") {
				
				label.text = thisJob.Description.ToUpper();
				
			} else if(label.name == "HiringManager_Name") {
				
				if(relevantCharacter == null) {
					label.text = "CLASSIFIED";
				} else {
					label.text = relevantCharacter.GetFullName().ToUpper();
				}
				
			} else if(label.name == "HiringManager_Info") {
				
				if(relevantCharacter == null) {
					label.text = "CLASSIFIED";
				} else {
					
					// Relationship from id 0 to the manager, the same lookup Start uses for
					// availability.
					Relationship r = GameMain.Instance.relationships.GetRelationship(0, relevantCharacter.ID);
					
					string hiringText;
					
					if(r != null) {
						//there's a chain of comparison
						
						hiringText = "[ffffff]Spacebook Friends: ";
						
						// Computed once with the strict check; the relaxed check runs only in the
						// high-strength branch.
						bool hasRequirements = player.DoRequirements(thisJob.Requirement, false);
						
						if(relevantCharacter.IsSpacebookFriendsWith(0)) {
							hiringText +="Yes";
						} else {
							hiringText +="No";
						}
						
						hiringText +="\n";
						
						
						// Viewing the current job adds no hiring advice after the friends line.
						if(thisJob.JobID == player.myJob.JobID) {
							hiringText +="";
						}
						else if(r.Strength <= -30) {
							hiringText +="[8B0000]They are unlikely to hire under any circumstances you due to your poor relationship.";
						} else if(r.Strength > -30 && r.Strength < Station.HiringMgrStrengthThreshold) {
							if(hasRequirements) {
								hiringText +="[004F00]As you meet all the requirements, they are likely to accept your application.";
							} else {
								hiringText +="They are currently likely to assess your application based solely on whether or not you meet the requirements.";
							}
						} else if(r.Strength >= Station.HiringMgrStrengthThreshold) {
							if(hasRequirements) {
								hiringText +="[004F00]As you meet all the requirements, they are likely to accept your application.";
							} else {
								bool hasPartialReqs = player.DoRequirements(thisJob.Requirement, true);
								
								if(hasPartialReqs) {
									hiringText +="[004F00]They are very likely to hire you, even though you only meet one skill/rank/interest requirement.";
								} else {
									hiringText +="[004F00]They would be very likely to hire you, even if you only met one skill/rank/interest requirement.";
								}
								
								
							}
						}
						
					} else {
						// A manager with no relationship record gets this message instead of
						// advice.
						hiringText = "ERROR: This character doesn't know you. ";
					}
					
					
					label.text = hiringText;
				}
				
				
				
			}
		}
		
		
		//set the character image
		if(relevantCharacter != null) {
			// The manager's picture is drawn in the prefab's profile picture component at normal
			// size.
			GUIProfilePicture guiPf = detailPanelPrefab.GetComponentInChildren<GUIProfilePicture>();
			
			guiPf.character = relevantCharacter;
			guiPf.DrawProfilePicture(GUIProfilePicture.picSizes.Normal, true);
		}
		

	}


}
