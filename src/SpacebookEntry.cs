/*
 * Holds one Spacebook feed entry (a status update, wall post, completed-activity report or station
 * update) as an XML-serializable record, and turns it into display text and like effects. Text is
 * looked up through GameMain.Instance in one of three ways: in the template stores by
 * TemplateItemID and category, in the activity catalogues by NonNPCTargetID and TargetType, or in
 * the station update lists by StationUpdateCategory. AddLike and RemoveLike keep LikedBy up to
 * date and push relationship and attribute changes through GameMain.Instance.relationships and the
 * characters. They use each liker's LikesGivenToday list to tell a first like of the day from a
 * repeat. Character ID 0 gets its own handling here: a tutorial step, an achievement and a penalty
 * for liking your own post.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Security.Cryptography;

public class SpacebookEntry
{
	/// <summary>
	/// XmlSerializer writes EntryID as an "ID" attribute and every other public field as a child
	/// element.
	/// </summary>
	[XmlAttribute("ID")]
    public int EntryID;
    /// <summary>
    /// 0 selects the status update templates and 1 the wall post templates. Any other value makes
    /// getEntryText return null and skips the template-based like effects.
    /// </summary>
    public int StatusOrWallPost;
    public int CreatorID;
    /// <summary>
    /// -1 marks an entry built from no template. getEntryText and AddLike then treat it as a
    /// completed-activity report.
    /// </summary>
    public int TemplateItemID;
    public Spacebook.statusCategories TemplateItemCategory;
    /// <summary>
    /// For activity entries this chooses which catalogue NonNPCTargetID indexes. It must equal one
    /// of the case strings in getEntryText exactly, or the entry has no text.
    /// </summary>
    public string TargetType;
    /// <summary>
    /// Bigoted template likes also read this as a species ID when it is greater than -1.
    /// </summary>
    public int NonNPCTargetID;
    /// <summary>
    /// getTargetNPCName reads only the first ID, while the like effects walk all of them.
    /// </summary>
    public List<int> TargetNPCIDs;
    /// <summary>
    /// AddLike never adds an ID that is already here, so each liker appears at most once.
    /// </summary>
    public List<int> LikedBy;
    public int EventID = -1;
    public DateTime Timestamp;
    public int Turn;
    /// <summary>
    /// When true, text comes from getStationUpdateEntryText, and AddLike and RemoveLike make no
    /// relationship or attribute changes.
    /// </summary>
    public bool isStationUpdate;
    public Spacebook.stationUpdateCategories StationUpdateCategory;
    public bool seenBy;

    /// <summary>
    /// XmlSerializer needs this parameterless constructor. The list fields start as null, so
    /// TargetNPCIDs and LikedBy must be assigned before the name and like methods run.
    /// </summary>
    public SpacebookEntry()
    {

    }

    /// <summary>
    /// Template entries need both a TemplateItemID and a real category, and StatusOrWallPost picks
    /// the store to search. Any other entry goes to the activity branch, even one with a template
    /// ID but category none.
    /// </summary>
    public string getEntryText()
    {
        if (TemplateItemID != -1 && TemplateItemCategory != Spacebook.statusCategories.none)
        {
            if (StatusOrWallPost == 0)
            {
                SBInputTemplateItem it = GameMain.Instance.statusUpdateTemplates.getItem(TemplateItemID, TemplateItemCategory);
                // A missing template is logged here and the entry then gives no text.
                if (it == null)
                {
                    Debug.Log("Entry " + EntryID);
                    Debug.Log(" was looking for " + TemplateItemID);
                    Debug.Log(" from " + TemplateItemCategory);
                    Debug.Log(" target " + TargetType);
                    return null;
                }
                return it.Text;
            }
            else if (StatusOrWallPost == 1)
            {
                SBInputTemplateItem it = GameMain.Instance.wallPostTemplates.getItem(TemplateItemID, TemplateItemCategory);
                if (it == null)
                {
                    Debug.Log("Entry " + EntryID);
                    Debug.Log(" was looking for " + TemplateItemID);
                    Debug.Log(" from " + TemplateItemCategory);
                    Debug.Log(" target " + TargetType);
                    return null;
                }
                return it.Text;
            }
        }
        else
        {
            // This is an ordinal string switch, so a TargetType with different casing or spelling
            // falls through to the final null.
            switch (TargetType)
            {
                case "Solo":
                    // Each lookup result is dereferenced at once, so the activity with
                    // NonNPCTargetID must exist in its catalogue.
                    return GameMain.Instance.soloActivities.GetSoloActivity(NonNPCTargetID).GetCompletedDescription();
                    
                case "Group":
                    return GameMain.Instance.groupActivities.GetGroupActivity(NonNPCTargetID).GetCompletedDescription();

                case "Virtuo-Augmento-Deck Program":
                    return GameMain.Instance.holodeckPrograms.GetHolodeckActivity(NonNPCTargetID).GetCompletedDescription();

                case "Restaurant":
                    return GameMain.Instance.restaurants.GetRestaurantActivity(NonNPCTargetID).GetCompletedDescription();

                case "Rare":
                    return GameMain.Instance.rareActivities.GetRareActivity(NonNPCTargetID).GetCompletedDescription();

                case "Job":
                    return GameMain.Instance.jobs.getJob(NonNPCTargetID).GetCompletedDescription();

            }
        }

        // Reached when StatusOrWallPost is neither 0 nor 1, or when TargetType matches no case.
        return null;
    }

    /// <summary>
    /// Picks the station update list by StationUpdateCategory and returns the Text of the item with
    /// TemplateItemID. It returns an empty string when nothing matches or a UnityException is
    /// thrown.
    /// </summary>
    public string getStationUpdateEntryText()
    {

        try
        {
            // The switch is entered if either field is set. A category of none, or one with no
            // case below, still ends in the empty string.
            if (TemplateItemID != -1 || StationUpdateCategory != Spacebook.stationUpdateCategories.none)
            {
                switch (StationUpdateCategory)
                {
                    case Spacebook.stationUpdateCategories.random_happenings:
                        return GameMain.Instance.stationUpdates.GetRandomUpdateByID(TemplateItemID).Text;

                    case Spacebook.stationUpdateCategories.story_updates:
                        // Story updates are also keyed by the station's current StoryThread, so
                        // the same TemplateItemID can give different text once the thread changes.
                        return GameMain.Instance.stationUpdates.GetStoryUpdateByID(TemplateItemID, GameMain.Instance.theStation.StoryThread).Text;

                    case Spacebook.stationUpdateCategories.admin:
                        return GameMain.Instance.stationUpdates.GetAdminUpdateByID(TemplateItemID).Text;

                }
            }
        }
        catch (UnityException)
        {
            // Only UnityException is caught here. Any other exception from the lookups passes to
            // the caller.
            Debug.LogError("Problem with entry id: " + EntryID);
        }
        return string.Empty;
    }

    /// <summary>
    /// Only the first tagged character is named, and an empty TargetNPCIDs gives an empty string.
    /// </summary>
    public string getTargetNPCName()
    {
        if (TargetNPCIDs.Count > 0)
        {
            Character c = GameMain.Instance.GetCharacter(TargetNPCIDs[0]);
            return c.GetFullName();
        }
        else
        {
            return string.Empty;
        }
    }

    public string getCreatorName()
    {
        // The character found for CreatorID is used directly, so the creator must exist.
        Character c = GameMain.Instance.GetCharacter(CreatorID);
        return c.GetFullName();
    }

    public Character getCreator()
    {
        return GameMain.Instance.GetCharacter(CreatorID);
    }

    public string getTimestamp()
    {
        // ToLongDateString formats by the current culture, so the shown text depends on the
        // machine's locale.
        return this.Timestamp.ToLongDateString();
    }

    /// <summary>
    /// Applies the social effects of likerID liking this entry, then records the like. It returns
    /// true on every path, including a repeated like, which changes nothing. A station update or a
    /// self-like skips the effects, though the liker is still recorded, except that the player
    /// liking their own post risks friends' displeasure.
    /// </summary>
    public bool AddLike(int likerID)
    {
        // Don't add a like for the same person twice!
        if (!LikedBy.Contains(likerID))
        {
            // Add a liker, adjust relationship but only if not your own post!
            if (!isStationUpdate)
            {
                // A like on your own post goes to the else branch, which only penalises the
                // player.
                if (CreatorID != likerID)
                {
                    // Is this entry a template item (not an activity completed)
                    if (TemplateItemID != -1)
                    {
                        // Creator 0 means the player's post was liked. The tutorial step shows
                        // only while contextual tutorials are on and no like has yet been
                        // received, but the achievement is requested on every such like.
                        if (CreatorID == 0)
                        {
                            if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial)
                            {
                                if (!GameMain.Instance.playerTutorialProgress.receivedALike)
                                {
                                    GameMain.Instance.tutorialController.ShowStep_receivedALike();
                                }
                            }
                            Steamworks.DoAchievement("ACH_NEWB_LIKE_STATUS");
                        }
                        // Is this entry did it have a desirable like?       
                        SBInputTemplateItem subCatTemplate = null;
                        // This is the same template lookup that getEntryText uses, so a missing
                        // template leaves subCatTemplate null here as well.
                        if (StatusOrWallPost == 0)
                        {
                            subCatTemplate = GameMain.Instance.statusUpdateTemplates.getItem(TemplateItemID, TemplateItemCategory);
                        }
                        else if (StatusOrWallPost == 1)
                        {
                            subCatTemplate = GameMain.Instance.wallPostTemplates.getItem(TemplateItemID, TemplateItemCategory);
                        }

                        // check if this status was flirting with someone - they get disgruntled if they see you like a status
                        if (TemplateItemCategory == Spacebook.statusCategories.people_flirts || TemplateItemCategory == Spacebook.statusCategories.wallpost_flirts)
                        {
                            // This loop runs before the template checks, so it applies even when
                            // the template is missing or the like is not desirable.
                            for (int t = 0; t < this.TargetNPCIDs.Count; t++)
                            {
                                // Example: the liker is dating character 4 and likes a flirt post
                                // by character 9 that tags character 6. The relationship between 4
                                // and 6 loses 30, once for each tagged target.
                                if (GameMain.Instance.GetCharacter(likerID).RelationshipStatus == (int)RelationshipType.dating)
                                {
                                    if (CreatorID != GameMain.Instance.GetCharacter(likerID).RelationshipWith)
                                    {
                                        GameMain.Instance.relationships.GetRelationship(GameMain.Instance.GetCharacter(likerID).RelationshipWith, TargetNPCIDs[t]).AdjustStrength(-30, "Saw you flirting with " + this.getCreatorName(), GameMain.Instance.thePlayer.RelationshipWith);
                                    }
                                }
                            }
                        }

                        // subCatTemplate stays null when StatusOrWallPost is neither 0 nor 1 or
                        // the template is missing, and the template effects below are then skipped.
                        if (subCatTemplate != null && subCatTemplate.LikeIsDesirable)
                        {
                            // --- Increase/Decrease Relationship with (poster)
                            //  +1 if you've already like something of theirs today, +5 if you haven't
                            //  -1 if you've already like something of theirs today, -5 if you haven't
                            if (GameMain.Instance.GetCharacter(likerID).LikesGivenToday.Contains(CreatorID))
                            {
                                // Creator attributes change only when CreatorID is above 0, so the
                                // player's own attributes are never touched by this.
                                GameMain.Instance.relationships.GetRelationship(likerID, CreatorID).AdjustStrength(1, "Liked a status.", likerID);
								if(CreatorID > 0)
								{
									GameMain.Instance.GetCharacter(CreatorID).AdjustVariableAttribute(Character.VariableAttribIndex.Confidence, 10, "STATUS LIKED");
									GameMain.Instance.GetCharacter(CreatorID).AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, 10, "STATUS LIKED");
								}
                            }
                            else
                            {
                                // Recording CreatorID here means any later like of this creator's
                                // posts on the same day takes the +1 branch instead.
                                GameMain.Instance.relationships.GetRelationship(likerID, CreatorID).AdjustStrength(5, "Liked a status.", likerID);
                                GameMain.Instance.GetCharacter(likerID).LikesGivenToday.Add(CreatorID);
								if(CreatorID > 0)
								{
									GameMain.Instance.GetCharacter(CreatorID).AdjustVariableAttribute(Character.VariableAttribIndex.Altruism, -10, "STATUS LIKED");
									GameMain.Instance.GetCharacter(CreatorID).AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, -10, "STATUS LIKED");
								}
                            }
                            // The liker is skipped when tagged in the post, so nobody changes a
                            // relationship with themselves.
                            foreach (int tid in TargetNPCIDs)
                            {
                                if (likerID != tid)
                                {
                                    // --- Increase/Decrease Relationship with (target)
                                    if (subCatTemplate.LikeIsDesirable)
                                    {
                                        // if insulting involves you, everyone else gets annoyed with you for it
                                        if (TemplateItemCategory == Spacebook.statusCategories.people_insults || TemplateItemCategory == Spacebook.statusCategories.wallpost_insults)
                                        {
                                            // Example: the first insult like today that tags
                                            // character 7 costs 5 and adds 7 to LikesGivenToday. A
                                            // second one that day costs only 1. Creator and
                                            // targets share that one list, so liking a creator
                                            // also turns a later like tagging them into the
                                            // smaller change.
                                            if (GameMain.Instance.GetCharacter(likerID).LikesGivenToday.Contains(tid))
                                            {
                                                GameMain.Instance.relationships.GetRelationship(likerID, tid).AdjustStrength(-1, "Liked a status.", likerID);
                                            }
                                            else
                                            {
                                                GameMain.Instance.relationships.GetRelationship(likerID, tid).AdjustStrength(-5, "Liked a tagged status.", likerID);
                                                GameMain.Instance.GetCharacter(likerID).LikesGivenToday.Add(tid);
                                            }
                                        }
                                        else
                                        {
                                            if (GameMain.Instance.GetCharacter(likerID).LikesGivenToday.Contains(tid))
                                            {
                                                GameMain.Instance.relationships.GetRelationship(likerID, tid).AdjustStrength(1, "Liked a status.", likerID);
                                            }
                                            else
                                            {
                                                GameMain.Instance.relationships.GetRelationship(likerID, tid).AdjustStrength(5, "Liked a tagged status.", likerID);
                                                GameMain.Instance.GetCharacter(likerID).LikesGivenToday.Add(tid);
                                            }
                                        }

                                    }
                                    else
                                    {
                                        if (GameMain.Instance.GetCharacter(likerID).LikesGivenToday.Contains(tid))
                                        {
                                            GameMain.Instance.relationships.GetRelationship(likerID, tid).AdjustStrength(-1, "Liked a status.", likerID);
                                        }
                                        else
                                        {
                                            GameMain.Instance.relationships.GetRelationship(likerID, tid).AdjustStrength(-5, "Liked a tagged status.", likerID);
                                            GameMain.Instance.GetCharacter(likerID).LikesGivenToday.Add(tid);
                                        }
                                    }
                                }
                            }

                            // --- Friends who are prejudiced against others dependant on the statustemplate liked.
                            if (TemplateItemCategory == Spacebook.statusCategories.npcs_bigoted)
                            {
                                // friend is prejudiced against a species
                                if (NonNPCTargetID > -1)
                                {
                                    // This branch reads NonNPCTargetID as the species the post is
                                    // aimed at, not as an activity ID.
                                    int speciesID = NonNPCTargetID;
                                    // look through all of the players friends to see if they dislike people of that species
                                    List<Character> friends = GameMain.Instance.relationships.GetSpacebookFriendsFor(likerID);
                                    for (int i = 0; i < friends.Count; i++)
                                    {
                                        if (friends[i].SpeciesID == speciesID)
                                        {
                                            Relationship rel = GameMain.Instance.relationships.GetRelationship(likerID, friends[i].ID);
                                            // The penalty scales with the current strength. A
                                            // relationship at 40 drops by 4, and one at 80 by 8.
                                            rel.AdjustStrength(rel.Strength * -0.1, "Unhappy with a status you liked.", likerID);
                                            if (friends[i].ID > 0)
                                            {
                                                friends[i].AdjustVariableAttribute(Character.VariableAttribIndex.Altruism, -10, "STATUS LIKED");
                                                friends[i].AdjustVariableAttribute(Character.VariableAttribIndex.Confidence, -10, "STATUS LIKED");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // look for anyone who is bigoted among their friends and penalise them
                                    int countBigots = 0;
                                    // The friend list is copied before shuffling, so the list
                                    // returned by GetSpacebookFriendsFor keeps its order. The
                                    // shuffle makes the choice of penalised friends random.
                                    List<Character> friends = new List<Character>(GameMain.Instance.relationships.GetSpacebookFriendsFor(likerID));
                                    Utility.Shuffle<Character>(friends);
                                    for (int i = 0; i < friends.Count; i++)
                                    {
                                        if (friends[i].Bigotry < 0)
                                        {
                                            Relationship rel = GameMain.Instance.relationships.GetRelationship(likerID, friends[i].ID);
                                            rel.AdjustStrength(rel.Strength * -0.1, "Unhappy with a status you liked.", likerID);
                                            countBigots++;
                                            if (friends[i].ID > 0)
                                            {
                                                friends[i].AdjustVariableAttribute(Character.VariableAttribIndex.Altruism, -10, "STATUS LIKED");
                                                friends[i].AdjustVariableAttribute(Character.VariableAttribIndex.Confidence, 10, "STATUS LIKED");
                                            }
                                        }
                                        // The check comes after the increment, so the loop stops
                                        // once a fourth bigoted friend has been penalised. At most
                                        // four friends are affected per like.
                                        if (countBigots > 3)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (subCatTemplate != null)
                        {
                            // no desirable like - lower your relationship with the poster
                            GameMain.Instance.relationships.GetRelationship(likerID, CreatorID).AdjustStrength(-5, "Liked a status.", likerID);

                            // no desirable like - lower your relationship with anyone the post was about
                            foreach (int tid in TargetNPCIDs)
                            {
                                Relationship thisRel = GameMain.Instance.relationships.GetRelationship(likerID, tid);
                                // Tagged characters may have no relationship record with the
                                // liker, and those are skipped here. The creator lookup above has
                                // no such check.
                                if (thisRel != null)
                                {
                                    thisRel.AdjustStrength(-5, "Liked a tagged status.", likerID);
                                }
                            }
                        }
                    }
                    else
                    {
                        // if the message is not a template but an activity description
                        if (GameMain.Instance.GetCharacter(likerID).LikesGivenToday.Contains(CreatorID))
                        {
                            GameMain.Instance.relationships.GetRelationship(likerID, CreatorID).AdjustStrength(1, "Liked a status.", likerID);
                        }
                        else
                        {
                            GameMain.Instance.relationships.GetRelationship(likerID, CreatorID).AdjustStrength(2, "Liked a status.", likerID);
                            GameMain.Instance.GetCharacter(likerID).LikesGivenToday.Add(CreatorID);
                        }
                    }
                }
                else
                {
                    // you have liked your own post!
                    if (CreatorID == 0 && likerID == 0)
                    {
                        // some friends might get really pissed off about this
                        foreach (Relationship rel in GameMain.Instance.relationships.getSpacebookFriendshipsFor(0))
                        {
                            // Range(0, 100) returns an integer from 0 to 99, so values 51 to 99
                            // pass. That gives each friendship a 49% chance to lose 2.
                            if (UnityEngine.Random.Range(0, 100) > 50)
                            {
                                // The change is credited to the friend's side of the relationship,
                                // since that friend is the one upset.
                                rel.AdjustStrength(-2, "You liked your own status!", rel.GetOtherCharacterRecord(0).MyID);
                            }
                        }
                    }
                }
            }
            // The like is recorded only after all effects, and the same way for station updates
            // and self-likes.
            LikedBy.Add(likerID);
        }
        return true;
    }

    /// <summary>
    /// Removes likerID from LikedBy and, unless this is a self-unlike or a station update, applies
    /// a -10 relationship change and a -10 Confidence change to the creator. These changes do not
    /// depend on whether the ID was in the list. It always returns true.
    /// </summary>
    public bool RemoveLike(int likerID)
    {
        LikedBy.Remove(likerID);
        // Remove a liker, adjust relationship but only if not your own post!
        if (CreatorID != likerID && !isStationUpdate)
        {
            // The -10 here is twice the largest single gain a like gives, so liking and then
            // unliking leaves the relationship lower than before.
            GameMain.Instance.relationships.GetRelationship(likerID, CreatorID).AdjustStrength(-10, "Unliked a status.", likerID);
			if(CreatorID > 0)
			{ 
				GameMain.Instance.GetCharacter(CreatorID).AdjustVariableAttribute(Character.VariableAttribIndex.Confidence, -10,"STATUS UNLIKED");
			}
        }

        return true;
    }

    /// <summary>
    /// A linear scan that returns true at the first matching ID, which gives the same result as
    /// LikedBy.Contains.
    /// </summary>
    public bool ContainsLike(int likerID)
    {
        for (int i = 0; i < LikedBy.Count; i++)
        {
            if (LikedBy[i] == likerID)
            {
                return true;
            }
        }

        return false;
    }
}
