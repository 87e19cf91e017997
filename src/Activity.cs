/*
 * Defines an activity loaded from XML, and how the game turns it into a social event and then
 * plays that event out. SetUpActivity builds a SocialEvent and adds it to the global event list.
 * It gives the host an accepted CharacterEvent and each other attendee an unanswered one, all
 * linked by the event ID. DoActivity must run after that setup, because it finds who came by
 * matching those CharacterEvents against the event ID. It then applies hosting, jealousy,
 * loneliness, chance-meeting, relationship, romance and reward effects to the shared game state,
 * and writes a wall post. Character ID 0 is the player in every branch.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;


/// <summary>
/// An activity definition read with XmlSerializer. ID and Type come from XML attributes. The other
/// public fields and the two lists are child elements.
/// </summary>
public class Activity
{
    /// <summary>
    /// Copied onto each SocialEvent as ActivityID and onto event records as RefID. Together with
    /// Type, it is used to count how often a participant has repeated this activity.
    /// </summary>
    [XmlAttribute("ID")]
    public int ID;

    /// <summary>
    /// Compared with the literal strings "Solo" and "Rare" in DoActivity. Also copied onto events
    /// and event records, where it is half of the repeat-count key.
    /// </summary>
    [XmlAttribute("Type")]
    public string Type;

    public string Name;
    public string Description;
    /// <summary>
    /// One entry is chosen at random by GetCompletedDescription, so the list must hold at least one
    /// string.
    /// </summary>
    public List<string> CompletedDescription;
    public int CostKarmaCreds;
    public int ActionPoints;

    /// <summary>
    /// Copied onto the event. DoActivity also uses it to look up the Location whose checked-in
    /// characters can be met by chance.
    /// </summary>
    public int LocationID;
    /// <summary>
    /// Compared against a uniform random float from 0 to 1 when the host ends up alone or the
    /// activity is solo. For example, 0.25 gives about a one-in-four chance of meeting someone.
    /// </summary>
    public float MeetFriendProbability;
    public int Rank;

    /// <summary>
    /// When true, DoActivity skips the jealousy check for friends who were not invited and runs the
    /// dating and romantic-interest block for each guest.
    /// </summary>
    public bool isRomantic;

    public string OnTrigger;
    public string Icon;
    public int MinAttendees = 1;
    /// <summary>
    /// A value of 1 makes DoActivity treat the activity as solo, whatever Type says.
    /// </summary>
    public int MaxAttendees = 1;

    /// <summary>
    /// Maps to a &lt;Requires&gt; element that contains &lt;Requirement&gt; items.
    /// </summary>
    [XmlArray("Requires"), XmlArrayItem(typeof(Require), ElementName = "Requirement")]
    public List<Require> Requirement = new List<Require>();

    /// <summary>
    /// Maps to a &lt;Rewards&gt; element that contains &lt;Reward&gt; items. The whole list goes to
    /// DoRewards for each participant. Entries whose Type is "Interest" also define the activity's
    /// interests through GetActivityInterests.
    /// </summary>
    [XmlArray("Rewards"), XmlArrayItem(typeof(Reward), ElementName = "Reward")]
    public List<Reward> Reward = new List<Reward>();

    #region Areas from Process class, and others.

    public string GetCompletedDescription()
    {
        // The int overload of Random.Range excludes its maximum, so three descriptions give an
        // index of 0, 1 or 2. An empty list gives Range(0, 0) = 0, and indexing it throws.
        int combineditem = UnityEngine.Random.Range(0, this.CompletedDescription.Count);
        return this.CompletedDescription[combineditem];
    }

    /// <summary>Gets the activity name.</summary>
    /// <returns>String containing activity name.</returns>
    public string GetActivityName()
    {
        return this.Name;
    }

    /// <summary>Sets up an activity.</summary>
    /// <param name="host">The host of the event (0 = Player.)</param>
    /// <param name="attendees">List of attendees (0 = Player.)</param>
    /// <param name="immediate">Whether the event is immediate (if it is, NPC attendees are invited to the activity immediately.)</param>
    /// <param name="new_event">Empty SocialEvent for filling during the period this function is called.</param>
    /// <returns>The CharacterEvent corresponding to the host.</returns>
    public CharacterEvent SetUpActivity(int host, List<int> attendees, bool immediate, SocialEvent new_event)
    {

        // The new ID is the current length of the event list, taken just before the event is
        // appended. The first event gets 0, the next 1, and so on. That ID links every
        // CharacterEvent created below back to this event.
        new_event.ID = GameMain.Instance.events.Events.Count;
        new_event.ActivityID = this.ID;
        new_event.ActivityType = this.Type;
        new_event.LocationID = this.LocationID;
        new_event.HostedBy = host;

        // A null attendee list becomes an empty list, so the event always has a list to store and
        // the invitation loop runs zero times.
        if (attendees == null)
        {
            attendees = new List<int>();
        }

        // The list is stored by reference, so later changes the caller makes to it are visible
        // through the event.
        new_event.otherAttendees = attendees;

        // Immediate is only ever set to true here. When the argument is false, the event keeps
        // whatever value it already had.
        if (immediate)
        {
            new_event.Immediate = true;
        }

        new_event.scheduledDateTime = GameMain.Instance.theStation.stationTime;

        // Appending happens before any CharacterEvent is created. The ID assigned above therefore
        // refers to an event that already exists in the list.
        GameMain.Instance.events.Events.Add(new_event);

        // The host's record is created already answered and accepted. DoActivity never reads the
        // host's record; it adds the host to the participant list separately.
        CharacterEvent pcEvent = new CharacterEvent();
        pcEvent.EventID = new_event.ID;
        pcEvent.Responded = true;
        pcEvent.Accepted = true;

        // Host ID 0 is the player. Any other ID is looked up as an NPC.
        if (host == 0)
        {
            GameMain.Instance.thePlayer.myEvents.Add(pcEvent);
        }
        else
        {
            GameMain.Instance.npcs.GetNPC(host).myEvents.Add(pcEvent);
        }

        // Each attendee gets a new, unanswered CharacterEvent for the same event ID. DoActivity
        // later reads its Accepted flag to decide whether that attendee took part.
        for (int i = 0; i < attendees.Count; i++)
        {
            CharacterEvent newevt = new CharacterEvent();
            newevt.EventID = new_event.ID;
            newevt.Responded = false;
            newevt.Accepted = false;
            // If the host also appears among the attendees, that entry is skipped, so the host
            // never holds a second, unanswered record for the event.
            if (host != attendees[i])
            {
                if (attendees[i] == 0)
                {
                    GameMain.Instance.thePlayer.myEvents.Add(newevt);
                }
                else 
                {
                    GameMain.Instance.npcs.GetNPC(attendees[i]).myEvents.Add(newevt);
                    // For immediate events, NPC attendees are handed the invitation at once. The
                    // player's invitation, and those for non-immediate events, stay unanswered
                    // until something else responds to them.
                    if (new_event.Immediate)
                    {
                        GameMain.Instance.npcs.GetNPC(attendees[i]).InvitedToGroupActivity(newevt);
                    }
                }
            }
        }

        // Returns the host's accepted record, which has already been added to the host's event
        // list.
        return pcEvent;
    }

    /// <summary>Simulates an activity.</summary>
    /// <param name="evt">SocialEvent to simulate.</param> 
    public void DoActivity(SocialEvent evt)
    {
         // Runs the full simulation with a modifier of 1.0 and no result screen.
         this.DoActivity(evt, 1.0d, null);
    }

    public void DoActivity(SocialEvent evt, double modifier)
    {
         // Same as the full overload but with no result screen. The modifier scales the charisma
         // XP and relationship amounts.
         this.DoActivity(evt, modifier, null);
    }

    /// <summary>
    /// Plays the event out in stages: sort attendees, apply social outcomes, handle the alone or
    /// solo case, apply host-to-guest and pairwise guest effects, give rewards scaled by
    /// repetition, run the extra encounter for rare activity 1, and post to the wall. When the
    /// player is involved, each stage writes its text to scr.
    /// </summary>
    public void DoActivity(SocialEvent evt, double modifier, GUIActivityScreen scr)
    {
        bool is_a_solo = false;

        // An activity counts as solo when its Type is "Solo" or it allows only one attendee. Solo
        // activities skip the social-outcome section and always go through the alone branch with
        // its chance meeting.
        if ((this.Type.Equals("Solo")) || (this.Type == "Solo") || (this.MaxAttendees == 1))
        {
            is_a_solo = true;
        }
        
        List<Character> Participants = new List<Character>();

        List<Character> participants_refused = new List<Character>();

        // Attendees are split by the Accepted flag on their record for this event. An attendee
        // with no matching record lands in neither list. An attendee with two matching records is
        // added twice.
        foreach (int attendee in evt.otherAttendees)
        {
            foreach (CharacterEvent chevt in GameMain.Instance.GetCharacter(attendee).myEvents)
            {
                if (chevt.EventID == evt.ID)
                {
                    if (chevt.Accepted)
                    {
                        Participants.Add(GameMain.Instance.GetCharacter(attendee));
                    }
                    else
                    {
                        participants_refused.Add(GameMain.Instance.GetCharacter(attendee));
                    }
                }
            }
        }

        if (!is_a_solo)
        {
            // The heading is printed only when a screen exists and the player is the host.
            if ((scr != null) && (evt.HostedBy == 0))
            {
                scr.AddTextItem("\nSOCIAL OUTCOMES", Color.cyan);
            }

            if (evt.HostedBy == 0)
            {

                // Becomes true if any two different participants share top interests according to
                // MatchInterests. Every ordered pair is tested, so each pair is checked twice.
                bool interests_matched = false;

                foreach (Character nb in Participants)
                {
                    for (int i = 0; i < Participants.Count; i++)
                    {
                        if (Participants[i].ID != nb.ID)
                        {
                            if (CharacterSupportMethods.MatchInterests(nb.GetTopInterests(), Participants[i].GetTopInterests()))
                            {
                                interests_matched = true;
                            }
                        }
                    }
                }

                // The hosting bonus needs at least two accepted guests and at most one guest who
                // did not accept. For example, 3 accepted and 1 refused earns it, but 2 accepted
                // and 2 refused does not. Shared interests double the XP from 5 to 10 times the
                // modifier.
                if (Participants.Count > 1 && participants_refused.Count < 2)
                {
                    scr.AddTextItem("YOUR GUESTS ARE IMPRESSED BY YOUR HOSTING SKILLS.");
                    if (interests_matched)
                    {
                        GameMain.Instance.thePlayer.AddCharismaXP(10.0f * modifier, "Hosted excellent event.");
                        scr.AddTextItem("THEY ENJOY DISCUSSING THEIR SIMILAR INTERESTS WITH ONE ANOTHER.");
                        scr.AddTextItem("YOU GAIN A LARGE AMOUNT OF CHARISMA!");
                    }
                    else
                    {
                        GameMain.Instance.thePlayer.AddCharismaXP(5.0f * modifier, "Hosted acceptable event.");
                        scr.AddTextItem("YOU GAIN A SMALL AMOUNT OF CHARISMA!");
                    }
                }

                // Check non-invited players to see if they are jealous.
                List<int> friends = GameMain.Instance.relationships.GetSpacebookFriendIDsFor(0);
                // Romantic activities skip the jealousy check entirely, so friends left out of a
                // date are never penalised.
                if (!this.isRomantic)
                {
                    // A set is used so that a friend listed more than once is rolled only once.
                    HashSet<int> non_invited = new HashSet<int>();
                    foreach (int friend in friends)
                    {
                        if (!evt.otherAttendees.Contains(friend))
                        {
                            non_invited.Add(friend);
                        }
                    }

                    foreach (int nonattendeeid in non_invited)
                    {
                        // The int overload returns 0 to 99. Only 76 to 99 pass the test, so each
                        // friend who was not invited has a 24% chance of reacting.
                        int probability = UnityEngine.Random.Range(0, 100);
                        if (probability > 75)
                        {
                            NPC nonattendee = GameMain.Instance.npcs.GetNPC(nonattendeeid);
                            // A friend who is busy waiting for another event is ignored, unless
                            // their fixed attribute is Vanity; Vanity friends react even when
                            // busy.
                            if (!nonattendee.waitingForEventToEnd || (nonattendee.fixedAttribute.Attrib == Character.FixedAttribIndex.Vanity))
                            {
                                Relationship nonattendeerel = GameMain.Instance.relationships.GetRelationship(0, nonattendeeid);
                                // IncreaseJealousy returns whether the friend is now jealous.
                                // Jealous friends take bigger penalties: Vanity loses 20 altruism
                                // and happiness, others lose 15 confidence and happiness. Friends
                                // who are not jealous lose 10 (Vanity) or 5 (others) altruism and
                                // happiness.
                                bool isJealous = nonattendeerel.IncreaseJealousy(10, nonattendeeid);
                                if (isJealous)
                                {
                                    if (nonattendee.fixedAttribute.Attrib == Character.FixedAttribIndex.Vanity)
                                    {
                                        scr.AddNPCItem(nonattendee, nonattendee.GetFullName().ToUpper() + " WAS BUSY, BUT STILL FEELS NEGLECTED FOR NOT BEING INVITED.");
                                        nonattendee.AdjustVariableAttribute(Character.VariableAttribIndex.Altruism, -20, "NEGLECTED");
                                        nonattendee.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, -20, "NEGLECTED");
                                    }
                                    else
                                    {
                                        scr.AddNPCItem(nonattendee, nonattendee.GetFullName().ToUpper() + " WASN'T INVITED, AND FEELS NEGLECTED.");
                                        nonattendee.AdjustVariableAttribute(Character.VariableAttribIndex.Confidence, -15, "NEGLECTED");
                                        nonattendee.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, -15, "NEGLECTED");
                                    }
                                }
                                else
                                {
                                    if (nonattendee.fixedAttribute.Attrib == Character.FixedAttribIndex.Vanity)
                                    {
                                        scr.AddNPCItem(nonattendee, nonattendee.GetFullName().ToUpper() + " THINKS THEY WOULD HAVE LIKED TO HAVE BEEN INVITED, EVEN IF THEY WERE BUSY.");
                                        nonattendee.AdjustVariableAttribute(Character.VariableAttribIndex.Altruism, -10, "NEGLECTED");
                                        nonattendee.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, -10, "NEGLECTED");
                                    }
                                    else
                                    {
                                        scr.AddNPCItem(nonattendee, nonattendee.GetFullName().ToUpper() + " WASN'T INVITED, AND BEGINS TO FEEL NEGLECTED.");
                                        nonattendee.AdjustVariableAttribute(Character.VariableAttribIndex.Altruism, -5, "NEGLECTED");
                                        nonattendee.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, -5, "NEGLECTED");
                                    }
                                }
                            }


                        }
                    }
                }
            }
            else if ((evt.HostedBy != 0) && (Participants.Contains(GameMain.Instance.thePlayer)))
            {
                // The player as a guest of an NPC host uses the same threshold as hosting. Passing
                // it gives 5 times the modifier in charisma XP and +12 happiness; otherwise the
                // player gets +6 happiness only.
                if (Participants.Count > 1 && participants_refused.Count < 2)
                {
                    GameMain.Instance.thePlayer.AddCharismaXP(5.0f * modifier, "Guests enjoyed your company at event.");
                    scr.AddTextItem("YOU IMPRESS THE OTHER GUESTS. YOU GAIN CHARISMA!");
                    GameMain.Instance.thePlayer.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, 12, "You feel charismatic & happier after an event.");
                }
                else
                {
                    GameMain.Instance.thePlayer.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, 6, "You feel happier after an event.");
                }
            }
        }

        // This branch is reached by every solo activity, and by any event where nobody accepted.
        // The penalties apply only in the second case; the chance meeting below applies in both.
        if ((Participants.Count == 0) || is_a_solo)
        {
            Character host = GameMain.Instance.GetCharacter(evt.HostedBy);
            if (!is_a_solo)
            {
                host.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, -20, "Did Activity Alone");
                if (evt.HostedBy == 0)
                {
                    // Charisma is lost only if invitations were actually sent. A non-solo event
                    // with an empty attendee list costs the host 20 happiness and nothing else.
                    if (evt.otherAttendees.Count > 0)
                    {
                        scr.AddTextItem("ATTRIBUTE: -30 HAPPINESS (FEELING LONELY)");
                        GameMain.Instance.thePlayer.AddCharismaXP(-2.0f * modifier, "YOUR SPACEBOOK EVENT WAS UNSUCCESSFUL");
                        scr.AddTextItem("YOUR SPACEBOOK EVENT WAS UNSUCCESSFUL.");
                        scr.AddTextItem("YOU LOSE CHARISMA", Color.red);
                    }
                }
            }

            // The float overload of Random.Range is compared against MeetFriendProbability to
            // decide whether a chance meeting happens.
            float randomfloat = UnityEngine.Random.Range(0f, 1f);

            if (randomfloat < this.MeetFriendProbability)
            {
                Location loc = GameMain.Instance.locations.getLocation(this.LocationID);
                List<int> peopleInLoc = loc.CheckedInHere();
                List<NPC> Hung_out_with_you = new List<NPC>();
                // Candidates are characters checked in at the activity's location who are not the
                // host, not the player and not dead, and whose NPC is currently waiting for an
                // event to end.
                for (int peoplenum = 0; peoplenum < peopleInLoc.Count; peoplenum++)
                {
                    Character peoplechar = GameMain.Instance.GetCharacter(peopleInLoc[peoplenum]);
                    if (peoplechar.ID != host.ID && peoplechar.ID != 0 && !peoplechar.isDead)
                    {
                        NPC peoplenpc = GameMain.Instance.npcs.GetNPC(peoplechar.ID);
                        if (peoplenpc.waitingForEventToEnd && !peoplenpc.isDead)
                        {
                           Hung_out_with_you.Add(peoplenpc);
                        }
                    }
                }

                if (Hung_out_with_you.Count > 0)
                {
                    // One candidate is picked uniformly at random. Only the message depends on
                    // whether they are already friends: either way, relationship strength rises by
                    // 10 and the host gains 5 happiness.
                    int haveidseenthisperson = UnityEngine.Random.Range(0, Hung_out_with_you.Count);
                    NPC peopleseen = Hung_out_with_you[haveidseenthisperson];
                    Relationship seenrel = GameMain.Instance.relationships.GetRelationship(host.ID, peopleseen.ID);
                    if (seenrel.isSpacebookFriends)
                    {
                        if (evt.HostedBy == 0)
                        {
                            scr.AddNPCItem(peopleseen, "YOU BUMPED INTO " + peopleseen.GetFullName().ToUpper() + "!");
                        }
                    }
                    else
                    {
                        if (evt.HostedBy == 0)
                        {
                            scr.AddNPCItem(peopleseen, "YOU MET " + peopleseen.GetFullName().ToUpper() + "!");
                        }
                    }

                    // AdjustStrength returns a text describing the change, which is shown to the
                    // player when the player is host.
                    string scrMsg = seenrel.AdjustStrength(10, "HUNG OUT AT " + loc.Name.ToUpper(), host.ID);
                    host.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, 5, "Serendipitously met someone.");

                    if (evt.HostedBy == 0)
                    {
                        scr.AddNPCItem(peopleseen, scrMsg);
                        scr.AddTextItem("ATTRIBUTE: +5 HAPPINESS (Serendipitously met someone!)");

                    }

                }

            }
        }

        // The host is appended so the pairwise loop and the reward loop include the host. The host
        // is removed again before the guest list for the wall post is built.
        Participants.Add(GameMain.Instance.GetCharacter(evt.HostedBy));
        foreach (Character pt in Participants)
        {
            // The host-relationship block runs for guests only. The host's own pass goes straight
            // to the pairwise loop.
            if (pt.ID != evt.HostedBy)
            {
                Relationship otherpt_and_host = GameMain.Instance.relationships.GetRelationship(pt.ID, evt.HostedBy);
                int number_of_other_attendees;
                string scrMsg = string.Empty;
                // Participants includes the host, so with a host and 3 guests each guest's share
                // divides by 3. With modifier 1, that gives each guest 5/3 ≈ 1.67 strength. The
                // fallback of 1 keeps the divisor from ever reaching zero.
                if (Participants.Count > 1)
                {
                    number_of_other_attendees = (Participants.Count - 1);
                }
                else
                {
                    number_of_other_attendees = 1;
                }

                // A guest whose top interests match the activity's interest rewards gets a flat
                // +10 to the host relationship instead of the divided share. If the player is the
                // host, the player also earns 2 times the modifier in charisma XP.
                if (CharacterSupportMethods.MatchInterests(pt.GetTopInterests(), this.GetActivityInterests()))
                {
                    Relationship host_and_otherpt = GameMain.Instance.relationships.GetRelationship(evt.HostedBy, pt.ID);
                    if (host_and_otherpt != null)
                    {
                        if (evt.HostedBy == 0)
                        {
                            scrMsg = pt.GetFullName().ToUpper() + " APPRECIATES BEING INVITED TO SOMETHING THEY ENJOY. YOU GAIN CHARISMA!\n";
                            scrMsg += host_and_otherpt.AdjustStrength(10, "Invited to activity which matches interests.", evt.HostedBy);
                            GameMain.Instance.thePlayer.AddCharismaXP(2.0f * modifier, scrMsg);
                            if (scr != null)
                            {
                                scr.AddNPCItem((NPC)pt, scrMsg);
                            }
                        }
                        else if (pt.ID == 0)
                        {
                            scrMsg = GameMain.Instance.GetCharacter(evt.HostedBy).GetFullName().ToUpper() + " APPRECIATES YOUR COMPANY.\n";
                            scrMsg += host_and_otherpt.AdjustStrength(10, "Invited to activity which matches interests.", evt.HostedBy);
                            if (scr != null)
                            {
                                scr.AddNPCItem(GameMain.Instance.npcs.GetNPC(evt.HostedBy), scrMsg);
                            }
                        }
                    }
                    
                    // The four +10 attribute boosts go to NPC guests only. A player guest receives
                    // none of them.
                    if (pt.ID > 0)
                    {
                        pt.AdjustVariableAttribute(Character.VariableAttribIndex.Inspiration, 10, "INTERESTING EVENT");
                        pt.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, 10, "INTERESTING EVENT");
                        pt.AdjustVariableAttribute(Character.VariableAttribIndex.Social, 10, "INTERESTING EVENT");
                        pt.AdjustVariableAttribute(Character.VariableAttribIndex.Confidence, 10, "INTERESTING EVENT");
                    }

                }
                else
                {
                    // Example: modifier 2 with 4 other attendees gives 5 × 2 × 0.25 = 2.5
                    // strength.
                    double relval = 5.0d * modifier * (1.0d / number_of_other_attendees);
                    scrMsg = otherpt_and_host.AdjustStrength(relval, "Hung out at an event.", evt.HostedBy);
                    if (scr != null)
                    {
                        if (evt.HostedBy == 0)
                        {
                            scr.AddNPCItem((NPC)pt, scrMsg);
                        }
                        else if (pt.ID == 0)
                        {
                            scr.AddNPCItem(GameMain.Instance.npcs.GetNPC(evt.HostedBy), scrMsg);
                        }
                    }
                }

                if (this.isRomantic)
                {
                    // For couples already dating, the relationship gets two separate +20
                    // adjustments, one credited to the guest and one to the host. The turn is then
                    // recorded as their last romantic act.
                    if (otherpt_and_host.isDating)
                    {
                        if (pt.ID == 0)
                        {
                            otherpt_and_host.AdjustStrength(20, "Appreciates being taken on a romantic date.", pt.ID, false);
                        }
                        else
                        {
                            otherpt_and_host.AdjustStrength(20, "Appreciates being taken on a romantic date.", pt.ID, false);
                        }
                        if (evt.HostedBy == 0)
                        {
                            otherpt_and_host.AdjustStrength(20, "Appreciates being taken on a romantic date.", evt.HostedBy, false);

                        }
                        else
                        {
                            otherpt_and_host.AdjustStrength(20, "Appreciates being taken on a romantic date.", evt.HostedBy, false);
                        }
                        otherpt_and_host.LastRomanticThingTurn = GameMain.Instance.theStation.TurnsTaken;
                    }
                    else
                    {
                        Character host_character = GameMain.Instance.GetCharacter(evt.HostedBy);
                        // A guest with RelationshipStatus below 2 gains 20 romantic strength
                        // toward the host, but only if CheckRomanticPreference accepts the host.
                        if (pt.RelationshipStatus < 2)
                        {
                           
                            if (pt.CheckRomanticPreference(host_character))
                            {
                                otherpt_and_host.GetCharacterRecord(pt.ID).AddRomanticStrength(20.0, string.Empty);
                                if (host_character.ID == 0)
                                {
                                    scr.AddNPCItem((NPC)pt, pt.GetFullName().ToUpper()+ " BECAME MORE ROMANTICALLY INTERESTED IN YOU!");
                                }
                            }
                        }
                        else if (pt.RelationshipStatus == (int)RelationshipType.dating)
                        {
                            // A guest who is dating someone else can still gain romantic strength.
                            // In that case the guest's partner also loses happiness, and two
                            // relationships involving that partner are cut.
                            if (pt.CheckRomanticPreference(host_character))
                            {
                                otherpt_and_host.GetCharacterRecord(pt.ID).AddRomanticStrength(20.0, string.Empty);
                                if (host_character.ID == 0)
                                {
                                    scr.AddNPCItem((NPC)pt, pt.GetFullName().ToUpper() + " BECAME MORE ROMANTICALLY INTERESTED IN YOU!");
                                }
                            }

                            Character other_in_date_partnership = GameMain.Instance.GetCharacter(pt.RelationshipWith);

                            Relationship newly_dating_rel = GameMain.Instance.relationships.GetRelationship(host_character.ID, other_in_date_partnership.ID);

                            Relationship going_out_rel = GameMain.Instance.relationships.GetRelationship(pt.ID, other_in_date_partnership.ID);

                            // The partner loses 80% of their current happiness. For example,
                            // happiness 50 gives an adjustment of -40. Convert.ToInt32 rounds to
                            // the nearest integer.
                            int unhappinessToCheatedOn = Convert.ToInt32(other_in_date_partnership.Happiness * -0.8d);

                            other_in_date_partnership.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, unhappinessToCheatedOn, pt.GetFullName() + ":  went on a date with someone else!");

                            string rel_messages_a = string.Empty;
                            string rel_messages_b = string.Empty;
                            
                            // Each adjustment is minus twice the relationship's current strength.
                            // For example, a strength of 30 gives an adjustment of -60.
                            rel_messages_a = newly_dating_rel.AdjustStrength(newly_dating_rel.Strength * -2.0d, host_character.FirstName + " went on a date with a romantic partner!", host_character.ID);
                            rel_messages_b = going_out_rel.AdjustStrength(going_out_rel.Strength * -2.0d, host_character.FirstName + " went on a date with someone else!", host_character.ID);

                            if (host_character.ID == 0)
                            {
                                scr.AddNPCItem((NPC)other_in_date_partnership, rel_messages_a + " " + host_character.FirstName + " went on a date with a romantic partner!");
                            }
                            else if (pt.ID == 0)
                            {
                                scr.AddNPCItem((NPC)other_in_date_partnership, rel_messages_b + " " + pt.FirstName + " went on a date with someone else!");
                            }
                        }


                        // FIRST HOST REACTION
                        if (host_character.RelationshipStatus < 2)
                        {
                            // A host with RelationshipStatus below 2 gains 20 romantic strength
                            // toward the guest, with no preference check on the host side.
                            otherpt_and_host.GetCharacterRecord(host_character.ID).AddRomanticStrength(20.0, string.Empty);
                            if (pt.ID == 0)
                            {
                                scr.AddNPCItem((NPC)host_character, host_character.GetFullName().ToUpper() + " BECAME MORE ROMANTICALLY INTERESTED IN YOU!");
                            }
                        }
                        else if (host_character.RelationshipStatus == (int)RelationshipType.dating && host_character.RelationshipWith > -1 && host_character.RelationshipWith != pt.ID)
                        {

                            // The host is in a relationship with someone else. Very bad consequences if that partner is Vanity.
                            otherpt_and_host.GetCharacterRecord(host_character.ID).AddRomanticStrength(20.0, string.Empty);
                            // This message appears only when the player is the guest.
                            if (pt.ID == 0)
                            {
                                scr.AddNPCItem((NPC)host_character, host_character.GetFullName().ToUpper() + " BECAME MORE ROMANTICALLY INTERESTED IN YOU!");
                            }

                            // Date is breaking the current relationship of the host. His partner will react, as well as he himself.
                            Character other_in_date_partnership = GameMain.Instance.GetCharacter(host_character.RelationshipWith);

                            // Only this relationship is null-checked. When it is missing, both
                            // adjustments are skipped and an error is logged.
                            Relationship going_out_rel = GameMain.Instance.relationships.GetRelationship(pt.ID, other_in_date_partnership.ID);
                            Relationship newly_dating_rel = GameMain.Instance.relationships.GetRelationship(host_character.ID, other_in_date_partnership.ID);

                            string rel_messages_a = string.Empty;
                            string rel_messages_b = string.Empty;

                            // A Vanity partner triples the penalty; anyone else doubles it. For
                            // example, a strength of 20 gives -60 instead of -40.
                            if (other_in_date_partnership.fixedAttribute.Attrib == Character.FixedAttribIndex.Vanity)
                            {
                                if (going_out_rel != null)
                                {
                                    rel_messages_a = going_out_rel.AdjustStrength(going_out_rel.Strength * -3.0d, pt.FirstName + " went on a date with a romantic partner!", pt.ID);
                                    rel_messages_b = newly_dating_rel.AdjustStrength(newly_dating_rel.Strength * -3.0d, host_character.FirstName + " went on a date with someone else!", host_character.ID);
                                }
                                else
                                {
                                    Debug.LogError("Error: Relationship between " + pt.ID + " and " + other_in_date_partnership.ID + " appears to be non-existent.");
                                }
                            }
                            else
                            {
                                if (going_out_rel != null)
                                {
                                    rel_messages_a = going_out_rel.AdjustStrength(going_out_rel.Strength * -2.0d, pt.FirstName + " went on a date with a romantic partner!", pt.ID);
                                    rel_messages_b = newly_dating_rel.AdjustStrength(newly_dating_rel.Strength * -2.0d, host_character.FirstName + " went on a date with someone else!", host_character.ID);
                                }
                                else
                                {
                                    Debug.LogError("Error: Relationship between " + pt.ID + " and " + other_in_date_partnership.ID + " appears to be non-existent.");
                                }
                            }
                            // Which message appears depends on the player's role: the player as
                            // host sees the second message, the player as guest sees the first.
                            if (host_character.ID == 0)
                            {
                                scr.AddNPCItem((NPC)other_in_date_partnership, rel_messages_b + " " + host_character.FirstName + " went on a date with someone else!");
                            }
                            else if (pt.ID == 0)
                            {
                                scr.AddNPCItem((NPC)other_in_date_partnership, rel_messages_a + " " + pt.FirstName + " went on a date with a romantic partner!");
                            }

                        }



                    }
                }

                // After every guest's pass, jealousy between that guest and the host is reset.
                otherpt_and_host.ResetJealousy();
            }

            foreach (Character otherpt in Participants)
            {
                if (otherpt.ID != pt.ID && evt.HostedBy != otherpt.ID)
                {
                    // A Bigotry character whose spareID equals another participant's SpeciesID
                    // loses 5 strength with that person. Only the player's relationship uses the
                    // default AdjustStrength overload. NPC pairs pass false.
                    if (pt.fixedAttribute.Attrib == Character.FixedAttribIndex.Bigotry && pt.fixedAttribute.spareID == (otherpt.SpeciesID))
                    {
                        // Negative Interaction
                        string scrMsg = pt.GetFullName() + "  EXPRESSES DISDAIN AT HAVING TO SOCIALIZE WITH SOMEONE LIKE " + otherpt.GetFullName().ToUpper();
                        Relationship casual_rel = GameMain.Instance.relationships.GetRelationship(pt.ID, otherpt.ID);
                        if (otherpt.ID == 0)
                        {
                            scrMsg = casual_rel.AdjustStrength(-5, scrMsg, pt.ID);
                        }
                        else
                        {
                            scrMsg = casual_rel.AdjustStrength(-5, scrMsg, pt.ID, false);
                        }

                        // The implicit bool test on scr is false for a null screen, so no message
                        // is added in that case.
                        if (scr && pt.ID != 0)
                        {
                            scr.AddNPCItem((NPC)pt, scrMsg);
                        }

                    }
                    else
                    {

                        // A player guest gains +5 with each other participant who is not the host.
                        if (pt.ID == 0 && evt.HostedBy != pt.ID)
                        {
                            Relationship host_to_otherpt_rel = GameMain.Instance.relationships.GetRelationship(pt.ID, otherpt.ID);
                            // Positive Interaction with other attendees
                            string scrMsg = host_to_otherpt_rel.AdjustStrength(5, "Hung out at an event.", pt.ID);
                            if (scr)
                            {
                                scr.AddNPCItem((NPC)otherpt, scrMsg);
                            }
                        }
                        else if (pt.ID != 0 && otherpt.ID != 0)
                        {
                            // Only very social NPCs will gain from meeting.
                            if (pt.Social > 50 && otherpt.Social > 50)
                            {
                                Relationship first_to_second_rel = GameMain.Instance.relationships.GetRelationship(pt.ID, otherpt.ID);
                                first_to_second_rel.AdjustStrength(10, "Feeling particularly social", pt.ID, false);
                            }
                        }
                    }

                }

                // Every participant is recorded as seen by pt, including the host and pt itself.
                pt.AddCharacterSeenToday(otherpt.ID);

            }
            // This is set on each pass of the outer loop. Because the host is always in the list,
            // every event that reaches this point is marked finished.
            evt.Finished = true;
        }

        // Rewards are handed out to every participant, host included, after all social effects are
        // done.
        foreach (Character par in Participants)
        {
            int times_done = 0;
            if (par.myLastEvents.Count > 0)
            {
                // Counts this participant's past event records that have the same Type and the
                // same RefID as this activity.
                for (int i = par.myLastEvents.Count - 1; i >= 0; i--)
                {
                    if (par.myLastEvents[i].Type == this.Type)
                    {
                        if (par.myLastEvents[i].RefID == this.ID)
                        {
                            times_done++;
                        }

                    }
                }
            }
            // The reward multiplier is (10 − 2 × times_done) / 10. Zero repeats gives 1.0, two
            // repeats give 0.6, five give 0.0, and six give -0.2, since nothing here clamps it.
            double multiplier = (5 * 2.0 - (times_done * 2)) / (5 * 2.0);

            // A non-rare event hosted by the player, where invitations were sent but nobody
            // accepted, leaves the player as the only entry. No reward is given and no record is
            // added, so that attempt does not count as a repeat.
            if ((evt.HostedBy == 0) && (this.Type != "Rare") && (evt.otherAttendees.Count > 0) && (Participants.Count == 1))
            {
                scr.AddTextItem("\nYOU GAINED NOTHING FROM THIS EVENT.", Color.cyan);
            }
            else
            {
                // DoRewards returns a text that is shown only for the player. Every rewarded
                // participant also gets a record, which later calls count when working out the
                // repeat multiplier.
                string scrMsg = par.DoRewards(multiplier, this.Reward, this.GetActivityName(), true).ToUpper();
                if (par.ID == 0)
                {
                    scr.AddTextItem("\nEVENT OUTCOMES", Color.cyan);
                    scr.AddTextItem(scrMsg);
                }
                CharacterEventToday my_event = new CharacterEventToday();
                my_event.RefID = this.ID;
                my_event.HostID = evt.HostedBy;
                my_event.Type = this.Type;
                my_event.dateDone = GameMain.Instance.theStation.stationTime;
                par.AddToMyEventsRecord(my_event);
            }
        }

        // The extra encounter for the "Rare" activity with ID 1 runs only if the player hosted or
        // attended. It uses no probability roll and no dead check, unlike the chance meeting
        // above.
        if (this.Type == "Rare" && this.ID == 1)
        {
            if (evt.HostedBy == 0 || Participants.Contains(GameMain.Instance.thePlayer))
            {
                Location loc = GameMain.Instance.locations.getLocation(this.LocationID);
                List<int> peopleInLoc = loc.CheckedInHere();
                List<NPC> Hung_out_with_you = new List<NPC>();
                for (int peoplenum = 0; peoplenum < peopleInLoc.Count; peoplenum++)
                {
                    Character peoplechar = GameMain.Instance.GetCharacter(peopleInLoc[peoplenum]);
                    if (peoplechar.ID != evt.HostedBy && peoplechar.ID != 0)
                    {
                        NPC peoplenpc = GameMain.Instance.npcs.GetNPC(peoplechar.ID);
                        // The same candidate filter as the chance meeting, except the candidate's
                        // death status is not checked.
                        if (peoplenpc.waitingForEventToEnd)
                        {
                            Hung_out_with_you.Add(peoplenpc);
                        }
                    }
                }

                if (Hung_out_with_you.Count > 0)
                {
                    int haveidseenthisperson = UnityEngine.Random.Range(0, Hung_out_with_you.Count);
                    NPC peopleseen = Hung_out_with_you[haveidseenthisperson];
                    Relationship seenrel = GameMain.Instance.relationships.GetRelationship(evt.HostedBy, peopleseen.ID);
                    if (seenrel.isSpacebookFriends)
                    {
                        if (evt.HostedBy == 0)
                        {
                            scr.AddNPCItem(peopleseen, "YOU BUMPED INTO " + peopleseen.GetFullName().ToUpper() + "!");
                        }
                    }
                    else
                    {
                        if (evt.HostedBy == 0)
                        {
                            scr.AddNPCItem(peopleseen, "YOU MET " + peopleseen.GetFullName().ToUpper() + "!");
                        }
                    }

                    string scrMsg = seenrel.AdjustStrength(10, "HUNG OUT AT " + loc.Name.ToUpper(), evt.HostedBy);

                    if (evt.HostedBy == 0)
                    {
                        scr.AddNPCItem(peopleseen, scrMsg);
                        scr.AddTextItem("ATTRIBUTE: +5 HAPPINESS (Serendipitously met friends)");
                    }
                    Character host = GameMain.Instance.GetCharacter(evt.HostedBy);
                    // The +5 happiness goes to the host whoever that is, while the message is
                    // printed only for a player host.
                    host.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, 5, "Serendipitously met friends.");
                }
            }
        }

        List<int> guestIDs = new List<int>();
        // Removing the host leaves only accepted guests, so the wall post lists guests and not the
        // host.
        Participants.Remove(GameMain.Instance.GetCharacter(evt.HostedBy));

        for (int i = 0; i < Participants.Count; i++)
        {
            guestIDs.Add(Participants[i].ID);
        }

        // The post is always written, including for solo activities and for events nobody
        // attended.
        SpacebookEntry status = GameMain.Instance.spacebook.AddStatusOrWallPost(evt.HostedBy, 0, -1, Spacebook.statusCategories.none, this.Type, this.ID, guestIDs, evt.ID);
        GameMain.Instance.theSpacebookGUI.WriteToSpacebook(status);
    }

    /// <summary>
    /// Collects the ID of every reward whose Type is "Interest". This is the interest list that
    /// guests' top interests are matched against. An activity with no such rewards returns an empty
    /// list.
    /// </summary>
    public List<int> GetActivityInterests()
    {
        List<int> interests_matched = new List<int>();
        foreach (Reward rward in this.Reward)
        {
            if (rward.Type == "Interest")
            {
                interests_matched.Add(rward.ID);
            }
        }

        return interests_matched;
    }

    #endregion Areas from Process class, and others.





}

public class ActivityContainer
{
}
