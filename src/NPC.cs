/*
 * Models a non-player character. The Generate overloads build a new one in three stages: first a
 * name, drawn without repeats from seed-name files or else invented, then a species from a
 * weighted wheel, then age, personality scores, relationship status, interests and, if asked, a
 * profile picture. BringMeToLife then attaches an NPCBehaviour on a new scene object. The social
 * part hosts group activities by picking unique invitees, and answers invitations through rank,
 * dislike, recency and mutual-friend checks. Most steps read or change shared state through
 * GameMain.Instance, and character ID 0 is treated as the player.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
public class NPC : Character
{
    /// <summary>
    /// Created by BringMeToLife; XmlIgnore keeps it out of saved data, so it is null after loading
    /// until that method runs again.
    /// </summary>
    [XmlIgnore]
    public NPCBehaviour agent;

    /// <summary>
    /// While true, InvitedToGroupActivity declines every invitation as busy.
    /// </summary>
    public bool waitingForEventToEnd;
    public int ticksTillEventEnd;
    public SocialEvent socialEventInstance;

    public int RejectedByPlayer; //how many times has the player rejected social invites
    public int NPC_SpacebookFrequency; //this represents how often the NPC goes on Spacebook per day
    public float NPC_RomanticTendency = 0.1f;

    public bool isAmbassador;

    /// <summary>
    /// Passed as the id of AdjustVariableAttribute. Happy is Happiness (0). Cash and Horny lie past
    /// VAR_ATTR_COUNT, so AdjustVariableAttribute ignores them and they change nothing.
    /// </summary>
    public enum NPCVariable
    {
        Happy = 0,
        Cash = 6,
        Horny = 7
    }

    /// <summary>
    /// Location IDs as in locations.xml.
    /// </summary>
    public enum Locations
    {
        MainStreet = 1,
        Douglas = 2
    }

	/// <summary>
	/// XmlSerializer needs a public parameterless constructor; all setup happens in Generate
	/// instead.
	/// </summary>
	public NPC()
	{
		//have to be blank
	}	

	/// <summary>
	/// Creates a child object of parentObj and links it to this NPC in both directions. Setting
	/// agent.name renames the GameObject itself, so the object ends up named after the NPC's full
	/// name rather than the ID it was created with.
	/// </summary>
	public void BringMeToLife(GameObject parentObj)
	{
		GameObject npcObj = new GameObject(ID.ToString());
		npcObj.transform.parent = parentObj.transform;
        agent = npcObj.AddComponent(typeof(NPCBehaviour)) as NPCBehaviour;
        agent.thisNPC = this;
        agent.thisNPC_ID = ID;
        agent.name = GetFullName();
        
	}

    /// <summary>
    /// First stage of generation. A null seedName triggers a gender roll and, if the matching name
    /// file exists, a random unused line from it. Any failure leaves seedName null, which makes the
    /// last overload invent a name.
    /// </summary>
    public void Generate(string seedName, bool pic)
    {
        //first we generate gender
        float gender = UnityEngine.Random.Range(0f, 1f);
        if (seedName == null)
        {
            string filePathMale = System.IO.Path.Combine(Application.streamingAssetsPath, "name_generator_m.txt");
            string filePathFemale = System.IO.Path.Combine(Application.streamingAssetsPath, "name_generator_f.txt");
            // Gender above 0.5 uses the female list; the same roll is passed on unchanged as the
            // character's Gender.
            if (gender > 0.5f) //female name
            {
                if ((filePathFemale != null) && System.IO.File.Exists(filePathFemale))
                {
                    //load the seeded names
                    List<string> seedNames = ScifiNameGenerator.LoadSeedNPCNames(filePathFemale);

                    //choose a random name from the set
                    int gend = UnityEngine.Random.Range(0, seedNames.Count);
                    // A first roll of index 0 counts as no pick and falls back to an invented
                    // name. An empty file also lands here, because Range(0, 0) returns 0.
                    if (gend > 0)
                    {
                        int tries = 0;
                        bool proceed = true;
                        if (GameMain.Instance != null)
                        {
                            // Rerolls while the index is already recorded as used on the station,
                            // so seed names stay unique across NPCs; without GameMain.Instance
                            // this check is skipped.
                            while (GameMain.Instance.theStation.femaleNamesUsed.Contains(gend))
                            {
                                gend = UnityEngine.Random.Range(0, seedNames.Count);
                                tries++;
                                // After 15 rerolls it gives up and falls back to an invented name,
                                // so the loop ends even when most names are taken.
                                if (tries >= 15)
                                {
                                    proceed = false;
                                    break;
                                }
                            }
                        }

                        if (proceed)
                        {
                            seedName = seedNames[gend];
                            // Recording the index here is what makes later calls skip this name.
                            if (GameMain.Instance != null) GameMain.Instance.theStation.femaleNamesUsed.Add(gend);
                        }
                        else
                        {
                            seedName = null;
                        }
                    }
                    else
                    {
                        seedName = null;
                    }
                }
            }
            else
            {
                if ((filePathMale != null) && File.Exists(filePathMale))
                {
                    //load the seeded names
                    List<string> seedNames = ScifiNameGenerator.LoadSeedNPCNames(filePathMale);

                    //choose a random name from the set
                    int gend = UnityEngine.Random.Range(0, seedNames.Count);
                    // Same rules as the female branch, using the male file and maleNamesUsed.
                    if (gend > 0)
                    {
                        int tries = 0;
                        bool proceed = true;
                        if (GameMain.Instance != null)
                        {
                            while (GameMain.Instance.theStation.maleNamesUsed.Contains(gend))
                            {
                                gend = UnityEngine.Random.Range(0, seedNames.Count);
                                tries++;
                                if (tries >= 15)
                                {
                                    proceed = false;
                                    break;
                                }
                            }
                        }

                        if (proceed)
                        {
                            seedName = seedNames[gend];
                            if (GameMain.Instance != null) GameMain.Instance.theStation.maleNamesUsed.Add(gend);
                        }
                        else
                        {
                            seedName = null;
                        }
                    }
                    else
                    {
                        seedName = null;
                    }
                }
            }
        }

        // The gender roll is passed on so species and Gender match the name choice.
        Generate(seedName, gender, pic);
    }

    //this represents main character 
    public void Generate(string seedName, float gender, bool pic)
    {
        //now we initialise the species
        //we do this here rather than in Generate() because there could possibly be callers of Generate which want
        //a specific SpeciesID, whereas this more generic one is for any call
        int speciesID = 0;
        // Weighted roll over 0 to 99: 40% species 0, 30% split between 1 and 2 by gender, 10%
        // species 3, and 5% each for species 4 to 7.
        int speciesWheel = UnityEngine.Random.Range(0, 100);
        if (speciesWheel < 40)
        {
            speciesID = 0; //human
        }
        else if (speciesWheel >= 40 && speciesWheel < 55)
        {
            if (gender >= 0.5)
            {
                speciesID = 1;
            }
            else
            {
                speciesID = 2;
            }
        }
        else if (speciesWheel >= 55 && speciesWheel < 70)
        {
            // In both 40–69 bands, gender 0.5 or more gives species 1 and less gives 2; for
            // example, wheel 62 with gender 0.3 gives 2.
            if (gender < 0.5)
            {
                speciesID = 2;
            }
            else
            {
                speciesID = 1;
            }
        }

		else if (speciesWheel >= 70 && speciesWheel < 80) //Epsilon Gryllid
		{
			speciesID = 3;
		}

        else if(speciesWheel >= 80 && speciesWheel < 85)
        {
			// Rigel Four
			speciesID = 4;
        }

        else if (speciesWheel >= 85 && speciesWheel < 90)
        {
			// Orion Three
			speciesID = 5;
        }

        else if (speciesWheel >= 90 && speciesWheel < 95)
        {
			// Vega Two
			speciesID = 6;
        }

        else if (speciesWheel >= 95 && speciesWheel < 100)
        {
			// Antares Alligator
			speciesID = 7;
        }

        //pass to overload
        Generate (seedName, gender, speciesID, pic);
    }

    //this one represents main characters plus speciesID set by caller
    public void Generate(string seedName, float gender, int speciesID, bool pic)
    {
        // With no seed name, both parts are invented, each by GenerateAName with an argument from
        // 3 to 5, since Range's upper int bound is exclusive.
        if (seedName == null)
        {
            FirstName = NPCUtilities.GenerateAName(UnityEngine.Random.Range(3, 6));
            LastName = NPCUtilities.GenerateAName(UnityEngine.Random.Range(3, 6));
        }
        else
        {
            // The first space-separated word becomes FirstName and all later words are joined
            // without spaces into LastName: "Ana Ro Vel" gives Ana and RoVel. A single word leaves
            // LastName empty.
            string[] splitName = seedName.Split(' ');
            FirstName = splitName[0];
            LastName = string.Empty;
            if (splitName.Length > 1)
            {
                for (int i = 1; i < splitName.Length; i++)
                {
                    LastName += splitName[i];
                }
            }
        }

        SpeciesID = speciesID;
        Gender = gender;
        // Age falls between 20 and 41.
        Age = UnityEngine.Random.Range(20, 42);

        // Each variable attribute is drawn from -100 to 99, so every band in
        // GetAttributeDescriptionText can occur.
        Happiness = UnityEngine.Random.Range(-100, 100);
        Social = UnityEngine.Random.Range(-100, 100);
        Confidence = UnityEngine.Random.Range(-100, 100);
        Altruism = UnityEngine.Random.Range(-100, 100);
        Health = UnityEngine.Random.Range(-100, 100);
        Inspiration = UnityEngine.Random.Range(-100, 100);

        // From 1 to 4 visits a day.
        NPC_SpacebookFrequency = UnityEngine.Random.Range(1, 5);

        // Fixed traits use the same -100 to 99 range.
        Bigotry = UnityEngine.Random.Range(-100, 100);
        Chattiness = UnityEngine.Random.Range(-100, 100);
        Fickleness = UnityEngine.Random.Range(-100, 100);
        Quirkiness = UnityEngine.Random.Range(-100, 100);
        Vanity = UnityEngine.Random.Range(-100, 100);

        // The relationship status is drawn by GenerateRelStatus.
        RelationshipStatus = GenerateRelStatus();        

        mySpacebook = new CharacterSpacebook();
        if (GameMain.Instance)
        {
            // Starts the reading position at the newest existing post, so a new NPC treats all
            // earlier statuses as read; an empty feed gives -1.
            mySpacebook.LastStatusRead = GameMain.Instance.spacebook.StatusesAndWallPosts.Count-1;
        
			// The fixed attribute is created only when GameMain.Instance exists.
			fixedAttribute = new NPCFixedAttribute();
			// Range(1, 5) yields 1 to 4, so FixedAttribIndex value 0 is never picked; profileIndex
			// likewise spans 0 to 4.
			int attribPicker = UnityEngine.Random.Range(1, 5);
			fixedAttribute.Attrib = (Character.FixedAttribIndex)attribPicker;
			fixedAttribute.profileIndex = UnityEngine.Random.Range(0, 5);
			if (fixedAttribute.Attrib == Character.FixedAttribIndex.Bigotry) 
			{
				// Rerolls over species 0 to 7, the same IDs the species wheel yields, until the
				// result differs from the NPC's own species, so the disliked species is always
				// another one.
				int otherSpeciesID = UnityEngine.Random.Range(0, 8); //better make sure there's no cross into invalid speciesID
				while (otherSpeciesID == this.SpeciesID) //will loop till finds a species that is not the character's own
				{
					otherSpeciesID = UnityEngine.Random.Range(0, 8);
				}
				fixedAttribute.spareID = otherSpeciesID;
			} 
		}

        //the challenge with doing this is that depending on how we roll the trinary "interested in" will end up with
        //roughly the same amount of boys, girls and androgynous. However there could be more girls than boys if we rolled it normally
        //and also an androgynous network who are almost entirely interested amongst androgynous peeps. this may distort the gender mix
        //and make things too hard or too easy. So we apply an artificially-fixed bin-roll
        //to maintain the desired distribution.
        int wheel = UnityEngine.Random.Range(0, 100);
        //33% boys
        if (wheel < 33)
        {
            // The bins are 0–32, 33–65 and 66–99, so value 2 gets 34 of the 100 rolls.
            InterestedIn = 0;
        }
        else if (wheel >= 33 && wheel < 66) //33% girls
        {
            InterestedIn = 1;
        }
        else if (wheel >= 66) //33% androgynous
        {
            InterestedIn = 2;
        }


        //now generate 3 interests
        List<int> usedInterests = new List<int>();
        // Draws three distinct IDs from 1 to 18. Duplicates are rerolled, and the loop always ends
        // since only three of the eighteen are needed.
        for (int t = 0; t < 3; t++)
        {
            int invInt = UnityEngine.Random.Range(1, 19); //zoology is ID 19 and is excluded for now
            while (usedInterests.Contains(invInt))
            {
                invInt = UnityEngine.Random.Range(1, 19);
            }
            usedInterests.Add(invInt);
            CharacterInterest newInterest = new CharacterInterest();
            newInterest.InterestID = invInt;

            //here, set the first interest within the loop fixed to FAN-LEVEL status to ensure a balanced distribution
            if (t == 0)
            {
                // Only the first interest gets this high value; the other two keep Value 0, the
                // default for CharacterInterest.
                newInterest.Value = 999999d;
            }
            myInterests.Add(newInterest);
        }

        // 999 lies outside the Locations values, so the NPC has no location yet.
        CurrentLocation = 999; //null
        // The charisma rank starts at 1 before CheckCharismaChange runs.
        CharismaRank = 1;
        CheckCharismaChange();

        if (pic)
        {
            // The bool result is ignored, so a false return does not stop generation.
            GenerateProfilePicPath();
        }
    }
    
    /// <summary>
    /// Builds the per-save picture path: the save root, the current save name from PlayerPrefs,
    /// then ProfilePics and the NPC's ID. CreateProfilePic then draws the image for this gender and
    /// species. The file name is the ID, so ID should be assigned before this runs.
    /// </summary>
    protected bool GenerateProfilePicPath()
    {
        CreateProfilePic picMongler = new CreateProfilePic();
        string loadpath;
        string curr = PlayerPrefs.GetString("CurrentGame");
        string filepath;
        string myFilePath;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iPhone, the app's Data path is rewritten to a folder under the app's Documents;
            // other platforms use a folder under My Documents.
            loadpath = Application.dataPath.Replace("redshirtgame.app/Data", "/Documents/RedshirtData/");
        }
        else
        {
            loadpath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Saved Games/Redshirt/");
        }
        filepath = Path.Combine(loadpath, curr);
        myFilePath = Path.Combine(filepath, "ProfilePics/" + ID);
        return picMongler.Generate(myFilePath, this.Gender, this.SpeciesID);
    }


    /// <summary>
    /// Status 1 only on rolls 98 or 99, a 2% chance; otherwise the status is 0.
    /// </summary>
    public int GenerateRelStatus()
    {
        int relStatus = 0;
        int rank = UnityEngine.Random.Range(0, 100);
        if (rank < 98) { relStatus = 0; }
        else { relStatus = 1; }
        return relStatus;
    }

    public bool IsWithinPlayerRange()
    {
        // True when CareerRank is within one of the player's TotalRank, inclusive: with player
        // rank 4, ranks 3, 4 and 5 qualify.
        if (CareerRank <= GameMain.Instance.thePlayer.TotalRank + 1 && CareerRank >= GameMain.Instance.thePlayer.TotalRank - 1)
        {
            return true;
        }
        return false;
    }

    public bool IsPlayerSpacebookFriend()
    {
        // ID 0 is the player, so this checks whether the player is among this NPC's Spacebook
        // friends.
        if(GameMain.Instance.relationships.GetSpacebookFriendIDsFor(this.ID).Contains(0))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks a set of unique invitees and hands it, with this NPC as host, to the activity's
    /// SetUpActivity, returning the CharacterEvent that call creates. InvitePlayer decides whether
    /// ID 0 may appear, and maxed fills the set to the limit.
    /// </summary>
    public CharacterEvent HostingGroupActivity(GroupActivity activity, bool InvitePlayer, bool maxed)
    {
        List<int> listOfFriendsID = new List<int>();

        //for now we're only using friends list as the candidates for inviting to this
        listOfFriendsID = GameMain.Instance.relationships.GetSpacebookFriendIDsFor(this.ID);

        //we use a hashset to guarantee uniqueness in invitee IDs for this activity, and add our list of unique invitees to this...
        HashSet<int> targetHashSet = new HashSet<int>();

        int iterateTo = 0;
        if (maxed)
        {
            // maxed asks for MaxAttendees - 1 invitees.
            iterateTo = activity.MaxAttendees - 1;
        }
        else
        {
            // Range excludes its top, so MinAttendees 3 and MaxAttendees 6 give 2 to 4 invitees.
            iterateTo = UnityEngine.Random.Range(activity.MinAttendees - 1, activity.MaxAttendees - 1);
        }
        // A target of zero or fewer skips picking entirely.
        if (iterateTo > 0)
        {
            do
            {
                int target = -1;
                // A friends list at least as long as MaxAttendees supplies the picks. Otherwise
                // random NPCs are used, never index 0 of the NPC list.
                if (listOfFriendsID.Count >= activity.MaxAttendees) //just pick random from friends, but don't invite player.
                {
                    target = listOfFriendsID[UnityEngine.Random.Range(0, listOfFriendsID.Count)];
                    if (!InvitePlayer)
                    {
                        int obviator = 0; //so we don't loop infinitely
                        // Rerolls a player pick among friends. From the third reroll it takes any
                        // NPC, and after the fifth it stops, so the player can still get through
                        // and is removed further down.
                        while (target == 0) //don't invite player
                        {
                            target = listOfFriendsID[UnityEngine.Random.Range(0, listOfFriendsID.Count)];
                            obviator++;
                            if (obviator >= 3)
                            {
                                target = GameMain.Instance.npcs.NPCs[UnityEngine.Random.Range(1, GameMain.Instance.npcs.NPCs.Count)].ID; //somebody else entirely!
                            }
                            if (obviator >= 5) //give up as safety anyway
                            {
                                break;
                            }
                        }
                    }
                    int obviator2 = 0;
                    // Same bounded reroll for repeats. A repeat left after five tries is not added
                    // again by the HashSet, and the outer loop simply draws another round.
                    while (targetHashSet.Contains(target))
                    {
                        target = listOfFriendsID[UnityEngine.Random.Range(0, listOfFriendsID.Count)];
                        obviator2++;
                        if (obviator2 >= 3)
                        {
                            target = GameMain.Instance.npcs.NPCs[UnityEngine.Random.Range(1, GameMain.Instance.npcs.NPCs.Count)].ID; //somebody else entirely!
                        }
                        if (obviator2 >= 5) //give up as safety anyway
                        {
                            break;
                        }
                    }
                }
                else //add entirely random NPCs, don't force player inivite
                {
                    target = GameMain.Instance.npcs.NPCs[UnityEngine.Random.Range(1, GameMain.Instance.npcs.NPCs.Count)].ID;
                    int obviator3 = 0;
                    // The random branch also rerolls away from the host itself.
                    while (targetHashSet.Contains(target) || target == this.ID) //the host can't invite itself
                    {
                        target = GameMain.Instance.npcs.NPCs[UnityEngine.Random.Range(1, GameMain.Instance.npcs.NPCs.Count)].ID;
                        obviator3++;
                        if (obviator3 >= 5) //give up as safety anyway
                        {
                            break;
                        }
                    }
                }
                if (target > -1)
                {
                    // Dead characters are never added, so the loop keeps drawing until enough
                    // living invitees are found.
                    if (GameMain.Instance.GetCharacter(target).isDead == false)
                    {
                        targetHashSet.Add(target);
                    }
                }
            } while (targetHashSet.Count < iterateTo);
        }
        //only invite player if requested - NOTE this would still allow NPC to get invited on chance nevertheless - to correct this we put in
        //a double-check to remove the player if that happens
        if (InvitePlayer)
        {
            if (!targetHashSet.Contains(0)) //just double-check the player isn't in the group already
            {
                // The player joins only if there is room. With MaxAttendees 6, four invitees let
                // the player in (5 < 6), but five do not.
                if (targetHashSet.Count + 1 < activity.MaxAttendees)
                {
                    targetHashSet.Add(0); //insert player
                }
            }
        }
        else if (!InvitePlayer && targetHashSet.Contains(0))
        {
            // Removes the player when picked by chance although not meant to be invited.
            targetHashSet.Remove(0);
        }
        SocialEvent eventObj = new SocialEvent();
        CharacterEvent CE = activity.SetUpActivity(this.ID, targetHashSet.ToList<int>(), true, eventObj);
        
        return CE;
    }

    /// <summary>
    /// Decides this NPC's answer and returns what ProcessInvitation returns for that accept or
    /// decline; every decline sets ReasonText first. An invitation already answered returns false
    /// untouched.
    /// </summary>
    public bool InvitedToGroupActivity(CharacterEvent charEvent)
    {
        SocialEvent evt = GameMain.Instance.events.getEvent(charEvent.EventID); //shortcut
        if (charEvent.Responded == false)
        {
                int evtHostID = evt.HostedBy;
                // An NPC invited to its own event always accepts.
                if (evtHostID != ID)
                {
                    // An NPC waiting for another event to end declines as busy.
                    if (!waitingForEventToEnd)
                    {
                        //can be declined either by rank, not liking rank, or doing activity too recently
                        bool karaokePassOut = true;
                        // Romantic activities with a date or romantic interest skip all later
                        // checks: they are declined only for recent repeats and are otherwise
                        // accepted.
                        if (evt.getActivity().isRomantic)
                        {
                            if (GameMain.Instance.relationships.GetRelationship(ID, evtHostID).isDating ||
                                GameMain.Instance.relationships.GetRelationship(ID, evtHostID).GetCharacterRecord(ID).isRomanticallyInterested)
                            {
                                if (myLastEvents.Count > 0)
                                {
                                    // Scans past events from the highest index down. A match of
                                    // the same activity within two days declines when lemming (0
                                    // to 9) times the index is below 20, so index 0, 1 or 2 always
                                    // declines, and index 3 declines unless lemming is 7 or more.
                                    for (int i = myLastEvents.Count - 1; i >= 0; i--)
                                    {
                                        if (myLastEvents[i].Type == evt.ActivityType && myLastEvents[i].RefID == evt.ActivityID)
                                        {
                                            TimeSpan difference = GameMain.Instance.theStation.stationTime - myLastEvents[i].dateDone;
                                            if (difference.Days < 2)
                                            {
                                                int lemming = UnityEngine.Random.Range(0, 10);
                                                if (lemming * i < 20)
                                                {
                                                    charEvent.ReasonText = "Did this activity too recently.";
                                                    return ProcessInvitation(charEvent.EventID, false);
                                                }
                                            }
                                        }
                                    }
                                }
                                karaokePassOut = true;


                                return ProcessInvitation(charEvent.EventID, karaokePassOut);
                            }
                        }
                        // Declines when the host's TotalRank plus one is below this NPC's
                        // CareerRank: host 2 and NPC 4 give 3 < 4.
                        if (GameMain.Instance.GetCharacter(evtHostID).TotalRank + 1 < CareerRank)
                        {
                            charEvent.ReasonText = "Considers themselves too high ranking for the host.";
                            return ProcessInvitation(charEvent.EventID, false);
                        }
                        else if (GameMain.Instance.relationships.GetRelationship(ID, evtHostID).Strength <= -50d)
                        {
                            charEvent.ReasonText = "Doesn't like the host enough.";
                            return ProcessInvitation(charEvent.EventID, false);
                        }
                        else
                        {
                            // Same recency rule with a one-day window, but here the match only
                            // sets a flag, and the decline follows after the scan.
                            if (myLastEvents.Count > 0)
                            {
                                for (int i = myLastEvents.Count - 1; i >= 0; i--)
                                {
                                    if (myLastEvents[i].Type == evt.ActivityType && myLastEvents[i].RefID == evt.ActivityID)
                                    {
                                        TimeSpan difference = GameMain.Instance.theStation.stationTime - myLastEvents[i].dateDone;
                                        if (difference.Days < 1)
                                        {
                                            int lemming = UnityEngine.Random.Range(0, 10);
                                            if (lemming * i < 20)
                                            {
                                                {
                                                    karaokePassOut = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            if (!karaokePassOut)
                            {
                                charEvent.ReasonText = "Did this activity too recently.";
                                return ProcessInvitation(charEvent.EventID, false);
                            }
                            //now to finish the business of goddamned mutual acquaintances
                            List<Character> mutAcqForID = GameMain.Instance.relationships.GetMutualAcquaintancesFor(ID, evtHostID);
                            // Goes on only if host and NPC share an acquaintance or are Spacebook
                            // friends.
                            if (mutAcqForID.Count > 0 || GameMain.Instance.relationships.GetRelationship(ID, evtHostID).isSpacebookFriends)
                            {
                                foreach (Character mactValue in mutAcqForID)
                                {
                                    //check their general feeling towards mutual acquaintance, AKA instant disqualification
                                    if (GameMain.Instance.relationships.GetRelationship(ID, mactValue.ID).Strength <= -50d)
                                    {
                                        Relationship mutRships;
                                        mutRships = GameMain.Instance.relationships.GetRelationship(evtHostID, mactValue.ID);
                                        if (mutRships.Strength > 20d && mutRships.isSpacebookFriends)
                                        {
                                            if (mutRships.isDating)
                                            {
                                                charEvent.ReasonText = "Seems to really dislike host's partner " + mactValue.GetFullName();
                                            }
                                            else if (mutRships.isSpacebookFriends)
                                            {
                                                charEvent.ReasonText = "Seems to really dislike host's Spacebook friend " + mactValue.GetFullName();
                                            }
                                            return ProcessInvitation(charEvent.EventID, false);
                                        }
                                    }
                                }
                                bool like = false;
                                List<Reward> anyReward = evt.getActivity().Reward;
                                // Any Interest reward whose ID is one of this NPC's top interests
                                // makes it like the activity.
                                foreach (Reward rew in anyReward)
                                {
                                    if (rew.Type == "Interest" && IsTopInterest(rew.ID))
                                    {
                                        like = true;
                                    }
                                }
                                // Liking the activity, or Quirkiness above 50, means accept.
                                if (like || Quirkiness > 50)
                                {
                                    return ProcessInvitation(charEvent.EventID, true);
                                }
                                else if (UnityEngine.Random.Range(1, 10) > 5)
                                {
                                    return ProcessInvitation(charEvent.EventID, true);
                                }
                                else
                                {
                                    charEvent.ReasonText = "No interest in this activity.";
                                    return ProcessInvitation(charEvent.EventID, false);
                                }
                            }
                            else
                            {
                                    charEvent.ReasonText = "Not friends with the host, nor are there any mutual friends.";
                                    return ProcessInvitation(charEvent.EventID, false);
                            }
                        }
                    }
                    else
                    {
                        charEvent.ReasonText = "Busy with other people.";
                        return ProcessInvitation(charEvent.EventID, false);
                    }
                }
                else
                {
                    return ProcessInvitation(charEvent.EventID, true);
                }
        }
        else
        {
        
            // Already answered, so nothing is processed.
            return false;
        }
    }
}
