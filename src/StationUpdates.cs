using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using System.IO;

public class StationUpdates
{
    public StationStoryUpdates stationStoryUpdates = null;
    public StationRandomHappenings stationRandomHappenings = null;
	public StationAdminMessages stationAdminMsgs = null;

    public StationUpdates()
    {
    }

    /// <summary>
    /// Each LoadList returns a freshly deserialized object, and this replaces the empty instance
    /// created just above. A missing or malformed file throws from here.
    /// </summary>
    public StationUpdates Load( )
    {
		Debug.Log("[Loading Station status updates...]");
        string StoryUpdatesFilepath = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/station_story_updates.xml");
		string RandomHappeningsFilepath = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/station_random_happenings.xml");
		string AdminMessagesFilepath = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/station_admin_messages.xml");
		
        stationStoryUpdates = new StationStoryUpdates();
        stationRandomHappenings = new StationRandomHappenings();
		stationAdminMsgs = new StationAdminMessages();

		stationStoryUpdates = stationStoryUpdates.LoadList(StoryUpdatesFilepath);
		stationRandomHappenings = stationRandomHappenings.LoadList(RandomHappeningsFilepath);
		stationAdminMsgs = stationAdminMsgs.LoadList(AdminMessagesFilepath);

        return this;
   
    }

    //Get a random happening ID
    public int GenerateRandomHappeningID()
    {
        // This list comes from Load, so Load must have run before this is called.
        List<StationUpdateItem> updateList = stationRandomHappenings.random_happenings;

        if (updateList.Count > 0)       //If there is at least one random happening
        {
            // The int Range excludes Count, so rnd is always a valid index.
            int rnd = UnityEngine.Random.Range(0, updateList.Count);
            // Returns -1 when there are no happenings, so callers must treat -1 as "none".
            return updateList[rnd].ID;
        }
        else
            return -1;
    }

    //Get a random happening text
    public string GenerateRandomHappeningText()
    {
        // This picks its own random entry, so calling it after GenerateRandomHappeningID will not
        // give the text for that ID. Use GetRandomUpdateByID for that.
        List<StationUpdateItem> updateList = stationRandomHappenings.random_happenings;

        if (updateList.Count > 0)       //If there is at least one random happening
        {
            int rnd = UnityEngine.Random.Range(0, updateList.Count);
            return updateList[rnd].Text;
        }
        else
            return string.Empty;
    }

    /// <summary>
    /// If IDs are duplicated, the first entry in file order wins. Returns null when nothing
    /// matches.
    /// </summary>
    public StationUpdateItem GetRandomUpdateByID(int ID)
    {
        //Search through all the random happening IDs until you find the correct one
        for (int i = 0; i < stationRandomHappenings.random_happenings.Count; i++)
        {
            if (stationRandomHappenings.random_happenings[i].ID == ID)
                return stationRandomHappenings.random_happenings[i];
        }

        //if not found, return null
        return null;
    }

    public StationUpdateItem GetAdminUpdateByID(int ID)
    {
        //Search through all the admin message IDs until you find the correct one
        for (int i = 0; i < stationAdminMsgs.admin_messages.Count; i++)
        {
            if (stationAdminMsgs.admin_messages[i].ID == ID)
                return stationAdminMsgs.admin_messages[i];
        }

        //if not found, return null
        return null;
    }

    /// <summary>
    /// IDs are only unique within a thread, so both ID and thread must match. Returns null when
    /// there is no match.
    /// </summary>
    public StationUpdateItem GetStoryUpdateByID(int ID, StoryWatcher.StoryThreads thread)
    {
        //Search through all the story updates where thread and ID match
        for (int i = 0; i < stationStoryUpdates.story_updates.Count; i++)
        {
            if (    (stationStoryUpdates.story_updates[i].StoryThread == thread) 
                &&  (stationStoryUpdates.story_updates[i].ID == ID) )
                return stationStoryUpdates.story_updates[i];
        }

        //if not found, return null
        return null;
    }
}

//Serializes the list of story spacebook updates
public class StationStoryUpdates
{
    [XmlArray("StationStoryUpdates")]
    [XmlArrayItem(typeof(StationUpdateItem), ElementName = "StationStoryUpdate")]
    public List<StationUpdateItem> story_updates;

    /// <summary>
    /// Throws if the file is missing or the XML does not match the element names declared here.
    /// </summary>
    public StationStoryUpdates LoadList(string path)
    {
        XmlSerializer deserializer = new XmlSerializer(typeof(StationStoryUpdates));
		using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read) ) {
			return deserializer.Deserialize(stream) as StationStoryUpdates;
		}
    }
}

//Serializes the list of random spacebook updates
public class StationRandomHappenings
{
    [XmlArray("StationRandomHappenings")]
    [XmlArrayItem(typeof(StationUpdateItem), ElementName = "StationRandomHappening")]
    public List<StationUpdateItem> random_happenings;

    public StationRandomHappenings LoadList(string path)
    {
        XmlSerializer deserializer = new XmlSerializer(typeof(StationRandomHappenings));
		using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read) ) {
			return deserializer.Deserialize(stream) as StationRandomHappenings;
		}
    }
}

//Serializes the list of admin messages
public class StationAdminMessages
{
	[XmlArray("StationAdminMessages")]
	[XmlArrayItem(typeof(StationUpdateItem), ElementName = "StationAdminMessage")]
	public List<StationUpdateItem> admin_messages;

	public StationAdminMessages LoadList(string path)
	{
		XmlSerializer deserializer = new XmlSerializer(typeof(StationAdminMessages));
		using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read) ) {
			return deserializer.Deserialize(stream) as StationAdminMessages;
		}
	}
}

//Serialize a Station Update Item
public class StationUpdateItem
{
    /// <summary>
    /// ID is read from an attribute, while Text and StoryThread are read from child elements.
    /// </summary>
    [XmlAttribute("ID")]
    public int ID;

    public string Text;
	public StoryWatcher.StoryThreads StoryThread;
}
