/*
 * Runs a weighted-random station AI: each tick scores five possible actions, picks the highest
 * score (breaking ties at random) and runs that action, which mostly posts a system update through
 * the spacebook's AddSystemUpdate and then WriteToSpacebook. Scores come from the getPriority_
 * methods, most of them random ranges that shift with station state such as triggeredSchmoozing
 * and DaysTillTheEnd. Awake must run before the first AIUpdate, because SelectTopPriority writes
 * into the priorities array it allocates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StationBehaviour : MonoBehaviour {
	/// <summary>
	/// Holds one score per PriorityType, indexed by the enum value; every SelectTopPriority call
	/// overwrites all of them.
	/// </summary>
	private int []			priorities;
	/// <summary>
	/// Values double as array indices, so PRIORITY_COUNT must stay last to size the array.
	/// </summary>
	private enum PriorityType {
		PriorityStoryUpdate = 0,
		PriorityRandomHappening,
		PriorityCreateGuest,
		PriorityDestroyGuest,
		PriorityGiveOmegaBarTicket,
		PRIORITY_COUNT
	};

	public					StationBehaviour()
	{

	}

	// Runs one station tick; if the chosen action did nothing, tries once more.
	public void 				AIUpdate()
	{
		// A false result means the chosen action did nothing, as when no story update is due; the
		// second Tick rescores everything, so it may pick another action, and its own result is
		// ignored.
		if(!Tick())
			Tick();
	}

	private bool				Tick()
	{
		PriorityType	topPriority = SelectTopPriority();
		switch(topPriority)
		{
		case PriorityType.PriorityStoryUpdate:
			return TickStoryUpdateAction();
		case PriorityType.PriorityRandomHappening:
			return TickRandomHappeningAction();
		case PriorityType.PriorityCreateGuest:
			return TickCreateSpecialGuestAction();
		case PriorityType.PriorityDestroyGuest:
			return TickDestroySpecialGuestAction();
		case PriorityType.PriorityGiveOmegaBarTicket:
			return TickGiveOmegaBarPass();
		}

		// Reached only for PRIORITY_COUNT, which SelectTopPriority never returns.
		return false;
	}

	private void				Awake(){
		// Create every priority and set it.
		priorities = new int[(int)PriorityType.PRIORITY_COUNT];
		for(int i=0;i<(int)PriorityType.PRIORITY_COUNT;i++)
		{
			priorities[i] = 0;
		}
	}

	private PriorityType			SelectTopPriority()
	{
		priorities[(int)PriorityType.PriorityStoryUpdate] 			= getPriority_PriorityStoryUpdate();
		priorities[(int)PriorityType.PriorityRandomHappening]		= getPriority_PriorityRandomHappening();
		priorities[(int)PriorityType.PriorityCreateGuest] 			= getPriority_PriorityCreateGuest();
		priorities[(int)PriorityType.PriorityDestroyGuest] 			= getPriority_PriorityDestroyGuest();
		priorities[(int)PriorityType.PriorityGiveOmegaBarTicket] 	= getPriority_PriorityGiveOmegaBarPass();

		// Starting at -1 means the story update score (0 to 99) always replaces it, so the list is
		// never empty and a -1 from the Omega bar score can never win.
		int topPriority = -1;
		List<int> topPriorities = new List<int>();
		// Example: scores 40, 72, 0, 72, -1 leave indices 1 and 3 tied, and one of the two is
		// picked at random.
		for(int i=0;i<priorities.Length;i++)
		{
			if(priorities[i] > topPriority)
			{
				topPriority = priorities[i];
				topPriorities.Clear();
				topPriorities.Add(i);
			}
			else if(priorities[i] == topPriority)
			{
				topPriorities.Add(i);
			}
		}
		// Choose at random if more than one are the same
		PriorityType retVal = (PriorityType)topPriorities[UnityEngine.Random.Range(0,topPriorities.Count)];
		return (retVal);
	}

	public bool				TickGiveOmegaBarPass()
	{
		List<NPC> omegaCandsidates = new List<NPC>();
		foreach(NPC npc in GameMain.Instance.npcs.NPCs)
		{
			// Only special characters who do not yet have Omega bar access are candidates.
			if(npc.SpecialCharacter && npc.AllowedOmegaBar ==false)
			{
				omegaCandsidates.Add(npc);				
			}
		}
		if(omegaCandsidates.Count>0)
		{
			int i = UnityEngine.Random.Range(0, omegaCandsidates.Count);
			omegaCandsidates[i].BuyItem(40);
			omegaCandsidates[i].AllowedOmegaBar = true;			
		}
		else
		{
			//create one and give it to him
			NPC npc = GameMain.Instance.npcUtilities.CreateAmbassadorNPC(true);
			// With no candidates, a new ambassador is announced under admin update 1 and then
			// receives item 40.
			SpacebookEntry spacebookEntry = GameMain.Instance.spacebook.AddSystemUpdate(1,Spacebook.stationUpdateCategories.admin, npc);
			GameMain.Instance.theSpacebookGUI.WriteToSpacebook(spacebookEntry);
			npc.BuyItem(40);
		}
		// Always reports success, so AIUpdate never retries after this action.
		return true;
	}

	public bool				TickStoryUpdateAction()
	{
		// Decide on if we should post a story update
		// The longer since the last update, the more likely an update is posted;
		// after 6 days or more it is always posted.

		bool postUpdate = false;
		// Zero means no story update has been posted yet, so the first one is posted at once.
		if(GameMain.Instance.theStation.StoryLastUpdate == 0)
		{
			postUpdate = true;
		}
		else
		{
			TimeSpan daysSinceLastUpdate;
			daysSinceLastUpdate = GameMain.Instance.theStation.stationTime - GameMain.Instance.theStation.StoryLastUpdateDate;
			// Random.Range excludes 100, so day 3 posts on 76 to 99 (24 percent), day 4 on 51 to
			// 99 (49 percent) and day 5 on 26 to 99 (74 percent); under 3 days nothing is posted.
			if(daysSinceLastUpdate.Days == 3)
			{
				if(UnityEngine.Random.Range(0,100) > 75)
				{
					postUpdate = true;
				}
			}
			else if(daysSinceLastUpdate.Days == 4)
			{
				if(UnityEngine.Random.Range(0,100) > 50)
				{
					postUpdate = true;
				}
			}
			else if(daysSinceLastUpdate.Days == 5)
			{
				if(UnityEngine.Random.Range(0,100) > 25)
				{
					postUpdate = true;
				}
			}
			else if(daysSinceLastUpdate.Days >= 6)
			{
				postUpdate = true;
			}
		}

		if(postUpdate)
		{
			int nextID = GameMain.Instance.theStation.StoryLastUpdate+1;
			// Posts only if the current story thread has an update with the next ID; otherwise
			// returns false and AIUpdate tries another tick.
			if(GameMain.Instance.stationUpdates.GetStoryUpdateByID(nextID, GameMain.Instance.theStation.StoryThread) != null)
			{
				SpacebookEntry spacebookEntry = GameMain.Instance.spacebook.AddSystemUpdate(nextID,Spacebook.stationUpdateCategories.story_updates);
				GameMain.Instance.theSpacebookGUI.WriteToSpacebook(spacebookEntry);
				// The counter and date advance only after a successful post, so a missing update
				// is retried on later ticks.
				GameMain.Instance.theStation.StoryLastUpdate ++;
				GameMain.Instance.theStation.StoryLastUpdateDate = GameMain.Instance.theStation.stationTime;
				return true;
			}
			else
				return false;
		}
		return false;
	}

	public bool				TickRandomHappeningAction()
	{
		SpacebookEntry spacebookEntry = GameMain.Instance.spacebook.AddSystemUpdate(GameMain.Instance.stationUpdates.GenerateRandomHappeningID(),Spacebook.stationUpdateCategories.random_happenings);
		GameMain.Instance.theSpacebookGUI.WriteToSpacebook(spacebookEntry);
		return true;
	}

	// This creates an ambassador
	public bool				TickCreateSpecialGuestAction()
	{
		// Both branches differ only in the flag passed to CreateAmbassadorNPC.
		if(GameMain.Instance.theStation.triggeredSchmoozing)
		{
			NPC npc = GameMain.Instance.npcUtilities.CreateAmbassadorNPC(true);
			SpacebookEntry spacebookEntry = GameMain.Instance.spacebook.AddSystemUpdate(1,Spacebook.stationUpdateCategories.admin, npc);
			GameMain.Instance.theSpacebookGUI.WriteToSpacebook(spacebookEntry);
		}
		else
		{
			NPC npc = GameMain.Instance.npcUtilities.CreateAmbassadorNPC(false);
			SpacebookEntry spacebookEntry = GameMain.Instance.spacebook.AddSystemUpdate(1,Spacebook.stationUpdateCategories.admin, npc);
			GameMain.Instance.theSpacebookGUI.WriteToSpacebook(spacebookEntry);
		}
		 GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.arrivedAmbassador);
		return true;
	}

	// This removes an ambassador when there are more than five, otherwise creates one
	public bool				TickDestroySpecialGuestAction()
	{
		List<NPC> specialGuests = new List<NPC>();
		foreach(NPC npc in GameMain.Instance.npcs.NPCs)
		{
			if(npc.isAmbassador)
			{
				specialGuests.Add(npc);
			}
		}

		if(specialGuests.Count > 5)
		{
			// Picks any ambassador at random once there are six or more.
			NPC deadNPC = specialGuests[UnityEngine.Random.Range(0, specialGuests.Count)];
			if(deadNPC != null)
			{
				GameMain.Instance.KillorRemoveNPC(deadNPC,false);
				// The entry is built after KillorRemoveNPC has run, using the same NPC reference.
				SpacebookEntry spacebookEntry = GameMain.Instance.spacebook.AddSystemUpdate(2, Spacebook.stationUpdateCategories.admin, deadNPC);
				GameMain.Instance.theSpacebookGUI.WriteToSpacebook(spacebookEntry);
			}
		}
		else
			return TickCreateSpecialGuestAction();

		return true;
	}

	private int getPriority_PriorityStoryUpdate()
	{
		return UnityEngine.Random.Range(0,100);
	}

	public int getPriority_PriorityRandomHappening()
	{
		return UnityEngine.Random.Range(0,100);
	}

	public int getPriority_PriorityCreateGuest()
	{
		// Zero outside both cases still lets this action win a tie when every other score is also
		// 0.
		if(GameMain.Instance.theStation.triggeredSchmoozing)
		{
			return UnityEngine.Random.Range(0,50);
		}
		else if(GameMain.Instance.theStation.DaysTillTheEnd < 150)
		{
			return UnityEngine.Random.Range(0,40);
		}
		return 0;
	}

	public int getPriority_PriorityDestroyGuest()
	{
		if(GameMain.Instance.theStation.triggeredSchmoozing)
		{
			// Schmoozing raises this to the same 0 to 99 range as story and random happenings;
			// otherwise it rarely wins.
			return UnityEngine.Random.Range(0,100);
		}
		return UnityEngine.Random.Range(0,10);
	}

	public int getPriority_PriorityGiveOmegaBarPass()
	{
		// Eligible scores of 75 to 99 usually beat the others but can still lose to a higher story
		// or random happening roll.
		if(GameMain.Instance.theStation.DaysTillTheEnd<=2 && GameMain.Instance.theStation.noOfNPCsWithOmegaBarTicket < 3)
		{
			return UnityEngine.Random.Range(75,100);
		}
		return -1;
	}
}
