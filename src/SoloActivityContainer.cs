/*
 * Loads and saves a SoloActivityCollection XML file of solo activities and looks one up by ID.
 * Load builds a new container from the file, so the caller keeps the returned object rather than
 * the one Load was called on.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[XmlRoot("SoloActivityCollection")]
public class SoloActivityContainer
{
    [XmlArray("SoloActivities")]
    [XmlArrayItem("SoloActivity")]
    public List<SoloActivity> activities;

    /// <summary>
    /// Loads the XML.
    /// </summary>
    /// <returns>The XML.</returns>
    /// <param name="path">Path.</param>
    public SoloActivityContainer Load(string path)
    {
        Debug.Log("[Loading solo activities...]");
        // A serializer for the container type maps the SoloActivities array element and its
        // SoloActivity items onto the activities list.
        XmlSerializer serializer = new XmlSerializer(typeof(SoloActivityContainer));
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return serializer.Deserialize(stream) as SoloActivityContainer;
        }
    }


    /// <summary>
    /// Saves the XML.
    /// </summary>
    /// <returns>The XML.</returns>
    /// <param name="path">Path.</param>
    public SoloActivityContainer Save(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(SoloActivityContainer));
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }

        return this;
    }


    /// <summary>
    /// Gets the solo activity.
    /// </summary>
    /// <returns>The solo activity.</returns>
    /// <param name="id">Identifier.</param>
    public SoloActivity GetSoloActivity(int id)
    {
        // Linear scan where the first matching ID wins and null means none matched.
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
