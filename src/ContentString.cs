/*
 * Gathers the game's fixed display text as public constants on one class, read through the type
 * name, so no instance is ever needed. The values are plain literals with no formatting
 * placeholders. Where a fragment is meant to be joined with a name or another string, only a
 * leading or trailing space inside the literal marks it. Because they are const, each value is
 * fixed at compile time and can also serve in switch cases or attribute arguments.
 */
using UnityEngine;

//defines all major content strings so they can be quickly accessed
public class ContentString
{
    /// <summary>
    /// A complete sentence with no leading or trailing space, so it is shown as it stands rather
    /// than joined to a name.
    /// </summary>
    public const string warningLabelAsrion = "TRIGGER WARNING: WHEN PLAYING ANY ASRION CHARACTER, YOU MAY RECEIVE UNSOLICITED ADVANCES FROM 'BIGOTED' MALE CREW MEMBERS. TO AVOID THIS, REDUCE THE 'BIGOTRY SLIDER' TO ZERO.";


    public const string JobPromotion = "Job Promotion Application.";
    public const string JobPromotionRejected = "Rejected Job Promotion";

    //personality descriptions
    public const string Creation_BigotryDesc = "BIGOTRY: How likely characters are to dislike anyone outside their own species, hold preconceived ideas about Asrions, etc.";
    public const string Creation_ChattinessDesc = "CHATTINESS: How likely characters are to post messages and Spacebook statuses.";
    public const string Creation_FicklenessDesc = "FICKLENESS: How likely characters are to change their mind and have extreme reactions to others.";
    public const string Creation_QuirkinessDesc = "QUIRKINESS: How likely characters are to try new things outside of their current interests, and contact people they wouldn't normally.";
    public const string Creation_VanityDesc = "VANITY: How likely characters are to be self-centred, and offended when they are not invited places.";
    public const string Creation_AwayMissionDesc = "How often Away Missions may randomly occur.";
    public const string Creation_SickbayDesc = "How likely it is you will be forced to go to Sickbay when your health falls low.";

    /// <summary>
    /// Carries no leading space, unlike RelationshipAcceptedBy, which holds the same words with a
    /// space in front for joining after a name.
    /// </summary>
    public const string YourRelationshipRequestAccepted = "ACCEPTED YOUR RELATIONSHIP REQUEST";
    public const string YourRelationshipRejected = "REJECTED YOUR RELATIONSHIP REQUEST";

    /// <summary>
    /// Begins with a space and ends with an exclamation mark, so it is appended straight after a
    /// name and closes the sentence.
    /// </summary>
    public const string EventStealingPartner = " went on a date with a romantic partner!";
    public const string EventAcceptedCheatingDate = " went on a date with someone else!";

    public const string YourFriendRequestAccepted = "ACCEPTED YOUR FRIEND REQUEST";
    public const string YourFriendRequestRejected = "REJECTED YOUR FRIEND REQUEST";
    /// <summary>
    /// Begins with a space, to follow a name; SpacebookApprovedByYou below has no leading space, so
    /// a caller joining it must add its own separator.
    /// </summary>
    public const string SpacebookApproved = " APPROVED YOUR SPACEBOOK FRIEND REQUEST.";
    public const string SpacebookApprovedByYou = "is now your Spacebook friend!";
    public const string YourFriendshipRemoved = " REMOVED YOU FROM SPACEBOOK";

    public const string InvitationTheyRejected = "They turned down an event.";
    public const string InvitationYouRejected = "You turned down an event.";

    public const string SpacebookMessageIgnored = "Spacebook Message Ignored.";
    public const string FriendRequestRejected = "Rejected Friend Request.";
    public const string FriendRequestAccepted = "Accepted Friend Request.";

    public const string FriendRequestIgnored = "Ignored Friend Request.";
    public const string FriendRequestWithdrawn = "Withdrew Friend Request.";

    public const string FriendshipRemoved = "Removed from Spacebook Friends.";
    /// <summary>
    /// Leading space for joining after a name, unlike FriendshipRemoved above, which is a
    /// standalone sentence.
    /// </summary>
    public const string TheirFriendshipRemoved = " has been removed from your Spacebook friends.";


    public const string SuperiorFriendRequest = "Received a friend request from a superior.";

    /// <summary>
    /// Takes text on both sides: a leading space after the first name and a trailing space before
    /// the second.
    /// </summary>
    public const string ActivityBigoted = " EXPRESSES DISDAIN AT HAVING TO SOCIALIZE WITH SOMEONE LIKE ";
    public const string SpacebookFlirting = "Saw you flirting with ";
    public const string SpacebookFlirtingJealous = "Jealous of flirting with ";


    /// <summary>
    /// Ends with a space, so the name appended after it needs no separator.
    /// </summary>
    public const string RelationshipAccepted = "Accepted a relationship request from ";
    public const string RelationshipAcceptedBy = " ACCEPTED YOUR RELATIONSHIP REQUEST";
    public const string RelationshipRequestRejected = "REJECTED RELATIONSHIP REQUEST";


    public const string RelationshipBreakup = "RELATIONSHIP ENDED WITH ";


    public const string RomanticRejectionRacist = "Doesn't want to date anyone of your species.";
    public const string RomanticRejectionNotInterested = "Just not interested";
    public const string RomanticRejectionHatesYou = "Doesn't like you enough.";
    public const string RomanticRejectionSexualOrientation = "Different sexual orientation";

    public const string FriendshipRejectionHighRanking = "Considers themselves too high-ranking for you.";
    public const string FriendshipRejectionBigoted = "Doesn't want to be friends with ";
    public const string FriendshipRejectionLowRelationship = "Doesn't like you enough at the moment.";
    public const string FriendshipRejectionNoCommon = "No common interests at the moment.";

    public const string SpacebookMessageFrom = "Read Spacebook Message from ";
    public const string SpacebookMessageDeficit = "Wants replies to Spacebook Messages.";

    public const string Activity = "Hung out at an event.";
    public const string ActivityHereAlone = "You are here alone.";
    public const string ActivityHostedSuccessful = "Hosted succesful activity.";
    public const string ActivityInterest = "Invited to activity which matches interests.";
    public const string ActivitySocial = "Feeling particularly social";


    /// <summary>
    /// Both death texts end with a comma and a space, so further text is appended after them;
    /// PlayerDiedEarly is complete on its own.
    /// </summary>
    public const string PlayerDied = "EVERYBODY'S DEAD, ";
    public const string PlayerWon = "YOU ESCAPED THE STATION! BUT AS FOR THE REST OF THE CREW? WELL, EVERYBODY'S DEAD, ";
    public const string PlayerDiedEarly = "YOU DIED ON YOUR AWAY MISSION. HOWEVER, THIS WAS OVERSHADOWED BY THE FACT THAT THE STATION ALSO EXPLODED. NEVERMIND.";


    /// <summary>
    /// The three line breaks after APPROX: leave blank lines between the two updates when shown.
    /// </summary>
    public const string DayEndText = "COMPUTER UPDATE: FOR HEALTH & SAFETY REASONS, IT IS SUGGESTED THAT EMPLOYEES BOOK ANNUAL LEAVE IN APPROX:\n\n\nMANAGEMENT UPDATE: NON-SENIOR EMPLOYEES ARE REMINDED THAT NO FURTHER ANNUAL LEAVE IS AVAILABLE FOR THE FORSEEABLE FUTURE.";

    public const string NotEaten = "WARNING: In the interests of optimal station operation, daily nutrition is recommended. Please order from the S.H.O.P. or arrange an event at one of our many fine food establishments.";
    /// <summary>
    /// Ends with a space after Synthetic, so a food name can follow directly.
    /// </summary>
    public const string BoughtSHOPFood = "The S.H.O.P. provided you with a delicious order of Synthetic ";


    public const string UpdatedStatus = "Updated status.";
    public const string BossReadStatus = "Read your status update about work.";
    public const string ReadStatus = "Tagged in a status.";

    public const string LikedBigotedStatus = "Unhappy with a status you liked.";
    public const string LikeStatus = "Liked a status.";
    public const string LikeStatusRemove = "Unliked a status.";

    public const string LikeStatusTagged = "Liked a tagged status.";
    public const string LikeStatusRemoveTagged = "Unliked a tagged status.";

    public const string RelationshipDeath = "Relationship breakup due to partner death.";

    public const string RomanticPartnerLeavingCheating = "Leaving for someone else";
    public const string RomanticPartnerStealing = "Stealing a romantic partner";


    public const string AwayMissionSurvived = "Survived an away mission.";
    /// <summary>
    /// The 80 happiness and +10 skill figures are fixed wording; nothing in this class computes or
    /// applies them.
    /// </summary>
    public const string AwayMissionSurvivedMsg = "No-one you already knew died! You gain 80 happiness and Skill: Delusions of Heroism + 10!";

    public const string EventRomancePartner = "Appreciates being taken on a romantic date.";

    /// <summary>
    /// Starts with a space so it reads as a second sentence after the text it is appended to.
    /// </summary>
    public const string CharismaLose = " YOU LOSE CHARISMA.";



    /// <summary>
    /// Empty public constructor; every member is const, so an instance holds no state.
    /// </summary>
    public ContentString()
    {

    }
}//class
