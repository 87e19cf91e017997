/*
 * Root of the interests XML file; it deserializes the file and looks up interests by ID.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlRootAttribute("InterestsCollection")]
public class InterestsContainer {
    [XmlArrayAttribute("Interests")]
    [XmlArrayItemAttribute("Interest")]
    public List<Interests> Interests;

    /// <summary>
    /// Returns a new container read from the file; the instance it is called on is left unchanged.
    /// </summary>
    public InterestsContainer Load(string path) {
        XmlSerializer serializer = new XmlSerializer(typeof(InterestsContainer));
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as InterestsContainer;
        }
    }

    /// <summary>
    /// Linear search that returns the first interest with a matching ID, or null when none matches.
    /// </summary>
    public Interests getInterest(int ID) {
        for (int i = 0; i < this.Interests.Count; i++) {
            if (ID == this.Interests[i].interestID) {
                return this.Interests[i];
            }
        }
        return null;
    }
}
