using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Message templates are chained by tier: each item lists in NextItems the IDs that may follow it.
/// </summary>
public class MessageTemplates
{
    [XmlArray("Messages")]
    [XmlArrayItem(ElementName = "Message", Type = typeof(SBMessageTemplateItem))]
    public List<SBMessageTemplateItem> messages;

    public MessageTemplates()
    {

    }
    
    public MessageTemplates Load(string path)
    {
        Debug.Log("[Loading Spacebook message templates...]");
        XmlSerializer serializer = new XmlSerializer(typeof(MessageTemplates));
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return serializer.Deserialize(stream) as MessageTemplates;
        }
    }

    public MessageTemplates Save(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(MessageTemplates));
        // FileMode.Create replaces the whole file with the current state of this object.
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }
        return this;
    }

    /// <summary>
    /// Grabs all of the items of a certain tier and ensures they all follow from the last id.
    /// </summary>
    public List<SBMessageTemplateItem> getItems(int tier, int lastID)
    {
        List<int> whatCouldFollow = new List<int>();
        // A lastID of 0 or less means no predecessor, so every item of the tier is returned.
        if (lastID > 0)
        {
            // Throws if lastID is positive but not found, since getItem returns null; NextItems
            // being null would also throw in the List constructor.
            int[] checkID = getItem(lastID).NextItems;
            whatCouldFollow = new List<int>(checkID);
        }
        
        List<SBMessageTemplateItem> newList = new List<SBMessageTemplateItem>();
        for (int i = 0; i < messages.Count; i++)
        {
            if (messages[i].Tier == tier)
            {
                // An empty NextItems array on the previous item falls through to the unfiltered
                // branch, so any item of the tier may follow it.
                if (whatCouldFollow.Count > 0)
                {
                    if (whatCouldFollow.Contains(messages[i].ID))
                    {
                        newList.Add(messages[i]);
                    }
                }
                else
                {
                    newList.Add(messages[i]);
                }
            }
        }

        return newList;
    }

    public SBMessageTemplateItem getItem(int ID)
    {
        for (int i = 0; i < messages.Count; i++)
        {
            if (messages[i].ID == ID)
            {
                return messages[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns -1 when the tier has no items; callers must treat -1 as no template.
    /// </summary>
    public int getRandomItem(int tier)
    {
        List<SBMessageTemplateItem> needList = getItems(tier, 0);

        if (needList.Count > 0)
        {
            // Unity's integer Random.Range excludes the upper bound, so the index is always within
            // the list.
            int getIndex = UnityEngine.Random.Range(0, needList.Count);
            return needList[getIndex].ID;
        }
        return -1;
    }
}

/// <summary>
/// Template for statuses and wall posts, looked up by ID and category; the three influence lists
/// are applied when the post is added.
/// </summary>
public class SBInputTemplateItem
{
    /// <summary>
    /// Internal ID number for this template, distinct from all the others.
    /// </summary>
    [XmlAttribute("ID")]
    public int ID;

    [XmlAttribute("Subcategory")]
    public string Subcategory;

    [XmlAttribute("LikeIsDesirable")]
    public bool LikeIsDesirable;
    /// <summary>
    /// The actual text of the status
    /// </summary>
    public string Text;

    /// <summary>
    /// Requirements to use it.
    /// </summary>
    public List<Require> Requirements;

    /// <summary>
    /// The core attributes, skills, and states changed by this status.
    /// </summary>
    public List<Reward> SelfInfluence;

    /// <summary>
    /// The core attributes, skills, and states changed by this status - targeting the player.
    /// This is setup to target the player, so if they're tagged, say Relationship, the player's relationship with the poster is improved
    /// </summary>
    public List<Reward> TargetInfluence;

    /// <summary>
    /// The core attributes, skills, and states changed by this status - targeting the player.
    /// This is setup to target the target, so if they're tagged, say Relationship, the target's relationship with the poster is improved
    /// </summary>
    public List<Reward> RelationshipInfluence;
}

/// <summary>
/// Tier orders messages in a conversation; NextItems restricts which IDs of the next tier may
/// follow.
/// </summary>
public class SBMessageTemplateItem
{
    /// <summary>
    /// Internal ID number for this message template, distinct from all the others.
    /// </summary>
    [XmlAttribute("ID")]
    public int ID;

    [XmlAttribute("Tier")]
    public int Tier;

    /// <summary>
    /// The text of the message.
    /// </summary>
    public string Text;

    public int[] NextItems;

    /// <summary>
    /// Requirements to use it.
    /// </summary>
    public List<Require> Requirements;

    /// <summary>
    /// The core attributes, skills, and states changed by this status.
    /// </summary>
    public List<Reward> SelfInfluence;

    /// <summary>
    /// The core attributes, skills, and states changed by this status - targeting the player.
    /// This is setup to target the player, so if they're tagged, say Relationship, the player's relationship with the poster is improved
    /// </summary>
    public List<Reward> TargetInfluence;

    /// <summary>
    /// The core attributes, skills, and states changed by this status - targeting the player.
    /// This is setup to target the target, so if they're tagged, say Relationship, the target's relationship with the poster is improved
    /// </summary>
    public List<Reward> RelationshipInfluence;
}

/// <summary>
/// Lookup table of profile sentences for each fixed attribute type.
/// </summary>
public class SBProfileAttributes
{
    [XmlArray("Attributes")]
    [XmlArrayItem(ElementName = "Attribute", Type = typeof(SBProfileAttributeItem))]
    public List<SBProfileAttributeItem> Attributes;

    public SBProfileAttributes()
    {

    }

    /// <summary>
    /// Loads this object from an XML file on disk.
    /// </summary>
    /// <param name="path">The path to the file containing the save data.</param>
    /// <returns>The loaded object.</returns>
    public SBProfileAttributes Load(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(SBProfileAttributes));
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return serializer.Deserialize(stream) as SBProfileAttributes;
        }
    }
    /// <summary>
    /// Pulls out an attribute string from all of the loaded attributes based on type and char
    /// </summary>
    /// <param name="attrib">The attribute that you want to pull out</param>
    /// <param name="index">Which string option you want</param>
    /// <param name="spareID">if it's here, we should be using an NPCID for determining the species description</param>
    public string GetAttributeString(Character.FixedAttribIndex attrib, int index, int spareID)
    {
        for (int i = 0; i < Attributes.Count; i++)
        {
            if (Attributes[i].Type == attrib)
            {
                // index is not range-checked; an index beyond AttributeStrings throws.
                string retVal = Attributes[i].AttributeStrings[index];

                // Only Bigotry sentences have a [TARGET] placeholder filled, using spareID as the
                // species lookup key.
                if (attrib == Character.FixedAttribIndex.Bigotry)
                {
                    //We've got some text to replace since it's not quite generic
                    retVal = retVal.Replace("[TARGET]", GameMain.Instance.speciesList.getSpecies(spareID).SpeciesName); //is this way because we're using NPCID
                }
                return retVal;
            }
        }
        // Empty string when no entry of that type exists.
        return string.Empty;
    }
}

public class SBProfileAttributeItem
{

    [XmlAttribute("Type")]
    public Character.FixedAttribIndex Type;

    /// <summary>
    /// TARGET is replaced in this sentence with the character's target type.
    /// </summary>
    public string[] AttributeStrings;

}
