/*
 * Loads story hints from XML and finds one by ID; the root and list elements are both StoryHints,
 * and each StoryHint has an ID attribute, a Text element and a Categories list of int elements.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;


public class StoryHints {

    [XmlArray("StoryHints")]
    [XmlArrayItem("StoryHint", typeof(StoryHint))]
    public List<StoryHint> storyHints;

    public StoryHints() {

    }

    public StoryHints Load(string path) {

        Debug.Log("[Loading story text hints...]");

        XmlSerializer serializer = new XmlSerializer(typeof(StoryHints));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as StoryHints;
        }
    }

    /// <summary>
    /// Returns the first hint with that ID, or null.
    /// </summary>
    public StoryHint getItem(int hintID) {

        for(int i = 0; i < storyHints.Count; i++) {
            if (storyHints[i].ID == hintID)
                return storyHints[i];
        }

        return null;
    }


}

public class StoryHint {

    [XmlAttribute("ID")]
    public int ID;

    public string Text;

    public List<int> Categories;

}
