/*
 * Keeps the station's social feed: one ordered list of statuses, wall posts and station updates,
 * saved to and loaded from an encrypted XML file, plus the friend and relationship request flow
 * between characters. New entries are appended by the Add methods, which number each one as the
 * previous entry's EntryID plus one, and the read methods filter that list by creator, tag or
 * friendship. Posting and requests also change relationships, happiness and charisma through
 * GameMain.Instance, and raise popups, sounds and tutorial steps when character 0, the player, is
 * involved. Several readers clear and refill one shared private list, so a result is only valid
 * until the next such call.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


[XmlRoot("SpacebookCollection")]
public class Spacebook
{
    /// <summary>
    /// Holds every feed entry in the order it was added. The Add methods number entries from 0
    /// upward, so an entry's EntryID matches its index as long as entries are only appended, which
    /// getStatusesFor with a start entry relies on.
    /// </summary>
    [XmlArray("StatusesAndWallPosts"), XmlArrayItem("Entry")]
    public List<SpacebookEntry> StatusesAndWallPosts; //Arrange here by turn number.

    /// <summary>
    /// Scratch list reused by playerAllStatusesAndWallPosts and the getStatuses methods; it is
    /// cleared on each call, so callers get the same list instance back each time.
    /// </summary>
    private List<SpacebookEntry> myEntries = new List<SpacebookEntry>();

    public Spacebook()
    {

    }

    /// <summary>
    /// Builds the full feed for character 0 into the shared myEntries list, oldest first.
    /// </summary>
    public List<SpacebookEntry> playerAllStatusesAndWallPosts()
    {
        return MyStatusesAndWallPosts(0, myEntries, false);
    }

    
    /// <summary>
    /// Clears the caller's list and fills it with entries visible to ID: station updates, posts by
    /// ID or by anyone in ID's Spacebook friend list, and NPC-targeted posts that tag ID. Null
    /// entries are skipped, and the list passed in is the one returned.
    /// </summary>
    public List<SpacebookEntry> MyStatusesAndWallPosts(int ID, List<SpacebookEntry> entries , bool justToday)
    {
        
        entries.Clear();
        // With justToday set, the list is walked from the end so the newest entries come first,
        // and collection stops at 20 matches; no turn or date is compared here. Otherwise all
        // matches are returned oldest first.
        if (justToday)
        {
            for (int i = StatusesAndWallPosts.Count - 1; i >= 0 ; i--)
            {
                if (StatusesAndWallPosts[i] != null)
                {
                    // The friend list is fetched again for every entry checked.
                    if (StatusesAndWallPosts[i].isStationUpdate == true || GameMain.Instance.relationships.GetSpacebookFriendIDsFor(ID).Contains(StatusesAndWallPosts[i].CreatorID) || StatusesAndWallPosts[i].CreatorID == ID || (StatusesAndWallPosts[i].TargetType == "NPC" && StatusesAndWallPosts[i].TargetNPCIDs.Contains(ID)))
                    {
                        entries.Add(StatusesAndWallPosts[i]);
                        if (entries.Count >= 20)
                        {
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < StatusesAndWallPosts.Count; i++)
            {
                if (StatusesAndWallPosts[i] != null)
                {
                    if (StatusesAndWallPosts[i].isStationUpdate == true || GameMain.Instance.relationships.GetSpacebookFriendIDsFor(ID).Contains(StatusesAndWallPosts[i].CreatorID) || StatusesAndWallPosts[i].CreatorID == ID || (StatusesAndWallPosts[i].TargetType == "NPC" && StatusesAndWallPosts[i].TargetNPCIDs.Contains(ID)))
                    {
                        entries.Add(StatusesAndWallPosts[i]);
                    }
                }
            }
        }

        return entries;
    }

    /// <summary>
    /// Starts a fresh empty feed and writes it to path straight away, returning this instance via
    /// Save.
    /// </summary>
    public Spacebook Initialize(string path)
    {
        List<SpacebookEntry> newList = new List<SpacebookEntry>();
        this.StatusesAndWallPosts = newList;
        return Save(path);
    }

    /// <summary>
    /// Loads this object from an XML file on disk.
    /// </summary>
    /// <param name="path">The path to the file containing the save data.</param>
    /// <returns>The loaded object.</returns>
    public Spacebook Load(string path)
    {
        Debug.Log("[Loading the Spacebook...]");
        XmlSerializer serializer = new XmlSerializer(typeof(Spacebook));

        // The file holds encrypted text, so it is read whole and passed through Utility.DecryptXML
        // before the XML can be parsed; this must stay the inverse of the EncryptXML step in Save.
        using (StreamReader reader = new StreamReader(path))
        {
            string line = reader.ReadToEnd();
            reader.Close();
            line = Utility.DecryptXML(line);
            return serializer.Deserialize(new StringReader(line)) as Spacebook;
        }
    }


    /// <summary>
    /// Serializes to an in-memory string first so the whole XML can be run through
    /// Utility.EncryptXML, then writes the result as UTF-8 bytes, replacing any existing file at
    /// path.
    /// </summary>
    public Spacebook Save(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(Spacebook));
        using (StringWriter textWriter = new StringWriter())
        {
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                serializer.Serialize(textWriter, this);
                string text = textWriter.ToString();
                text = Utility.EncryptXML(text);
                stream.Write(Encoding.UTF8.GetBytes(text), 0, Encoding.UTF8.GetByteCount(text));
                stream.Close();
            }
            textWriter.Close();
        }
        

        return this; //Returning this is a convenient way to chain-save, which is a little hacky
    }

    /// <summary>
    /// Returns every entry created by id, in list order, in the shared myEntries list.
    /// </summary>
    public List<SpacebookEntry> getStatusesFor(int id)
    {
        this.myEntries.Clear();
        for (int i = 0; i < StatusesAndWallPosts.Count; i++)
        {
            if (StatusesAndWallPosts[i].CreatorID == id)
            {
                this.myEntries.Add(StatusesAndWallPosts[i]);
            }
        }
        return myEntries;
    }

    /// <summary>
    /// Same as the single-argument overload, but the scan starts at the index equal to the found
    /// entry's EntryID, and that entry itself is included. For example, a found sinceEntryID of 12
    /// gives a scan from index 12 onward; an ID that is not found starts the scan at 0, returning
    /// everything by id.
    /// </summary>
    public List<SpacebookEntry> getStatusesFor(int id, int sinceEntryID)
    {
        this.myEntries.Clear();

        int entryIDToStart = 0;

        SpacebookEntry sinceEntry = GetWallPostOrStatus(sinceEntryID);

        if (sinceEntry != null)
        {
            entryIDToStart = sinceEntry.EntryID;
        }

        for (int i = entryIDToStart; i < StatusesAndWallPosts.Count ; i++)
        {
            if (StatusesAndWallPosts[i].CreatorID == id)
            {
                this.myEntries.Add(StatusesAndWallPosts[i]);
            }
        }
        
        return myEntries;
    }

    public List<SpacebookEntry> getStatusesAndTagsFor(int ID)
    {
        this.myEntries.Clear();
        for (int i = 0; i < StatusesAndWallPosts.Count; i++)
        {
            // Matches entries created by ID or tagging ID; because the last clause checks
            // TargetNPCIDs without TargetType, a tag counts whatever the target type is.
            if (StatusesAndWallPosts[i].CreatorID == ID || (StatusesAndWallPosts[i].TargetType == "NPC" && StatusesAndWallPosts[i].TargetNPCIDs.Contains(ID) || StatusesAndWallPosts[i].TargetNPCIDs.Contains(ID)))
            {
                this.myEntries.Add(StatusesAndWallPosts[i]);
            }
        }
        return myEntries;
    }

    /// <summary>
    /// Categories used to pick a template for statuses and wall posts; AddStatusOrWallPost checks
    /// people_flirts, wallpost_flirts and system to decide how a tag affects the player.
    /// </summary>
    public enum statusCategories
    {
        none,
        people_flirts,
        people_insults,
        people_general, //this should be something you can say to a dwarfy or undwarfy colleague
        interests, //will be mostly about the player specifically.
        work_positive,
        work_negative,
        vaguebook_feelings,
        vaguebook_quotes,
        vaguebook_lyrics,
        events_dumped, //use the index of this to decide, based on the npc who dumped them, whether it would be a dwarfy, undwarfy, or neutral statement.
        events_newrelationship, //use the index of this to decide, based on the npc who got the new relationship, whether it would be a dwarfy, undwarfy, or neutral statuemnet.
        events_passiveaggressive, //use if the player's relationship with another char has tanked
        npcs_babble, //this is the name of the category, but will always be used for the station. They'll babble about actual station events.
        npcs_bigoted, //This should say "dwarfy" or "undwarfy" when a prejudiced npc speaks
        station_events, //this is the name of the category, but will always be used for the station. Will only be used for the player
        system, //this is the name of the category, but will always be used for the system. A category just for IDs as to what The Station sees when someone gets a New Message. Not professional at all but efffective for SBAutoResponses
        wallpost_flirts,
        wallpost_insults,
        wallpost_general
    }

    /// <summary>
    /// Categories stored on station updates created by AddSystemUpdate.
    /// </summary>
    public enum stationUpdateCategories
    {
        none,
        random_happenings, //These will be the x saw y and so on stations.
        story_updates, //This will be for story-based stuff that appears more than once like breakups and new relationships
        /// <summary>
        /// You missed out on things!
        /// </summary>
        admin
    }

    /// <summary>
    /// How does this show up on your profile feed?
    /// </summary>
    public SpacebookEntry AddSystemUpdate(int stationUpdateID, stationUpdateCategories updateCategory)
    {
        // The new ID is one more than the last entry's EntryID, or 0 for an empty or missing list,
        // which is created here; for example, a last entry with ID 41 gives 42.
        int entryID;
        if (StatusesAndWallPosts != null)
        {
            if (StatusesAndWallPosts.Count > 0)
            {
                entryID = (StatusesAndWallPosts[StatusesAndWallPosts.Count - 1].EntryID) + 1;
            }
            else
            {
                entryID = 0;
            }
        }
        else
        {
            StatusesAndWallPosts = new List<SpacebookEntry>();
            entryID = 0;
        }

        SpacebookEntry st = new SpacebookEntry();
        st.EntryID = entryID;
        // CreatorID -1 marks an entry with no character author, and isStationUpdate makes it
        // visible to every viewer in MyStatusesAndWallPosts.
        st.CreatorID = -1;
        st.isStationUpdate = true;
        st.StationUpdateCategory = updateCategory;
        st.TemplateItemID = stationUpdateID;
        st.TargetNPCIDs = new List<int>();
        st.Timestamp = GameMain.Instance.theStation.stationTime.Date;
        st.Turn = GameMain.Instance.theStation.TurnsTaken;
        st.LikedBy = new List<int>();
        
        StatusesAndWallPosts.Add(st);

        return st; //this returns the newly generated entry
    }

    /// <summary>
    /// Same as the overload above, but tags npc in TargetNPCIDs and sets EventID to -1.
    /// </summary>
    public SpacebookEntry AddSystemUpdate(int stationUpdateID, stationUpdateCategories updateCategory, NPC npc)
    {
        int entryID;
        if (StatusesAndWallPosts != null)
        {
            if (StatusesAndWallPosts.Count > 0)
            {
                entryID = (StatusesAndWallPosts[StatusesAndWallPosts.Count - 1].EntryID) + 1;
            }
            else
            {
                entryID = 0;
            }
        }
        else
        {
            StatusesAndWallPosts = new List<SpacebookEntry>();
            entryID = 0;
        }

        SpacebookEntry st = new SpacebookEntry();
        st.EntryID = entryID;
        st.CreatorID = -1;
        st.EventID = -1;
        st.isStationUpdate = true;
        st.StationUpdateCategory = updateCategory;
        st.TemplateItemID = stationUpdateID;
        st.TargetNPCIDs = new List<int>();
        st.TargetNPCIDs.Add(npc.ID);
        st.Timestamp = GameMain.Instance.theStation.stationTime.Date;
        st.Turn = GameMain.Instance.theStation.TurnsTaken;
        st.LikedBy = new List<int>();
        
        StatusesAndWallPosts.Add(st);

        return st; //this returns the newly generated entry
    }

    /// <param name="statusorwallpost">0 if it's a status, 1 if it's a wallpost</param>
    public SpacebookEntry AddStatusOrWallPost(int creatorID, int statusorwallpost, int templateItemID, statusCategories templateCategory, string targetType = null, int nonNPCTargetID = -1, List<int> NPCs = null, int eventID = -1)
    {
        // Numbered the same way as station updates, so all entry kinds share one ID sequence.
        int entryID;
        if (StatusesAndWallPosts != null)
        {
            if (StatusesAndWallPosts.Count > 0)
            {
                entryID = (StatusesAndWallPosts[StatusesAndWallPosts.Count - 1].EntryID) + 1;
            }
            else
            {
                entryID = 0;
            }
        }
        else
        {
            StatusesAndWallPosts = new List<SpacebookEntry>();
            entryID = 0;
        }

        SpacebookEntry st = new SpacebookEntry();
        st.EntryID = entryID;
        st.CreatorID = creatorID;
        st.StatusOrWallPost = statusorwallpost;
        st.isStationUpdate = false;
        st.EventID = -1;
        st.TemplateItemID = templateItemID;
        st.TemplateItemCategory = templateCategory;
        st.TargetType = targetType;
        st.NonNPCTargetID = nonNPCTargetID;

        // A null NPCs argument becomes an empty list so later Contains checks on TargetNPCIDs
        // work.
        if (NPCs == null)
        {
            NPCs = new List<int>();
        }
        st.TargetNPCIDs = NPCs;
        st.EventID = eventID;
        st.Timestamp = GameMain.Instance.theStation.stationTime.Date;
        st.Turn = GameMain.Instance.theStation.TurnsTaken;
        st.LikedBy = new List<int>();
        
        StatusesAndWallPosts.Add(st);

        //setup the changes to attributes here - all we're doing is determining which to apply, then calling the function in Character

        if (templateItemID != -1)
        {
            // A templateItemID of -1 posts the entry with no effects. statusorwallpost 0 reads
            // status templates and 1 reads wall post templates; any other value leaves no
            // template, so nothing further is applied.
            SBInputTemplateItem myTemplate = null;
            
            if (statusorwallpost == 0)
            {
                myTemplate = GameMain.Instance.statusUpdateTemplates.getItem(templateItemID, templateCategory);
            }
            else if (statusorwallpost == 1)
            {
                myTemplate = GameMain.Instance.wallPostTemplates.getItem(templateItemID, templateCategory);
            }
            
            if (myTemplate != null)
            {
                // Player effects run only when character 0 is tagged and the category is not
                // system.
                if (st.TargetNPCIDs.Contains(0) && st.TemplateItemCategory != statusCategories.system)
                {
                    if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.receivedATag)
                    {
                        GameMain.Instance.tutorialController.ShowStep_receivedATag();
                    }

                    string adjustmentMessage = "Tagged by " + st.getCreatorName();
                    GameMain.Instance.theStation.Turn_LastTagged = GameMain.Instance.theStation.TurnsTaken;
                    GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.statusTagged);
                    // Each Strength reward in RelationshipInfluence adjusts the poster's
                    // relationship with the player by its Value.
                    Relationship thisRelationship = GameMain.Instance.relationships.GetRelationship(st.CreatorID, 0);
                    foreach (Reward r in myTemplate.RelationshipInfluence)
                    {
                        if (r.Type == "Strength")
                        {
                            thisRelationship.AdjustStrength(r.Value, adjustmentMessage, st.CreatorID);
                        }
                    }

                    // Flirts apply every TargetInfluence Value to the player's happiness
                    // regardless of reward type. The value is added if the two are dating, or are
                    // Spacebook friends and the poster suits the player's romantic preference, and
                    // subtracted otherwise; for example, a Value of 5 gives +5 for a partner's
                    // flirt and -5 for a stranger's.
                    if (st.TemplateItemCategory == statusCategories.people_flirts || st.TemplateItemCategory == statusCategories.wallpost_flirts)
                    {
                        if (thisRelationship.isDating)
                        {
                            foreach (Reward r in myTemplate.TargetInfluence)
                            {
                                GameMain.Instance.thePlayer.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, r.Value, adjustmentMessage);
                            }
                        }
                        else if (thisRelationship.isSpacebookFriends && GameMain.Instance.thePlayer.CheckRomanticPreference(GameMain.Instance.GetCharacter(st.CreatorID)))
                        {
                            foreach (Reward r in myTemplate.TargetInfluence)
                            {
                                GameMain.Instance.thePlayer.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, r.Value, adjustmentMessage);
                            }
                        }
                        else
                        {
                            foreach (Reward r in myTemplate.TargetInfluence)
                            {
                                GameMain.Instance.thePlayer.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, -r.Value, adjustmentMessage);
                            }
                        }

                    }
                    else
                    {
                        // Non-flirt tags apply TargetInfluence as ordinary rewards to the player.
                        GameMain.Instance.thePlayer.DoRewards(myTemplate.TargetInfluence, adjustmentMessage);
                    }

                    
                }

                // SelfInfluence goes to the poster whether or not anyone was tagged.
                if (myTemplate.SelfInfluence != null)
                {
                    GameMain.Instance.GetCharacter(creatorID).DoRewards(myTemplate.SelfInfluence, "Updated status.");
                }
            }
        }

        // This runs for every post, including those by other characters.
        GameMain.Instance.thePlayer.mySpacebook.LastStatusRead = st.EntryID;//This has to be here or else the GUI doesn't know if you bought one.
        return st;
    }

    /// <summary>
    /// Returns either the status or wallpost requested, or null if one isn't found
    /// </summary>
    public SpacebookEntry GetWallPostOrStatus(int entryID)
    {
        // Linear search that returns the first entry with this EntryID.
        for (int i = 0; i < StatusesAndWallPosts.Count; i++)
        {
            if (StatusesAndWallPosts[i].EntryID == entryID)
            {
                return StatusesAndWallPosts[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns false if either character is dead. Otherwise it records the request in the sender's
    /// sentFriendReqs once per target, then branches on whether the target already holds a pending
    /// request from the sender.
    /// </summary>
    public bool SendFriendRequest(int initID, int targetID)
    {
        Character target = GameMain.Instance.GetCharacter(targetID);
        Character init = GameMain.Instance.GetCharacter(initID);

        if (init.isDead)
        {
            return false;
        }

        if (target.isDead)
        {
            return false; //died before you could send the request...
        }

        bool canity = false; //jump here if you add an entry to the initiator's list of sent requests (so it will show in their pending friend requests).

        foreach (SentFriendRelationshipRequest sR in init.sentFriendReqs)
        {
            if (sR.SeekingFriendID == targetID)
            {
                canity = true;
            }
        }

        if (!canity)
        {
            SentFriendRelationshipRequest myRequest = new SentFriendRelationshipRequest();
            myRequest.SeekingFriendID = targetID;
            myRequest.SentDate = GameMain.Instance.theStation.stationTime;

            init.sentFriendReqs.Add(myRequest);
        }


        // A first request is added to the target's pending list. Only a player target gets a popup
        // and a true result, so a new request to another character returns false even though it
        // was stored.
        if (!CheckFriendReq(initID, targetID))
        {
            target.pendingFriendReqs.Add(initID);
            if (targetID == 0)
            {
                if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.receivedFriendRequest)
                {
                    GameMain.Instance.tutorialController.ShowStep_receivedFriendRequest();
                }

                // Range(0, 2) on integers yields 0 or 1, choosing one of two consecutive voice
                // clip entries whose name is used to find the scene object.
                int randomFriendReqPopup = UnityEngine.Random.Range(0, 2);
                AudioSource theSound = GameObject.Find((VOManager.VOFiles.friendRequestReceived1 + randomFriendReqPopup).ToString()).GetComponent<AudioSource>();
                GameMain.Instance.guiController.windows.CreateNoticePopup("NEW FRIEND REQUEST FROM " + init.GetFullName().ToUpper() + "!", theSound);
                AudioSource triumphSound = GameObject.Find("Triumph5").GetComponent<AudioSource>();
                triumphSound.Play();
                GameMain.Instance.theSpacebookGUI.UpdateNotifications();
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            // A repeated request, when the target already has one pending, returns true and adds
            // 10 happiness. If the sender's CareerRank is at least the target's TotalRank plus 2,
            // the target also gains 15 charisma XP per CharismaRank; for example, CharismaRank 3
            // gives 45.
            if (init.CareerRank >= (target.TotalRank + 2))
            {
                target.AddCharismaXP(15 * target.CharismaRank, "Received a friend request from a superior.");
                if (targetID == 0)
                {
                    MessageManager.Instance().DisplayMessage("CHARISMA BOOST! Received a friend request from a superior.", Color.green);
                }
            }

            target.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, 10, "Received a friend request from a superior.");

            if ((initID == 0 && GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.sentFriendRequest))
            {
                GameMain.Instance.tutorialController.ShowStep_sentFriendRequest();
            }

            return true;
        }

    }

    /// <summary>
    /// Requires an existing relationship in which the two are Spacebook friends and not dating;
    /// otherwise returns false.
    /// </summary>
    public bool SendRelationshipRequest(int initID, int targetID)
    {
        Relationship frelated = GameMain.Instance.relationships.GetRelationship(initID, targetID);

        if (frelated != null)
        {
            if (frelated.isSpacebookFriends && !frelated.isDating)
            {
                Character target = GameMain.Instance.GetCharacter(targetID);
                Character init = GameMain.Instance.GetCharacter(initID);

                bool canity = false; //jump here if you add an entry to the initiator's list of sent requests (so it will show in their pending friend requests).

                foreach (SentFriendRelationshipRequest sR in init.sentRelationshipReqs)
                {
                    if (sR.SeekingFriendID == targetID)
                    {
                        canity = true;
                    }
                }

                // If the target has already asked the sender, this call approves that request
                // instead and returns the approval result.
                foreach (int id in init.pendingRelationshipReqs)
                {
                    if (id == targetID)
                    {
                        canity = true;
                        bool result = GameMain.Instance.relationships.ApproveRelationshipRequest(id, initID);
                        return result;
                    }
                }

                //is somebody messing with the dumping system like through a potions item? Verify we really do have a request.
                if (canity == true && !target.pendingRelationshipReqs.Contains(initID))
                {
                    // A sent record with no matching pending entry on the target is stale, so it
                    // is removed and the request is sent again.
                    canity = false;

                    SentFriendRelationshipRequest sR = init.GetSentRelationshipRequest(targetID);
                    init.sentRelationshipReqs.Remove(sR);
                }

                if (!canity)
                {
                    SentFriendRelationshipRequest myRequest = new SentFriendRelationshipRequest();
                    myRequest.SeekingFriendID = targetID;
                    myRequest.SentDate = GameMain.Instance.theStation.stationTime;

                    init.sentRelationshipReqs.Add(myRequest);

                    // A dating player who asks someone else gains 5 happiness and the old partner
                    // loses 25. The player's relationship with the partner and the target's
                    // relationship with the partner are each adjusted by minus twice their current
                    // strength, so a strength of 30 gives an adjustment of -60. The breakup is
                    // then made through BreakupRelationship.
                    if (init.RelationshipStatus == (int)RelationshipType.dating && init.ID == 0)
                    {
                        Character lastPartner = GameMain.Instance.GetCharacter(init.RelationshipWith);

                        init.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, 5, "Leaving for someone else!");
                        lastPartner.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, -25, "Being left for someone else!");

                        Relationship newRel = GameMain.Instance.relationships.GetRelationship(init.ID, init.RelationshipWith);
                        if (newRel != null)
                        {
                            newRel.AdjustStrength(-(newRel.Strength * 2), "Stealing a romantic partner", init.ID);
                        }

                        Relationship spurnedRel = GameMain.Instance.relationships.GetRelationship(target.ID, init.RelationshipWith);
                        if (spurnedRel != null)
                        {
                            spurnedRel.AdjustStrength(-(spurnedRel.Strength * 2), "Leaving for someone else", init.RelationshipWith);
                        }

                        if (init.ID == 0)
                        {
                            MessageManager.Instance().DisplayMessage(lastPartner, " saw you requesting a relationship with " + target.GetFullName(), Color.red);
                        }
                        else if (init.RelationshipWith == 0)
                        {
                            MessageManager.Instance().DisplayMessage(init, " is leaving you for " + target.GetFullName(), Color.red);
                        }

                        //this already is what happens in AcceptRelationshipRequest
                        GameMain.Instance.relationships.BreakupRelationship(init.ID, init.RelationshipWith);
                    }

                    // The request becomes visible to the target here; a player target also gets a
                    // message, popup, sound and a recorded turn.
                    target.pendingRelationshipReqs.Add(initID);

                    if (targetID == 0)
                    {
                        // Characters who have dated the player before send a message chosen with
                        // Range(15, 18), which gives 15, 16 or 17.
                        if (frelated.timesDated > 0)
                        {
                            GameMain.Instance.spacebookMessages.SendMessage(initID, 0, null, true, UnityEngine.Random.Range(15, 18));
                        }

                        if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.receivedRelationshipRequest)
                        {
                            GameMain.Instance.tutorialController.ShowStep_receivedRelationshipRequest();
                        }

                        GameMain.Instance.theStation.Turn_RelationshipRequestReceived = GameMain.Instance.theStation.TurnsTaken;

                        int randomRelReqPopup = UnityEngine.Random.Range(0, 2);
                        AudioSource theSound = GameObject.Find((VOManager.VOFiles.relationshipRequestReceived1 + randomRelReqPopup).ToString()).GetComponent<AudioSource>();
                        GameMain.Instance.guiController.windows.CreateNoticePopup("NEW RELATIONSHIP REQUEST FROM " + GameMain.Instance.npcs.GetNPC(initID).GetFullName().ToUpper() + "!", theSound);
                        AudioSource spacebookSound = GameObject.Find("Spacebook").GetComponent<AudioSource>();
                        spacebookSound.Play();
                    }
                    // Every successful new request gives the target 20 happiness, player or not.
                    target.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, 20, "Received relationship request");

                    if ((initID == 0 && GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.sentRelationshipRequest))
                    {
                        GameMain.Instance.tutorialController.ShowStep_sentRelationshipRequest();
                    }

                    return true;

                }
                else
                {
                    // Reached when a request to this target is already sent and still pending, so
                    // nothing is changed.
                    Debug.Log("Returning false...");
                    return false;
                }


            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// True when targetID's pending friend requests already contain initID; SendFriendRequest uses
    /// it to tell first requests from repeats.
    /// </summary>
    public bool CheckFriendReq(int initID, int targetID)
    {
        Character target = GameMain.Instance.GetCharacter(targetID);

        if (target.pendingFriendReqs.Contains(initID))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Same check, made against the target's pending relationship requests.
    /// </summary>
    public bool CheckRelationshipReq(int initID, int targetID)
    {
        Character target = GameMain.Instance.GetCharacter(targetID);

        if (target.pendingRelationshipReqs.Contains(initID))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

}
