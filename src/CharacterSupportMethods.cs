/*
 * Static helpers that turn variable attribute indexes and scores into display labels, and compare
 * interest lists by InterestID. The interest helpers only read their lists and test every pair, so
 * duplicate IDs are counted more than once.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSupportMethods
{
	public CharacterSupportMethods()
	{

	} // CharacterSupportMethods method

	/// <summary>
	/// Only Health and Happiness have names here; any other id gets the fallback label.
	/// </summary>
	public static string GetAttributeName(int id)
	{
		switch((Character.VariableAttribIndex)id)
		{
			case Character.VariableAttribIndex.Health:
			return "Physical Health";

			case Character.VariableAttribIndex.Happiness:
			return "Happiness";
		}

		return "OLD ATTRIBUTE (DELETE)";
	}

	/// <summary>
	/// Maps a score to one of six bands per attribute: at most -50, -49 to -20, -19 to 0, 1 to 20,
	/// 21 to 50, and above 50. For example, Happiness 20 is AMBIVALENT and 21 is FAIRLY HAPPY.
	/// </summary>
	public static string GetAttributeDescriptionText(Character.VariableAttribIndex index, int val)
	{

		switch(index)
		{
			case Character.VariableAttribIndex.Happiness:
			if (val <= -50)
				return "VERY DEPRESSED";	
			if (val > -50 && val <= -20)
				return "VERY UNHAPPY";
			if (val > -20 && val <= 0)
				return "RATHER BLUE";
			if (val > 0 && val <= 20)
				return "AMBIVALENT";
			if (val > 20 && val <= 50)
				return "FAIRLY HAPPY";
			if ( val > 50 )
				return "REALLY HAPPY";
			break;

			case Character.VariableAttribIndex.Health:
			if (val <= -50)
				return "VERY SICK";	
			if (val > -50 && val <= -20)
				return "SICK";
			if (val > -20 && val <= 0)
				return "UNDER THE WEATHER";
			if (val > 0 && val <= 20)
				return "IN OKAY HEALTH";
			if (val > 20 && val <= 50)
				return "HEALTHY";
			if ( val > 50 )
				return "AMAZINGLY FIT";
		break;

			case Character.VariableAttribIndex.Altruism:
			if (val <= -50)
				return "VERY SELF-ABSORBED";
			if (val > -50 && val <= -20)
				return "FAIRLY SELF-ABSORBED";	
			if (val > -20 && val <= 0)
				return "A LITTLE SELF-CENTRED";
			if (val > 0 && val <= 20)
				return "POSITIVE ABOUT OTHERS";
			if (val > 20 && val <= 50)
				return "QUITE HELPFUL";
			if ( val > 50 )
				return "VERY HELPFUL";
			break;

			case Character.VariableAttribIndex.Confidence:
			if (val <= -50)
				return "VERY TIMID";	
			if (val > -50 && val <= -20)
				return "TIMID";
			if (val > -20 && val <= 0)
				return "A LITTLE SHY";
			if (val > 0 && val <= 20)
				return "OKAY ABOUT THEMSELVES";
			if (val > 20 && val <= 50)
				return "QUITE CONFIDENT";
			if ( val > 50 )
				return "VERY CONFIDENT";
			break;

			case Character.VariableAttribIndex.Inspiration:
			if (val <= -50)
				return "STUCK IN A RUT";
			if (val > -50 && val <= -20)
				return "VERY UNINSPIRED";	
			if (val > -20 && val <= 0)
				return "A LITTLE DULL";
			if (val > 0 && val <= 20)
				return "QUITE POSITIVE";
			if (val > 20 && val <= 50)
				return "RATHER INSPIRED";
			if ( val > 50 )
				return "VERY INSPIRED";
			break;

			case Character.VariableAttribIndex.Social:
			if (val <= -50)
				return "VERY RECLUSIVE";	
			if (val > -50 && val <= -20)
				return "RECLUSIVE";
			if (val > -20 && val <= 0)
				return "A LITTLE ANTI-SOCIAL";
			if (val > 0 && val <= 20)
				return "A LITTLE BIT SOCIABLE";
			if (val > 20 && val <= 50)
				return "FAIRLY SOCIABLE";
			if ( val > 50 )
				return "VERY SOCIABLE";
			break;

		}

		// Indexes with no case above, which have no bands, get no label.
		return string.Empty;

	}


  #region INTEREST DEFINITIONS

  /// <summary>
  /// True when any entry in two shares the InterestID of one; an empty two gives false.
  /// </summary>
  public static bool MatchInterest(CharacterInterest one, List<CharacterInterest> two)
  {
    foreach (CharacterInterest ci in two)
    {
      if (ci.InterestID == one.InterestID)
      {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// True when the lists share at least one InterestID. It counts every pair before deciding, and
  /// an empty list on either side gives false.
  /// </summary>
  public static bool  MatchInterests(List<CharacterInterest> one, List<CharacterInterest> two)
  { 
    int found = 0;
    foreach (CharacterInterest ci in one)
    {
      foreach (CharacterInterest ck in two)
      {
        if (ci.InterestID == ck.InterestID)
        {
          found++;
        }
      }
    }

    if (found>0)
      return true;
    return false;
  }

  /// <summary>
  /// Counts matching pairs, so duplicates add up: IDs 3 and 5 against 3, 3 and 7 give 2.
  /// </summary>
  public static int MatchInterestsNumber(List<CharacterInterest> one, List<CharacterInterest> two)
  {
    int found = 0;
    foreach (CharacterInterest ci in one)
    {
      foreach (CharacterInterest ck in two)
      {
        if (ci.InterestID == ck.InterestID)
        {
          found++;
        }
      }
    }
    return found;
  }

  /// <summary>
  /// Same test, but against bare interest IDs.
  /// </summary>
  public static bool MatchInterests(List<CharacterInterest> one, List<int> two)
  {
    int found = 0;
    foreach (CharacterInterest ci in one)
    {
      foreach (int ck in two)
      {
        if (ci.InterestID == ck)
        {
          found++;
        }
      }
    }
    if (found > 0)
      return true;
    return false;
  }
#endregion
}
