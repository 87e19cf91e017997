/*
 * Describes a place by ID, name, description and icon. It answers who is there and which
 * activities the player may do there by scanning the global game state on GameMain.Instance.
 * LocationsContainer reads and writes the list of places as XML and looks one up by ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;


public class Location
{

    /// <summary>
    /// Written as an ID attribute on each Location element rather than as a child element; renaming
    /// it stops existing files from reading back.
    /// </summary>
    [XmlAttribute("ID")]
    public int LocationID;
    public string Name;

    public string Description;
    public string Icon;

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor to create instances while reading.
    /// </summary>
    public Location()
    {

    }

    /// <summary>
    /// The player is listed as 0, ahead of any NPCs; NPCs created by StationJobRecords.Initialize
    /// get IDs from 1 up, so the two do not collide.
    /// </summary>
    public List<int> CheckedInHere()
    {
        List<int> people = new List<int>();

        if (GameMain.Instance.thePlayer.CurrentLocation == LocationID)
            people.Add(0);//so 0 is the player

        for (int i = 0; i < GameMain.Instance.npcs.NPCs.Count; i++)
        {
            if (GameMain.Instance.npcs.NPCs[i].CurrentLocation == LocationID)
                people.Add(GameMain.Instance.npcs.NPCs[i].ID);
        }

        return people;

    }

    /// <summary>
    /// Unlike CheckedInHere, leaves out the player and counts an NPC only while its
    /// waitingForEventToEnd flag is set.
    /// </summary>
    public List<int> CheckedInHereNPCOnly()
    {
        List<int> npcsHere = new List<int>();

        for (int i = 0; i < GameMain.Instance.npcs.NPCs.Count; i++)
        {
            if (GameMain.Instance.npcs.NPCs[i].CurrentLocation == LocationID)
            {
                if (GameMain.Instance.npcs.NPCs[i].waitingForEventToEnd)
                {
                    npcsHere.Add(GameMain.Instance.npcs.NPCs[i].ID);
                }
            }
        }

        return npcsHere;

    }

    /// <summary>
    /// Collects solo, group, holodeck, restaurant and rare activities at this place whose Rank does
    /// not exceed the player's TotalRank, then shuffles the result, so callers must not rely on its
    /// order.
    /// </summary>
    public List<Activity> GetActivitiesHere()
    {
        List<Activity> Activities = new List<Activity>();

        foreach(SoloActivity sa in GameMain.Instance.soloActivities.activities)
        {
            if (sa.LocationID == LocationID)
            {
                if(sa.Rank<=GameMain.Instance.thePlayer.TotalRank)//have to be the same rank or lower
                {
                    Activities.Add(sa);
                }
            }
        }

        foreach (GroupActivity ga in GameMain.Instance.groupActivities.activities)
        {
            if (ga.LocationID == LocationID)
            {
                if (ga.Rank <= GameMain.Instance.thePlayer.TotalRank)//have to be the same rank or lower
                {
                    Activities.Add(ga);
                }
            }
        }

        foreach (HolodeckProgram hp in GameMain.Instance.holodeckPrograms.programs)
        {
            if (hp.LocationID == LocationID)
            {
                if (hp.Rank <= GameMain.Instance.thePlayer.TotalRank)//have to be the same rank or lower
                {
                    Activities.Add(hp);
                }
            }
        }

        foreach (Restaurant r in GameMain.Instance.restaurants.restaurants)
        {
            if (r.LocationID == LocationID)
            {
                if (r.Rank <= GameMain.Instance.thePlayer.TotalRank)//have to be the same rank or lower
                {
                    Activities.Add(r);
                }
            }
        }

        foreach (RareActivity ra in GameMain.Instance.rareActivities.activities)
        {
            if (ra.LocationID == LocationID)
            {
                if (ra.Rank <= GameMain.Instance.thePlayer.TotalRank)//have to be the same rank or lower
                {
                    Activities.Add(ra);
                }
            }
        }

        Utility.Shuffle(Activities);

        return Activities;
    }

    /// <summary>
    /// Requires at least one eligible activity: with none, Random.Range(0, 0) gives 0 and indexing
    /// the empty list throws.
    /// </summary>
    public Activity GetRandomActivityHere()
    {
        List<Activity> Activities = GetActivitiesHere();
        int random = UnityEngine.Random.Range(0, Activities.Count);
        return Activities[random];
    }

}

[XmlRoot("LocationsCollection")]
public class LocationsContainer
{
    [XmlArray("Locations")]
    [XmlArrayItem("Location")]
    public List<Location> Locations;

    public LocationsContainer()
    {

    }

    /// <summary>
    /// Writes an empty Locations list to path, overwriting any existing file, and returns this
    /// container.
    /// </summary>
    public LocationsContainer Initialize(string path)
    {
        List<Location> theLocations = new List<Location>();


        this.Locations = theLocations;


        XmlSerializer serializer = new XmlSerializer(typeof(LocationsContainer));
        var stream = new FileStream(path, FileMode.Create);
        serializer.Serialize(stream, this);
        stream.Close();

        return this;
    }

    /// <summary>
    /// Returns a new container read from the file; this instance is left unchanged, so callers must
    /// use the return value.
    /// </summary>
    public LocationsContainer Load(string path)
    {
        var serializer = new XmlSerializer(typeof(LocationsContainer));
        using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return serializer.Deserialize(stream) as LocationsContainer;
        }
    }

    /// <summary>
    /// FileMode.Create truncates an existing file before writing.
    /// </summary>
    public LocationsContainer Save(string path)
    {
        var serializer = new XmlSerializer(typeof(LocationsContainer));
        using (var stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }

        return this;
    }

    /// <summary>
    /// Linear search: with duplicate IDs the first match wins, and null comes back when none
    /// matches, so callers must check.
    /// </summary>
    public Location getLocation(int ID)
    {
        foreach (Location p in Locations)
        {
            if (ID == p.LocationID)
            {
                return p;
            }
        }

        return null;

    }

}
