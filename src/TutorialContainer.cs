/*
 * Reads a tutorial collection from an XML file into two lists: pre-items keyed by stage number and
 * contextual items keyed by a tutorial action. Each lookup scans its list in file order and
 * returns null when nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

[XmlRootAttribute("TutorialCollection")]
public class TutorialContainer
{
	[XmlArray("TutorialPreItems")]
	[XmlArrayItem(typeof(TutorialItem), ElementName = "TutorialPreItem")]
	public List<TutorialItem> TutorialPreItems;

	[XmlArray("TutorialItems")]
	[XmlArrayItem(typeof(TutorialItem), ElementName = "TutorialItem")]
	public List<TutorialItem> TutorialContextualItems;

	public TutorialContainer Load(string path)
	{
		XmlSerializer deserializer = new XmlSerializer(typeof(TutorialContainer));
		using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read) ) {
			return deserializer.Deserialize(stream) as TutorialContainer;
		}
	}

	public TutorialItem getPreItem(int stage)
	{
		// Returns the first item with a matching stage, so a later duplicate stage is never
		// reached.
		foreach (TutorialItem item in TutorialPreItems) {
            if (item.Stage == stage)
                return item;
		}

		return null;
	}

	public TutorialItem getContextualItem( TutorialController.Action action )
	{
        // Returns the first item for the action, so a later duplicate is never reached.
        foreach (TutorialItem item in TutorialContextualItems) {
            if (item.Action == action)
                return item;
        }

        return null;
	}

}
