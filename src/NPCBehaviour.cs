/*
 * Drives one non-player resident's social behaviour turn by turn. AIUpdate either counts down a
 * hosted event that ProcessSocialEvent started, performing the activity when the count reaches
 * zero, or runs Tick. Tick first runs four upkeep passes that read statuses and private messages
 * and expire unanswered messages and friend requests. It then scores every action with its
 * getPriority_ method, picks the top score with ties drawn at random, and runs that one action.
 * All actions read and change shared game state through GameMain.Instance, and the player is
 * treated as character ID 0 throughout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPCBehaviour : MonoBehaviour
{
	/// <summary>
	/// The numeric order of these values must match the slot numbers written in SelectTopPriority
	/// and the cases in Tick. PRIORITY_COUNT must stay last, because it sizes the priorities and
	/// Timings arrays.
	/// </summary>
	private enum PriorityType
	{
		PrioritySendFriendReq,
		PrioUseSHOP,
		PrioFriendshipResponse,
		PrioRelationshipResponse,
		PrioApplyJob,
		PrioLike,
		PrioWallPost,
		PrioSendPM,
		PrioEndFriendship,
		PrioritySolo,
		PriorityGroup,
		PrioPeopleUpdate,
		PrioVaguebook,
		PrioInterestUpdate,
		PrioWorkUpdate,
		PrioNPCBabbleUpdate,
		PrioMusicListeningUpdate,
		PrioBigotedUpdate,
		PRIORITY_COUNT
	}

	public NPC thisNPC;

	public int thisNPC_ID;

	/// <summary>
	/// Latest score for each action, indexed by PriorityType; every SelectTopPriority call rewrites
	/// all of it.
	/// </summary>
	private int[] priorities;

	/// <summary>
	/// Milliseconds the last Tick took, stored under the slot of the action it chose. Because the
	/// array is static, every NPCBehaviour shares one array, and each Awake replaces it with a
	/// fresh one.
	/// </summary>
	private static float[] Timings;

	/// <summary>
	/// List that TickLikeAction passes into Spacebook.MyStatusesAndWallPosts and replaces with the
	/// list returned; it is kept between calls.
	/// </summary>
	public List<SpacebookEntry> myUnreadStatuses;

	/// <summary>
	/// Sizes both per-action arrays from PRIORITY_COUNT and starts every score and timing at zero.
	/// </summary>
	private void Awake()
	{
		priorities = new int[(int)PriorityType.PRIORITY_COUNT];
		Timings = new float[(int)PriorityType.PRIORITY_COUNT];
		myUnreadStatuses = new List<SpacebookEntry>();
		for (int i = 0; i < (int)PriorityType.PRIORITY_COUNT; i++)
		{
			priorities[i] = 0;
		}
		for (int j = 0; j < Timings.Length; j++)
		{
			Timings[j] = 0f;
		}
	}

	/// <summary>
	/// While a hosted event runs, each call spends one step of the countdown that
	/// ProcessSocialEvent set and skips all other behaviour. The call that brings the count to zero
	/// performs the event's activity. Example: ActionPoints 3 gives counts 2, 1 and 0, so
	/// DoActivity runs on the third call and normal ticks resume on the fourth.
	/// </summary>
	public void AIUpdate()
	{
		if (thisNPC.waitingForEventToEnd)
		{
			thisNPC.ticksTillEventEnd--;
			if (thisNPC.ticksTillEventEnd == 0)
			{
				thisNPC.waitingForEventToEnd = false;
				thisNPC.socialEventInstance.getActivity().DoActivity(thisNPC.socialEventInstance);
			}
		}
		else
		{
			Tick();
		}
	}

	/// <summary>
	/// Upkeep runs before the choice on every tick, so statuses, messages and requests are handled
	/// even when an unrelated action wins. The wall-clock time of the whole tick is recorded under
	/// the chosen action's slot in Timings.
	/// </summary>
	private void Tick()
	{
		DateTime startTime = DateTime.Now;
		TickStatusResponseAction();
		TickPMResponseAction();
		TickMonitorSentMessageAction();
		TickMonitorFriendRequestAction();
		PriorityType priorityType = SelectTopPriority();
		switch (priorityType)
		{
		case PriorityType.PrioritySendFriendReq:
			TickSendFriendshipAction();
			break;
		case PriorityType.PrioUseSHOP:
			TickUseSHOPAction();
			break;
		case PriorityType.PrioFriendshipResponse:
			TickFriendshipResponseAction();
			break;
		case PriorityType.PrioRelationshipResponse:
			TickRelationshipResponseAction();
			break;
		case PriorityType.PrioApplyJob:
			TickApplyJobAction();
			break;
		case PriorityType.PrioLike:
			TickLikeAction();
			break;
		case PriorityType.PrioWallPost:
			TickWallPostAction();
			break;
		case PriorityType.PrioSendPM:
			TickSendPMAction();
			break;
		case PriorityType.PrioEndFriendship:
			TickEndFriendshipAction();
			break;
		case PriorityType.PrioritySolo:
			TickSoloActivityAction();
			break;
		case PriorityType.PriorityGroup:
			TickGroupActivityAction();
			break;
		case PriorityType.PrioPeopleUpdate:
			TickPeopleUpdateAction();
			break;
		case PriorityType.PrioVaguebook:
			TickVaguebookAction();
			break;
		case PriorityType.PrioInterestUpdate:
			TickInterestUpdateAction();
			break;
		case PriorityType.PrioWorkUpdate:
			TickWorkUpdateAction();
			break;
		case PriorityType.PrioNPCBabbleUpdate:
			TickNPCBabbleUpdateAction();
			break;
		case PriorityType.PrioMusicListeningUpdate:
			TickMusicListeningUpdateAction();
			break;
		case PriorityType.PrioBigotedUpdate:
			TickBigotedUpdateAction();
			break;
		}
		DateTime endTime = DateTime.Now;
		Timings[(int)priorityType] = (float)endTime.Subtract(startTime).TotalMilliseconds;
	}

	/// <summary>
	/// Keeps the list of slots that share the highest score. bestScore starts at 0, so a -1 score,
	/// which blocks an action, never enters the list, and 0 scores tie in only when nothing scores
	/// higher. getPriority_PrioLike always returns 80 to 99, so the winning score is at least 80
	/// and the list is never empty. Example: if two slots score 100 and the rest score lower, one
	/// of those two is drawn.
	/// </summary>
	private PriorityType SelectTopPriority()
	{
		// Slots are numbered in PriorityType order. Slots 15 and 17 call the babble and bigoted
		// scorers, which sit at those places in the enum.
		priorities[0] = getPriority_PrioritySendFriendReq();
		priorities[1] = getPriority_PrioUseSHOP();
		priorities[2] = getPriority_PrioFriendshipResponse();
		priorities[3] = getPriority_PrioRelationshipResponse();
		priorities[4] = getPriority_PrioApplyJob();
		priorities[5] = getPriority_PrioLike();
		priorities[6] = getPriority_PrioWallPost();
		priorities[7] = getPriority_PrioSendPM();
		priorities[8] = getPriority_PrioEndFriendship();
		priorities[9] = getPriority_PrioritySolo();
		priorities[10] = getPriority_PriorityGroup();
		priorities[11] = getPriority_PrioPeopleUpdate();
		priorities[12] = getPriority_PrioVaguebook();
		priorities[13] = getPriority_PrioInterestUpdate();
		priorities[14] = getPriority_PrioWorkUpdate();
		priorities[15] = getPriority_NPCBabbleUpdate();
		priorities[16] = getPriority_PrioMusicListeningUpdate();
		priorities[17] = getPriority_NPCBigotedUpdate();
		int bestScore = 0;
		List<int> bestSlots = new List<int>();
		for (int i = 0; i < (int)PriorityType.PRIORITY_COUNT; i++)
		{
			if (priorities[i] > bestScore)
			{
				bestScore = priorities[i];
				bestSlots.Clear();
				bestSlots.Add(i);
			}
			else if (priorities[i] == bestScore)
			{
				bestSlots.Add(i);
			}
		}
		// The integer form of Random.Range excludes its upper bound, so each tied slot has an
		// equal chance.
		return (PriorityType)bestSlots[UnityEngine.Random.Range(0, bestSlots.Count)];
	}

	/// <summary>
	/// Starts the event only if it hasn't started, this resident hosts it, the player (ID 0) isn't
	/// among the attendees, and it is marked Immediate. Otherwise the method returns false and
	/// leaves the event unstarted. With attendees, the event starts only once every attendee's
	/// CharacterEvent for it reports Responded; with none, it starts at once. Starting puts the
	/// resident into the waiting state that AIUpdate counts down from the activity's ActionPoints,
	/// and runs the event's check-ins.
	/// </summary>
	private bool ProcessSocialEvent(CharacterEvent char_evt)
	{
		bool started = false;
		SocialEvent socialEvent = GameMain.Instance.events.getEvent(char_evt.EventID);
		if (socialEvent != null)
		{
			if (!socialEvent.Started && socialEvent.HostedBy == thisNPC_ID && !socialEvent.otherAttendees.Contains(0) && socialEvent.Immediate)
			{
				if (socialEvent.otherAttendees.Count > 0)
				{
					int respondedCount = 0;
					for (int i = 0; i < socialEvent.otherAttendees.Count; i++)
					{
						// The lookup expects every attendee to be an NPC that holds a
						// CharacterEvent for this event.
						if (GameMain.Instance.npcs.GetNPC(socialEvent.otherAttendees[i]).GetCharacterEvent(socialEvent.ID).Responded)
						{
							respondedCount++;
						}
					}
					if (respondedCount == socialEvent.otherAttendees.Count)
					{
						socialEvent.Started = true;
						started = true;
					}
					else
					{
						started = false;
					}
				}
				else
				{
					socialEvent.Started = true;
					started = true;
				}
			}
			if (started)
			{
				thisNPC.waitingForEventToEnd = true;
				thisNPC.socialEventInstance = socialEvent;
				thisNPC.ticksTillEventEnd = thisNPC.socialEventInstance.getActivity().ActionPoints;
				socialEvent.ProcessCheckIns();
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Buys one random non-consumable shop asset allowed for the resident's TotalRank and
	/// SpecialCharacter flag. Returns true only when BuyItem succeeds, and false when nothing
	/// qualifies or the purchase fails.
	/// </summary>
	public bool TickUseSHOPAction()
	{
		List<Asset> assetsNonConsumableWithinRank = GameMain.Instance.shopAssets.GetAssetsNonConsumableWithinRank(thisNPC.TotalRank, thisNPC.SpecialCharacter);
		if (assetsNonConsumableWithinRank.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, assetsNonConsumableWithinRank.Count);
			if (thisNPC.BuyItem(assetsNonConsumableWithinRank[index].AssetID))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Walks the resident's outgoing friend requests. A request to a dead character is dropped
	/// along with the matching pending entry. A request to a living character costs relationship
	/// strength on every tick, by the whole hours waited. Once the wait passes the resident's
	/// patience, the request is withdrawn and the pending entry is removed from the player or NPC.
	/// The resident then loses 5 Happiness and the relationship loses 30 strength. Returns false
	/// only when there are no requests.
	/// </summary>
	public bool TickMonitorFriendRequestAction()
	{
		if (thisNPC.sentFriendReqs.Count == 0)
		{
			return false;
		}
		for (int i = 0; i < thisNPC.sentFriendReqs.Count; i++)
		{
			SentFriendRelationshipRequest sentFriendRelationshipRequest = thisNPC.sentFriendReqs[i];
			Character soughtFriend = GameMain.Instance.GetCharacter(sentFriendRelationshipRequest.SeekingFriendID);
			if (soughtFriend.isDead)
			{
				thisNPC.sentFriendReqs.Remove(sentFriendRelationshipRequest);
				if (soughtFriend.pendingFriendReqs.Contains(thisNPC_ID))
				{
					soughtFriend.pendingFriendReqs.Remove(thisNPC_ID);
				}
				continue;
			}
			Relationship relationship = GameMain.Instance.relationships.GetRelationship(thisNPC_ID, sentFriendRelationshipRequest.SeekingFriendID);
			TimeSpan elapsed = GameMain.Instance.theStation.stationTime - sentFriendRelationshipRequest.SentDate;
			// The hours are rounded up and negated: a wait of 2.3 hours gives -3 on this tick. A
			// zero wait gives 0, which the next check skips.
			double ignoredPenalty = 0.0 - Math.Ceiling(elapsed.TotalHours);
			if (ignoredPenalty < 0.0)
			{
				relationship.AdjustStrength(ignoredPenalty, "Ignored Friend Request.", thisNPC_ID);
			}
			// Patience is drawn anew on every tick. With Social above 50 it is 1 to 4 days,
			// because the upper bound is excluded; otherwise it is 1 day.
			int patienceDays;
			if (thisNPC.Social > 50)
			{
				patienceDays = UnityEngine.Random.Range(1, 5);
			}
			else
			{
				patienceDays = 1;
			}
			// Example: a wait of 1.5 days with patience 1 withdraws the request, while patience 2
			// keeps it.
			if (!(elapsed.TotalDays > (double)patienceDays))
			{
				continue;
			}
			thisNPC.sentFriendReqs.Remove(sentFriendRelationshipRequest);
			// ID 0 is the player, whose pending list lives on thePlayer rather than in the NPC
			// table.
			if (sentFriendRelationshipRequest.SeekingFriendID == 0)
			{
				if (GameMain.Instance.thePlayer.pendingFriendReqs.Contains(thisNPC_ID))
				{
					GameMain.Instance.thePlayer.pendingFriendReqs.Remove(thisNPC_ID);
				}
			}
			else if (GameMain.Instance.npcs.GetNPC(sentFriendRelationshipRequest.SeekingFriendID).pendingFriendReqs.Contains(thisNPC_ID))
			{
				GameMain.Instance.npcs.GetNPC(sentFriendRelationshipRequest.SeekingFriendID).pendingFriendReqs.Remove(thisNPC_ID);
			}
			thisNPC.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, -5, "Withdrew Friend Request.");
			relationship.AdjustStrength(-30.0, "Withdrew Friend Request.", thisNPC_ID);
		}
		return true;
	}

	/// <summary>
	/// Expires this resident's sent messages that have gone unanswered for longer than the
	/// patience. Patience is 1 to 3 days with Social above 50, otherwise 1 day. An expired message
	/// cuts the sender-to-resident relationship by 30 and its ID is dropped from SentMessages.
	/// </summary>
	public bool TickMonitorSentMessageAction()
	{
		if (thisNPC.mySpacebook.SentMessages.Count == 0)
		{
			return true;
		}
		for (int i = 0; i < thisNPC.mySpacebook.SentMessages.Count; i++)
		{
			// Messages are fetched by the IDs kept in SentMessages, and the elapsed time is
			// measured in station time.
			SpacebookMessageEntry message = GameMain.Instance.spacebookMessages.GetMessage(thisNPC.mySpacebook.SentMessages[i]);
			TimeSpan elapsed = GameMain.Instance.theStation.stationTime - message.Timestamp;
			int patienceDays;
			if (thisNPC.Social > 50)
			{
				patienceDays = UnityEngine.Random.Range(1, 4);
			}
			else
			{
				patienceDays = 1;
			}
			if (elapsed.TotalDays > (double)patienceDays)
			{
				Relationship relationship = GameMain.Instance.relationships.GetRelationship(message.SenderID, thisNPC_ID);
				if (relationship != null)
				{
					relationship.AdjustStrength(-30.0, "Spacebook Message Ignored.", thisNPC_ID);
				}
				thisNPC.mySpacebook.SentMessages.Remove(message.EntryID);
			}
		}
		return true;
	}

	/// <summary>
	/// Only about 9 calls in 99 do anything: Range(1, 100) gives 1 to 99, and only 1 to 9 pass. The
	/// player is picked when a 0 to 49 draw is 25 or less and no friendship, pending request or
	/// sent request with the player exists. Otherwise a random NPC is picked, and the call ends if
	/// they are already friends. A request is sent only when the two sets of top interests match
	/// and an existing relationship has positive strength.
	/// </summary>
	public bool TickSendFriendshipAction()
	{
		if (UnityEngine.Random.Range(1, 100) < 10)
		{
			int targetID = 0;
			if (UnityEngine.Random.Range(0, 50) > 25 || thisNPC.IsSpacebookFriendsWith(0) || thisNPC.pendingFriendReqs.Contains(0) || thisNPC.GetSentFriendRequest(0) != null)
			{
				int randomNPCID = GameMain.Instance.npcs.GetRandomNPCID();
				if (!thisNPC.IsSpacebookFriendsWith(randomNPCID))
				{
					targetID = randomNPCID;
				}
				else
				{
					return true;
				}
			}
			else
			{
				targetID = 0;
				// A resident who outranks the player by more than one sends nothing. Example:
				// CareerRank 5 against player TotalRank 3 exceeds 4, so the call ends here.
				if (thisNPC.CareerRank > GameMain.Instance.thePlayer.TotalRank + 1)
				{
					return true;
				}
			}
			if (CharacterSupportMethods.MatchInterests(thisNPC.GetTopInterests(), GameMain.Instance.GetCharacter(targetID).GetTopInterests()))
			{
				Relationship relationship = GameMain.Instance.relationships.GetRelationship(thisNPC_ID, targetID);
				if (relationship != null && relationship.Strength > 0.0)
				{
					GameMain.Instance.spacebook.SendFriendRequest(thisNPC_ID, targetID);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// A resident who is their own boss likes a status instead. Otherwise one job above the current
	/// rank is drawn, and an application is made only when the drawn index is above 0. As a result
	/// the first listed job is never applied for, and a list with one job or none leads to no
	/// application.
	/// </summary>
	public bool TickApplyJobAction()
	{
		if (thisNPC.myJob.BossID() == thisNPC_ID)
		{
			return TickLikeAction();
		}
		List<Job> higherJobs = GameMain.Instance.jobs.JobsAboveCurrentRank(thisNPC.CareerRank);
		int index = UnityEngine.Random.Range(0, higherJobs.Count);
		if (index > 0)
		{
			thisNPC.ApplyForPromotion(higherJobs[index].JobID);
		}
		else
		{
			return true;
		}
		return true;
	}

	/// <summary>
	/// Writes one wall post and shows it in the Spacebook GUI. A flirting post on the player's wall
	/// is tried first when the player is Tigerfolk and this resident passes the gender,
	/// romantic-preference and bigotry-or-confidence checks and a draw over 25 (74 in 100).
	/// Otherwise, or when no template is found, the wall owner is a random friend or the partner or
	/// best friend. The category then follows the relationship. Always returns true.
	/// </summary>
	public bool TickWallPostAction()
	{
		if (GameMain.Instance.thePlayer.SpeciesID == (int)Character.SpeciesType.Tigerfolk && thisNPC.Gender < 0.5 && thisNPC.CheckRomanticPreference(1f) && (thisNPC.fixedAttribute.Attrib == Character.FixedAttribIndex.Bigotry || thisNPC.Confidence > 50) && UnityEngine.Random.Range(0, 100) > 25)
		{
			List<int> targetIDs = new List<int>();
			targetIDs.Add(0);
			Spacebook.statusCategories category = Spacebook.statusCategories.wallpost_flirts;
			// Only template IDs above 0 are posted; any other result skips posting on this path.
			int templateID = GameMain.Instance.wallPostTemplates.getRandomItem(category, string.Empty, thisNPC);
			if (templateID > 0)
			{
				SpacebookEntry sb = GameMain.Instance.spacebook.AddStatusOrWallPost(thisNPC_ID, 1, templateID, category, "NPC", -1, targetIDs);
				GameMain.Instance.theSpacebookGUI.WriteToSpacebook(sb);
				return true;
			}
		}
		Character wallOwner;
		// Quirkiness and Social each set the floor of their own draw, which runs up to 99.
		// Example: Quirkiness 70 against Social 20 draws 70 to 99 against 20 to 99, so a random
		// friend is usually picked.
		if (UnityEngine.Random.Range(thisNPC.Quirkiness, 100) > UnityEngine.Random.Range(thisNPC.Social, 100))
		{
			wallOwner = GameMain.Instance.relationships.GetRandomSpacebookFriendFor(thisNPC_ID);
		}
		else
		{
			wallOwner = GameMain.Instance.relationships.GetPartnerOrBestFriendFor(thisNPC_ID);
		}
		if (wallOwner != null)
		{
			List<int> targetIDs = new List<int>();
			targetIDs.Add(wallOwner.ID);
			Spacebook.statusCategories category = Spacebook.statusCategories.wallpost_general;
			// A Tigerfolk owner who fits the resident's romantic preference gets flirts. If this
			// resident is romantically interested, the post is flirts, except when they are dating
			// at strength 0 or below, which gives insults. If the resident is not interested, the
			// post is general above -30 strength and insults at -30 or below. Without a
			// relationship record the category stays general.
			if (wallOwner.SpeciesID == (int)Character.SpeciesType.Tigerfolk && thisNPC.CheckRomanticPreference(1f))
			{
				category = Spacebook.statusCategories.wallpost_flirts;
			}
			else
			{
				Relationship relationship = GameMain.Instance.relationships.GetRelationship(thisNPC_ID, targetIDs[0]);
				if (relationship != null)
				{
					if (relationship.GetCharacterRecord(thisNPC_ID).isRomanticallyInterested)
					{
						if (relationship.isDating)
						{
							category = ((!(relationship.Strength > 0.0)) ? Spacebook.statusCategories.wallpost_insults : Spacebook.statusCategories.wallpost_flirts);
						}
						else
						{
							category = Spacebook.statusCategories.wallpost_flirts;
						}
					}
					else
					{
						category = ((!(relationship.Strength > -30.0)) ? Spacebook.statusCategories.wallpost_insults : Spacebook.statusCategories.wallpost_general);
					}
				}
			}
			int templateID = GameMain.Instance.wallPostTemplates.getRandomItem(category, string.Empty, thisNPC);
			if (templateID > 0)
			{
				SpacebookEntry sb = GameMain.Instance.spacebook.AddStatusOrWallPost(thisNPC_ID, 1, templateID, category, "NPC", -1, targetIDs);
				GameMain.Instance.theSpacebookGUI.WriteToSpacebook(sb);
				return true;
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Overload that lets the resident choose whom to tag.
	/// </summary>
	public bool TickPeopleUpdateAction()
	{
		return TickPeopleUpdateAction(false);
	}

	/// <summary>
	/// Posts a status that tags one person. Unless selectPlayer forces the player, the player is
	/// tagged on a draw over 80 (19 in 100) when the resident is the player's friend and has
	/// mentioned the player fewer than twice today. Failing that, the tag goes to someone seen
	/// today, or else to a random friend or the partner or best friend, chosen by Inspiration
	/// against Social. When no one is found, nothing happens.
	/// </summary>
	public bool TickPeopleUpdateAction(bool selectPlayer)
	{
		Character taggedPerson = null;
		if (selectPlayer)
		{
			taggedPerson = GameMain.Instance.thePlayer;
		}
		else if (!selectPlayer)
		{
			int roll = UnityEngine.Random.Range(0, 100);
			CharacterSeenToday playerSeenToday = thisNPC.GetCharacterSeenToday(0);
			if (roll > 80 && thisNPC.IsPlayerSpacebookFriend() && (playerSeenToday == null || playerSeenToday.mentionedTimes < 2))
			{
				taggedPerson = GameMain.Instance.thePlayer;
			}
			else
			{
				CharacterSeenToday randomPersonFromToday = thisNPC.GetRandomPersonFromToday();
				if (randomPersonFromToday != null)
				{
					taggedPerson = GameMain.Instance.GetCharacter(randomPersonFromToday.ID);
				}
				else
				{
					int inspirationRoll = UnityEngine.Random.Range(thisNPC.Inspiration, 100);
					int socialRoll = UnityEngine.Random.Range(thisNPC.Social, 100);
					if (inspirationRoll > socialRoll)
					{
						taggedPerson = GameMain.Instance.relationships.GetRandomSpacebookFriendFor(thisNPC_ID);
					}
					else
					{
						taggedPerson = GameMain.Instance.relationships.GetPartnerOrBestFriendFor(thisNPC_ID);
					}
				}
			}
		}
		if (taggedPerson != null)
		{
			List<int> targetIDs = new List<int>();
			targetIDs.Add(taggedPerson.ID);
			Relationship relationship = GameMain.Instance.relationships.GetRelationship(thisNPC_ID, targetIDs[0]);
			// Without a relationship the post stays in the system category. Romantic interest
			// gives flirts above 10 strength and passive-aggressive otherwise. Past dating with
			// strength under 10 also gives passive-aggressive. After that, strength 0 or more
			// gives general and below 0 gives insults.
			Spacebook.statusCategories category = Spacebook.statusCategories.system;
			if (relationship != null)
			{
				if (relationship.GetCharacterRecord(thisNPC_ID).isRomanticallyInterested)
				{
					category = ((!(relationship.Strength > 10.0)) ? Spacebook.statusCategories.events_passiveaggressive : Spacebook.statusCategories.people_flirts);
				}
				else if (relationship.timesDated > 0 && relationship.Strength < 10.0)
				{
					category = Spacebook.statusCategories.events_passiveaggressive;
				}
				else if (relationship.Strength >= 0.0)
				{
					category = Spacebook.statusCategories.people_general;
				}
				else if (relationship.Strength < 0.0)
				{
					category = Spacebook.statusCategories.people_insults;
				}
			}
			int templateID = GameMain.Instance.statusUpdateTemplates.getRandomItem(category, string.Empty, thisNPC);
			if (templateID > 0)
			{
				SpacebookEntry sb = GameMain.Instance.spacebook.AddStatusOrWallPost(thisNPC_ID, 0, templateID, category, "NPC", -1, targetIDs);
				GameMain.Instance.theSpacebookGUI.WriteToSpacebook(sb);
				// Adds the tagged person to the resident's list of people seen today.
				thisNPC.AddCharacterSeenToday(taggedPerson.ID);
				return true;
			}
			// With no template, this falls back to hosting a group activity. That method can call
			// back here on a coin flip, so the two may alternate until one of them finishes.
			return TickGroupActivityAction();
		}
		return true;
	}

	/// <summary>
	/// A draw of 0 to 32 gives feelings, 33 to 65 lyrics and 66 to 99 quotes, roughly a third each.
	/// </summary>
	public bool TickVaguebookAction()
	{
		int roll = UnityEngine.Random.Range(0, 100);
		Spacebook.statusCategories category = Spacebook.statusCategories.vaguebook_feelings;
		if (roll >= 66)
		{
			category = Spacebook.statusCategories.vaguebook_quotes;
		}
		else if (roll >= 33 && roll < 66)
		{
			category = Spacebook.statusCategories.vaguebook_lyrics;
		}
		else if (roll < 33)
		{
			category = Spacebook.statusCategories.vaguebook_feelings;
		}
		int templateID = GameMain.Instance.statusUpdateTemplates.getRandomItem(category, string.Empty, thisNPC);
		if (templateID > 0)
		{
			SpacebookEntry sb = GameMain.Instance.spacebook.AddStatusOrWallPost(thisNPC_ID, 0, templateID, category);
			GameMain.Instance.theSpacebookGUI.WriteToSpacebook(sb);
			return true;
		}
		return true;
	}

	/// <summary>
	/// Draws of 0 to 50 pick negative and 51 to 99 pick positive, so negative wins 51 times in 100.
	/// </summary>
	public bool TickWorkUpdateAction()
	{
		int roll = UnityEngine.Random.Range(0, 100);
		Spacebook.statusCategories category = Spacebook.statusCategories.work_positive;
		category = ((roll <= 50) ? Spacebook.statusCategories.work_negative : Spacebook.statusCategories.work_positive);
		int templateID = GameMain.Instance.statusUpdateTemplates.getRandomItem(category, string.Empty, thisNPC);
		if (templateID > 0)
		{
			SpacebookEntry sb = GameMain.Instance.spacebook.AddStatusOrWallPost(thisNPC_ID, 0, templateID, category);
			GameMain.Instance.theSpacebookGUI.WriteToSpacebook(sb);
			return true;
		}
		return true;
	}

	/// <summary>
	/// A dating resident announces the relationship on a draw over 75 (24 in 100) and tags the
	/// partner. That path ends the call even when there is no template, so no babble is posted
	/// then.
	/// </summary>
	public bool TickNPCBabbleUpdateAction()
	{
		if (thisNPC.RelationshipStatus == (int)RelationshipType.dating && UnityEngine.Random.Range(0, 100) > 75)
		{
			Spacebook.statusCategories relationshipCategory = Spacebook.statusCategories.events_newrelationship;
			int relationshipTemplateID = GameMain.Instance.statusUpdateTemplates.getRandomItem(relationshipCategory, string.Empty, thisNPC);
			List<int> targetIDs = new List<int>();
			targetIDs.Add(thisNPC.RelationshipWith);
			if (relationshipTemplateID > 0)
			{
				SpacebookEntry sb = GameMain.Instance.spacebook.AddStatusOrWallPost(thisNPC_ID, 0, relationshipTemplateID, relationshipCategory, "NPC", -1, targetIDs);
				GameMain.Instance.theSpacebookGUI.WriteToSpacebook(sb);
				return true;
			}
			return true;
		}
		Spacebook.statusCategories babbleCategory = Spacebook.statusCategories.npcs_babble;
		int babbleTemplateID = GameMain.Instance.statusUpdateTemplates.getRandomItem(babbleCategory, string.Empty, thisNPC);
		if (babbleTemplateID > 0)
		{
			SpacebookEntry babbleEntry = GameMain.Instance.spacebook.AddStatusOrWallPost(thisNPC_ID, 0, babbleTemplateID, babbleCategory);
			GameMain.Instance.theSpacebookGUI.WriteToSpacebook(babbleEntry);
			return true;
		}
		return true;
	}

	/// <summary>
	/// Posts from the bigoted category. Its scorer gives this action a chance only to residents
	/// whose fixed attribute is Bigotry.
	/// </summary>
	public bool TickBigotedUpdateAction()
	{
		Spacebook.statusCategories category = Spacebook.statusCategories.npcs_bigoted;
		int templateID = GameMain.Instance.statusUpdateTemplates.getRandomItem(category, string.Empty, thisNPC);
		if (templateID > 0)
		{
			SpacebookEntry sb = GameMain.Instance.spacebook.AddStatusOrWallPost(thisNPC_ID, 0, templateID, category);
			GameMain.Instance.theSpacebookGUI.WriteToSpacebook(sb);
			return true;
		}
		return true;
	}

	/// <summary>
	/// Tags someone seen today, or else a random friend or the partner or best friend. The post is
	/// about one of the resident's top interests, and the interest ID is passed as text to filter
	/// the templates. The method expects GetTopInterests to hold at least one entry. The tagged
	/// person is recorded for today only after a post is made.
	/// </summary>
	public bool TickInterestUpdateAction()
	{
		CharacterSeenToday randomPersonFromToday = thisNPC.GetRandomPersonFromToday();
		Character taggedPerson;
		if (randomPersonFromToday != null)
		{
			taggedPerson = GameMain.Instance.GetCharacter(randomPersonFromToday.ID);
		}
		else if (UnityEngine.Random.Range(thisNPC.Inspiration, 100) > UnityEngine.Random.Range(thisNPC.Social, 100))
		{
			taggedPerson = GameMain.Instance.relationships.GetRandomSpacebookFriendFor(thisNPC_ID);
		}
		else
		{
			taggedPerson = GameMain.Instance.relationships.GetPartnerOrBestFriendFor(thisNPC_ID);
		}
		if (taggedPerson != null)
		{
			List<int> targetIDs = new List<int>();
			targetIDs.Add(taggedPerson.ID);
			Spacebook.statusCategories category = Spacebook.statusCategories.interests;
			List<CharacterInterest> topInterests = thisNPC.GetTopInterests();
			int index = UnityEngine.Random.Range(0, topInterests.Count);
			int interestID = topInterests[index].InterestID;
			int templateID = GameMain.Instance.statusUpdateTemplates.getRandomItem(category, interestID.ToString(), thisNPC);
			if (templateID > 0)
			{
				SpacebookEntry sb = GameMain.Instance.spacebook.AddStatusOrWallPost(thisNPC_ID, 0, templateID, category, null, -1, targetIDs);
				GameMain.Instance.theSpacebookGUI.WriteToSpacebook(sb);
				thisNPC.AddCharacterSeenToday(taggedPerson.ID);
				return true;
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Uses the system category with the "Music" filter text and tags no one.
	/// </summary>
	public bool TickMusicListeningUpdateAction()
	{
		Spacebook.statusCategories category = Spacebook.statusCategories.system;
		int templateID = GameMain.Instance.statusUpdateTemplates.getRandomItem(category, "Music", thisNPC);
		if (templateID > 0)
		{
			SpacebookEntry sb = GameMain.Instance.spacebook.AddStatusOrWallPost(thisNPC_ID, 0, templateID, category);
			GameMain.Instance.theSpacebookGUI.WriteToSpacebook(sb);
			return true;
		}
		return true;
	}

	/// <summary>
	/// Picks a solo activity from index 1 to Count - 1, so index 0 is never drawn. It sets the
	/// activity up with this resident and a fresh SocialEvent and tries to start it at once; the
	/// outcome doesn't change the return value.
	/// </summary>
	public bool TickSoloActivityAction()
	{
		SoloActivity soloActivity = new SoloActivity();
		int index = UnityEngine.Random.Range(1, GameMain.Instance.soloActivities.activities.Count);
		soloActivity = GameMain.Instance.soloActivities.GetSoloActivity(index);
		SocialEvent socialEvent = new SocialEvent();
		CharacterEvent char_evt = soloActivity.SetUpActivity(thisNPC_ID, null, true, socialEvent);
		if (ProcessSocialEvent(char_evt))
		{
			return true;
		}
		return true;
	}

	/// <summary>
	/// Overload that hosts without asking for a player invite.
	/// </summary>
	public bool TickGroupActivityAction()
	{
		return TickGroupActivityAction(false);
	}

	/// <summary>
	/// Hosts a group activity and decides whether to invite the player. bigotedAgainstPlayer marks
	/// a resident with fixed attribute 0 whose spareID is the player's species, and such a resident
	/// never invites the player.
	/// </summary>
	public bool TickGroupActivityAction(bool invitePlayer)
	{
		int index = 0;
		GroupActivity groupActivity = new GroupActivity();
		bool bigotedAgainstPlayer = false;
		if (thisNPC.fixedAttribute.Attrib == Character.FixedAttribIndex.Bigotry && thisNPC.fixedAttribute.spareID == GameMain.Instance.thePlayer.SpeciesID)
		{
			bigotedAgainstPlayer = true;
		}
		bool pickRegularActivity = true;
		// A resident allowed in the Omega Bar picks a rare activity only on a draw of 99, because
		// Range(0, 100) excludes 100. In every other case, and for residents without that access,
		// a regular activity is picked.
		if (thisNPC.AllowedOmegaBar)
		{
			int roll = UnityEngine.Random.Range(0, 100);
			if (roll > 98)
			{
				index = UnityEngine.Random.Range(1, GameMain.Instance.rareActivities.activities.Count);
				groupActivity = GameMain.Instance.rareActivities.GetRareActivity(index);
				pickRegularActivity = false;
			}
			else
			{
				pickRegularActivity = true;
			}
		}
		if (pickRegularActivity)
		{
			// The three cases draw from group activities, holodeck programs or restaurants. As
			// with rare activities, each pool is drawn from index 1 upward.
			switch (NGUITools.RandomRange(0, 2))
			{
			case 0:
				index = UnityEngine.Random.Range(1, GameMain.Instance.groupActivities.activities.Count);
				groupActivity = GameMain.Instance.groupActivities.GetGroupActivity(index);
				break;
			case 1:
				index = UnityEngine.Random.Range(1, GameMain.Instance.holodeckPrograms.programs.Count);
				groupActivity = GameMain.Instance.holodeckPrograms.GetHolodeckActivity(index);
				break;
			case 2:
				index = UnityEngine.Random.Range(1, GameMain.Instance.restaurants.restaurants.Count);
				groupActivity = GameMain.Instance.restaurants.GetRestaurantActivity(index);
				break;
			}
		}
		// When an invite was requested but the chosen activity costs more actions than the player
		// has left today, a replacement is drawn from everything the player can afford. This
		// doesn't happen for a resident who is bigoted against the player's species.
		if (invitePlayer && groupActivity.ActionPoints > GameMain.Instance.thePlayer.TodayActions && !bigotedAgainstPlayer)
		{
			List<GroupActivity> affordableActivities = new List<GroupActivity>();
			affordableActivities.AddRange(GameMain.Instance.groupActivities.GetGroupActivityWithinActions(GameMain.Instance.thePlayer.TodayActions));
			affordableActivities.AddRange(GameMain.Instance.holodeckPrograms.GetHolodeckActivityWithinActions(GameMain.Instance.thePlayer.TodayActions));
			affordableActivities.AddRange(GameMain.Instance.restaurants.GetRestaurantWithinActions(GameMain.Instance.thePlayer.TodayActions));
			if (affordableActivities.Count > 0)
			{
				index = UnityEngine.Random.Range(0, affordableActivities.Count);
				groupActivity = affordableActivities[index];
				// A null entry falls back to a regular group activity and drops the invite.
				if (groupActivity == null)
				{
					index = UnityEngine.Random.Range(1, GameMain.Instance.groupActivities.activities.Count);
					groupActivity = GameMain.Instance.groupActivities.GetGroupActivity(index);
					invitePlayer = false;
				}
				else if (!GameMain.Instance.playerActions.activeInvites && GameMain.Instance.playerTutorialProgress.preTutorialFinished)
				{
					// activeInvites is one game-wide flag, so while it stays true no other
					// resident passes this same check. The tutorial flag keeps invites off until
					// the pre-tutorial ends.
					GameMain.Instance.playerActions.activeInvites = true;
					invitePlayer = true;
				}
			}
		}
		// Without a requested invite, the resident decides alone. If CheckPlayerAction accepts the
		// activity's cost, a friend of the player invites whenever the invite flag is free and the
		// pre-tutorial is done. A non-friend does so only on a 10 in 100 draw, and only with Omega
		// Bar access and schmoozing triggered.
		if (!invitePlayer && !bigotedAgainstPlayer)
		{
			if (GameMain.Instance.CheckPlayerAction(groupActivity.ActionPoints))
			{
				if (thisNPC.IsPlayerSpacebookFriend())
				{
					if (!GameMain.Instance.playerActions.activeInvites && GameMain.Instance.playerTutorialProgress.preTutorialFinished)
					{
						GameMain.Instance.playerActions.activeInvites = true;
						invitePlayer = true;
					}
					else
					{
						invitePlayer = false;
					}
				}
				else if (UnityEngine.Random.Range(0, 100) < 10 && thisNPC.AllowedOmegaBar && GameMain.Instance.theStation.triggeredSchmoozing)
				{
					if (!GameMain.Instance.playerActions.activeInvites && GameMain.Instance.playerTutorialProgress.preTutorialFinished)
					{
						GameMain.Instance.playerActions.activeInvites = true;
						invitePlayer = true;
					}
					else
					{
						invitePlayer = false;
					}
				}
			}
			else if (thisNPC.IsPlayerSpacebookFriend())
			{
				// When CheckPlayerAction refuses the cost, a friend can still invite on a draw
				// over 50 (49 in 100). With Omega Bar access and schmoozing, the invite goes out
				// directly without setting activeInvites. Otherwise an affordable activity is
				// swapped in first, and that path does set the flag.
				if (thisNPC.AllowedOmegaBar && GameMain.Instance.theStation.triggeredSchmoozing)
				{
					if (UnityEngine.Random.Range(0, 100) > 50)
					{
						invitePlayer = true;
					}
				}
				else if (UnityEngine.Random.Range(0, 100) > 50)
				{
					List<GroupActivity> affordableActivities = new List<GroupActivity>();
					affordableActivities.AddRange(GameMain.Instance.groupActivities.GetGroupActivityWithinActions(GameMain.Instance.thePlayer.TodayActions));
					affordableActivities.AddRange(GameMain.Instance.holodeckPrograms.GetHolodeckActivityWithinActions(GameMain.Instance.thePlayer.TodayActions));
					affordableActivities.AddRange(GameMain.Instance.restaurants.GetRestaurantWithinActions(GameMain.Instance.thePlayer.TodayActions));
					if (affordableActivities.Count > 0)
					{
						int affordableIndex = UnityEngine.Random.Range(0, affordableActivities.Count);
						groupActivity = affordableActivities[affordableIndex];
						if (groupActivity == null)
						{
							index = UnityEngine.Random.Range(1, GameMain.Instance.groupActivities.activities.Count);
							groupActivity = GameMain.Instance.groupActivities.GetGroupActivity(index);
							invitePlayer = false;
						}
						else if (!GameMain.Instance.playerActions.activeInvites && GameMain.Instance.playerTutorialProgress.preTutorialFinished)
						{
							GameMain.Instance.playerActions.activeInvites = true;
							invitePlayer = true;
						}
					}
				}
				else
				{
					invitePlayer = false;
				}
			}
		}
		// Social is the percent chance of allowing the Omega option. Example: Social 30 passes on
		// draws 0 to 29, which is 30 in 100.
		bool allowOmegaActivity = false;
		if (UnityEngine.Random.Range(0, 100) < thisNPC.Social)
		{
			allowOmegaActivity = true;
		}
		CharacterEvent char_evt;
		if (invitePlayer)
		{
			// Rare activities never get the Omega option when the player is invited.
			if (groupActivity.Type == "Rare")
			{
				char_evt = thisNPC.HostingGroupActivity(groupActivity, true, false);
			}
			else
			{
				char_evt = thisNPC.HostingGroupActivity(groupActivity, true, allowOmegaActivity);
			}
		}
		else
		{
			// Half of the uninvited cases (draws 0 to 49) post a people update instead of hosting.
			if (UnityEngine.Random.Range(0, 100) < 50)
			{
				return TickPeopleUpdateAction();
			}
			char_evt = thisNPC.HostingGroupActivity(groupActivity, false, allowOmegaActivity);
		}
		// The result is ignored. If the event can't start yet, no waiting state is set and the
		// resident keeps ticking normally.
		ProcessSocialEvent(char_evt);
		return true;
	}

	/// <summary>
	/// Answers every pending friend request in one call, approving or rejecting each through the
	/// relationship store. When the requester is the player, it also shows a message and plays a
	/// voice line.
	/// </summary>
	public bool TickFriendshipResponseAction()
	{
		// Iterates over a snapshot, so any change to pendingFriendReqs during the loop doesn't
		// affect it, and a repeated requester ID is visited only once.
		HashSet<int> requesterIDs = new HashSet<int>(thisNPC.pendingFriendReqs);
		foreach (int requesterID in requesterIDs)
		{
			bool reject = false;
			string reason = string.Empty;
			bool applyUsualRules = true;
			Relationship relationship = GameMain.Instance.relationships.GetRelationship(thisNPC_ID, requesterID);
			Character requester = GameMain.Instance.GetCharacter(requesterID);
			// A bigoted resident facing the disliked species rejects on a draw over 20 (79 in 100)
			// and skips the usual rules. On the other draws, the usual rules decide.
			if (thisNPC.fixedAttribute.Attrib == Character.FixedAttribIndex.Bigotry && thisNPC.fixedAttribute.spareID == requester.SpeciesID)
			{
				if (UnityEngine.Random.Range(0, 100) > 20)
				{
					reject = true;
					applyUsualRules = false;
					reason = "Doesn't want to be friends with " + requester.SpeciesLabel;
				}
				else
				{
					reject = false;
					applyUsualRules = true;
				}
			}
			if (applyUsualRules)
			{
				// The usual rules apply in this order. Strength of 45 or more accepts. A player
				// outranked by more than one needs enough of skill 12. After that, shared top
				// interests decide, and no match rejects.
				if (relationship.Strength >= 45.0)
				{
					reject = false;
				}
				else if (requesterID == 0 && thisNPC.CareerRank > GameMain.Instance.thePlayer.TotalRank + 1)
				{
					// Each skill level above 1 widens the allowed rank gap by one. Example:
					// CareerRank 6 against player TotalRank 3 with skill 3 allows up to 3 + 1 + 2
					// = 6, so it passes; with skill 1 it is rejected.
					int skillLevel = GameMain.Instance.thePlayer.GetSkillLevel(12);
					if (skillLevel >= 2)
					{
						if (thisNPC.CareerRank <= GameMain.Instance.thePlayer.TotalRank + 1 + (skillLevel - 1))
						{
							reject = false;
						}
						else
						{
							reject = true;
							reason = "Considers themselves too high-ranking for you.";
						}
					}
					else
					{
						reject = true;
						reason = "Considers themselves too high-ranking for you.";
					}
				}
				else if (CharacterSupportMethods.MatchInterests(thisNPC.GetTopInterests(), GameMain.Instance.GetCharacter(requesterID).GetTopInterests()))
				{
					// A requester friended more than once needs strength of at least 20. Someone
					// friended at most once needs strength above -10.
					if (relationship.timesFriended > 1)
					{
						if (relationship.Strength < 20.0)
						{
							reject = true;
							reason = "Doesn't like you enough at the moment.";
						}
					}
					else if (relationship.Strength > -10.0)
					{
						// This branch approves right away and leaves reject false, so the approval
						// call below runs again for the same request.
						if (GameMain.Instance.relationships.ApproveSpacebookFriendRequest(requesterID, thisNPC_ID) && requesterID == 0)
						{
							MessageManager.Instance().DisplayMessage(thisNPC, "ACCEPTED YOUR FRIEND REQUEST");
							GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.friendRequestAccepted);
						}
					}
					else
					{
						reject = true;
						reason = "Doesn't like you enough at the moment.";
					}
				}
				else
				{
					reject = true;
					reason = "No common interests at the moment.";
				}
			}
			if (reject)
			{
				GameMain.Instance.relationships.RejectSpacebookFriendRequest(requesterID, thisNPC_ID);
				if (requesterID == 0)
				{
					GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.friendRequestRejected);
					MessageManager.Instance().DisplayMessage(thisNPC, "REJECTED YOUR FRIEND REQUEST: " + reason);
				}
			}
			else if (GameMain.Instance.relationships.ApproveSpacebookFriendRequest(requesterID, thisNPC_ID) && requesterID == 0)
			{
				MessageManager.Instance().DisplayMessage(thisNPC, "ACCEPTED YOUR FRIEND REQUEST");
				GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.friendRequestAccepted);
			}
		}
		return true;
	}

	/// <summary>
	/// Handles pending dating requests in list order and stops after the first approval or
	/// rejection call that succeeds. A failed approval logs and moves on to the next request, and
	/// so does a failed rejection. Requests without a relationship record are passed over.
	/// </summary>
	public bool TickRelationshipResponseAction()
	{
		for (int i = 0; i < thisNPC.pendingRelationshipReqs.Count; i++)
		{
			int requesterID = thisNPC.pendingRelationshipReqs[i];
			string reason = string.Empty;
			Character requester = GameMain.Instance.GetCharacter(requesterID);
			bool accept = false;
			Relationship relationship = GameMain.Instance.relationships.GetRelationship(requesterID, thisNPC_ID);
			if (relationship != null)
			{
				// Species bigotry rejects outright, leaving accept false.
				if (thisNPC.fixedAttribute.Attrib == Character.FixedAttribIndex.Bigotry && thisNPC.fixedAttribute.spareID == requester.SpeciesID)
				{
					reason = "Doesn't want to date anyone of your species.";
				}
				else
				{
					RelationshipIndividual characterRecord = relationship.GetCharacterRecord(thisNPC_ID);
					// Romantic interest accepts at once. Otherwise platonic strength is compared
					// with 50 times (timesDated + 1) / 2 in integer division. That bar is 0 with
					// no past dates, 50 after one or two, and 100 after three.
					if (characterRecord.isRomanticallyInterested)
					{
						accept = true;
					}
					else if (characterRecord.PlatonicStrength >= 50 * ((relationship.timesDated + 1) / 2))
					{
						// Passing the platonic bar still needs a matching romantic preference, or
						// a draw above 0.98, about 2 in 100.
						if (thisNPC.CheckRomanticPreference(requester))
						{
							accept = true;
						}
						else if (UnityEngine.Random.Range(0f, 1f) > 0.98f)
						{
							accept = true;
						}
						else
						{
							reason = "Different sexual orientation";
						}
					}
					else
					{
						// Below the bar, a roll must beat 1 - NPC_RomanticTendency, lowered by a
						// tenth for each level of the requester's skill 13. Example: tendency 0.3
						// with skill 2 gives a threshold of 0.5, so about half of all rolls pass.
						float roll = UnityEngine.Random.Range(0f, 1f);
						float threshold;
						int skillLevel = requester.GetSkillLevel(13);
						threshold = ((skillLevel <= 0) ? (1f - thisNPC.NPC_RomanticTendency) : (1f - thisNPC.NPC_RomanticTendency - (float)skillLevel / 10f));
						if (roll > threshold)
						{
							if (thisNPC.CheckRomanticPreference(requester))
							{
								accept = true;
							}
							else if ((double)UnityEngine.Random.Range(0f, 1f) > 0.98)
							{
								accept = true;
							}
							else
							{
								reason = "Different sexual orientation";
							}
						}
						else
						{
							reason = "Just not interested";
						}
						reason = "Doesn't like you enough.";
					}
				}
				if (accept)
				{
					// A successful approval returns at once, so the rest of the pending list waits
					// for a later tick.
					if (GameMain.Instance.relationships.ApproveRelationshipRequest(requesterID, thisNPC_ID))
					{
						if (requesterID == 0)
						{
							MessageManager.Instance().DisplayMessage(thisNPC, "ACCEPTED YOUR RELATIONSHIP REQUEST");
							// The popup and sounds look up scene objects by name. Objects named
							// after the VO entry and Triumph3 must therefore exist in the scene.
							GameObject voObject = GameObject.Find(VOManager.VOFiles.relationshipRequestAccepted.ToString());
							AudioSource vo = voObject.GetComponent<AudioSource>();
							GameMain.Instance.guiController.windows.CreateNoticePopup(thisNPC.GetFullName().ToUpper() + " ACCEPTED YOUR RELATIONSHIP REQUEST", vo);
							GameObject triumphObject = GameObject.Find("Triumph3");
							AudioSource triumphSound = triumphObject.GetComponent<AudioSource>();
							triumphSound.Play();
						}
						return true;
					}
					Debug.Log("DEBUG: Something went wrong approving relationship request for " + thisNPC.GetFullName() + " by " + requester.GetFullName());
					continue;
				}
				// The requester loses 20 Confidence on every rejection, before the rejection call
				// and whether or not it succeeds.
				GameMain.Instance.GetCharacter(requesterID).AdjustVariableAttribute(Character.VariableAttribIndex.Confidence, -20, "REJECTED RELATIONSHIP REQUEST");
				if (GameMain.Instance.relationships.RejectRelationshipRequest(requesterID, thisNPC_ID))
				{
					if (requesterID == 0)
					{
						MessageManager.Instance().DisplayMessage(thisNPC, "REJECTED YOUR RELATIONSHIP REQUEST (" + reason + ")");
						GameObject voObject = GameObject.Find(VOManager.VOFiles.relationshipRequestRejected.ToString());
						AudioSource vo = voObject.GetComponent<AudioSource>();
						GameMain.Instance.guiController.windows.CreateNoticePopup(thisNPC.GetFullName().ToUpper() + " REJECTED YOUR RELATIONSHIP REQUEST (" + reason + ")", vo);
						GameObject triumphObject = GameObject.Find("Triumph1");
						AudioSource triumphSound = triumphObject.GetComponent<AudioSource>();
						triumphSound.Play();
					}
					return true;
				}
				Debug.Log("DEBUG: Something went wrong rejecting relationship request for " + thisNPC.GetFullName() + " by " + requester.GetFullName());
			}
		}
		return true;
	}

	/// <summary>
	/// Reads the shared status and wall-post feed from just after LastStatusRead. The ID of the
	/// next entry becomes the loop's start index, so EntryID must match the entry's position in
	/// StatusesAndWallPosts. An entry is read only after NPC_SpacebookFrequency turns have passed
	/// since it was posted. Example: a post from turn 10 with frequency 3 becomes readable on turn
	/// 13.
	/// </summary>
	public bool TickStatusResponseAction()
	{
		int nextUnreadID = thisNPC.mySpacebook.LastStatusRead + 1;
		int startIndex = 0;
		SpacebookEntry wallPostOrStatus = GameMain.Instance.spacebook.GetWallPostOrStatus(nextUnreadID);
		if (wallPostOrStatus != null)
		{
			startIndex = wallPostOrStatus.EntryID;
		}
		else
		{
			return true;
		}
		if (GameMain.Instance.spacebook.StatusesAndWallPosts != null)
		{
			for (int i = startIndex; i < GameMain.Instance.spacebook.StatusesAndWallPosts.Count; i++)
			{
				SpacebookEntry spacebookEntry = GameMain.Instance.spacebook.StatusesAndWallPosts[i];
				// Entries that aren't readable yet are passed over without moving LastStatusRead.
				// A later readable entry in the same pass still moves it past them.
				if (spacebookEntry != null && spacebookEntry.TemplateItemID != -1 && !spacebookEntry.isStationUpdate && GameMain.Instance.theStation.TurnsTaken >= spacebookEntry.Turn + thisNPC.NPC_SpacebookFrequency)
				{
					foreach (int targetNPCID in spacebookEntry.TargetNPCIDs)
					{
						// A resident who is their own boss reacts to work posts. A positive post
						// gives +15 strength, plus a like when the template wants one; a negative
						// post gives -15. This check sits inside the target loop, so it runs once
						// per tagged ID and not at all for posts with no targets.
						if (thisNPC.myJob.BossID() == thisNPC_ID)
						{
							if (spacebookEntry.TemplateItemCategory == Spacebook.statusCategories.work_positive)
							{
								if (spacebookEntry.CreatorID == 0)
								{
									spacebookEntry.seenBy = true;
									MessageManager.Instance().DisplayMessage(thisNPC, " is reading your recent status update about work.");
									int voiceOffset = UnityEngine.Random.Range(0, 2);
									// readingRecentPost1 plus 0 or 1 selects one of two voice lines in
									// VOFiles. That order must be kept.
									GameMain.Instance.VOMgr.PlayVO((VOManager.VOFiles)((int)VOManager.VOFiles.readingRecentPost1 + voiceOffset));
								}
								Relationship relationship = GameMain.Instance.relationships.GetRelationship(spacebookEntry.CreatorID, thisNPC_ID);
								relationship.AdjustStrength(15.0, "Read your status update about work.", spacebookEntry.CreatorID);
								SBInputTemplateItem template = GameMain.Instance.statusUpdateTemplates.getItem(spacebookEntry.TemplateItemID, spacebookEntry.TemplateItemCategory);
								thisNPC.mySpacebook.LastStatusRead = spacebookEntry.EntryID;
								if (template.LikeIsDesirable)
								{
									spacebookEntry.AddLike(thisNPC_ID);
								}
							}
							else if (spacebookEntry.TemplateItemCategory == Spacebook.statusCategories.work_negative)
							{
								if (spacebookEntry.CreatorID == 0)
								{
									spacebookEntry.seenBy = true;
									MessageManager.Instance().DisplayMessage(thisNPC, " is reading your recent status update about work.");
									int voiceOffset = UnityEngine.Random.Range(0, 2);
									GameMain.Instance.VOMgr.PlayVO((VOManager.VOFiles)((int)VOManager.VOFiles.readingRecentPost1 + voiceOffset));
								}
								Relationship relationship = GameMain.Instance.relationships.GetRelationship(spacebookEntry.CreatorID, thisNPC_ID);
								relationship.AdjustStrength(-15.0, "Read your status update about work.", spacebookEntry.CreatorID);
								thisNPC.mySpacebook.LastStatusRead = spacebookEntry.EntryID;
							}
						}
						// A post that tags this resident applies the template's rewards and its
						// Strength influence, and then the call returns. At most one tagged post
						// is handled per call.
						if (targetNPCID == thisNPC_ID)
						{
							if (spacebookEntry.CreatorID == 0)
							{
								spacebookEntry.seenBy = true;
								MessageManager.Instance().DisplayMessage(thisNPC, " is reading your recent status update about them.");
								int voiceOffset = UnityEngine.Random.Range(0, 2);
								GameMain.Instance.VOMgr.PlayVO((VOManager.VOFiles)((int)VOManager.VOFiles.readingRecentPost1 + voiceOffset));
							}
							SBInputTemplateItem template = null;
							// StatusOrWallPost 0 selects status templates and 1 selects wall-post
							// templates. Any other value leaves template null, and the post is
							// only logged.
							if (spacebookEntry.StatusOrWallPost == 0)
							{
								template = GameMain.Instance.statusUpdateTemplates.getItem(spacebookEntry.TemplateItemID, spacebookEntry.TemplateItemCategory);
							}
							else if (spacebookEntry.StatusOrWallPost == 1)
							{
								template = GameMain.Instance.wallPostTemplates.getItem(spacebookEntry.TemplateItemID, spacebookEntry.TemplateItemCategory);
							}
							if (template != null)
							{
								thisNPC.DoRewards(template.TargetInfluence, "Looking at your Spacebook profile.");
								Relationship relationship = GameMain.Instance.relationships.GetRelationship(spacebookEntry.CreatorID, thisNPC_ID);
								// Flirts count in full when the two are dating, the resident is
								// interested, or the creator fits the resident's preference.
								// Otherwise each Strength value is applied at -2 times its size.
								// Example: a Strength reward of 5 becomes -10.
								if (spacebookEntry.TemplateItemCategory == Spacebook.statusCategories.people_flirts || spacebookEntry.TemplateItemCategory == Spacebook.statusCategories.wallpost_flirts)
								{
									if (relationship.isDating || relationship.GetCharacterRecord(thisNPC_ID).isRomanticallyInterested)
									{
										foreach (Reward relationshipInfluence in template.RelationshipInfluence)
										{
											if (relationshipInfluence.Type == "Strength")
											{
												relationship.AdjustStrength(relationshipInfluence.Value, "Tagged in a status.", spacebookEntry.CreatorID, true, true);
											}
										}
									}
									else if (thisNPC.CheckRomanticPreference(GameMain.Instance.GetCharacter(spacebookEntry.CreatorID)))
									{
										foreach (Reward relationshipInfluence in template.RelationshipInfluence)
										{
											if (relationshipInfluence.Type == "Strength")
											{
												relationship.AdjustStrength(relationshipInfluence.Value, "Tagged in a status.", spacebookEntry.CreatorID, true, true);
											}
										}
									}
									else
									{
										foreach (Reward relationshipInfluence in template.RelationshipInfluence)
										{
											if (relationshipInfluence.Type == "Strength")
											{
												relationship.AdjustStrength(-2 * relationshipInfluence.Value, "Tagged in a status.", spacebookEntry.CreatorID, true);
											}
										}
									}
								}
								else
								{
									foreach (Reward relationshipInfluence in template.RelationshipInfluence)
									{
										if (relationshipInfluence.Type == "Strength")
										{
											relationship.AdjustStrength(relationshipInfluence.Value, "Tagged in a status.", spacebookEntry.CreatorID);
										}
									}
								}
								thisNPC.mySpacebook.LastStatusRead = spacebookEntry.EntryID;
								if (template.LikeIsDesirable)
								{
									spacebookEntry.AddLike(thisNPC_ID);
								}
							}
							else
							{
								Debug.LogError("ERROR: Item " + spacebookEntry.EntryID + " by " + spacebookEntry.CreatorID + " is null....");
							}
							return true;
						}
					}
					// Seeing a partner flirt with someone else costs 1.5 times the resident's
					// romantic strength, so 40 gives -60. A player who flirts with someone else
					// while this resident is in the player's romantically interested list costs
					// half, so 40 gives -20.
					if (spacebookEntry.TemplateItemCategory == Spacebook.statusCategories.people_flirts || spacebookEntry.TemplateItemCategory == Spacebook.statusCategories.wallpost_flirts)
					{
						if (thisNPC.RelationshipStatus == (int)RelationshipType.dating && spacebookEntry.CreatorID == thisNPC.RelationshipWith && spacebookEntry.TargetNPCIDs.Count > 0 && !spacebookEntry.TargetNPCIDs.Contains(thisNPC_ID))
						{
							Relationship partnerRelationship = GameMain.Instance.relationships.GetRelationship(spacebookEntry.CreatorID, thisNPC_ID);
							partnerRelationship.AdjustStrength(partnerRelationship.GetCharacterRecord(thisNPC_ID).RomanticStrength * -1.5, "Saw you flirting with " + GameMain.Instance.GetCharacter(spacebookEntry.TargetNPCIDs[0]).GetFullName(), spacebookEntry.CreatorID);
						}
						if (spacebookEntry.CreatorID == 0 && GameMain.Instance.relationships.GetRomanticallyInterestedIDsFor(0).Contains(thisNPC_ID) && spacebookEntry.TargetNPCIDs.Count > 0 && !spacebookEntry.TargetNPCIDs.Contains(thisNPC_ID))
						{
							Relationship playerRelationship = GameMain.Instance.relationships.GetRelationship(0, thisNPC_ID);
							if (playerRelationship != null)
							{
								playerRelationship.AdjustStrength(playerRelationship.GetCharacterRecord(thisNPC_ID).RomanticStrength * -0.5, "Jealous of flirting with " + GameMain.Instance.GetCharacter(spacebookEntry.TargetNPCIDs[0]).GetFullName(), 0);
							}
						}
					}
					// Every readable post that doesn't tag this resident ends here and is marked
					// as read.
					thisNPC.mySpacebook.LastStatusRead = spacebookEntry.EntryID;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Handles each unread message once it is past the same turn delay as statuses. Each line
	/// template's rewards apply to the resident, and the lines' Strength values are summed into one
	/// change to the sender-to-resident relationship. Example: lines with +3, +2 and -1 give +4.
	/// The read message is then removed from UnreadMessages.
	/// </summary>
	public bool TickPMResponseAction()
	{
		if (thisNPC.mySpacebook.UnreadMessages.Count > 0)
		{
			for (int i = 0; i < thisNPC.mySpacebook.UnreadMessages.Count; i++)
			{
				SpacebookMessageEntry message = GameMain.Instance.spacebookMessages.GetMessage(thisNPC.mySpacebook.UnreadMessages[i]);
				if (GameMain.Instance.theStation.TurnsTaken >= message.Turn + thisNPC.NPC_SpacebookFrequency)
				{
					int strengthTotal = 0;
					for (int j = 0; j < message.TemplateLineIDs.Length; j++)
					{
						thisNPC.DoRewards(GameMain.Instance.messageTemplates.getItem(message.TemplateLineIDs[j]).TargetInfluence, "Reading your Spacebook message.");
						foreach (Reward relationshipInfluence in GameMain.Instance.messageTemplates.getItem(message.TemplateLineIDs[j]).RelationshipInfluence)
						{
							if (relationshipInfluence.Type == "Strength")
							{
								strengthTotal += relationshipInfluence.Value;
							}
						}
					}
					GameMain.Instance.relationships.GetRelationship(message.SenderID, thisNPC_ID).AdjustStrength(strengthTotal, "Read your Spacebook message", message.SenderID);
					thisNPC.mySpacebook.UnreadMessages.Remove(message.EntryID);
				}
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Removes every Spacebook friendship at strength -50 or below, taking whichever side of the
	/// pair isn't this resident. Only the removal of the player shows the popup and plays the
	/// sounds.
	/// </summary>
	public bool TickEndFriendshipAction()
	{
		int hostileCount = 0;
		int removedCount = 0;
		foreach (Relationship friendship in GameMain.Instance.relationships.getSpacebookFriendshipsFor(thisNPC_ID))
		{
			if (!(friendship.Strength <= -50.0))
			{
				continue;
			}
			hostileCount++;
			int friendID = -1;
			if (friendship.CharacterID_1 == thisNPC_ID)
			{
				friendID = friendship.CharacterID_2;
			}
			else if (friendship.CharacterID_2 == thisNPC_ID)
			{
				friendID = friendship.CharacterID_1;
			}
			if (GameMain.Instance.relationships.RemoveSpacebookFriendship(thisNPC_ID, friendID))
			{
				removedCount++;
				if (friendID == 0)
				{
					MessageManager.Instance().DisplayMessage(thisNPC, " REMOVED YOU FROM SPACEBOOK.");
					GameObject voObject = GameObject.Find(VOManager.VOFiles.removedSpacebook.ToString());
					AudioSource vo = voObject.GetComponent<AudioSource>();
					GameMain.Instance.guiController.windows.CreateNoticePopup(thisNPC.GetFullName().ToUpper() + " REMOVED YOU FROM SPACEBOOK.", vo);
					GameObject triumphObject = GameObject.Find("Triumph2");
					AudioSource triumphSound = triumphObject.GetComponent<AudioSource>();
					triumphSound.Play();
				}
			}
		}
		return true;
	}

	public bool TickSendPMAction()
	{
		return TickSendPMAction(false);
	}

	/// <summary>
	/// Builds a four-line message from a chain of message templates, sends it, and records the
	/// recipient for today. Returns false only when no relationship is found with the chosen
	/// recipient.
	/// </summary>
	public bool TickSendPMAction(bool selectPlayer)
	{
		int roll = UnityEngine.Random.Range(0, 100);
		Character recipient;
		if (selectPlayer)
		{
			recipient = GameMain.Instance.thePlayer;
		}
		else
		{
			// On a draw over 80, the message thread with the player is checked. If the resident
			// has sent more than two messages and more than one beyond what it received, the
			// player-to-resident relationship drops by 10. Example: 4 sent against 2 received
			// gives 4 > 3. The roll is drawn again before the recipient is chosen.
			if (roll > 80)
			{
				CharacterSBMsgThread messageThreadWithNPC = GameMain.Instance.thePlayer.getMessageThreadWithNPC(thisNPC_ID);
				if (messageThreadWithNPC != null)
				{
					int sentCount = 0;
					int receivedCount = 0;
					for (int i = 0; i < messageThreadWithNPC.Messages.Count; i++)
					{
						SpacebookMessageEntry message = GameMain.Instance.spacebookMessages.GetMessage(messageThreadWithNPC.Messages[i]);
						if (message.SenderID == thisNPC_ID)
						{
							sentCount++;
						}
						else if (message.ReceiverID == thisNPC_ID)
						{
							receivedCount++;
						}
						if (message.SenderID == thisNPC_ID && GameMain.Instance.theStation.TurnsTaken < message.Turn + 8)
						{
							roll = 0;
						}
					}
					if (sentCount > 2 && sentCount > receivedCount + 1)
					{
						roll = 0;
						Relationship relationship = GameMain.Instance.relationships.GetRelationship(0, thisNPC_ID);
						relationship.AdjustStrength(-10.0, "Wants replies to Spacebook Messages.", thisNPC_ID);
					}
				}
			}
			roll = UnityEngine.Random.Range(0, 100);
			// When the player counts the resident as a friend, a draw over 80 (19 in 100) picks
			// the player. Otherwise someone seen today is picked, or else a random friend. For
			// other residents, a draw over 50 with someone seen today picks that person, and
			// otherwise a random friend.
			if (GameMain.Instance.thePlayer.IsSpacebookFriendsWith(thisNPC_ID))
			{
				if (roll > 80)
				{
					recipient = GameMain.Instance.thePlayer;
				}
				else if (thisNPC.peopleSeenToday.Count > 0)
				{
					recipient = GameMain.Instance.GetCharacter(thisNPC.GetRandomPersonFromToday().ID);
				}
				else
				{
					recipient = GameMain.Instance.relationships.GetRandomSpacebookFriendFor(thisNPC_ID);
				}
			}
			else if (roll > 50 && thisNPC.peopleSeenToday.Count > 0)
			{
				recipient = GameMain.Instance.GetCharacter(thisNPC.GetRandomPersonFromToday().ID);
			}
			else
			{
				recipient = GameMain.Instance.relationships.GetRandomSpacebookFriendFor(thisNPC_ID);
			}
		}
		if (recipient == null)
		{
			return true;
		}
		List<int> lineIDs = new List<int>();
		Relationship recipientRelationship = GameMain.Instance.relationships.GetRelationship(thisNPC_ID, recipient.ID);
		int lineID = 0;
		if (recipientRelationship == null)
		{
			Debug.LogWarning("ERROR: Coudln't find relationship between " + thisNPC_ID + " and " + recipient.ID + " despite just having retrieved them via relationships.");
			return false;
		}
		// The opening line is 1 for strength of 33 or more, 2 between -33 and 33, and 3 for -33 or
		// less.
		if (recipientRelationship.Strength >= 33.0)
		{
			lineID = 1;
		}
		else if (recipientRelationship.Strength < 33.0 & (recipientRelationship.Strength > -33.0))
		{
			lineID = 2;
		}
		else if (recipientRelationship.Strength <= -33.0)
		{
			lineID = 3;
		}
		lineIDs.Add(lineID);
		SBMessageTemplateItem lineTemplate = GameMain.Instance.messageTemplates.getItem(lineID);
		if (recipientRelationship.Strength >= 33.0)
		{
			lineID = lineTemplate.NextItems[UnityEngine.Random.Range(0, 2)];
		}
		else if (recipientRelationship.Strength < 33.0 & (recipientRelationship.Strength > -33.0))
		{
			lineID = lineTemplate.NextItems[UnityEngine.Random.Range(0, 3)];
		}
		else if (recipientRelationship.Strength <= -33.0)
		{
			lineID = lineTemplate.NextItems[UnityEngine.Random.Range(1, 3)];
		}
		lineIDs.Add(lineID);
		// Two more lines follow, each from slots 0 to 2 of the previous line's NextItems, for four
		// lines in all.
		for (int j = 2; j < 4; j++)
		{
			lineTemplate = GameMain.Instance.messageTemplates.getItem(lineID);
			int index = UnityEngine.Random.Range(0, 3);
			lineID = lineTemplate.NextItems[index];
			lineIDs.Add(lineID);
		}
		GameMain.Instance.spacebookMessages.SendMessage(thisNPC_ID, recipient.ID, lineIDs.ToArray());
		thisNPC.AddCharacterSeenToday(recipient.ID);
		return true;
	}

	/// <summary>
	/// Refreshes the resident's list of statuses and wall posts, then considers one entry. The
	/// entry is drawn from the last 20 when there are at least that many; example: 35 entries give
	/// indexes 15 to 34. Station updates are always liked, and other entries let their template's
	/// LikeIsDesirable decide.
	/// </summary>
	public bool TickLikeAction()
	{
		bool shouldLike = false;
		myUnreadStatuses = GameMain.Instance.spacebook.MyStatusesAndWallPosts(thisNPC_ID, myUnreadStatuses, true);
		if (myUnreadStatuses.Count > 0)
		{
			int index;
			if (myUnreadStatuses.Count >= 20)
			{
				index = UnityEngine.Random.Range(myUnreadStatuses.Count - 20, myUnreadStatuses.Count);
			}
			else
			{
				index = UnityEngine.Random.Range(0, myUnreadStatuses.Count);
			}
			SpacebookEntry spacebookEntry = myUnreadStatuses[index];
			if (spacebookEntry.TemplateItemID != -1)
			{
				if (spacebookEntry.isStationUpdate)
				{
					shouldLike = true;
				}
				else
				{
					SBInputTemplateItem template = null;
					if (spacebookEntry.StatusOrWallPost == 0)
					{
						template = GameMain.Instance.statusUpdateTemplates.getItem(spacebookEntry.TemplateItemID, spacebookEntry.TemplateItemCategory);
					}
					else if (spacebookEntry.StatusOrWallPost == 1)
					{
						template = GameMain.Instance.wallPostTemplates.getItem(spacebookEntry.TemplateItemID, spacebookEntry.TemplateItemCategory);
					}
					if (template != null)
					{
						// A desirable post is liked if it is untagged, or if every other tagged
						// person's relationship with this resident has positive strength. The
						// first tagged person at 0 or below ends the call without a like.
						if (template.LikeIsDesirable)
						{
							if (spacebookEntry.TargetNPCIDs.Count > 0)
							{
								foreach (int targetNPCID in spacebookEntry.TargetNPCIDs)
								{
									if (targetNPCID != thisNPC_ID)
									{
										Relationship relationship = GameMain.Instance.relationships.GetRelationship(targetNPCID, thisNPC_ID);
										if (relationship.Strength > 0.0)
										{
											shouldLike = true;
											continue;
										}
										return true;
									}
									shouldLike = true;
								}
							}
							else
							{
								shouldLike = true;
							}
						}
						else
						{
							// An undesirable post is liked when the resident's Happiness is below
							// -50, or when every other tagged person is disliked (strength below
							// 0). In either case, a tagged person at 0 or above ends the call
							// without a like.
							if (thisNPC.getAttributeValue(Character.VariableAttribIndex.Happiness) < -50)
							{
								shouldLike = true;
							}
							if (spacebookEntry.TargetNPCIDs.Count > 0)
							{
								foreach (int targetNPCID in spacebookEntry.TargetNPCIDs)
								{
									if (targetNPCID != thisNPC_ID)
									{
										Relationship relationship = GameMain.Instance.relationships.GetRelationship(targetNPCID, thisNPC_ID);
										if (relationship.Strength < 0.0)
										{
											shouldLike = true;
											continue;
										}
										return true;
									}
									shouldLike = true;
								}
							}
						}
					}
					else
					{
						Debug.LogWarning("WARNING: An NPC couldn't retrieve target status to like it. Template ID: " + spacebookEntry.TemplateItemID + " of category " + spacebookEntry.TemplateItemCategory);
					}
				}
			}
			if (shouldLike)
			{
				spacebookEntry.AddLike(thisNPC_ID);
				return true;
			}
		}
		return true;
	}

	/// <summary>
	/// Blocked with 0 until the pre-tutorial ends. After that, Social clamped to 0 to 50 sets the
	/// floor; example: Social 70 draws 50 to 99.
	/// </summary>
	private int getPriority_PrioritySendFriendReq()
	{
		if (!GameMain.Instance.playerTutorialProgress.preTutorialFinished)
		{
			return 0;
		}
		int val = thisNPC.Social;
		if (val < 0)
		{
			val = 0;
		}
		else if (val > 50)
		{
			val = 50;
		}
		return UnityEngine.Random.Range(val, 100);
	}

	/// <summary>
	/// Shopping scores only for friends of the player, at 40 to 99.
	/// </summary>
	private int getPriority_PrioUseSHOP()
	{
		if (thisNPC.IsPlayerSpacebookFriend())
		{
			return UnityEngine.Random.Range(40, 100);
		}
		return 0;
	}

	/// <summary>
	/// Job applications score only for friends of the player, at 0 to 99.
	/// </summary>
	private int getPriority_PrioApplyJob()
	{
		if (thisNPC.IsPlayerSpacebookFriend())
		{
			return UnityEngine.Random.Range(0, 100);
		}
		return 0;
	}

	/// <summary>
	/// Returns -1 during a work dialog, which SelectTopPriority never picks. A player's request to
	/// this resident that is at least two whole days old scores 100, above the like score's 80 to
	/// 99. A newer request scores 50 to 99, and pending requests from anyone score 80 to 99.
	/// </summary>
	private int getPriority_PrioFriendshipResponse()
	{
		if (!GameMain.Instance.playerActions.activeWorkDialog)
		{
			SentFriendRelationshipRequest sentFriendRequest = GameMain.Instance.thePlayer.GetSentFriendRequest(thisNPC_ID);
			if (sentFriendRequest != null)
			{
				if ((GameMain.Instance.theStation.stationTime - sentFriendRequest.SentDate).Days > 1)
				{
					return 100;
				}
				return UnityEngine.Random.Range(50, 100);
			}
			if (thisNPC.pendingFriendReqs.Count > 0)
			{
				return UnityEngine.Random.Range(80, 100);
			}
			return UnityEngine.Random.Range(0, 100);
		}
		return -1;
	}

	/// <summary>
	/// Same scoring as the friend-request response, using the player's sent relationship request
	/// and the resident's pending relationship requests.
	/// </summary>
	private int getPriority_PrioRelationshipResponse()
	{
		if (!GameMain.Instance.playerActions.activeWorkDialog)
		{
			SentFriendRelationshipRequest sentRelationshipRequest = GameMain.Instance.thePlayer.GetSentRelationshipRequest(thisNPC_ID);
			if (sentRelationshipRequest != null)
			{
				if ((GameMain.Instance.theStation.stationTime - sentRelationshipRequest.SentDate).Days > 1)
				{
					return 100;
				}
				return UnityEngine.Random.Range(50, 100);
			}
			if (thisNPC.pendingRelationshipReqs.Count > 0)
			{
				return UnityEngine.Random.Range(80, 100);
			}
			return UnityEngine.Random.Range(0, 100);
		}
		return -1;
	}

	/// <summary>
	/// Scores 0 to 99 in every case except a work dialog.
	/// </summary>
	private int getPriority_PrioEndFriendship()
	{
		if (!GameMain.Instance.playerActions.activeWorkDialog)
		{
			return UnityEngine.Random.Range(0, 100);
		}
		return -1;
	}

	/// <summary>
	/// Needs no work dialog and a finished pre-tutorial. Chattiness as the fixed attribute gives 60
	/// to 99, and Chattiness above 50 becomes the floor; example: 70 draws 70 to 99.
	/// </summary>
	private int getPriority_PrioSendPM()
	{
		if (!GameMain.Instance.playerActions.activeWorkDialog && GameMain.Instance.playerTutorialProgress.preTutorialFinished)
		{
			if (thisNPC.fixedAttribute.Attrib == Character.FixedAttribIndex.Chattiness)
			{
				return UnityEngine.Random.Range(60, 100);
			}
			if (thisNPC.Chattiness > 50)
			{
				return UnityEngine.Random.Range(thisNPC.Chattiness, 100);
			}
			return UnityEngine.Random.Range(0, 100);
		}
		return 0;
	}

	/// <summary>
	/// A Tigerfolk player raises wall posting for every resident: 75 to 99 with the Bigotry
	/// attribute and 60 to 99 with Confidence above 40. With any other player species, only friends
	/// of the player get a score.
	/// </summary>
	private int getPriority_PrioWallPost()
	{
		if (GameMain.Instance.thePlayer.SpeciesID == (int)Character.SpeciesType.Tigerfolk)
		{
			if (thisNPC.fixedAttribute.Attrib == Character.FixedAttribIndex.Bigotry)
			{
				return UnityEngine.Random.Range(75, 100);
			}
			if (thisNPC.Confidence > 40)
			{
				return UnityEngine.Random.Range(60, 100);
			}
			return UnityEngine.Random.Range(0, 100);
		}
		if (thisNPC.IsPlayerSpacebookFriend())
		{
			if (thisNPC.fixedAttribute.Attrib == Character.FixedAttribIndex.Chattiness)
			{
				return UnityEngine.Random.Range(60, 100);
			}
			if (thisNPC.Chattiness > 50)
			{
				return UnityEngine.Random.Range(30, 100);
			}
			return UnityEngine.Random.Range(0, 100);
		}
		return 0;
	}

	/// <summary>
	/// Always 80 to 99, so liking is the fallback that the other scores must beat.
	/// </summary>
	private int getPriority_PrioLike()
	{
		return UnityEngine.Random.Range(80, 100);
	}

	/// <summary>
	/// Needs the player's ShouldIgnoreWork flag and no work dialog. Doubled Social, capped at 75,
	/// is the floor: Social 30 draws 60 to 99, and Social 38 or more draws 75 to 99.
	/// </summary>
	private int getPriority_PriorityGroup()
	{
		if (!GameMain.Instance.thePlayer.ShouldIgnoreWork || GameMain.Instance.playerActions.activeWorkDialog)
		{
			return -1;
		}
		int val = thisNPC.Social;
		if (val < 0)
		{
			val = 0;
		}
		if (val * 2 < 75)
		{
			val *= 2;
		}
		else
		{
			val = 75;
		}
		return UnityEngine.Random.Range(val, 100);
	}

	/// <summary>
	/// Lower Social raises the floor. Social 20 draws 80 to 99, and Social 0 gives Range(100, 100),
	/// which returns 100.
	/// </summary>
	private int getPriority_PrioritySolo()
	{
		if (!GameMain.Instance.thePlayer.ShouldIgnoreWork || GameMain.Instance.playerActions.activeWorkDialog)
		{
			return -1;
		}
		int val = thisNPC.Social;
		if (val < 0)
		{
			val = 0;
		}
		return UnityEngine.Random.Range(100 - val, 100);
	}

	/// <summary>
	/// Scores 60 to 99 for residents with the Chattiness attribute or Social above 50. The status
	/// scorers below share the Chattiness pattern but have no Social case.
	/// </summary>
	private int getPriority_PrioPeopleUpdate()
	{
		if (thisNPC.IsPlayerSpacebookFriend())
		{
			if (thisNPC.fixedAttribute.Attrib == Character.FixedAttribIndex.Chattiness || thisNPC.Social > 50)
			{
				return UnityEngine.Random.Range(60, 100);
			}
			if (thisNPC.Chattiness > 50)
			{
				return UnityEngine.Random.Range(thisNPC.Chattiness, 100);
			}
			return UnityEngine.Random.Range(0, 100);
		}
		return 0;
	}

	private int getPriority_PrioVaguebook()
	{
		if (thisNPC.IsPlayerSpacebookFriend())
		{
			if (thisNPC.fixedAttribute.Attrib == Character.FixedAttribIndex.Chattiness)
			{
				return UnityEngine.Random.Range(60, 100);
			}
			if (thisNPC.Chattiness > 50)
			{
				return UnityEngine.Random.Range(thisNPC.Chattiness, 100);
			}
			return UnityEngine.Random.Range(0, 100);
		}
		return 0;
	}

	private int getPriority_PrioInterestUpdate()
	{
		if (thisNPC.IsPlayerSpacebookFriend())
		{
			if (thisNPC.fixedAttribute.Attrib == Character.FixedAttribIndex.Chattiness)
			{
				return UnityEngine.Random.Range(60, 100);
			}
			if (thisNPC.Chattiness > 50)
			{
				return UnityEngine.Random.Range(thisNPC.Chattiness, 100);
			}
			return UnityEngine.Random.Range(0, 100);
		}
		return 0;
	}

	private int getPriority_PrioWorkUpdate()
	{
		if (thisNPC.IsPlayerSpacebookFriend())
		{
			if (thisNPC.fixedAttribute.Attrib == Character.FixedAttribIndex.Chattiness)
			{
				return UnityEngine.Random.Range(60, 100);
			}
			if (thisNPC.Chattiness > 50)
			{
				return UnityEngine.Random.Range(thisNPC.Chattiness, 100);
			}
			return UnityEngine.Random.Range(0, 100);
		}
		return 0;
	}

	/// <summary>
	/// Music updates score only for friends of the player, at 40 to 99.
	/// </summary>
	private int getPriority_PrioMusicListeningUpdate()
	{
		if (thisNPC.IsPlayerSpacebookFriend())
		{
			return UnityEngine.Random.Range(40, 100);
		}
		return 0;
	}

	private int getPriority_NPCBabbleUpdate()
	{
		if (thisNPC.IsPlayerSpacebookFriend())
		{
			if (thisNPC.fixedAttribute.Attrib == Character.FixedAttribIndex.Chattiness)
			{
				return UnityEngine.Random.Range(60, 100);
			}
			if (thisNPC.Chattiness > 50)
			{
				return UnityEngine.Random.Range(thisNPC.Chattiness, 100);
			}
			return UnityEngine.Random.Range(0, 100);
		}
		return 0;
	}

	/// <summary>
	/// Only residents who have the Bigotry attribute and are the player's friends score 80 to 99;
	/// all others score 0.
	/// </summary>
	private int getPriority_NPCBigotedUpdate()
	{
		if (thisNPC.IsPlayerSpacebookFriend())
		{
			if (thisNPC.fixedAttribute.Attrib == Character.FixedAttribIndex.Bigotry)
			{
				return UnityEngine.Random.Range(80, 100);
			}
			return 0;
		}
		return 0;
	}
}
