/*
 * Root of the jobs XML file, with loading, saving, and lookups by ID and by rank.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlRootAttribute("JobsCollection")]
public class JobsContainer {
    [XmlArrayItemAttribute("Job")]
    [XmlArrayAttribute("Jobs")]
    public List<Job> Jobs;

    public JobsContainer Load(string path) {
        XmlSerializer serializer = new XmlSerializer(typeof(JobsContainer));
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as JobsContainer;
        }
    }

    /// <summary>
    /// FileMode.Create overwrites any existing file; the method returns this so calls can be
    /// chained.
    /// </summary>
    public JobsContainer Save(string path) {
        XmlSerializer serializer = new XmlSerializer(typeof(JobsContainer));
        using (FileStream stream = new FileStream(path, FileMode.Create)) {
            serializer.Serialize(stream, this);
        }
        return this;
    }

    /// <summary>
    /// Checks every job without stopping early, so with duplicate IDs the last match wins; returns
    /// null when none matches.
    /// </summary>
    public Job getJob(int jobID) {
        Job result = null;
        for (int i = 0; i < Jobs.Count; i++) {
            if (jobID == Jobs[i].JobID) {
                result = Jobs[i];
            }
        }
        return result;
    }

    /// <summary>
    /// Returns only playable jobs with a rank strictly above the given one; jobs of equal rank are
    /// left out.
    /// </summary>
    public List<Job> JobsAboveCurrentRank(int rank) {
        List<Job> result = new List<Job>();
        foreach (Job j in Jobs) {
            if (j.Rank > rank && j.Playable == true) {
                result.Add(j);
            }
        }
        return result;
    }
}
