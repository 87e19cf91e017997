/*
 * Tracks a character's XP in one job and marks the job mastered once JobXP reaches the fixed 350
 * threshold; rank and boss are read from the game's job records.
 */
using UnityEngine;

public class CharacterJob
{ // CharacterJob class

    public int JobID;

    public int JobXP;

    public int XPNeeded;

    public bool isMaster;

    public int TimesRejected;

    public bool IsCurrentJob;

    public CharacterJob()
    {
        //needs to be blank
    }
	
    public CharacterJob(int jobID)
    {
        this.JobID = jobID;
        this.JobXP = 0;
        // isMaster still holds its default false here, so every new job needs 350 XP.
        if (!isMaster)
        {
            SetXPNeeded();
        }
        else
        {
            XPNeeded = 0;
        }
    }

    public int ThisJobRank
    { get { return GameMain.Instance.jobs.getJob(JobID).Rank; } }

    public int BossID()
    {
        return GameMain.Instance.stationJobRecords.GetBossofJob(JobID);
    }
	
    void SetXPNeeded()
    {
        this.XPNeeded = 350;
    }

    /// <summary>
    /// Reports mastery only on the call that crosses the threshold. JobXP 360 sets isMaster, zeroes
    /// XPNeeded and returns true; every later call returns false.
    /// </summary>
    public bool HasMastered()
    {
        if (!isMaster)
        {
            if (this.JobXP >= this.XPNeeded)
            {
                isMaster = true;
                XPNeeded = 0;
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }
} // CharacterJob class
