/*
 * Tests private Spacebook messages: delivery to the inbox, grouping of messages into one thread
 * per friend, reading after a delay, and a crew member's own message. Friend takes the player's
 * first Spacebook friend, so the loaded game must have one. Compose builds a four-line message by
 * walking the template tiers, and the last test checks that an agent's message follows the same
 * chain of lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MessageTests
{
	readonly GameMain main = Play.Load();

	NPC Friend()
	{
		return main.npcs.GetNPC(main.relationships.GetSpacebookFriendIDsFor(0)[0]);
	}

	/// <summary>
	/// Each tier picks the first template that getItems returns for the previous line's ID. For
	/// tier 1 the list is still empty, so LastOrDefault supplies 0. The result is four template
	/// IDs, one per tier, in order.
	/// </summary>
	int[] Compose()
	{
		List<int> lines = new List<int>();
		for (int tier = 1; tier <= 4; tier++)
			lines.Add(main.messageTemplates.getItems(tier, lines.LastOrDefault()).First().ID);
		return lines.ToArray();
	}

	[Fact]
	public void PlayersMessageReachesTheFriendsInboxInANewThread()
	{
		NPC friend = Friend();

		SpacebookMessageEntry message = main.spacebookMessages.SendMessage(0, friend.ID, Compose(), false, -1);

		Assert.Contains(message, main.spacebookMessages.Messages);
		Assert.Contains(message.EntryID, friend.mySpacebook.UnreadMessages);
		// The first message to a friend opens a thread on the player's side that holds just this
		// message.
		Assert.Equal(new List<int> { message.EntryID }, main.thePlayer.getMessageThreadWithNPC(friend.ID).Messages);
		Assert.Contains(friend.FirstName, message.getText());
		// The text is addressed to the friend by first name, and no [TARGET] placeholder is left
		// in it.
		Assert.DoesNotContain("[TARGET]", message.getText());
	}

	[Fact]
	public void NextMessageToTheSameFriendJoinsTheThread()
	{
		NPC friend = Friend();

		SpacebookMessageEntry first = main.spacebookMessages.SendMessage(0, friend.ID, Compose(), false, -1);
		SpacebookMessageEntry second = main.spacebookMessages.SendMessage(0, friend.ID, Compose(), false, -1);

		// Exactly one thread exists for this friend, even after two messages.
		Assert.Single(main.thePlayer.MessageThreads, t => t.FriendID == friend.ID);
		Assert.Equal(new List<int> { first.EntryID, second.EntryID }, main.thePlayer.getMessageThreadWithNPC(friend.ID).Messages);
		// SentMessages holds only the latest message, while the thread keeps both messages in the
		// order they were sent.
		Assert.Equal(new List<int> { second.EntryID }, main.thePlayer.mySpacebook.SentMessages);
	}

	[Fact]
	public void FriendReadsTheMessageOnlyAfterTheirSpacebookDelayAndWarmsToThePlayer()
	{
		Engine.Run(2f);
		NPC friend = Friend();
		SpacebookMessageEntry message = main.spacebookMessages.SendMessage(0, friend.ID, Compose(), false, -1);
		Relationship relationship = main.relationships.GetRelationship(0, friend.ID);

		// Advances the turn count to one short of the friend's Spacebook frequency. With a
		// frequency of 3, two turns pass: the message stays unread and the strength stays at 0.
		// The next turn makes the friend read it.
		main.theStation.TurnsTaken += friend.NPC_SpacebookFrequency - 1;
		friend.agent.TickPMResponseAction();
		Assert.Contains(message.EntryID, friend.mySpacebook.UnreadMessages);
		Assert.Equal(0, relationship.Strength);

		main.theStation.TurnsTaken++;
		friend.agent.TickPMResponseAction();
		Assert.DoesNotContain(message.EntryID, friend.mySpacebook.UnreadMessages);
		// Reading the message raises the strength above 0, but not by an amount the test fixes.
		Assert.True(relationship.Strength > 0);
	}

	[Fact]
	public void CrewMemberMessagesACrewFriendOpeningNeutrallyAndFollowingTheLineChain()
	{
		Engine.Run(2f);
		// The sender must not be the player's friend, must have seen no one today, and must have
		// at least one Spacebook friend to write to.
		NPC sender = main.npcs.NPCs.First(n => !main.relationships.GetSpacebookFriendIDsFor(0).Contains(n.ID) && n.peopleSeenToday.Count == 0
			&& main.relationships.GetSpacebookFriendsFor(n.ID).Count > 0);

		sender.agent.TickSendPMAction();

		SpacebookMessageEntry message = main.spacebookMessages.Messages.Single();
		Assert.Equal(sender.ID, message.SenderID);
		Assert.Contains(message.ReceiverID, main.relationships.GetSpacebookFriendIDsFor(sender.ID));
		Assert.Contains(message.EntryID, main.GetCharacter(message.ReceiverID).mySpacebook.UnreadMessages);
		// The opening line is always template 2.
		Assert.Equal(2, message.TemplateLineIDs[0]);
		// Each following line must be one of the NextItems of the line before it, so the message
		// follows the template chain.
		for (int line = 1; line < 4; line++)
			Assert.Contains(message.TemplateLineIDs[line], main.messageTemplates.getItem(message.TemplateLineIDs[line - 1]).NextItems);
	}
}
