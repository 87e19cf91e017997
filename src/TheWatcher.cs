using UnityEngine;
using System.Collections.Generic;

public class TheWatcher : MonoBehaviour
{
    //Give player a mission for Captain if need be
    void CheckAwayMission()
    {
        // Resets the away mission counters once more than 110 turns have passed since
        // Turn_AwayMission.
        if (GameMain.Instance.theStation.TurnsTaken > 110 + GameMain.Instance.theStation.Turn_AwayMission)
        {
            GameMain.Instance.theStation.DaysSinceLastAwayMission = 10;
            GameMain.Instance.theStation.DaysTillNextAwayMission = 5;
        }
    }

    //Invite player to event
    void CheckInvites()
    {
        // Fires once more than 10 turns have passed since the last invite; the partner or best
        // friend of ID 0, the player, sends it.
        if (GameMain.Instance.theStation.TurnsTaken > 10 + GameMain.Instance.theStation.Turn_InviteReceived)
        {
            //See if player has a lover or best friend
            Character partner = GameMain.Instance.relationships.GetPartnerOrBestFriendFor(0);
            if (partner == null) return;
            NPC invitee = GameMain.Instance.npcs.GetNPC(partner.ID);
            // The true argument is passed straight to the agent's group activity action; GetNPC
            // is used without a null check.
            invitee.agent.TickGroupActivityAction(true);
        }
    }

    void CheckReceivedMsg()
    {
        // After 20 turns without a message, someone the player saw today sends one, or a random
        // spacebook friend if no one was seen.
        if (GameMain.Instance.theStation.TurnsTaken > 20 + GameMain.Instance.theStation.Turn_LastMessageReceived)
        {
            CharacterSeenToday seenToday = GameMain.Instance.thePlayer.GetRandomPersonFromToday();
            NPC npc;
            if (seenToday == null)
            {
                //No one seen today so send message to random spacebook friend
                Character friend = GameMain.Instance.relationships.GetRandomSpacebookFriendFor(0);
                if (friend == null) return;
                npc = GameMain.Instance.npcs.GetNPC(friend.ID);
            }
            else
            {
                npc = GameMain.Instance.npcs.GetNPC(seenToday.ID);
            }
            npc.agent.TickSendPMAction(true);
        }
    }

    void CheckPlayerTags()
    {
        // Same 20 turn gap and the same choice of sender as CheckReceivedMsg, but the chosen crew
        // member tags the player instead.
        if (GameMain.Instance.theStation.TurnsTaken > 20 + GameMain.Instance.theStation.Turn_LastTagged)
        {
            CharacterSeenToday seenToday = GameMain.Instance.thePlayer.GetRandomPersonFromToday();
            NPC npc;
            if (seenToday == null)
            {
                //No one seen today so pick a random spacebook friend
                Character friend = GameMain.Instance.relationships.GetRandomSpacebookFriendFor(0);
                if (friend == null) return;
                npc = GameMain.Instance.npcs.GetNPC(friend.ID);
            }
            else
            {
                npc = GameMain.Instance.npcs.GetNPC(seenToday.ID);
            }
            npc.agent.TickPeopleUpdateAction(true);
        }
    }

    void CheckRelationshipRequests()
    {
        // An InterestedIn value of -1 or lower skips relationship requests entirely.
        if (GameMain.Instance.thePlayer.InterestedIn > -1)
        {
            // New requests are only sent while the player's pending request list is empty, so at
            // most one waits at a time.
            if (GameMain.Instance.thePlayer.pendingRelationshipReqs.Count == 0)
            {
                //Player has nothing in their requests
                //Check rate of sending
                int rate = UnityEngine.Random.Range(20, 30);
                if (GameMain.Instance.theStation.TurnsTaken > rate + GameMain.Instance.theStation.Turn_RelationshipRequestReceived)
                {
                    //Find a romantic profile
                    List<int> relationshipCandidates = GameMain.Instance.relationships.GetRomanticallyInterestedIDsFor(0);
                    if (relationshipCandidates.Count > 0)
                    {
                        Character THEcandidate = GameMain.Instance.GetCharacter(relationshipCandidates[UnityEngine.Random.Range(0, relationshipCandidates.Count)]);
                        if (THEcandidate != null)
                        {
                            // A candidate whose RelationshipWith is already 0, the player, gets no
                            // request.
                            if (THEcandidate.RelationshipWith != 0)
                            {
                                if (!THEcandidate.isDead)
                                {
                                    //Check if romance person wants to be romantic with player
                                    if (GameMain.Instance.thePlayer.CheckRomanticPreference(THEcandidate))
                                    {
                                        //Check if friends
                                        if (THEcandidate.IsSpacebookFriendsWith(0))
                                        {
                                            //Send relationship request
                                            GameMain.Instance.spacebook.SendRelationshipRequest(THEcandidate.ID, 0);
                                        }
                                        else
                                        {
                                            //Send friend request
                                            GameMain.Instance.spacebook.SendFriendRequest(THEcandidate.ID, 0);
                                        }
                                    }
                                    else
                                    {
                                        //They dont want to be romantic with player but may be spacebook friends?
                                        if (!THEcandidate.IsSpacebookFriendsWith(0))
                                        {
                                            //Send friend request
                                            GameMain.Instance.spacebook.SendFriendRequest(THEcandidate.ID, 0);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs each check in a fixed order; every check reads the turn gaps kept on theStation.
    /// </summary>
    public void CheckWatcher()
    {
        //Give player action for Captain if need be
        CheckAwayMission();

        //Invite player to event/other to your event etc
        CheckInvites();

        //Received a message
        CheckReceivedMsg();

        //Check if player has no tags for their photos
        CheckPlayerTags();

        //Does player have time to check for spacebook friends/relationship requests?
        CheckRelationshipRequests();
    }
}
