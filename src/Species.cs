using System.Xml.Serialization;

/// <summary>
/// One item of species.xml. SpeciesName must match the names the code looks up exactly.
/// </summary>
public class Species {
    [XmlAttribute("ID")]
    public int SpeciesID;
    public string SpeciesName;
    public string DescriptionText;

    public string GetDescriptionText() {
        return DescriptionText;
    }
}
