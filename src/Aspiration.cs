/*
 * Holds one aspiration record for XmlSerializer; ID is read from an XML attribute and Rewards from
 * a Rewards element of Reward items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class Aspiration
{
    [XmlAttribute("ID")]
    public int ID;
    public string Type;
    public string SpecialType;
    public string Title;
    public int ConditionValue;
    public string DescriptionText;
    public string ConditionField = string.Empty;

    [XmlArray("Rewards")]
    [XmlArrayItem(typeof(Reward), ElementName = "Reward")]
    public List<Reward> Rewards = new List<Reward>();
}
