/*
 * Reads a species database from an XML file whose root is SpeciesCollection, with each Species
 * element inside SpeciesList, and looks entries up by ID or by name with a linear scan that
 * returns the first match or null.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

[XmlRoot("SpeciesCollection")]
public class SpeciesContainer {
    
    [XmlArray("SpeciesList")]
    [XmlArrayItem("Species")]
    public List<Species> Species;

    public SpeciesContainer() {
    }

    /// <summary>
    /// Returns a new deserialized object rather than filling this one; a missing file or malformed
    /// XML throws.
    /// </summary>
    public SpeciesContainer Load(string path) {

        Debug.Log("[Loading Species database...]");

        XmlSerializer serializer = new XmlSerializer(typeof(SpeciesContainer));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as SpeciesContainer;
        }
    }

    public Species getSpecies(int ID) {

        foreach(Species s in Species) {

            if (s.SpeciesID == ID)
                return s;

        }

        return null;
    }

    public Species getSpecies(string name)
    {

        foreach (Species s in Species)
        {

            if (s.SpeciesName == name)
                return s;

        }

        return null;
    }



}
