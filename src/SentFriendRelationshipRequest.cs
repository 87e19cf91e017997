/*
 * Records a friend request by character ID, with the date it was sent.
 */
using UnityEngine;
using System;

public class SentFriendRelationshipRequest
{
	public int SeekingFriendID;
	public DateTime SentDate;

	public SentFriendRelationshipRequest()
	{
		
	}
}
