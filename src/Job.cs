/*
 * XML-mapped definition of a job: its rank, its location, links to its boss and underling jobs,
 * random shift outcomes, requirements and rewards. It also has helpers for a completion text and
 * the wage.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class Job {
    [XmlAttributeAttribute("ID")]
    public int JobID;
    [XmlAttributeAttribute("Playable")]
    public bool Playable;
    public int Rank;
    public string Name;
    public string Description;
    public List<string> CompletedDescription = new List<string>();
    [XmlArrayItemAttribute(typeof(JobOutcome), ElementName = "JobOutcome")]
    [XmlArrayAttribute("OutcomesPositive")]
    public List<JobOutcome> OutcomesPositive;
    /// <summary>
    /// Without an array item attribute, these items use the serializer's default element name,
    /// which for JobOutcome is also JobOutcome.
    /// </summary>
    public List<JobOutcome> OutcomesNegative;
    public int JobShiftActions;
    public int LocationID;
    public bool isCategoryTopLevel;
    public int BossJobID;
    public int UnderlingJobID;
    public int RequiredItem = -1;
    [XmlArrayItemAttribute(typeof(Require), ElementName = "Requirement")]
    [XmlArrayAttribute("Requires")]
    public List<Require> Requirement = new List<Require>();
    [XmlArrayAttribute("Rewards")]
    [XmlArrayItemAttribute(typeof(Reward), ElementName = "Reward")]
    public List<Reward> Reward = new List<Reward>();

    /// <summary>
    /// Picks a random completion text. Range(0, 0) gives 0, and the count check returns the fixed
    /// text when the list is empty.
    /// </summary>
    public string GetCompletedDescription() {
        int randomNum = UnityEngine.Random.Range(0, this.CompletedDescription.Count);
        if (this.CompletedDescription.Count > 0) {
            return this.CompletedDescription[randomNum];
        }
        return "Finished yet another gruelling job shift.";
    }

    /// <summary>
    /// Returns the Value of the first KarmaCreds reward, or 0 when the job has none.
    /// </summary>
    public int Wage() {
        for (int i = 0; i < this.Reward.Count; i++) {
            if (this.Reward[i].Type == "KarmaCreds") {
                return this.Reward[i].Value;
            }
        }
        return 0;
    }
}
