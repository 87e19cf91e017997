/*
 * Lists everything that can raise a given skill, and loads the skill definitions from XML. Each
 * Skills entry scans the game-wide activity, holodeck, restaurant, job and S.H.O.P. collections
 * reached through GameMain.Instance. It keeps those with a reward of type "Skill" whose ID matches
 * its skillID and whose Value is positive, and apart from jobs it drops any item whose Rank is
 * above the player's TotalRank. SkillsContainer is filled by Load from an XML file and answers
 * lookups by ID.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class Skills
{
    [XmlAttribute("ID")]
    public int skillID;
    public string name;

    public Skills()
    {

    }

    /// <summary>
    /// An activity is added once for every matching reward it holds, so one with two positive
    /// rewards for this skill appears twice in the result. Solo, group, holodeck and restaurant
    /// entries are appended in that order.
    /// </summary>
    public List<Activity> GetSkillActivities()
    {
        List<Activity> relatedActivities = new List<Activity>();

        foreach (SoloActivity sA in GameMain.Instance.soloActivities.activities)
        {
            foreach (Reward r in sA.Reward)
            {
                if ((r.Type == "Skill") && (r.ID == skillID) && (r.Value > 0) && (sA.Rank <= GameMain.Instance.thePlayer.TotalRank))
                {
                    relatedActivities.Add(sA);
                }
            }
        }

        foreach (GroupActivity gA in GameMain.Instance.groupActivities.activities)
        {
            foreach (Reward r in gA.Reward)
            {
                if ((r.Type == "Skill") && (r.ID == skillID) && (r.Value > 0) && (gA.Rank <= GameMain.Instance.thePlayer.TotalRank))
                {
                    relatedActivities.Add(gA);
                }
            }
        }

        foreach (HolodeckProgram hP in GameMain.Instance.holodeckPrograms.programs)
        {
            foreach (Reward r in hP.Reward)
            {
                if ((r.Type == "Skill") && (r.ID == skillID) && (r.Value > 0) && (hP.Rank <= GameMain.Instance.thePlayer.TotalRank))
                {
                    relatedActivities.Add(hP);
                }
            }
        }

        foreach (Restaurant rS in GameMain.Instance.restaurants.restaurants)
        {
            foreach (Reward r in rS.Reward)
            {
                if ((r.Type == "Skill") && (r.ID == skillID) && (r.Value > 0) && (rS.Rank <= GameMain.Instance.thePlayer.TotalRank))
                {
                    relatedActivities.Add(rS);
                }
            }
        }

        return relatedActivities;
    }

    /// <summary>
    /// Unlike the other searches, jobs are not filtered by the player's rank.
    /// </summary>
    public List<Job> GetSkillJobs()
    {
        List<Job> relatedJobs = new List<Job>();

        foreach (Job j in GameMain.Instance.jobs.Jobs)
        {
            foreach (Reward r in j.Reward)
            {
                if ((r.Type == "Skill") && (r.ID == skillID) && (r.Value > 0))
                {
                    relatedJobs.Add(j);
                }
            }
        }
        return relatedJobs;
    }

    /// <summary>
    /// Reads shop items straight from the loaded asset list, including Dwark-only and consumable
    /// items, as long as their Rank is at most the player's TotalRank.
    /// </summary>
    public List<Asset> GetSkillSHOPItems()
    {
        List<Asset> relatedItems = new List<Asset>();

        foreach (Asset a in GameMain.Instance.shopAssets.Assets)
        {
            foreach (Reward r in a.Rewards)
            {
                if ((r.Type == "Skill") && (r.ID == skillID) && (r.Value > 0) && (a.Rank <= GameMain.Instance.thePlayer.TotalRank))
                {
                    relatedItems.Add(a);
                }
            }
        }

        return relatedItems;

    }
}

[XmlRoot("SkillsCollection")]
public class SkillsContainer
{
    [XmlArray("Skills"), XmlArrayItem("Skill")]
    public List<Skills> Skills;

    public SkillsContainer()
    {

    }

    /// <summary>
    /// Replaces the skill list with an empty one and writes it to path, overwriting any file there,
    /// then returns this same container rather than a loaded copy.
    /// </summary>
    public SkillsContainer Initialize(string path)
    {
        List<Skills> newList = new List<Skills>();
        this.Skills = newList;
        XmlSerializer newSerializer = new XmlSerializer(typeof(SkillsContainer));
        FileStream stream = new FileStream(path, FileMode.Create);
        newSerializer.Serialize(stream, this);
        stream.Close();
        return this;
    }
    public SkillsContainer Load(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(SkillsContainer));
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return serializer.Deserialize(stream) as SkillsContainer;
        }
    }

    /// <summary>
    /// gets the skill by the skillID
    /// </summary>
    public Skills GetSkill(int skillID)
    {
        // Returns the first skill with the matching ID, or null when none matches.
        for (int i = 0; i < this.Skills.Count; i++)
        {
            if (skillID == this.Skills[i].skillID)
            {
                return this.Skills[i];
            }
        }
        return null;
    }
    /// <summary>
    /// returns the skill's name by its skillID
    /// </summary>
    public string SkillName(int skillID)
    {
        // Returns the name of the last matching skill, since the loop does not stop at a match; an
        // unknown ID yields an empty string rather than null.
        string newString = string.Empty;

        for (int i = 0; i < this.Skills.Count; i++)
        {
            if (skillID == this.Skills[i].skillID)
            {
                newString = this.Skills[i].name;
            }
        }

        return newString;
    }
}
