/*
 * Reads an XML database of away missions and looks entries up by ID or at random. Load returns a
 * newly deserialized AwayMissionDetails rather than filling the instance it is called on, so
 * callers must keep the result and use it for lookups.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("AwayMissionDetails")]
public class AwayMissionDetails
{
	[XmlArray("AwayMissions")]
	[XmlArrayItem("AwayMission")]
	public List<AwayMissionEntry> AwayMissionEntries;

	
	/// <summary>
	/// Load the away mission database from the given path.
	/// </summary>
	public AwayMissionDetails Load(string path)
	{
		Debug.Log("[Loading away mission entries...]");
		XmlSerializer serializer = new XmlSerializer(typeof(AwayMissionDetails));
		using(FileStream stream  = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			return serializer.Deserialize(stream) as AwayMissionDetails;
		}
	}
	
	/// <summary>
	/// Linear search that returns the first entry with a matching ID, or null if none matches.
	/// </summary>
	public AwayMissionEntry GetItem(int ID)
	{
		
		for (int i = 0; i < AwayMissionEntries.Count; i++)
		{
			if (AwayMissionEntries[i].ID == ID)
			{
				return AwayMissionEntries[i];
			}
		}
		
		return null;
	}
	public AwayMissionEntry GetRandom()
	{
		
		// The index runs from 1 to Count - 1; e.g. with 4 entries it is 1, 2 or 3.
		int found = UnityEngine.Random.Range(1, AwayMissionEntries.Count);
		
		return AwayMissionEntries[found];
	}
}


/// <summary>
/// A single away mission entry.
/// </summary>
public class AwayMissionEntry
{
	[XmlAttribute("ID")]
	public int ID;
	public string EntryText;
    public string DeathText;
}
