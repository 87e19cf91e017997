/*
 * Holds the two-sided state between two characters and applies every friendship change to it. Each
 * side has its own RelationshipIndividual record. The serialized fields keep the dating,
 * Spacebook, counter and jealousy data. AdjustStrength turns a signed delta into record changes
 * and character adjustments, and it may add romance or trigger a breakup. It returns display text
 * only when the player is one of the pair. IncreaseJealousy builds up a jealousy total and turns
 * it into a negative AdjustStrength call once it reaches a threshold.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class Relationship
{
	public const int TINIEST_VALUE = 2;

	public const int TINY_VALUE = 5;

	public const int MIDDLE_VALUE = 10;

	public const int LARGE_VALUE = 30;

	[XmlAttribute("CharacterID_1")]
	public int CharacterID_1;

	[XmlAttribute("CharacterID_2")]
	public int CharacterID_2;

	public RelationshipIndividual Character1Record;

	public RelationshipIndividual Character2Record;

	public bool isDating;

	public DateTime startedDating;

	public int RelationshipStatus;

	public bool isSpacebookFriends;

	public int timesFriended;

	public int timesDated;

	public int MeetingCount;

	public int LastRomanticThingTurn;

	public int Jealousy;

	public Relationship()
	{
	}

	/// <summary>
	/// Each record stores its owner as MyID and the other character as PartnerID, so the lookups
	/// below can match either side by ID.
	/// </summary>
	public Relationship(int id_1, int id_2)
	{
		CharacterID_1 = id_1;
		CharacterID_2 = id_2;
		RelationshipIndividual record1 = new RelationshipIndividual();
		record1.MyID = id_1;
		record1.PartnerID = id_2;
		RelationshipIndividual record2 = new RelationshipIndividual();
		record2.MyID = id_2;
		record2.PartnerID = id_1;
		Character1Record = record1;
		Character2Record = record2;
	}

	/// <summary>
	/// The average of the two sides' platonic strengths; for example, 30 and 10 give 20.
	/// </summary>
	public double Strength
	{
		get
		{
			double result = (Character1Record.PlatonicStrength + Character2Record.PlatonicStrength) / 2.0;
			return result;
		}
	}

	public RelationshipIndividual GetCharacterRecord(int ID)
	{
		if (Character1Record.MyID == ID)
		{
			return Character1Record;
		}
		if (Character2Record.MyID == ID)
		{
			return Character2Record;
		}
		return null;
	}

	/// <summary>
	/// Returns the record of whichever character is not ID, or null when ID belongs to neither
	/// side.
	/// </summary>
	public RelationshipIndividual GetOtherCharacterRecord(int ID)
	{
		if (Character1Record.MyID == ID)
		{
			return Character2Record;
		}
		if (Character2Record.MyID == ID)
		{
			return Character1Record;
		}
		return null;
	}

	/// <summary>
	/// Forwards with addRomance false, which lets the roll inside the main overload decide whether
	/// romance is added.
	/// </summary>
	public string AdjustStrength(double s, string msg, int initiatorID = 0, bool showInNotifications = true)
	{
		return AdjustStrength(s, msg, initiatorID, false, showInNotifications);
	}

	/// <summary>
	/// Returns player-facing text only when the player is ch1 or ch2; otherwise it returns an empty
	/// string even though the changes are still applied. Missing or dead characters make it return
	/// before anything changes.
	/// </summary>
	public string AdjustStrength(double s, string msg, int initiatorID, bool addRomance, bool showInNotifications)
	{
		bool brokeUp = false;
		bool capped = false;
		Character ch1 = null;
		Character ch2 = null;
		string text = string.Empty;
		ch1 = GameMain.Instance.GetCharacter(CharacterID_1);
		ch2 = GameMain.Instance.GetCharacter(CharacterID_2);
		if (ch1 == null || ch2 == null)
		{
			Debug.LogWarning("NULL CHARACTER(S): ch1 (ID: " + CharacterID_1 + ") == " + ch1 + " and ch2 (ID: " + CharacterID_2 + ") == " + ch2);
			return string.Empty;
		}
		if (ch1.isDead || ch2.isDead)
		{
			Debug.LogWarning("Error: tried to adjust relationship with a dead character.");
			if (ch1 == GameMain.Instance.thePlayer || ch2 == GameMain.Instance.thePlayer)
			{
				return text;
			}
			return string.Empty;
		}
		if (s == 0.0)
		{
			if (ch1 == GameMain.Instance.thePlayer || ch2 == GameMain.Instance.thePlayer)
			{
				if (ch1 == GameMain.Instance.thePlayer)
				{
					text = "NO CHANGE WITH " + ch2.GetFullName();
				}
				else if (ch2 == GameMain.Instance.thePlayer)
				{
					text = "NO CHANGE WITH " + ch1.GetFullName();
				}
			}
			if (ch1 == GameMain.Instance.thePlayer || ch2 == GameMain.Instance.thePlayer)
			{
				return text;
			}
			return string.Empty;
		}
		// The delta is clamped to the range -100 to 100 before any modifiers are applied.
		if (s > 100.0)
		{
			s = 100.0;
		}
		else if (s < -100.0)
		{
			s = -100.0;
		}
		int otherID = 0;
		RelationshipIndividual targetRecord;
		Character target;
		Character initiator = null;
		// Any initiatorID other than CharacterID_1, including the default 0, makes character 2 the
		// initiator.
		if (initiatorID == CharacterID_1)
		{
			otherID = CharacterID_2;
			targetRecord = Character2Record;
			initiator = ch1;
			target = ch2;
		}
		else
		{
			otherID = CharacterID_1;
			targetRecord = Character1Record;
			initiator = ch2;
			target = ch1;
		}
		// Each side's Bigotry toward the other's species quarters a positive delta, and the two
		// checks stack. For example, s = 8 becomes 2 and then 0.5.
		if (initiator.fixedAttribute.Attrib == Character.FixedAttribIndex.Bigotry && initiator.fixedAttribute.spareID == target.SpeciesID && s > 0.0)
		{
			s *= 0.25;
		}
		if (target.fixedAttribute.Attrib == Character.FixedAttribIndex.Bigotry && target.fixedAttribute.spareID == initiator.SpeciesID && s > 0.0)
		{
			s *= 0.25;
		}
		// Without Spacebook friendship, positive gains are capped at a Strength of 50 if the
		// initiator outranks the target, and at 20 otherwise. For example, with Strength 15, s =
		// 10 and a cap of 20, s becomes 5 and is flagged as capped. If Strength is already above
		// the cap, the method returns a message and changes nothing.
		if (!isSpacebookFriends && s > 0.0)
		{
			if (initiator.TotalRank > target.TotalRank)
			{
				if (Strength > 50.0)
				{
					return "Your non-Spacebook friendship with " + target.GetFullName() + " is maxed out";
				}
				if (Strength + s > 50.0)
				{
					s = 50.0 - Strength;
					capped = true;
				}
			}
			else
			{
				if (Strength > 20.0)
				{
					return "Your non-Spacebook friendship with " + target.GetFullName() + " is maxed out";
				}
				if (Strength + s > 20.0)
				{
					s = 20.0 - Strength;
					capped = true;
				}
			}
		}
		// Both characters log the same delta, but each record below may get a different amount.
		ch1.AddAdjustment("Relationship", CharacterID_2, s, msg);
		ch2.AddAdjustment("Relationship", CharacterID_1, s, msg);
		// A Fickleness side gets 1.5 times the delta; for example, s = 10 adds 15 to that record.
		// Negative deltas go through SubtractStrength, which adds the negative value and clamps it
		// at -100.
		if (s > 0.0)
		{
			if (ch1.fixedAttribute.Attrib == Character.FixedAttribIndex.Fickleness)
			{
				Character1Record.AddStrength(s * 1.5, msg);
			}
			else
			{
				Character1Record.AddStrength(s, msg);
			}
			if (ch2.fixedAttribute.Attrib == Character.FixedAttribIndex.Fickleness)
			{
				Character2Record.AddStrength(s * 1.5, msg);
			}
			else
			{
				Character2Record.AddStrength(s, msg);
			}
		}
		else if (s < 0.0)
		{
			if (ch1.fixedAttribute.Attrib == Character.FixedAttribIndex.Fickleness)
			{
				Character1Record.SubtractStrength(s * 1.5, msg);
			}
			else
			{
				Character1Record.SubtractStrength(s, msg);
			}
			if (ch2.fixedAttribute.Attrib == Character.FixedAttribIndex.Fickleness)
			{
				Character2Record.SubtractStrength(s * 1.5, msg);
			}
			else
			{
				Character2Record.SubtractStrength(s, msg);
			}
		}
		// The romance and breakup checks run only when romance was not forced and the target's ID
		// is above zero. They use the target's NPC data and the target's own record.
		if (!addRomance && target.ID > 0)
		{
			NPC npc;
			if (target.ID == CharacterID_1)
			{
				npc = GameMain.Instance.npcs.GetNPC(CharacterID_1);
			}
			else
			{
				npc = GameMain.Instance.npcs.GetNPC(CharacterID_2);
			}
			// If the target has no romantic interest and platonic strength above 20, a positive
			// delta can start romance. This happens when a roll falls below the NPC's romantic
			// tendency and the initiator fits its preference, or, failing the preference, with a
			// further 1% chance.
			if (!targetRecord.isRomanticallyInterested && targetRecord.PlatonicStrength > 20.0)
			{
				if (s > 0.0)
				{
					float roll = UnityEngine.Random.Range(0f, 1f);
					if (roll < npc.NPC_RomanticTendency)
					{
						if (npc.CheckRomanticPreference(initiator))
						{
							addRomance = true;
						}
						else if ((double)UnityEngine.Random.Range(0f, 1f) > 0.99)
						{
							addRomance = true;
						}
					}
				}
			}
			else if (s < 0.0 && Strength < -10.0 && GameMain.Instance.relationships.BreakupRelationship(otherID, initiatorID))
			{
				brokeUp = true;
			}
		}
		string changeText = string.Empty;
		string roleTag = string.Empty;
		// When the player is a side, a line is built for the other character, formatted to a whole
		// number with "n0". COWORKER is checked after BOSS, so it wins when both apply.
		if (ch1 == GameMain.Instance.thePlayer)
		{
			if (s >= 0.0)
			{
				changeText = "++" + s.ToString("n0") + " with " + ch2.GetFullName() + "!";
				if (GameMain.Instance.thePlayer.myJob.BossID() == ch2.ID)
				{
					roleTag = " (BOSS)";
				}
				if (GameMain.Instance.stationJobRecords.GetWorkersJob(GameMain.Instance.thePlayer.myJob.JobID).Contains(ch2.ID))
				{
					roleTag = " (COWORKER)";
				}
				changeText += roleTag;
				if (showInNotifications)
				{
					MessageManager.Instance().DisplayMessage(ch2, roleTag + ": ++" + s.ToString("n0") + " [" + msg + "]", Color.yellow);
				}
			}
			else if (s < 0.0)
			{
				changeText = "-" + s.ToString("n0") + " with " + ch2.GetFullName() + "!";
				if (GameMain.Instance.thePlayer.myJob.BossID() == ch2.ID)
				{
					roleTag = " (BOSS)";
				}
				if (GameMain.Instance.stationJobRecords.GetWorkersJob(GameMain.Instance.thePlayer.myJob.JobID).Contains(ch2.ID))
				{
					roleTag = " (COWORKER)";
				}
				changeText += roleTag;
				if (showInNotifications)
				{
					MessageManager.Instance().DisplayMessage(ch2, roleTag + ": --" + s.ToString("n0") + " [" + msg + "]", Color.red);
				}
			}
		}
		else if (ch2 == GameMain.Instance.thePlayer)
		{
			if (s >= 0.0)
			{
				changeText = "++" + s.ToString("n0") + " with " + ch1.GetFullName() + "!";
				if (GameMain.Instance.thePlayer.myJob.BossID() == ch1.ID)
				{
					roleTag = " (BOSS)";
				}
				if (GameMain.Instance.stationJobRecords.GetWorkersJob(GameMain.Instance.thePlayer.myJob.JobID).Contains(ch1.ID))
				{
					roleTag = " (COWORKER)";
				}
				changeText += roleTag;
				if (showInNotifications)
				{
					MessageManager.Instance().DisplayMessage(ch1, roleTag + ": ++" + s.ToString("n0") + " [" + msg + "]", Color.yellow);
				}
			}
			else if (s < 0.0)
			{
				changeText = "-" + s.ToString("n0") + " with " + ch1.GetFullName() + "!";
				if (GameMain.Instance.thePlayer.myJob.BossID() == ch1.ID)
				{
					roleTag = " (BOSS)";
				}
				if (GameMain.Instance.stationJobRecords.GetWorkersJob(GameMain.Instance.thePlayer.myJob.JobID).Contains(ch1.ID))
				{
					roleTag = " (COWORKER)";
				}
				changeText += roleTag;
				if (showInNotifications)
				{
					MessageManager.Instance().DisplayMessage(ch1, roleTag + ": --" + s.ToString("n0") + " [" + msg + "]", Color.red);
				}
			}
		}
		if (capped)
		{
			changeText += " [FF0000][CAPPED - NOT SPACEBOOK FRIENDS]";
		}
		string romanceText = string.Empty;
		if (brokeUp)
		{
			romanceText = "THEY HAVE ENDED THEIR RELATIONSHIP WITH YOU.";
		}
		// Forced or rolled romance adds the same delta to the target's romantic strength. When the
		// player is a side, romanceText is replaced by the romance line.
		if (addRomance)
		{
			romanceText += "\n";
			targetRecord.AddRomanticStrength(s, msg);
			target.AddAdjustment("Romance", initiatorID, s, msg);
			if (initiator == GameMain.Instance.thePlayer)
			{
				romanceText = "++" + s.ToString("n0") + " Romance with " + target.GetFullName() + "!";
				romanceText += roleTag;
				MessageManager.Instance().DisplayMessage(target, roleTag + ":" + romanceText + " [" + msg + "]", Color.magenta);
			}
			else if (target == GameMain.Instance.thePlayer)
			{
				romanceText = "++" + s.ToString("n0") + " Romance with " + initiator.GetFullName() + "!";
				romanceText += roleTag;
				MessageManager.Instance().DisplayMessage(initiator, roleTag + ":" + romanceText + " [" + msg + "]", Color.magenta);
			}
		}
		if (romanceText != string.Empty)
		{
			text = text + changeText + "\n" + romanceText;
		}
		else
		{
			text += changeText;
		}
		// Appends a line describing the non-player side's strongest attribute and its value.
		if (initiator == GameMain.Instance.thePlayer)
		{
			Character.VariableAttribIndex strongestAttribute = target.GetStrongestAttribute();
			text += "[FFFFFF]\n" + target.FirstName + target.feelingString + CharacterSupportMethods.GetAttributeDescriptionText(strongestAttribute, target.getAttributeValue(strongestAttribute)) + ".";
		}
		else if (target == GameMain.Instance.thePlayer)
		{
			Character.VariableAttribIndex strongestAttribute = initiator.GetStrongestAttribute();
			text += "[FFFFFF]\n" + initiator.FirstName + target.feelingString + CharacterSupportMethods.GetAttributeDescriptionText(strongestAttribute, initiator.getAttributeValue(strongestAttribute)) + ".";
		}
		if (ch1 == GameMain.Instance.thePlayer || ch2 == GameMain.Instance.thePlayer)
		{
			return text;
		}
		return string.Empty;
	}

	public void ResetJealousy()
	{
		Jealousy = 0;
	}

	/// <summary>
	/// initiator is the character causing jealousy, and the other side is the one notified.
	/// Jealousy only accumulates here and is cleared by ResetJealousy. At 15 or more, strength
	/// drops by Jealousy / 5 in integer division (for example, 17 gives -3) and the method returns
	/// true. Below that, only an ID 0 side gets a mild adjustment.
	/// </summary>
	public bool IncreaseJealousy(int v, int initiator)
	{
		Character otherCharacter = null;
		if (initiator == CharacterID_1)
		{
			otherCharacter = GameMain.Instance.GetCharacter(CharacterID_2);
		}
		else if (initiator == CharacterID_2)
		{
			otherCharacter = GameMain.Instance.GetCharacter(CharacterID_1);
		}
		Jealousy += v;
		if (Jealousy >= 15)
		{
			AdjustStrength(-(Jealousy / 5), "Feeling jealous & neglected", 0, true);
			otherCharacter.AddAdjustment("Jealousy", initiator, 0.0, "Feeling jealous & neglected");
			if (otherCharacter.ID == 0 && GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.npcsJealous)
			{
				GameMain.Instance.tutorialController.ShowStep_npcsJealous();
			}
			return true;
		}
		if (otherCharacter.ID == 0)
		{
			if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.npcsJealousWarning)
			{
				GameMain.Instance.tutorialController.ShowStep_npcsJealousWarning();
			}
			otherCharacter.AddAdjustment("Jealousy", initiator, 0.0, "Feeling a little jealous.");
		}
		return false;
	}
}
