using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The root and element names must match the holodeck data file.
/// </summary>
[XmlRoot("HolodeckProgramCollection")]
public class HolodeckProgramContainer
{
    [XmlArray("HolodeckPrograms")]
    [XmlArrayItem("HolodeckProgram")]
    public List<HolodeckProgram> programs;

    /// <summary>
    /// Loads the XML.
    /// </summary>
    /// <returns>The XML.</returns>
    /// <param name="path">Path.</param>
    public HolodeckProgramContainer Load(string path)
    {
        Debug.Log("[Loading Holodeck activities...]");
        XmlSerializer serializer = new XmlSerializer(typeof(HolodeckProgramContainer));
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            // Returns a new instance that the caller has to keep.
            return serializer.Deserialize(stream) as HolodeckProgramContainer;
        }
    }

    /// <summary>
    /// Saves the XML.
    /// </summary>
    /// <returns>The XML.</returns>
    /// <param name="path">Path.</param>
    public HolodeckProgramContainer Save(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(HolodeckProgramContainer));
        // Overwrites the target file completely.
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }

        return this;
    }


    /// <summary>
    /// Gets the holodeck program.
    /// </summary>
    /// <returns>The holodeck program.</returns>
    /// <param name="id">Identifier.</param>
    public HolodeckProgram GetHolodeckActivity(int id)
    {
        // Returns the first match by ID, or null if none matches.
        for (int i = 0; i < programs.Count; i++)
        {
            if (programs[i].ID == id)
            {
                return programs[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Get the holodeck programs with in action range used before. ex: if you don't have enough 2 AP, you would only
    /// get the programs who only use 1 AP.
    /// </summary>
    /// <returns>A list of GroupActivities</returns>
    /// <param name="actions">The remaining actions</param>
    public List<GroupActivity> GetHolodeckActivityWithinActions(int actions)
    {
        // Typed as GroupActivity, so the result can be merged with group and restaurant lists.
        List<GroupActivity> temp = new List<GroupActivity>();

        for (int i = 0; i < programs.Count; i++)
        {
            // Inclusive: a program costing exactly the remaining actions is still offered.
            if (programs[i].ActionPoints <= actions)
            {
                temp.Add(programs[i]);
            }
        }

        // return a shorter list
        return temp;
    }
}
