using UnityEngine;
using System;
using System.Xml.Serialization;

public class CharacterSkill
{ // CharacterSkill class

    [XmlAttribute("SkillID")]
    public int SkillID;

    /// <summary>
    /// XPNeeded is not saved, so it is recomputed from the level before it is used.
    /// </summary>
    public int SkillLevel;  //level is from 1-10
    public int SkillXP;
    [XmlIgnore]
    public int XPNeeded;

    public CharacterSkill()
    {
        this.SkillID = 1;
        this.SkillLevel = 1;
        SetXPNeeded();
    }

    void SetXPNeeded()
    {
        // Goal is (level * 5) squared: level 1 needs 25 XP, level 3 needs 225.
        this.XPNeeded = (int)Math.Pow((double)(this.SkillLevel * 5), 2d);
    }

    public bool HasLevelledUp()
    {
        if (this.SkillLevel < 10)
        {
            SetXPNeeded();
            if (this.SkillXP >= this.XPNeeded)
            {
                this.SkillLevel = this.SkillLevel + 1;
                // Surplus XP carries into the next level; one call raises at most one level, and
                // level 10 stops.
                this.SkillXP = this.SkillXP - this.XPNeeded;
                SetXPNeeded();
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
} // CharacterSkill class
