/*
 * One random job event: a description attribute and the rewards that DoRewards grants at full
 * value when the event happens.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class JobOutcome {
    [XmlAttributeAttribute("Description")]
    public string Description;
    [XmlArrayItemAttribute(typeof(Reward), ElementName = "OutcomeReward")]
    [XmlArrayAttribute("OutcomeRewards")]
    public List<Reward> OutcomeRewards = new List<Reward>();
}
