/*
 * Builds the station's staff from the job list and keeps one record per NPC saying which job they
 * hold, whether they are a boss and who their boss is. Initialize walks the jobs twice in order:
 * first one boss NPC per playable top-level job, then a rank-based number of underlings per
 * playable lower job. The order matters because each underling finds its boss among the records
 * already made. Names are drawn without replacement from the caller's seed lists, alternating
 * between the male and female pools, and the result is saved encrypted to disk. Load and Save
 * round-trip only stationJobRecords, which the remaining methods query.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;

public class StationJobRecords  {

    /// <summary>
    /// Excluded from XML, so only Initialize fills it; an instance from Load has this null.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public List<NPC> npcList;

    /// <summary>
    /// Also excluded from XML; holds every generated NPC whose job has Rank 0.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public List<NPC> InitialPlayerCoworkers;

    public List<NPCStationJobRecord> stationJobRecords;

    //constructor
    public StationJobRecords()
    {
    }

    /// <summary>
    /// Mutates its arguments: drawn names are removed from nameseedsFemale and nameseedsMale, and
    /// their original indexes are appended to namesUsedFemale and namesUsedMale, which must not be
    /// null whenever the matching seed list has entries.
    /// </summary>
    public StationJobRecords Initialize(string path, JobsContainer jobs, List<string> nameseedsFemale, List<string> nameseedsMale, List<int> namesUsedFemale, List<int> namesUsedMale, bool nonbinary)
    {

        stationJobRecords = new List<NPCStationJobRecord>();
        npcList = new List<NPC>();
        InitialPlayerCoworkers = new List<NPC>();
        // Copies taken before any removal, so IndexOf below still finds each name's position in
        // the full list; a null seed list becomes an empty copy.
        List<string> allFemale = new List<string>(nameseedsFemale ?? new List<string>());
        List<string> allMale = new List<string>(nameseedsMale ?? new List<string>());

        // Shared by both loops: odd values draw from the male pool and even ones from the female
        // pool, so the first NPC is male-seeded and the pools alternate from there.
        int nameSeedNumber = 1;

        foreach(Job thisJob in jobs.Jobs)
        {
            if(thisJob.isCategoryTopLevel==true && thisJob.Playable==true)
            {
                int toppingsAmount = 0;

                //build toppings
                int percentageChance = UnityEngine.Random.Range(0, 100);
                //all topTopgings are done at a Top Level, managing the junior people beneath them. Seems the less complex way of doing this.
                if (percentageChance < 40)//40 %chance
                {
                    toppingsAmount = 0;
                }
                else if (percentageChance >= 40 && percentageChance < 50)//10 %chance
                {
                    toppingsAmount = 2;
                }
                else if (percentageChance >= 50 && percentageChance < 60)//10 %chance
                {
                    toppingsAmount = 3;
                }
                else if (percentageChance >= 60 && percentageChance < 70)//10 %chance
                {
                    toppingsAmount = 4;
                }
                else if (percentageChance >= 70 && percentageChance < 80)//10 %chance
                {
                    toppingsAmount = 5;
                }
                else if (percentageChance >= 80 && percentageChance < 90)//10 %chance
                {
                    toppingsAmount = 6;
                }
                else if (percentageChance >= 90 && percentageChance < 100)//10 %chance
                {
                    toppingsAmount = 7;
                }


                NPC thisNPC = new NPC();
                // IDs run 1, 2, 3 and so on, because each NPC is added to npcList before the next
                // ID is taken; 0 stays free for the player.
                thisNPC.ID = (npcList.Count + 1);

                if (nameSeedNumber % 2 == 0)
                {
                    if (nameseedsFemale != null && nameseedsFemale.Count > 0)
                    {
                        int randomNumber = UnityEngine.Random.Range(0, nameseedsFemale.Count);
                        string FName = nameseedsFemale[randomNumber];
                        if (nonbinary == false)
                        {
                            thisNPC.Generate(FName, 1, toppingsAmount, true);
                        }
                        else
                        {
                            // Only rolls of 8 or 9 out of 0-9, a 20% chance, give a fractional
                            // gender; female-seeded NPCs then get a value between 0.5 and 1,
                            // male-seeded ones between 0 and 0.5.
                            if ((UnityEngine.Random.Range(0, 10)) > 7)
                            {
                                float Gender = (UnityEngine.Random.Range(0.5f, 1f));
                                thisNPC.Generate(FName, Gender, toppingsAmount, true);
                            }
                            else
                            {
                                thisNPC.Generate(FName, 1, toppingsAmount, true);
                            }
                        }
                        nameseedsFemale.RemoveAt(randomNumber);
                        // Records the name's index in the whole list, which is what NPC.Generate checks later.
                        namesUsedFemale.Add(allFemale.IndexOf(FName));
                    }
                    else
                    {
                        // Reached once the female pool is exhausted or was null; the NPC still
                        // counts toward the alternation.
                        thisNPC.Generate(null, 1, toppingsAmount, true);
                    }
                }
                else if (nameSeedNumber % 2 == 1)
                {
                    if (nameseedsMale != null && nameseedsMale.Count > 0)
                    {
                        int randomNumber = UnityEngine.Random.Range(0, nameseedsMale.Count);
                        string FName = nameseedsMale[randomNumber];
                        if (!nonbinary)
                        {
                            thisNPC.Generate(FName, 0, toppingsAmount, true);

                        }
                        else
                        {
                            if ((UnityEngine.Random.Range(0, 10)) > 7)
                            {
                                float Gender = (UnityEngine.Random.Range(0.0f, 0.5f));
                                thisNPC.Generate(FName, Gender, toppingsAmount, true);
                            }
                            else
                            {
                                thisNPC.Generate(FName, 0, toppingsAmount, true);
                            }
                        }
                        nameseedsMale.RemoveAt(randomNumber);
                        // IndexOf returns the first match, so a name listed twice is recorded
                        // under its first index.
                        namesUsedMale.Add(allMale.IndexOf(FName));
                    }
                    else
                    {
                        thisNPC.Generate(null, 0, toppingsAmount, true);
                    }
                }

                //increment nameseednumber
                nameSeedNumber = (nameSeedNumber + 1);

                //assign them to their topping job, every npc gets a topping job.
                CharacterJob thisCareerJob = new CharacterJob(thisJob.JobID);
                thisCareerJob.IsCurrentJob = true;
                thisNPC.myJobs.Add(thisCareerJob);

                npcList.Add(thisNPC);

                NPCStationJobRecord thisJobRecord = new NPCStationJobRecord();
                thisJobRecord.JobID = thisJob.JobID;
                thisJobRecord.NPCID = thisNPC.ID;
                // Every top-level holder is marked as a boss and set as their own boss, giving the
                // hierarchy a root that GetBossofJob can find.
                thisJobRecord.isBoss = true;
                thisJobRecord.MyBossID = thisNPC.ID;//is their own boss
                stationJobRecords.Add(thisJobRecord);

                if (thisJob.Rank==0)
                {
                    InitialPlayerCoworkers.Add(thisNPC);
                }
            }
        }

        foreach (Job thisJob in jobs.Jobs)
        {
            if (thisJob.isCategoryTopLevel == false && thisJob.Playable == true)
            {
                // Rank 0 gives (4 - 1) * 2 = 6 NPCs, rank 1 gives 4, rank 2 gives 2, and rank 3 or
                // higher also gives 2.
                int numberOfNPCs = 0;

                //build underlings
                if(thisJob.Rank<3)
                {
                    numberOfNPCs = (4 - (thisJob.Rank + 1)) * 2;
                }
                else
                {
                    numberOfNPCs = 2;
                }

                for(int i=0;i<numberOfNPCs;i++)
                {
                    NPC thisNPC = new NPC();
                    thisNPC.ID = (npcList.Count+1);

                    if (nameSeedNumber % 2 == 0)
                    {
                        if (nameseedsFemale != null && nameseedsFemale.Count > 0)
                        {
                            int randomNumber = UnityEngine.Random.Range(0, nameseedsFemale.Count);
                            string FName = nameseedsFemale[randomNumber];
                            if (!nonbinary)
                            {
                                // Underlings use the Generate overload without a toppings count.
                                thisNPC.Generate(FName, 1, true);

                            }
                            else
                            {
                                if ((UnityEngine.Random.Range(0, 10)) > 7)
                                {
                                    float Gender = (UnityEngine.Random.Range(0.5f, 1f));
                                    thisNPC.Generate(FName, Gender, true);
                                }
                                else
                                {
                                    thisNPC.Generate(FName, 1, true);
                                }
                            }
                            nameseedsFemale.RemoveAt(randomNumber);
                            namesUsedFemale.Add(allFemale.IndexOf(FName));
                        }
                        else
                        {
                            thisNPC.Generate(null, 1, true);
                        }
                    }
                    else
                    {
                        if (nameseedsMale != null && nameseedsMale.Count > 0)
                        {
                            int randomNumber = UnityEngine.Random.Range(0, nameseedsMale.Count);
                            string FName = nameseedsMale[randomNumber];
                            if (!nonbinary)
                            {
                                thisNPC.Generate(FName, 0, true);

                            }
                            else
                            {
                                if ((UnityEngine.Random.Range(0, 10)) > 7)
                                {
                                    float Gender = (UnityEngine.Random.Range(0.0f, 0.5f));
                                    thisNPC.Generate(FName, Gender, true);
                                }
                                else
                                {
                                    thisNPC.Generate(FName, 0, true);
                                }
                            }
                            nameseedsMale.RemoveAt(randomNumber);
                            namesUsedMale.Add(allMale.IndexOf(FName));
                        }
                        else
                        {
                            thisNPC.Generate(null, 0, true);
                        }
                    }
                                    

                    //increment nameseednumber
                    nameSeedNumber = (nameSeedNumber + 1);

                    NPCStationJobRecord thisJobRecord = new NPCStationJobRecord();
                    thisJobRecord.JobID = thisJob.JobID;
                    thisJobRecord.NPCID = thisNPC.ID;
                    thisJobRecord.isBoss = false;

                    // No break: when several records hold BossJobID, the last one found sets
                    // MyBossID, and if none does, this loop leaves MyBossID unset.
                    for (int x = 0; x < stationJobRecords.Count; x++)
                    {
                        if (stationJobRecords[x].JobID == thisJob.BossJobID)
                        {
                            thisJobRecord.MyBossID = stationJobRecords[x].NPCID;
                        }
                    }

                    // The record is added before the next underling is made, so later boss
                    // searches in this loop also see it.
                    stationJobRecords.Add(thisJobRecord);

                    CharacterJob thisCareerJob = new CharacterJob(thisJob.JobID);
                    thisCareerJob.IsCurrentJob = true;
                    thisNPC.myJobs.Add(thisCareerJob);

                    npcList.Add(thisNPC);

                    if (thisJob.Rank==0)
                    {
                        InitialPlayerCoworkers.Add(thisNPC);
                    }

                }

            }
        }

        


        // Saving here means a fresh build is on disk before the caller gets it back.
        return Save(path);

    }


    //loading and saving

    public StationJobRecords Load(string path)
    {
        Debug.Log("[Loading the careerscape...]");

        XmlSerializer serializer = new XmlSerializer(typeof(StationJobRecords));

        // The whole file is decrypted before parsing, so it must have been written by Save with
        // the matching Utility.EncryptXML.
        using (StreamReader Reader = new StreamReader(path))
        {
            string Data = Reader.ReadToEnd();
            Reader.Close();

            Data = Utility.DecryptXML(Data);

            // Returns a new object rather than filling this one; its npcList and
            // InitialPlayerCoworkers are null because they are never serialised.
            return serializer.Deserialize(new StringReader(Data)) as StationJobRecords;
        }
    }

    public StationJobRecords Save(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(StationJobRecords));

        using (StringWriter stringWriter = new StringWriter())
        {
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {

                // Serialises to a string first so the whole XML can be encrypted before anything
                // reaches the file; FileMode.Create above has already emptied any existing file.
                serializer.Serialize(stringWriter, this);

                string stringxml = stringWriter.ToString();

                stringxml = Utility.EncryptXML(stringxml);

                // Writes the encrypted text as UTF-8 bytes, with the byte count matching the array
                // just produced.
                stream.Write(Encoding.UTF8.GetBytes(stringxml), 0, Encoding.UTF8.GetByteCount(stringxml));

                stream.Close();
            }
            stringWriter.Close();
        }


        return this;
    }


    /// <summary>
    /// Looks up the job's BossJobID and returns the first record for that job flagged isBoss. Since
    /// only top-level holders are flagged, this finds a boss only when the boss job is top level.
    /// Otherwise it returns -1 with a warning, and it assumes getJob finds jobID.
    /// </summary>
    public int GetBossofJob(int jobID)
    {
        Job jobPriority = GameMain.Instance.jobs.getJob(jobID);

        int bossJobID = jobPriority.BossJobID;

        for(int i=0;i<stationJobRecords.Count;i++)
        {
            if(stationJobRecords[i].JobID == bossJobID && stationJobRecords[i].isBoss==true)
            {
                return stationJobRecords[i].NPCID;
            }
        }

        Debug.LogWarning("WARNING: About to return -1 for GetBossofJob for " + (jobID));

        return -1;
    }

    /// <summary>
    /// Returns every NPC whose record holds jobID, boss included, or an empty list; order follows
    /// stationJobRecords.
    /// </summary>
    public List<int> GetWorkersJob(int jobID)
    {
        List<int> myjobemployees = new List<int>();

        foreach (NPCStationJobRecord job in stationJobRecords)
        {
            if (job.JobID == jobID)
            {
                    myjobemployees.Add(job.NPCID);
            }
        }

        return myjobemployees;

    }

    /// <summary>
    /// Only top-level jobs have underlings here: for them it lists the NPCs holding UnderlingJobID,
    /// and for any other job it returns an empty list.
    /// </summary>
    public List<int> GetUnderlingsOfJob(int jobID)
    {

        List<int> Underings = new List<int>();

        Job MyJob = GameMain.Instance.jobs.getJob(jobID);

        if (MyJob.isCategoryTopLevel)
        {
            int myJobUnderlingID = MyJob.UnderlingJobID;

            foreach (NPCStationJobRecord job in stationJobRecords)
            {
                if (job.JobID == myJobUnderlingID)
                {
                    Underings.Add(job.NPCID);
                }
            }
        }


        return Underings;
    }



    /// <summary>
    /// Initialize gives each NPC one record, so the first match is theirs; null means the ID has no
    /// record.
    /// </summary>
    public NPCStationJobRecord GetJobNPC(int npcID)
    {

        foreach(NPCStationJobRecord job in stationJobRecords)
        {
            if(job.NPCID==npcID)
            {
                return job;

            }
        }

        return null;



    }

}
