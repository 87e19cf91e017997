/*
 * Holds the fixed reasons shown when an invitation to an event is declined, as public constants.
 */
using UnityEngine;

//defines all major content strings so they can be quickly accessed
public class EventDeclineReasons
{
    public const string NoInterest = "No interest in this activity.";
    public const string AlreadyBusy = "Busy with other people.";

    public const string HighRanking = "Considers themselves too high ranking for the host.";
    public const string HatesYou = "Doesn't like the host enough.";

    public const string NoMutualFriends = "Not friends with the host, nor are there any mutual friends.";

    public const string DidRecently = "Did this activity too recently.";

    /// <summary>
    /// This and BeefWithYourFriends end with a space, so a name is appended directly after.
    /// </summary>
    public const string BeefWithYourRomanticPartner = "Seems to really dislike host's partner ";

    public const string BeefWithYourFriends = "Seems to really dislike host's Spacebook friend ";





    public EventDeclineReasons()
	{

	}
}//class
