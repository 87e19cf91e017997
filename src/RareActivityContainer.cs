/*
 * Reads a RareActivityCollection XML file into a list of rare activities and finds an entry by ID
 * with a linear scan.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[XmlRoot("RareActivityCollection")]
public class RareActivityContainer
{
    [XmlArray("RareActivities")]
    [XmlArrayItem("RareActivity")]
    public List<RareActivity> activities;

    /// <summary>
    /// Loads the XML.
    /// </summary>
    /// <returns>The XML.</returns>
    /// <param name="path">Path.</param>
    public RareActivityContainer Load(string path)
    {
        Debug.Log("[Loading rare activities...]");
        XmlSerializer serializer = new XmlSerializer(typeof(RareActivityContainer));
        // FileShare.Read lets other readers open the file at the same time, and the using block
        // closes the stream once Deserialize returns or throws.
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return serializer.Deserialize(stream) as RareActivityContainer;
        }
    }

    /// <summary>
    /// Gets the rare activity.
    /// </summary>
    /// <returns>The rare activity.</returns>
    /// <param name="id">Identifier.</param>
    public RareActivity GetRareActivity(int id)
    {
        // Returns the first entry whose ID matches, so later duplicates are never reached; null
        // signals no match.
        for (int i = 0; i < activities.Count; i++)
        {
            if (activities[i].ID == id)
            {
                return activities[i];
            }
        }
        return null;
    }
}
