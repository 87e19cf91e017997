/*
 * Records one past activity as XML attributes: Type and RefID identify it, HostID names its host,
 * and dateDone says when it happened.
 */
using System.Xml.Serialization;
using UnityEngine;
using System;

public class CharacterEventToday
{ // CharacterEventToday class

    [XmlAttribute("Type")]
    public string Type;

    [XmlAttribute("RefID")]
    public int RefID;

    [XmlAttribute("HostID")]
    public int HostID;

    [XmlAttribute("Mentioned")]
    public int Mentioned;

    public DateTime dateDone;
}
