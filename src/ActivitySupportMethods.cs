/*
 * Runs the choice-driven social activities of the activity screen: buying a shuttle ticket from
 * Ted, serving food, choosing a conversation topic, a romantic date and playing a game. Each
 * public entry method takes a SocialEvent and builds the shared decision panel through
 * DisplayDecisionWindow. It then fills the panel's labels and wires its buttons by child name, or
 * skips straight to ContinueScreen when the activity has nothing to offer. Each button handler
 * destroys the panel by its name, rolls against a skill, charisma or plain chance, and writes
 * result text. Most handlers also set rewardsPercentage, and the food handlers set spend, on
 * screenActivityGUI before starting the ContinueScreen coroutine. Values a handler needs later
 * travel either in instance fields set by the entry method or in a GUIAttachID component added to
 * the clicked button, so an entry method must run before its handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// The handlers are registered as onClick delegates bound to this instance, which is how they reach
/// the fields below that the matching entry method filled in.
/// </summary>
public class ActivitySupportMethods : MonoBehaviour
{

	/// <summary>
	/// Cost of the handmade-food option, computed in RealOrReplicatedFood and later copied into
	/// screenActivityGUI.spend by the handmade-food handler; it keeps its last value until the next
	/// food activity recomputes it.
	/// </summary>
	private int RealOrReplicatedFoodCost;
	/// <summary>
	/// Whether any accepting attendee shares the player's first, second or third top interest;
	/// TalkInterests resets and sets them, and TalkInterestsChooseButton reads the one matching the
	/// clicked button's index.
	/// </summary>
	private bool likeInterest1 = false;
	private bool likeInterest2 = false;
	private bool likeInterest3 = false;
	/// <summary>
	/// Set by MakeConversationRomantic when the date partner's and the player's top interests
	/// match, and read both for the first button's label and by
	/// MakeConversationRomanticChooseButton1 to pick which roll applies.
	/// </summary>
	private bool sharedInterests = false;

	public ActivitySupportMethods ()
	{
	}

	/// <summary>
	/// Instantiates the decision panel prefab from Resources under the activity screen's middle
	/// object and renames it ActivityDecisionPoint, the exact name every handler passes to
	/// GameObject.Find to destroy it; changing the name here without changing the handlers would
	/// leave the panel on screen. Callers look up children named TitleLabel, Button1Label to
	/// Button3Label and Button1 to Button3, so the prefab must keep those names.
	/// </summary>
	GameObject DisplayDecisionWindow ()
	{
		GameObject activityDecision = (GameObject)Resources.Load ("Panels/Choices/ActivityDecisionPoint"); //Decision Point
		// NGUITools.AddChild creates the instance as a child of middleObject, so the variable that
		// held the loaded prefab now holds the new instance instead.
		activityDecision = NGUITools.AddChild (GameMain.Instance.screenActivityGUI.middleObject, activityDecision);
		activityDecision.name = "ActivityDecisionPoint";
		activityDecision.transform.localPosition = new Vector3 (256, 0, -20);
		return activityDecision;
	}
	//click on activity to go to this event.
	public void MeetTed (SocialEvent evt)
	{
		// Ted's offer appears only if the player does not yet own asset 36, the station's
		// triggeredBribery flag is set, and the player can afford the activity cost plus half the
		// ticket cost. Every other path prints flavour text, or nothing when the asset is owned,
		// and skips ahead with ContinueScreen.
		int costs = GameMain.Instance.thePlayer.AdjustedActivityCostKarmaCreds (evt.getActivity ());
		bool already = GameMain.Instance.thePlayer.CheckAssetOwnership (36);
		// The entry threshold is the adjusted activity cost plus half the ticket cost, floored; an
		// activity cost of 20 with a ticket cost of 100 gives 20 + 50 = 70.
		int cost = (int)Math.Floor ((double)costs + (double)(Station.TedShuttleTicketCost / 2));

		bool playerbuy = GameMain.Instance.thePlayer.CheckKarmaCredsPurchase (cost, false); 

		// Asset 36 is the same ID both ticket purchase handlers pass to BuyItem, so once it is
		// owned this check ends the encounter.
		if (!already) { 
			if (GameMain.Instance.theStation.triggeredBribery) {
				if (playerbuy) { 
					// The new NPC is replaced in both branches below, either by the freshly
					// created Ted or by the one looked up by name.
					NPC ted = new NPC ();
					// flagCreateTed is cleared before Ted is created, so he is created once and
					// later visits fetch the same NPC by the name given here; renaming him in one
					// place but not the other breaks the lookup.
					if (GameMain.Instance.theStation.flagCreateTed) {
						GameMain.Instance.theStation.flagCreateTed = false;
						ted = GameMain.Instance.npcUtilities.CreateSpecificNPC ("Ted the Reasonable", 0f, (int)Character.SpeciesType.Mouseman, 37);
						ted.AllowedOmegaBar = true;
						ted.CurrentLocation = 12;
						// The profile texture load runs as a coroutine on screenActivityGUI and is
						// not waited for before the NPC item is added below.
						GameMain.Instance.screenActivityGUI.StartCoroutine (ted.LoadProfileTextureIntoMemory (GameMain.Instance.savefullpath));
					} else {
						ted = GameMain.Instance.npcs.GetNPC ("Ted the Reasonable");
					}
					GameMain.Instance.screenActivityGUI.AddNPCItem (ted, "YOU MEET TED, A XX'TH'XX WITH A SPARE SHUTTLE TICKET");
					// Only this affordable branch opens the decision panel; it does not call
					// ContinueScreen itself and leaves that to the button handlers.
					MeetTedActions (evt);
				} else {
					GameMain.Instance.screenActivityGUI.AddTextItem ("YOU SPOT A WEALTHY-LOOKING XX'TH'XX LURKING IN THE CORNER. HE GLANCES AT YOU, THEN IGNORES YOU. HE PREFERS THE COMPANY OF WEALTHIER, DISTINGUISHED GUESTS.");
					GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ()); //skip ahead.

				}
			} else {
				GameMain.Instance.screenActivityGUI.AddTextItem ("YOU SPOT A WEALTHY-LOOKING XX'TH'XX LURKING IN THE CORNER. HE IS SPEAKING TO VARIOUS DIGNITARIES AND DOESN'T EVEN LOOK YOUR WAY."); //fire event flag off when you bribe the immigration officer.
				GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ()); //skip ahead.
			}
		} else {
			GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ()); //skip ahead.
		}
	}

	public void MeetTedActions (SocialEvent evt)
	{
		// Button1, which pays the full price, is enabled only if the player can cover the ticket
		// cost plus the adjusted activity cost, while its handler passes only the ticket cost to
		// BuyItem.
		bool playerbuy = false;
		int cost = GameMain.Instance.thePlayer.AdjustedActivityCostKarmaCreds (evt.getActivity ());
		if (GameMain.Instance.thePlayer.CheckKarmaCredsPurchase (Station.TedShuttleTicketCost + cost, false)) {
			playerbuy = true;
		}
		GameObject activityDecision = DisplayDecisionWindow ();

		UILabel[] windowLabels = activityDecision.GetComponentsInChildren<UILabel> (); //store labels we need to manip
		foreach (UILabel currLabel in windowLabels) {
			if (currLabel.name == "TitleLabel") {
				currLabel.text = "YOU MEET TED, SELLING AN ILLEGAL SHUTTLE TICKET";
			} else if (currLabel.name == "Button1Label") {
				currLabel.text = "OFFER " + Station.TedShuttleTicketCost + " KARMACREDS FOR IT";

			} else if (currLabel.name == "Button2Label") {
				currLabel.text = "OFFER A LOWER PRICE (USE SKILL: SCHMOOZING)";
			} else if (currLabel.name == "Button3Label") {
				currLabel.text = "SAY YOU WILL COME BACK LATER";
			}
		}
		// Buttons are matched by name, so a button in the prefab with any other name is left
		// unwired.
		UIButton[] theButtons = activityDecision.GetComponentsInChildren<UIButton> (); //store buttons for functions
		foreach (UIButton currButton in theButtons) {
			if (currButton.name == "Button1") {
				if (playerbuy) {
					UIEventListener.Get (currButton.gameObject).onClick = MeetTedChooseButton1;
				} else {
					currButton.isEnabled = false;
				}
			} else if (currButton.name == "Button2") {
				// The event ID rides on the button in a GUIAttachID so MeetTedChooseButton2 can
				// fetch the SocialEvent again and recompute its activity cost; this button is
				// always enabled.
				currButton.gameObject.AddComponent <GUIAttachID> ().ID = evt.ID;
				UIEventListener.Get (currButton.gameObject).onClick = MeetTedChooseButton2;
			} else if (currButton.name == "Button3") {
				UIEventListener.Get (currButton.gameObject).onClick = MeetTedChooseButton3;
			}
		}
	}

	void MeetTedChooseButton1 (GameObject g)
	{
		// Removes the panel by the name DisplayDecisionWindow gave it, then charges the full
		// ticket cost through BuyItem with the same ID 36 that MeetTed checks with
		// CheckAssetOwnership.
		UnityEngine.Object.Destroy (GameObject.Find ("ActivityDecisionPoint"));
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOU BOUGHT A SHUTTLE TICKET FROM TED FOR " + Station.TedShuttleTicketCost + " KARMACREDS!");
		GameMain.Instance.thePlayer.BuyItem (36, Station.TedShuttleTicketCost);
		GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ());
	}

	void MeetTedChooseButton2 (GameObject g)
	{
		UnityEngine.Object.Destroy (GameObject.Find ("ActivityDecisionPoint"));
		// Recovers the event from the ID stored on the button, so the activity cost is recomputed
		// at click time instead of being carried over from MeetTedActions.
		int eventID = g.GetComponent <GUIAttachID> ().ID;
		SocialEvent theEvent = GameMain.Instance.events.getEvent (eventID);

		int schmooseCost = GameMain.Instance.thePlayer.AdjustedActivityCostKarmaCreds (theEvent.getActivity ());

		// The skill level is multiplied by 10 before it is printed, so the text shows ten times
		// the stored level.
		int skillLevel = GameMain.Instance.thePlayer.GetSkillLevel (12) * 10;
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOU TRY TO SMOOTH-TALK TED INTO NEGOTIATING A LOWER PRICE");
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOUR 'SCHMOOZING' SKILL LEVEL IS " + skillLevel);
		// Random.Range with int arguments excludes the maximum, so the roll is 0 to 99 before the
		// skill is subtracted, and the attempt fails above 50. At skill 0 rolls 51 to 99 fail (49
		// in 100); at skill 3, subtracting 30, only 81 to 99 fail (19 in 100); from skill 5 the
		// result never exceeds 49, so it never fails.
		int persuade = UnityEngine.Random.Range (0, 100);
		persuade = persuade - skillLevel;

		if (persuade > 50) {
			// On failure Ted asks for half of what the player would have left after the activity
			// cost, rounded by Convert.ToInt32 to the nearest integer with ties to even: with 300
			// karmacreds and an activity cost of 40, (300 - 40) * 0.5 = 130. The affordability
			// check covers that price plus the activity cost, 170, but only 130 is passed to
			// BuyItem.
			int intcost = Convert.ToInt32 ((GameMain.Instance.thePlayer.WealthKarmaCreds - schmooseCost) * .5);
			int toBuy = schmooseCost + intcost;
			GameMain.Instance.screenActivityGUI.AddTextItem ("IT DOESN'T GO WELL.");
			bool playerbuy = GameMain.Instance.thePlayer.CheckKarmaCredsPurchase (toBuy, false);
			GameMain.Instance.screenActivityGUI.AddTextItem ("TED CONVINCES YOU TO PAY " + intcost + " KARMACREDS FOR THE TICKET, AND YOU ARE PRESSURED INTO ACCEPTING.");

			if (playerbuy) {
				GameMain.Instance.screenActivityGUI.AddTextItem ("YOU BOUGHT A SHUTTLE TICKET FROM TED FOR " + intcost + " KARMACREDS!");
				GameMain.Instance.thePlayer.BuyItem (36, intcost);
			} else {
				GameMain.Instance.screenActivityGUI.AddTextItem ("... HOWEVER, YOU DON'T HAVE ENOUGH CREDITS.");
			}
		} else {
			// On success the price is half the ticket cost, floored, so a cost of 101 gives 50;
			// again the check adds the activity cost while BuyItem receives only the halved price.
			int intcost = (int)Math.Floor (Station.TedShuttleTicketCost / 2d);
			int toBuy = intcost + schmooseCost;
			bool playerbuy = GameMain.Instance.thePlayer.CheckKarmaCredsPurchase (toBuy, false);

			if (playerbuy) {
				GameMain.Instance.screenActivityGUI.AddTextItem ("IT GOES WELL!");
				GameMain.Instance.screenActivityGUI.AddTextItem ("YOU BOUGHT A SHUTTLE TICKET FROM TED FOR " + intcost + " CREDITS.");
				GameMain.Instance.thePlayer.BuyItem (36, intcost);
			} else {
				GameMain.Instance.screenActivityGUI.AddTextItem ("YOU DON'T HAVE ENOUGH KARMACREDS FOR TED TO EVEN CONSIDER.");
			}
		}
		// Both outcomes, bought or not, end here by continuing the screen.
		GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ());
	}

	void MeetTedChooseButton3 (GameObject g)
	{
		// Declining charges nothing, and because asset 36 is still not owned, MeetTed can offer
		// the ticket again on a later event.
		UnityEngine.Object.Destroy (GameObject.Find ("ActivityDecisionPoint"));
	
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOU DECLINE TED'S OFFER... FOR NOW.");
		GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ());
	}

	//click on activity to go to this event.
	public void RealOrReplicatedFood (SocialEvent evt)
	{
		// The player is marked as having eaten as soon as the activity starts, before any choice
		// is made and whichever option is later clicked.
		GameMain.Instance.thePlayer.HasEatenLately = true;
		GameMain.Instance.thePlayer.DaysSinceLastEaten = 0;
		// Handmade food costs 15 per other attendee, scaled by career rank plus one: 3 attendees
		// at rank 2 cost 3 * 15 * 3 = 135, and with no other attendees it is 0. The value is kept
		// in a field because the handler that records it runs on a later click.
		RealOrReplicatedFoodCost = (evt.otherAttendees.Count * 15) * (GameMain.Instance.thePlayer.CareerRank + 1);

		bool playerbuy = false;
		if (GameMain.Instance.thePlayer.CheckKarmaCredsPurchase (RealOrReplicatedFoodCost, false)) {
			playerbuy = true;
		}

		GameObject activityDecision = DisplayDecisionWindow ();
		
		
		UILabel[] windowLabels = activityDecision.GetComponentsInChildren<UILabel> (); //store labels we need to manip
		foreach (UILabel currLabel in windowLabels) {
			if (currLabel.name == "TitleLabel") {
				currLabel.text = evt.getActivity ().GetActivityName ();
			} else if (currLabel.name == "Button1Label") {
				currLabel.text = "MAKE HANDMADE FOOD (" + RealOrReplicatedFoodCost + " CREDITS)";
				// When unaffordable, the option stays listed with UNAVAILABLE appended and its
				// button is disabled below, leaving only the two replicator options clickable.
				if (!playerbuy) {
					currLabel.text += " UNAVAILABLE";
				}
			} else if (currLabel.name == "Button2Label") {
				currLabel.text = "USE REPLICATOR & SAY YOU MADE IT (0 CREDITS)";
			} else if (currLabel.name == "Button3Label") {
				currLabel.text = "USE REPLICATOR & TELL THE TRUTH (0 CREDITS)";
			}
		}
		UIButton[] theButtons = activityDecision.GetComponentsInChildren<UIButton> (); //store buttons for functions
		foreach (UIButton currButton in theButtons) {
			if (currButton.name == "Button1") {
				if (playerbuy) {
					UIEventListener.Get (currButton.gameObject).onClick = RealOrReplicatedFoodChooseButton1;
				} else {
					currButton.isEnabled = false;
				}
			} else if (currButton.name == "Button2") {
				UIEventListener.Get (currButton.gameObject).onClick = RealOrReplicatedFoodChooseButton2;
			} else if (currButton.name == "Button3") {
				UIEventListener.Get (currButton.gameObject).onClick = RealOrReplicatedFoodChooseButton3;
			}
		}

	}

	void RealOrReplicatedFoodChooseButton1 (GameObject go)
	{
		// The skill is read and printed as its raw level and only multiplied by 10 for the roll
		// further down.
		int skillLevel = GameMain.Instance.thePlayer.GetSkillLevel (30);
		UnityEngine.Object.Destroy (GameObject.Find ("ActivityDecisionPoint"));
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOU SERVE HANDMADE FOOD.");
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOUR 'ASTRO DIETETICS' SKILL LEVEL IS " + skillLevel);
		// The roll is 0 to 49 minus ten times the skill, and the meal fails above 25: at skill 0
		// rolls 26 to 49 fail (24 in 50), at skill 1 only 36 to 49 (14 in 50), at skill 2 only 46
		// to 49 (4 in 50), and from skill 3 it always succeeds.
		int dietFood = UnityEngine.Random.Range (0, 50);
		skillLevel *= 10;
		dietFood -= skillLevel;

		if (dietFood > 25) {
			GameMain.Instance.screenActivityGUI.AddTextItem ("IT WENT TERRIBLY.\nYOUR GUESTS SMILE POLITELY THROUGH THEIR MEALS.");
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 0.10f;
		} else {
			GameMain.Instance.screenActivityGUI.AddTextItem ("...YOUR GUESTS FIND YOUR EFFORTS MOST IMPRESSIVE.");
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 1.50f;
		}
		// Only this option records a nonzero spend on screenActivityGUI; the replicator handlers
		// set it to 0. It reads the cost saved by RealOrReplicatedFood, so that field must still
		// hold this event's value.
		GameMain.Instance.screenActivityGUI.spend = RealOrReplicatedFoodCost;

		GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ());
	}

	void RealOrReplicatedFoodChooseButton2 (GameObject go)
	{
		UnityEngine.Object.Destroy (GameObject.Find ("ActivityDecisionPoint"));

		
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOU SERVE REPLICATED FOOD AND LIE ABOUT IT...");
		// A roll of 51 to 99 (49 in 100) means the lie goes unnoticed, giving full rewards and +10
		// happiness; otherwise rewardsPercentage is set negative and happiness drops by 10.
		int dietFood = UnityEngine.Random.Range (0, 100);
		
		if (dietFood > 50) {
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 1.0f;
			GameMain.Instance.screenActivityGUI.AddTextItem ("...YOU GOT AWAY WITH IT.");
			GameMain.Instance.thePlayer.AdjustVariableAttribute (Character.VariableAttribIndex.Happiness, 10, "Lied about serving replicated food.");
		} else {
			GameMain.Instance.screenActivityGUI.rewardsPercentage = -1.0f;
			GameMain.Instance.screenActivityGUI.AddTextItem ("...YOU DIDN'T GET AWAY WITH IT.");
			GameMain.Instance.thePlayer.AdjustVariableAttribute (Character.VariableAttribIndex.Happiness, -10, "Lied about serving replicated food.");
		}
		GameMain.Instance.screenActivityGUI.spend = 0;
		GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ()); //skip ahead.
	}

	void RealOrReplicatedFoodChooseButton3 (GameObject go)
	{
		UnityEngine.Object.Destroy (GameObject.Find ("ActivityDecisionPoint"));
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOU SERVE REPLICATED FOOD AND TELL THE TRUTH... ");
		// Here a roll of 51 to 99 (49 in 100) gives the worse result, half rewards and -10
		// happiness, while 0 to 50 (51 in 100) gives full rewards and +10 happiness.
		int dietFood = UnityEngine.Random.Range (0, 100);
		
		if (dietFood > 50) {
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 0.50f;
			GameMain.Instance.screenActivityGUI.AddTextItem ("...YOUR GUESTS ARE SLIGHTLY DISAPPOINTED.");
			GameMain.Instance.thePlayer.AdjustVariableAttribute (Character.VariableAttribIndex.Happiness, -10, "Disappointed guests");
		} else {
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 1.0f;
			GameMain.Instance.screenActivityGUI.AddTextItem ("... YOUR GUESTS DON'T MIND.");
			GameMain.Instance.thePlayer.AdjustVariableAttribute (Character.VariableAttribIndex.Happiness, 10, "Successful dinner party");
		}
		GameMain.Instance.screenActivityGUI.spend = 0;
		GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ()); //skip ahead.
	}
	//click on activity to go to this event.
	public void TalkInterests (SocialEvent evt)
	{
		// When the player has no top interests the method goes straight to ContinueScreen without
		// a panel; otherwise at most three interests are offered, one per button.
		List<CharacterInterest> topInterests = GameMain.Instance.thePlayer.GetTopInterests (); 
		likeInterest1 = false;
		likeInterest2 = false;
		likeInterest3 = false;
       
		if (topInterests.Count > 0) {
			// A flag is set when any single attendee both has an accepted CharacterEvent for this
			// event ID and lists that interest among their own top interests; attendees who did
			// not accept are ignored, and a later attendee never turns a flag back off.
			foreach (int charID in evt.otherAttendees) {
				foreach (CharacterEvent currEvent in GameMain.Instance.GetCharacter(charID).myEvents) {
					if (currEvent.EventID == evt.ID) {
						if (currEvent.Accepted) {
							if (topInterests.Count > 0 && GameMain.Instance.GetCharacter(charID).IsTopInterest (topInterests [0].InterestID)) {
								// These flags are fields, so the choice handler can read them
								// after the panel closes. They are cleared at the start of each
								// talk-interests activity.
								likeInterest1 = true;
							}
							if (topInterests.Count > 1 && GameMain.Instance.GetCharacter(charID).IsTopInterest (topInterests [1].InterestID)) {
								likeInterest2 = true;
							}
							if (topInterests.Count > 2 && GameMain.Instance.GetCharacter(charID).IsTopInterest (topInterests [2].InterestID)) {
								likeInterest3 = true;
							}
						}
					}
				}
			}

			GameObject activityDecision = DisplayDecisionWindow ();
			
			UIButton[] theButtons = activityDecision.GetComponentsInChildren<UIButton> (); //store buttons for functions
			foreach (UIButton currButton in theButtons) {
				if (currButton.name == "Button1") {
					if (topInterests.Count > 0) {
						// Each enabled button carries its interest index 0, 1 or 2 in a
						// GUIAttachID, and all three share one handler that reads that index;
						// buttons past the number of interests are disabled.
						currButton.gameObject.AddComponent <GUIAttachID> ().ID = 0;
						UIEventListener.Get (currButton.gameObject).onClick = TalkInterestsChooseButton;
					} else {
						currButton.isEnabled = false;
					}
				} else if (currButton.name == "Button2") {
					if (topInterests.Count > 1) {
						currButton.gameObject.AddComponent <GUIAttachID> ().ID = 1;
						UIEventListener.Get (currButton.gameObject).onClick = TalkInterestsChooseButton;
					} else {
						currButton.isEnabled = false;
					}
				} else if (currButton.name == "Button3") {
					if (topInterests.Count > 2) {
						currButton.gameObject.AddComponent <GUIAttachID> ().ID = 2;
						UIEventListener.Get (currButton.gameObject).onClick = TalkInterestsChooseButton;
					} else {
						currButton.isEnabled = false;
					}
				}
			}
			
			UILabel[] windowLabels = activityDecision.GetComponentsInChildren<UILabel> (); //store labels we need to manip
			foreach (UILabel currLabel in windowLabels) {
				if (currLabel.name == "TitleLabel") {
					currLabel.text = evt.getActivity ().GetActivityName ();
				} else if (currLabel.name == "Button1Label") {
					if (topInterests.Count > 0) {
						currLabel.text = "TALK ABOUT INTEREST: " + GameMain.Instance.interests.getInterest (topInterests [0].InterestID).Name.ToUpper ();
					} else {
						// Unused slots get a filler label that matches their disabled buttons.
						currLabel.text = "YOU DO NOT HAVE ANY OTHER INTERESTS";
					}
				} else if (currLabel.name == "Button2Label") {
					if (topInterests.Count > 1) {
						currLabel.text = "TALK ABOUT INTEREST: " + GameMain.Instance.interests.getInterest (topInterests [1].InterestID).Name.ToUpper ();
					} else {
						currLabel.text = "YOU DO NOT HAVE ANY OTHER INTERESTS";
					}
				} else if (currLabel.name == "Button3Label") {
					if (topInterests.Count > 2) {
						currLabel.text = "TALK ABOUT INTEREST: " + GameMain.Instance.interests.getInterest (topInterests [2].InterestID).Name.ToUpper ();
					} else {
						currLabel.text = "YOU DO NOT HAVE ANY OTHER INTERESTS";
					}
				}
			}
		} else {
			GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ());
		}
	}
	
	void TalkInterestsChooseButton (GameObject go)
	{
		// The index is applied to a fresh GetTopInterests call at click time, so it names the
		// right interest only if the player's top-interest list has not changed since the panel
		// was built.
		int interestIndex = go.GetComponent <GUIAttachID> ().ID;
		CharacterInterest chosenInterest = GameMain.Instance.thePlayer.GetTopInterests () [interestIndex];
		Interests talkTarget = GameMain.Instance.interests.getInterest (chosenInterest.InterestID);
		
		UnityEngine.Object.Destroy (GameObject.Find ("ActivityDecisionPoint"));
		
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOU START A CONVERSATION ABOUT " + talkTarget.Name);
		bool like = false;
		// Picks the flag that TalkInterests computed for the same index.
		if (interestIndex == 0 && likeInterest1) {
			like = true;
		} else if (interestIndex == 1 && likeInterest2) {
			like = true;
		} else if (interestIndex == 2 && likeInterest3) {
			like = true;
		}
		
		// The roll is 0 to 49 minus (CharismaRank + 1) * 5, doubled when the guests share the
		// topic, and guests are bored above 25. At rank 1 the subtraction is 10, so rolls 36 to 49
		// bore them (14 in 50); a shared topic makes it 20, leaving only 46 to 49 (4 in 50). From
		// rank 2 with a shared topic, or rank 4 without, boredom cannot happen.
		int charisma = UnityEngine.Random.Range (0, 50);
		int playerCharisma = (GameMain.Instance.thePlayer.CharismaRank + 1) * 5;
		if (like) {
			playerCharisma *= 2;
		}
		charisma -= playerCharisma;
		
		if (charisma > 25) {
			GameMain.Instance.screenActivityGUI.AddTextItem ("...YOUR GUESTS WERE BORED BY YOUR CHOSEN TOPIC OF CONVERSATION.");
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 0.5f;
		} else {
			GameMain.Instance.screenActivityGUI.AddTextItem ("...YOUR GUESTS WERE OKAY WITH YOUR CHOSEN TOPIC OF CONVERSATION.");
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 1.5f;
		}
		GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ());
	}
	
	public void MakeConversationRomantic (SocialEvent evt)
	{
		// As in the food activity, the player is marked as fed as soon as the date starts.
		GameMain.Instance.thePlayer.HasEatenLately = true;
		GameMain.Instance.thePlayer.DaysSinceLastEaten = 0;
		GameObject activityDecision = DisplayDecisionWindow ();
		
		UIButton[] theButtons = activityDecision.GetComponentsInChildren<UIButton> (); //store buttons for functions
		// The first other attendee is treated as the date partner, so the event must have at least
		// one.
		NPC datePartner = GameMain.Instance.npcs.GetNPC (evt.otherAttendees[0]);
		sharedInterests = false;
		// CharacterSupportMethods.MatchInterests decides sharedInterests, which both the first
		// label and the first handler read; it is reset just above so an earlier date's result
		// does not carry over.
		if (CharacterSupportMethods.MatchInterests (datePartner.GetTopInterests (), GameMain.Instance.thePlayer.GetTopInterests ())) {
			sharedInterests = true;
		}
		
		foreach (UIButton currButton in theButtons) { 
			// Every UIButton found under the panel gets the partner's ID, not only the three named
			// buttons.
			currButton.gameObject.AddComponent <GUIAttachID> ().ID = evt.otherAttendees[0];
			if (currButton.name == "Button1") {
				UIEventListener.Get (currButton.gameObject).onClick = MakeConversationRomanticChooseButton1;
			} else if (currButton.name == "Button2") {
				UIEventListener.Get (currButton.gameObject).onClick = MakeConversationRomanticChooseButton2;
			} else if (currButton.name == "Button3") {
				UIEventListener.Get (currButton.gameObject).onClick = MakeConversationRomanticChooseButton3;
			}
		}
		
		UILabel[] windowLabels = activityDecision.GetComponentsInChildren<UILabel> (); //store labels we need to manip
		foreach (UILabel currLabel in windowLabels) {
			if (currLabel.name == "TitleLabel") {
				currLabel.text = evt.getActivity ().GetActivityName ();
			} else if (currLabel.name == "Button1Label") {
				if (sharedInterests) {
					currLabel.text = "TALK ABOUT YOUR SHARED INTERESTS";
				} else {
					currLabel.text = "TALK ABOUT YOUR INTERESTS";
				} 
			} else if (currLabel.name == "Button2Label") {
				currLabel.text = "TALK ABOUT THEIR INTERESTS";
			} else if (currLabel.name == "Button3Label") {
				currLabel.text = "TALK ABOUT WORK";
			}
		}
	}
	
	void MakeConversationRomanticChooseButton1 (GameObject go)
	{
		UnityEngine.Object.Destroy (GameObject.Find ("ActivityDecisionPoint"));
		
		int ID = go.GetComponent <GUIAttachID> ().ID;
		// With shared interests the roll is 0 to 99, and 51 to 99 (49 in 100) bores the partner; 0
		// to 50 pleases them, setting 1.5 rewards and adding 5 romantic strength to the
		// relationship record fetched with 0 and the partner's ID.
		if (sharedInterests) {
			GameMain.Instance.screenActivityGUI.AddTextItem ("YOU START A CONVERSATION ABOUT YOUR SHARED INTERESTS...");
			int roll = UnityEngine.Random.Range (0, 100);
			
			if (roll > 50) {
				GameMain.Instance.screenActivityGUI.AddTextItem ("...THEY WERE BORED BY YOUR CHOSEN TOPIC OF CONVERSATION.");
				GameMain.Instance.screenActivityGUI.rewardsPercentage = 0.5f;
			} else {
				GameMain.Instance.screenActivityGUI.AddTextItem ("...THEY ENJOYED YOUR CHOSEN TOPIC OF CONVERSATION!");
				GameMain.Instance.screenActivityGUI.rewardsPercentage = 1.5f;
				GameMain.Instance.relationships.GetRelationship (0, ID).GetOtherCharacterRecord (0).AddRomanticStrength (5, "ENJOYED A DATE");
				//increase relationship.
			}
		} else {
			// Without shared interests the topic is a random one of the player's top interests,
			// and only a roll of 90 to 99 (10 in 100) pleases the partner.
			int topInterest = UnityEngine.Random.Range (0, GameMain.Instance.thePlayer.GetTopInterests ().Count);
			CharacterInterest chosenInterest = GameMain.Instance.thePlayer.GetTopInterests () [topInterest];
			GameMain.Instance.screenActivityGUI.AddTextItem ("YOU START A CONVERSATION ABOUT: " + GameMain.Instance.interests.getInterest (chosenInterest.InterestID).Name);
			int roll = UnityEngine.Random.Range (0, 100);
			
			if (roll < 90) {
				GameMain.Instance.screenActivityGUI.AddTextItem ("...THEY WERE BORED BY YOUR CHOSEN TOPIC OF CONVERSATION.");
				GameMain.Instance.screenActivityGUI.rewardsPercentage = 0.5f;
			} else {
				GameMain.Instance.screenActivityGUI.AddTextItem ("...THEY ENJOYED YOUR CHOSEN TOPIC OF CONVERSATION.");
				GameMain.Instance.screenActivityGUI.rewardsPercentage = 1.5f;
				GameMain.Instance.relationships.GetRelationship (0, ID).GetOtherCharacterRecord (0).AddRomanticStrength (5, "ENJOYED A DATE");
				
			}
		}
		GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ());
	}
	
	void MakeConversationRomanticChooseButton2 (GameObject go)
	{
		UnityEngine.Object.Destroy (GameObject.Find ("ActivityDecisionPoint"));
		
		int ID = go.GetComponent <GUIAttachID> ().ID;
		
		// Talking about the partner's interests uses one of the partner's top interests at random
		// and is the most forgiving option: only 91 to 99 (9 in 100) bores them.
		int topInterest = UnityEngine.Random.Range (0, GameMain.Instance.npcs.GetNPC (ID).GetTopInterests ().Count);
		CharacterInterest chosenInterest = GameMain.Instance.npcs.GetNPC (ID).GetTopInterests () [topInterest];
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOU START A CONVERSATION ABOUT: " + GameMain.Instance.interests.getInterest (chosenInterest.InterestID).Name);
		int roll = UnityEngine.Random.Range (0, 100);
		
		if (roll > 90) {
			GameMain.Instance.screenActivityGUI.AddTextItem ("...THEY WERE BORED BY YOUR CHOSEN TOPIC OF CONVERSATION.");
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 0.5f;
		} else {
			GameMain.Instance.screenActivityGUI.AddTextItem ("...THEY ENJOYED YOUR CHOSEN TOPIC OF CONVERSATION.");
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 1.5f;
			// Success also grants an Interest reward of 10 for the topic's interest ID through
			// DoRewards, whose returned text is shown, and adds 10 romantic strength instead of 5.
			Reward newreward = new Reward ();
			newreward.Type = "Interest";
			newreward.ID = chosenInterest.InterestID;
			newreward.Value = 10;
			List<Reward> rewardList = new List<Reward> ();
			rewardList.Add (newreward);
			GameMain.Instance.screenActivityGUI.AddTextItem (GameMain.Instance.thePlayer.DoRewards (rewardList, "SUCCESSFUL ROMANTIC DATE"));
			GameMain.Instance.relationships.GetRelationship (0, ID).GetOtherCharacterRecord (0).AddRomanticStrength (10, "ENJOYED A DATE");
			
		}
		GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ());
	}
	
	void MakeConversationRomanticChooseButton3 (GameObject go)
	{
		UnityEngine.Object.Destroy (GameObject.Find ("ActivityDecisionPoint"));
		int ID = go.GetComponent <GUIAttachID> ().ID;
		// theGuy is used only for the career-rank comparison in the second branch.
		NPC theGuy = GameMain.Instance.npcs.GetNPC (ID);
		// The outcome depends on who the partner is. A co-worker listed for the player's job ID,
		// or the player's boss, gets a coin flip in which 0 to 49 of 0 to 99 bores them. Otherwise
		// a partner of lower career rank than the player is always impressed (2.0 rewards, +10
		// romance), and one of equal or higher rank is always bored.
		if (GameMain.Instance.stationJobRecords.GetWorkersJob (GameMain.Instance.thePlayer.myJob.JobID).Contains(ID) || GameMain.Instance.thePlayer.myJob.BossID () == ID) {
		
			int roll = UnityEngine.Random.Range (0, 100);
			
			if (roll < 50) {
				GameMain.Instance.screenActivityGUI.AddTextItem ("... YOUR DATE HAS HAD ENOUGH OF TALKING ABOUT WORK, THEY WERE BORED BY YOUR CONVERSATION.");
				GameMain.Instance.screenActivityGUI.rewardsPercentage = 0.5f;
			} else {
				GameMain.Instance.screenActivityGUI.AddTextItem ("...YOUR DATE ENJOYED YOUR CHOSEN TOPIC OF CONVERSATION.");
				GameMain.Instance.screenActivityGUI.rewardsPercentage = 1.5f;
				GameMain.Instance.relationships.GetRelationship (0, ID).GetOtherCharacterRecord (0).AddRomanticStrength (5, "ENJOYED A DATE");
				
			}
		} else if (theGuy.CareerRank < GameMain.Instance.thePlayer.CareerRank) {
			GameMain.Instance.screenActivityGUI.AddTextItem ("...YOUR DATE WAS IMPRESSED BY YOUR CHOSEN TOPIC OF CONVERSATION.");
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 2f;
			GameMain.Instance.relationships.GetRelationship (0, ID).GetOtherCharacterRecord (0).AddRomanticStrength (10, "ENJOYED A DATE");
		} else {
			GameMain.Instance.screenActivityGUI.AddTextItem ("... YOUR DATE WAS BORED BY YOUR CHOSEN TOPIC OF CONVERSATION.");
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 0.5f;
		}
		GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ());
	}
	//click on activity to go to this event.
	public void PlayAGame (SocialEvent evt)
	{
		// Offers three play styles that share one resolution formula and differ only in the skill
		// consulted: 7 for the aggressive option, 11 for the sneaky one and 10 for letting them
		// win.
		GameObject activityDecision = DisplayDecisionWindow ();
		
		UILabel[] windowLabels = activityDecision.GetComponentsInChildren<UILabel> (); //store labels we need to manip
		foreach (UILabel currLabel in windowLabels) {
			if (currLabel.name == "TitleLabel") {
				currLabel.text = evt.getActivity ().GetActivityName ();
			} else if (currLabel.name == "Button1Label") {
				currLabel.text = "PLAY AGGRESSIVELY (SKILL: ASSERTIVENESS)";
			} else if (currLabel.name == "Button2Label") {
				currLabel.text = "PLAY SNEAKILY (SKILL: FOOLING YOUR BOSS)";
			} else if (currLabel.name == "Button3Label") {
				currLabel.text = "LET THEM WIN (SKILL: PANDERING TO AUTHORITY)";
			}
		}
		UIButton[] theButtons = activityDecision.GetComponentsInChildren<UIButton> (); //store buttons for functions
		foreach (UIButton currButton in theButtons) {
			if (currButton.name == "Button1") {
				UIEventListener.Get (currButton.gameObject).onClick = PlayAGameChooseButton1;
			} else if (currButton.name == "Button2") {
				UIEventListener.Get (currButton.gameObject).onClick = PlayAGameChooseButton2;
			} else if (currButton.name == "Button3") {
				UIEventListener.Get (currButton.gameObject).onClick = PlayAGameChooseButton3;
			}
		}
	}
	
	void PlayAGameChooseButton1 (GameObject go)
	{
		// The printed value is the raw skill level; the roll is 0 to 49 minus ten times that
		// level, and the game is lost above 25. At level 0 rolls 26 to 49 lose (24 in 50), at
		// level 2 only 46 to 49 (4 in 50), and from level 3 a loss is impossible; a loss sets 0.10
		// rewards and a win 1.50.
		int skillLevel = GameMain.Instance.thePlayer.GetSkillLevel (7);
		UnityEngine.Object.Destroy (GameObject.Find ("ActivityDecisionPoint"));
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOU DECIDE TO PLAY AGGRESSIVELY.");
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOUR 'ASSERTIVENESS' SKILL LEVEL IS " + skillLevel);
		int assert = UnityEngine.Random.Range (0, 50);
		skillLevel *= 10;
		assert = assert - skillLevel;
		
		if (assert > 25) {
			GameMain.Instance.screenActivityGUI.AddTextItem ("YOU TRY TO PLAY AGGRESSIVELY, BUT CAN'T SEEM TO ASSERT YOURSELF ENOUGH. YOU LOSE.");
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 0.10f;
		} else {
			GameMain.Instance.screenActivityGUI.AddTextItem ("...YOUR ASSERTIVENESS PAYS OFF. YOU WIN!");
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 1.50f;
		}
		GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ());
	}
	
	void PlayAGameChooseButton2 (GameObject go)
	{
		UnityEngine.Object.Destroy (GameObject.Find ("ActivityDecisionPoint"));
		// Same roll and thresholds as the aggressive option, using skill 11.
		int skillLevel = GameMain.Instance.thePlayer.GetSkillLevel (11);
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOU DECIDE TO PLAY SNEAKILY.");
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOUR 'FOOLING YOUR BOSS' SKILL LEVEL IS " + skillLevel);
		int sneaky = UnityEngine.Random.Range (0, 50);
		skillLevel *= 10;
		sneaky = sneaky - skillLevel;
		
		if (sneaky > 25) {
			GameMain.Instance.screenActivityGUI.AddTextItem ("YOU TRY TO PLAY SNEAKILY, BUT YOUR STRATEGY ENDS UP LOOKING VERY OBVIOUS. YOU LOSE.");
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 0.10f;
		} else {
			GameMain.Instance.screenActivityGUI.AddTextItem ("...YOUR SNEAKINESS PAYS OFF. YOU WIN!");
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 1.50f;
		}
		GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ());
	}
	
	void PlayAGameChooseButton3 (GameObject go)
	{
		UnityEngine.Object.Destroy (GameObject.Find ("ActivityDecisionPoint"));
		// Same roll and thresholds again, using skill 10.
		int skillLevel = GameMain.Instance.thePlayer.GetSkillLevel (10);
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOU DECIDE TO LET THEM WIN.");
		GameMain.Instance.screenActivityGUI.AddTextItem ("YOUR 'PANDERING TO AUTHORITY' SKILL LEVEL IS " + skillLevel);
		int pander = UnityEngine.Random.Range (0, 50);
		skillLevel *= 10;
		pander = pander - skillLevel;
		
		if (pander > 25) {
			GameMain.Instance.screenActivityGUI.AddTextItem ("YOU TRY TO LET THEM WIN, BUT YOUR BLUNDERS LOOK SO DELIBERATE THAT NOBODY ENJOYS THE GAME.");
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 0.10f;
		} else {
			GameMain.Instance.screenActivityGUI.AddTextItem ("...YOUR PANDERING PAYS OFF. THEY WIN, AND THEY LIKE YOU FOR IT!");
			GameMain.Instance.screenActivityGUI.rewardsPercentage = 1.50f;
		}
		GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ());
	}
	
	//placeholder
	public void Gambling (SocialEvent evt)
	{
		
		// No panel is shown and neither rewardsPercentage nor spend is set; the activity continues
		// immediately.
		GameMain.Instance.screenActivityGUI.StartCoroutine (GameMain.Instance.screenActivityGUI.ContinueScreen ());
	}


}
