/*
 * Deserializes an AspirationsCollection XML document into a list of aspirations and looks one up
 * by ID with a linear scan.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

[XmlRoot("AspirationsCollection")]
public class AspirationsContainer
{
    [XmlArray("Aspirations")]
    [XmlArrayItem("Aspiration")]
    public List<Aspiration> Aspirations;

    /// <summary>
    /// Loads the XML.
    /// </summary>
    /// <returns>The XML.</returns>
    /// <param name="path">Path.</param>
    public AspirationsContainer Load(string path)
    {
        // Load builds a new container from the file instead of filling this one, so callers must
        // keep the returned object.
        XmlSerializer serializer = new XmlSerializer(typeof(AspirationsContainer));
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return serializer.Deserialize(stream) as AspirationsContainer;
        }
    }

    public Aspiration GetAspiration(int id)
    {
        // The first aspiration with a matching ID wins if IDs repeat; null means no match.
        foreach (Aspiration aspiration in Aspirations)
        {
            if (aspiration.ID == id)
            {
                return aspiration;
            }
        }
        return null;
    }
}
