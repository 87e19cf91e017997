using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The player's tutorial record for one save, kept in tutorialprogress.xml. There is one flag per
/// TutorialController.Action, set once that contextual step has been shown.
/// </summary>
public class TutorialProgress
{
	public bool displayContextualTutorial;
	public bool preTutorialFinished;
	/// <summary>
	/// -1 means a fresh game that has not started the opening tutorial.
	/// </summary>
	public int preTutorialStep = -1;
	/// <summary>
	/// NPC ID of the romantic aspiration target, or -1 for none yet.
	/// </summary>
	public int romanticInterest = -1;

	public bool attributesChanged;
	public bool clickedPostTimeline;
	public bool clickedUpdateStatus;
	public bool clickedUpdateStatusNPC;
	public bool gainedCharisma;
	public bool gainedCredits;
	public bool levelledCharisma;
	public bool levelledSkill;
	public bool likedAStatus;
	public bool likedOwnStatus;
	public bool npcsJealous;
	public bool npcsJealousWarning;
	public bool openedAspirations;
	public bool openedCareerTree;
	public bool openedCareerWindow;
	public bool openedCheckIns;
	public bool openedEventsInvite;
	public bool openedEventsList;
	public bool openedEventPage;
	public bool openedEventsMain;
	public bool openedFriends;
	public bool openedInterests;
	public bool openedInventory;
	public bool openedMessageCompose;
	public bool openedMutualFriendsWindow;
	public bool openedNotifications;
	public bool openedPersonalLog;
	public bool openedProfilePlayer;
	public bool openedProfileNPCHigherRank;
	public bool openedProfileNPCSameRank;
	public bool openedProfileNPCLowerRank;
	public bool openedSHOP;
	public bool openedSkills;
	public bool postedToTimeline;
	public bool reachedOutOfActions;
	public bool reachedTimeForWork;
	public bool receivedALike;
	public bool receivedATag;
	public bool receivedEventInvitation;
	public bool receivedFriendRequest;
	public bool receivedMessage;
	public bool receivedRelationshipRequest;
	public bool receivedRemovedFromSpacebook;
	public bool replacedAspiration;
	public bool sentFriendRequest;
	public bool sentMessage;
	public bool sentRelationshipRequest;
	public bool sentRemovedFromSpacebook;
	public bool showHunger;
	public bool storyActivated;
	public bool updatedStatus;

	/// <summary>
	/// Resets this record to a fresh game and saves it. The help option decides whether the
	/// contextual tutorial shows.
	/// </summary>
	public TutorialProgress Initialize(string path)
	{
		attributesChanged = false;
		clickedPostTimeline = false;
		clickedUpdateStatus = false;
		clickedUpdateStatusNPC = false;
		gainedCharisma = false;
		gainedCredits = false;
		levelledCharisma = false;
		levelledSkill = false;
		likedAStatus = false;
		likedOwnStatus = false;
		npcsJealous = false;
		npcsJealousWarning = false;
		openedAspirations = false;
		openedCareerTree = false;
		openedCareerWindow = false;
		openedCheckIns = false;
		openedEventsInvite = false;
		openedEventsList = false;
		openedEventPage = false;
		openedEventsMain = false;
		openedFriends = false;
		openedInterests = false;
		openedInventory = false;
		openedMessageCompose = false;
		openedMutualFriendsWindow = false;
		openedNotifications = false;
		openedPersonalLog = false;
		openedProfilePlayer = false;
		openedProfileNPCHigherRank = false;
		openedProfileNPCSameRank = false;
		openedProfileNPCLowerRank = false;
		openedSHOP = false;
		openedSkills = false;
		postedToTimeline = false;
		reachedOutOfActions = false;
		reachedTimeForWork = false;
		receivedALike = false;
		receivedATag = false;
		receivedEventInvitation = false;
		receivedFriendRequest = false;
		receivedMessage = false;
		receivedRelationshipRequest = false;
		receivedRemovedFromSpacebook = false;
		replacedAspiration = false;
		sentFriendRequest = false;
		sentMessage = false;
		sentRelationshipRequest = false;
		sentRemovedFromSpacebook = false;
		showHunger = false;
		storyActivated = false;
		updatedStatus = false;
		preTutorialFinished = false;
		preTutorialStep = -1;
		romanticInterest = -1;
		displayContextualTutorial = PlayerPrefs.GetInt("showHelp", 1) == 1;

		return Save(path);
	}

	/// <summary>
	/// Returns a new instance read from path and leaves this one untouched, so keep the result.
	/// </summary>
	public TutorialProgress Load(string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(TutorialProgress));
		using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			return serializer.Deserialize(stream) as TutorialProgress;
		}
	}

	public TutorialProgress Save(string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(TutorialProgress));
		using (var stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
		return this;
	}
}
