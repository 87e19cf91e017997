/*
 * Holds an NPC's answer to one social event invitation and the reason for it.
 */
using UnityEngine;

public class CharacterEvent
{ 
    public int EventID;

    public bool Responded;

    public bool Accepted;

    public string ReasonText;

    public CharacterEvent()
    {

    }
}
