/*
 * Loads story message templates from an XML file, with StoryMessage entries inside a StoryMessages
 * list under a StoryMessageTemplates root, and finds one by its ID attribute.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

public class StoryMessageTemplates {

    [XmlArray("StoryMessages")]
    [XmlArrayItem("StoryMessage", typeof(StoryMessage))]
    public List<StoryMessage> storyMessages;

    public StoryMessageTemplates() {

    }

    public StoryMessageTemplates Load(string path) {

        Debug.Log("[Loading special (story) Spacebook message templates...]");

        XmlSerializer serializer = new XmlSerializer(typeof(StoryMessageTemplates));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as StoryMessageTemplates;
        }
    }

    /// <summary>
    /// Scans in order and returns the first message whose ID matches, so a duplicate ID later in
    /// the file is never found; returns null when none matches.
    /// </summary>
    public StoryMessage getItem(int storyID) {

        for(int i = 0; i < storyMessages.Count; i++) {
            if (storyMessages[i].ID == storyID)
                return storyMessages[i];
        }

        return null;
    }


}

public class StoryMessage {

    [XmlAttribute("ID")]
    public int ID;

    public string Text;

}
