/*
 * Defines the XML-serialized records for Spacebook social events and the container that reads and
 * writes them as a file passed through Utility's XML encryption. EventsContainer.Load decrypts the
 * whole file text before deserializing, and Save serializes to a string, encrypts it and writes it
 * as UTF-8 bytes. A SocialEvent finds its activity by type name and ID in the catalogs on
 * GameMain, and ProcessCheckIns posts one check-in per accepting attendee and moves that character
 * to the activity's location.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.Xml.Serialization;

public class Adjustment
{
	[XmlAttribute("AdjustmentID")]
	public int AdjustmentID;

	[XmlAttribute("Type")]
	public string TypeField;

	[XmlAttribute("TypeID")]
	public int TypeID;

	[XmlAttribute("Value")]
	public double Value;

	[XmlAttribute("Processed")]
	public bool isProcessed = false;

	[XmlAttribute("Reason")]
	public string Reason;
	
	[XmlAttribute("Timestamp")]
	public DateTime Timestamp;
}

public class Require
{
	[XmlAttribute("Type")]
	public string Type;

	[XmlAttribute("ID")]
	public int ID;

	[XmlAttribute("Value")]
	public int Value;
}

public class Reward
{
	[XmlAttribute("Type")]
	public string Type;

	[XmlAttribute("ID")]
	public int ID;

	[XmlAttribute("Value")]
	public int Value;
}

[XmlRootAttribute("EventsCollection")]
public class EventsContainer
{
    [XmlArray("Events"), XmlArrayItem("Event")]
    public List<SocialEvent> Events;
	
	/// <summary>
	/// Returns a new container built from the file rather than filling this one, so callers must
	/// use the return value.
	/// </summary>
	public EventsContainer Load(string path)
	{
		Debug.Log("[Loading Spacebook events...]");
		XmlSerializer serializer = new XmlSerializer(typeof(EventsContainer));
		using(System.IO.StreamReader stream = new System.IO.StreamReader(path))
		{
			string xml = stream.ReadToEnd();
			stream.Close();
			xml = Utility.DecryptXML(xml);
			return serializer.Deserialize(new System.IO.StringReader(xml)) as EventsContainer;
		}
	}
	
	public EventsContainer Save(string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(EventsContainer));
		using(System.IO.StringWriter writer = new System.IO.StringWriter())
		{
			// FileMode.Create replaces any existing file, so each save rewrites the whole
			// collection.
			using(System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create))
			{
				serializer.Serialize(writer, this);
				string xml = writer.ToString();
				xml = Utility.EncryptXML(xml);
				stream.Write(System.Text.Encoding.UTF8.GetBytes(xml), 0, System.Text.Encoding.UTF8.GetByteCount(xml));
				stream.Close();
			}
			writer.Close();
		}
		return this;
	}
	
	/// <summary>
	/// Overwrites the file at path with an empty Events list and returns this container.
	/// </summary>
	public EventsContainer Initialize(string path)
	{
		List<SocialEvent> events = new List<SocialEvent>();
		Events = events;
		return Save(path);
	}
	
    public SocialEvent getEvent(int EventID)
    {
		// EventID is used as a position in the list, not matched against SocialEvent.ID; null
		// comes back only when that slot holds null.
		if(Events[EventID] != null)
		{
			return Events[EventID];
		}
        return null;
    }
}

//Social Event handles all social events
public class SocialEvent
{
	[XmlAttribute("ID")]
	public int ID;
	public int ActivityID;
    public string ActivityType;
	public bool Immediate;
    public DateTime scheduledDateTime;
    public int HostedBy; //Who's putting it on?
    public int LocationID;
    public List<int> otherAttendees;
    public bool Started;
    public bool Finished;    
	
	/// <summary>
	/// Compares ActivityType against five fixed strings and scans the matching GameMain catalog for
	/// the first entry whose ID equals ActivityID; an unlisted type or no match gives null.
	/// </summary>
	public Activity getActivity()
	{
		switch(ActivityType)
		{
		case "Solo":
			foreach(SoloActivity act in GameMain.Instance.soloActivities.activities)
			{
				if(act.ID == ActivityID)
					return act;
			}
			break;
		case "Group":
			foreach(GroupActivity act in GameMain.Instance.groupActivities.activities)
			{
				if(act.ID == ActivityID)
					return act;
			}
			break;
		case "Virtuo-Augmento-Deck Program":
			foreach(HolodeckProgram act in GameMain.Instance.holodeckPrograms.programs)
			{
				if(act.ID == ActivityID)
					return act;
			}
			break;
		case "Restaurant":
			foreach(Restaurant act in GameMain.Instance.restaurants.restaurants)
			{
				if(act.ID == ActivityID)
					return act;
			}
			break;
		case "Rare":
			foreach(RareActivity act in GameMain.Instance.rareActivities.activities)
			{
				if(act.ID == ActivityID)
					return act;
			}
			break;
		}
		return null;
	}
	
	//Determine which NPCs actually showed up and post
	public void ProcessCheckIns()
	{
		// The first pass keeps only attendees whose record for this event has Accepted set;
		// HostedBy is not consulted, so only IDs in otherAttendees can check in.
		List<int> checkIns = new List<int>();
		foreach(int ID in otherAttendees)
		{
			if(GameMain.Instance.GetCharacter(ID).GetCharacterEvent(this.ID).Accepted == true)
			{
				checkIns.Add(ID);
			}
		}
		
		foreach(int ID in checkIns)
		{
			// Each check-in gets its own copy with the poster removed; for check-ins 3, 5 and 8,
			// character 5 posts with 3 and 8.
			List<int> attendees = new List<int>(checkIns);

			//Remove ourself from the attendees, to write our check in without us being listed under "with"
			attendees.Remove(ID);
					
			WriteCheckin(ID, attendees);
		}
	}
	
	//Write the check-in to the spacebook
	private void WriteCheckin(int charID, List<int> attendees)
	{
		SpacebookEntry entry = GameMain.Instance.spacebook.AddStatusOrWallPost(charID,
				0,
				0,
				Spacebook.statusCategories.system,
				"Checkin",
				getActivity().LocationID, //location
                attendees, //attendees
	            this.ID); //event ID
				
		GameMain.Instance.theSpacebookGUI.WriteToSpacebook(entry); //Adds to the displayed list of status posts
		// Runs after the post is added and shown, and sets the character's CurrentLocation to the
		// same LocationID written into the post.
		GameMain.Instance.GetCharacter(charID).CurrentLocation = getActivity().LocationID; //Actually move the NPC
	}
}
