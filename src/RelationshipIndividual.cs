/*
 * Stores one character's one-sided view of a relationship: platonic strength, romantic strength
 * and whether they are romantically interested. Platonic strength is clamped to -100 to 100.
 * Romantic strength has a floor of -10, and reaching it ends interest. Falling in love can send a
 * Spacebook relationship request. StartDating sets up romance and then applies jealousy penalties
 * to coworkers (when the partner is the boss) and to interested Spacebook friends.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class RelationshipIndividual
{
	[XmlAttribute("MyID")]
	public int MyID;

	[XmlAttribute("PartnerID")]
	public int PartnerID;

	public double PlatonicStrength;

	public double RomanticStrength;

	public bool isRomanticallyInterested;

	public RelationshipIndividual()
	{
	}

	public void AddStrength(double s, string msg)
	{
		PlatonicStrength += s;
		if (PlatonicStrength > 100.0)
		{
			PlatonicStrength = 100.0;
		}
	}

	/// <summary>
	/// Expects a negative s, since it adds s and clamps only the lower bound.
	/// </summary>
	public void SubtractStrength(double s, string msg)
	{
		PlatonicStrength += s;
		if (PlatonicStrength < -100.0)
		{
			PlatonicStrength = -100.0;
		}
	}

	/// <summary>
	/// Romantic strength has no upper clamp here. A first romantic gain makes a non-zero MyID fall
	/// in love before the strength is added.
	/// </summary>
	public void AddRomanticStrength(double s, string msg)
	{
		if (!isRomanticallyInterested && MyID != 0)
		{
			FallInLove();
		}
		RomanticStrength += s;
	}

	/// <summary>
	/// For example, RomanticStrength 5 with s = -20 reaches -15 and is clamped to -10. That ends
	/// interest and resets romance to 0, and platonic strength then changes by -40.
	/// </summary>
	public void SubtractRomanticStrength(double s, string msg)
	{
		RomanticStrength += s;
		if (RomanticStrength < -10.0)
		{
			RomanticStrength = -10.0;
		}
		if (s <= -30.0)
		{
			FallOutofLove();
		}
		if (RomanticStrength == -10.0)
		{
			FallOutofLove();
		}
		SubtractStrength(s * 2.0, msg);
	}

	public void FallOutofLove()
	{
		isRomanticallyInterested = false;
		RomanticStrength = 0.0;
	}

	public void FallInLove()
	{
		isRomanticallyInterested = true;
		Character myCharacter = GameMain.Instance.GetCharacter(MyID);
		int attributeValue = myCharacter.getAttributeValue(Character.VariableAttribIndex.Confidence);
		// Only characters with Confidence of 40 or more send a Spacebook relationship request to
		// the partner.
		if (attributeValue >= 40)
		{
			GameMain.Instance.spacebook.SendRelationshipRequest(MyID, PartnerID);
		}
	}

	public void StartDating()
	{
		// The flag is set before AddRomanticStrength, so FallInLove and its request are not
		// triggered here.
		isRomanticallyInterested = true;
		AddRomanticStrength(30.0, "In a relationship!");
		AddStrength(10.0, "In a relationship!");
		List<Relationship> spacebookFriendshipsFor = GameMain.Instance.relationships.getSpacebookFriendshipsFor(MyID);
		Character myCharacter = GameMain.Instance.GetCharacter(MyID);
		// Dating one's boss costs 10 strength with each coworker on the same job, skipping the
		// character itself and ID 0.
		if (myCharacter.myJob.BossID() == PartnerID)
		{
			List<int> coworkerIDs = GameMain.Instance.stationJobRecords.GetWorkersJob(myCharacter.myJob.JobID);
			foreach (int coworkerID in coworkerIDs)
			{
				if (coworkerID != MyID && coworkerID != 0)
				{
					GameMain.Instance.relationships.GetRelationship(MyID, coworkerID).AdjustStrength(-10.0, "DOESN'T LIKE YOU DATING THE BOSS.", 0, true);
				}
			}
		}
		// Each Spacebook friend who is romantically interested in this character, and who is
		// neither the new partner nor ID 0, loses 10 strength, with that friend as the initiator.
		for (int i = 0; i < spacebookFriendshipsFor.Count; i++)
		{
			RelationshipIndividual otherCharacterRecord = spacebookFriendshipsFor[i].GetOtherCharacterRecord(MyID);
			if (otherCharacterRecord.isRomanticallyInterested && otherCharacterRecord.MyID != PartnerID && otherCharacterRecord.MyID != 0)
			{
				spacebookFriendshipsFor[i].AdjustStrength(-10.0, "JEALOUS OF YOUR NEW RELATIONSHIP", otherCharacterRecord.MyID, true);
			}
		}
	}
}
