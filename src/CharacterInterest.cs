using UnityEngine;

public class CharacterInterest
{ // CharacterInterest class

    public int InterestID;

    /// <summary>
    /// 999999 marks the fixed fan-level first interest from NPC generation.
    /// </summary>
    public double Value;

    public CharacterInterest()
    {
      //have to be blank
    }

} // CharacterInterest class
