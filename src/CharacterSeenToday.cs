/*
 * Counts mentions of a character by ID. The ID constructor starts the count at zero, and the empty
 * constructor serves XML loading.
 */
using UnityEngine;
using System.Xml.Serialization;

public class CharacterSeenToday
{ // CharacterSeenToday class

    [XmlAttribute("ID")]
    public int ID;

    [XmlAttribute("Mentioned_Times")]
    public int mentionedTimes;

    public CharacterSeenToday()
    {
        
    }

    public CharacterSeenToday(int ID)
	{
        this.ID = ID;
        this.mentionedTimes = 0;
    }
}
