/*
 * Tracks one evening class by ID, with the number of sessions completed and a completion flag.
 */
using System.Xml.Serialization;
using UnityEngine;

public class CharacterEveningClass
{ // CharacterEveningClass class

    [XmlAttribute("ClassID")]
    public int ClassID;

    public int SessionsCompleted;

    public bool IsComplete;

    public CharacterEveningClass()
    {

    }

} // CharacterEveningClass class
