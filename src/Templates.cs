/*
 * Holds Spacebook text templates loaded from XML. WallPostTemplates loads the flirt, general and
 * insult wall-post lists from StreamingAssets, picks items from them by category, subcategory and
 * a character's requirements, and ends in getRandomItem, which returns the ID of a random fitting
 * item. Each other class wraps one list of SBInputTemplateItem and reads it with its own LoadList.
 * The wall-post wrappers expect WallPosts/WallPost elements and the status-update wrappers
 * StatusUpdates/StatusUpdate; with no XmlRoot set, each file's root element must carry its class
 * name.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;


// Templates

public class WallPostTemplates {

    /// <summary>
    /// These stay null until Load runs, and ChooseList reads them, so every lookup method needs
    /// Load called first.
    /// </summary>
    public TemplateWallPostFlirts template_wallpost_flirts;
    public TemplateWallPostInsults template_wallpost_insults;
    public TemplateWallPostGeneral template_wallpost_general;

    public WallPostTemplates() {

    }
    /// <summary>
    /// Each new wrapper exists only to call LoadList on; that call returns a separately
    /// deserialized object that replaces it. A missing or malformed file throws and stops the
    /// remaining loads.
    /// </summary>
    public WallPostTemplates Load()
    {
        string path_flirts = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/wallpost_flirts.xml");

        string path_general = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/wallpost_general.xml");
        string path_insults = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/wallpost_insults.xml");


        template_wallpost_flirts = new TemplateWallPostFlirts();
        template_wallpost_general = new TemplateWallPostGeneral();
        template_wallpost_insults = new TemplateWallPostInsults();


        template_wallpost_flirts = template_wallpost_flirts.LoadList(path_flirts);
        template_wallpost_general = template_wallpost_general.LoadList(path_general);
        template_wallpost_insults = template_wallpost_insults.LoadList(path_insults);

        return this;
    }

    /// <summary>
    /// Looks only in the list for the given category and returns the first item with that ID.
    /// Returns null when nothing matches, including for a category with no list here.
    /// </summary>
    public SBInputTemplateItem getItem(int ID, Spacebook.statusCategories category) {

        List<SBInputTemplateItem> items = ChooseList(category);

        for(int i = 0; i < items.Count; i++) {
            if (items[i].ID == ID)
                return items[i];
        }

        return null;

    }

    // gets all of items that fit the given category and subcategory
    public List<SBInputTemplateItem> getItems(Spacebook.statusCategories category, string subcategory, Character c) {

        // The result is a new list, so callers may change it without touching the templates,
        // unlike the result of ChooseList.
        List<SBInputTemplateItem> items = ChooseList(category);
        List<SBInputTemplateItem> returnList = new List<SBInputTemplateItem>();

        for(int i = 0; i < items.Count; i++) {

            // The subcategory comparison is exact and case-sensitive.
            if (items[i].Subcategory == subcategory) { // the item has the right subcategory

                // Read with its else branches: with no character every matching item is kept; with
                // a character, items without Requirements are kept, and the rest only when
                // DoRequirements accepts them.
                if (c != null) // requirements are only checked if the character isn't null and hence neccessary

                    if (items[i].Requirements != null) {
                        if (c.DoRequirements(items[i].Requirements))
                            returnList.Add(items[i]);

                    }
                    else
                        returnList.Add(items[i]);

                else
                    returnList.Add(items[i]);
            }
        }

        return returnList;
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, so changes to the result change the loaded
    /// templates; any category other than the three wall-post ones gets a new empty list.
    /// </summary>
    public List<SBInputTemplateItem> ChooseList(Spacebook.statusCategories category) {

        List<SBInputTemplateItem> chosenList = new List<SBInputTemplateItem>();

        switch (category) {

            case Spacebook.statusCategories.wallpost_flirts:
                chosenList = template_wallpost_flirts.wallpost_flirts; break;
            case Spacebook.statusCategories.wallpost_general:
                chosenList = template_wallpost_general.wallpost_general; break;
            case Spacebook.statusCategories.wallpost_insults:
                chosenList = template_wallpost_insults.wallpost_insults; break;

        }

        return chosenList;

    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so with 3 fitting items the index is
    /// 0, 1 or 2; returns -1 when nothing fits.
    /// </summary>
    public int getRandomItem(Spacebook.statusCategories category, string subcategory, Character c) {

        // Passing null for c skips all requirement checks, so the pick ranges over every item in
        // the subcategory.
        List<SBInputTemplateItem> items = getItems(category, subcategory, c);

        if (items.Count > 0) {
            int randomItem = UnityEngine.Random.Range(0, items.Count);
            return items[randomItem].ID;
        }

        return -1;

    }

}

/// <summary>
/// The wall-post wrappers differ only in type and field name. The element names come from the
/// attributes, so the field name never appears in the XML, and a flirts file reads as
/// &lt;TemplateWallPostFlirts&gt;&lt;WallPosts&gt;&lt;WallPost&gt;…
/// </summary>
public class TemplateWallPostFlirts {
    [XmlArray("WallPosts")]
    [XmlArrayItem("WallPost", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> wallpost_flirts;

    public TemplateWallPostFlirts() {

    }
    /// <summary>
    /// Returns a new object read from path and leaves this one untouched; it throws when the file
    /// is missing or its root is not TemplateWallPostFlirts.
    /// </summary>
    public TemplateWallPostFlirts LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateWallPostFlirts));
        using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateWallPostFlirts;
        }
    }
}

/// <summary>
/// Read from wallpost_insults.xml by WallPostTemplates.Load, in the same WallPosts shape with a
/// TemplateWallPostInsults root.
/// </summary>
public class TemplateWallPostInsults {
    [XmlArray("WallPosts")]
    [XmlArrayItem("WallPost", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> wallpost_insults;

    public TemplateWallPostInsults() {

    }
    public TemplateWallPostInsults LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateWallPostInsults));
        using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateWallPostInsults;
        }
    }
}

/// <summary>
/// Read from wallpost_general.xml by WallPostTemplates.Load, with a TemplateWallPostGeneral root.
/// </summary>
public class TemplateWallPostGeneral {
    [XmlArray("WallPosts")]
    [XmlArrayItem("WallPost", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> wallpost_general;

    public TemplateWallPostGeneral() {

    }
    public TemplateWallPostGeneral LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateWallPostGeneral));
        using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateWallPostGeneral;
        }
    }
}


/// <summary>
/// The status-update wrappers from here on share one shape,
/// &lt;StatusUpdates&gt;&lt;StatusUpdate&gt;…, under a root named after each class, and
/// WallPostTemplates loads none of them.
/// </summary>
public class TemplateWorkPositive {
    [XmlArray("StatusUpdates")]
    [XmlArrayItem("StatusUpdate", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> work_positive;

    public TemplateWorkPositive() {

    }
    /// <summary>
    /// Like every LoadList here, returns a fresh instance instead of filling this one, so callers
    /// must keep the returned value.
    /// </summary>
    public TemplateWorkPositive LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateWorkPositive));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateWorkPositive;
        }
    }
}

/// <summary>
/// Same StatusUpdates shape; the file's root must be TemplateWorkNegative.
/// </summary>
public class TemplateWorkNegative {
    [XmlArray("StatusUpdates")]
    [XmlArrayItem("StatusUpdate", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> work_negative;

    public TemplateWorkNegative() {

    }
    public TemplateWorkNegative LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateWorkNegative));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateWorkNegative;
        }
    }
}

public class TemplateVaguebookFeelings {
    [XmlArray("StatusUpdates")]
    [XmlArrayItem("StatusUpdate", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> vaguebook_feelings;

    public TemplateVaguebookFeelings() {

    }
    public TemplateVaguebookFeelings LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateVaguebookFeelings));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateVaguebookFeelings;
        }
    }
}

/// <summary>
/// Same shape as the other vaguebook wrappers, with the root element TemplateVaguebookQuotes.
/// </summary>
public class TemplateVaguebookQuotes {
    [XmlArray("StatusUpdates")]
    [XmlArrayItem("StatusUpdate", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> vaguebook_quotes;

    public TemplateVaguebookQuotes() {

    }
    public TemplateVaguebookQuotes LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateVaguebookQuotes));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateVaguebookQuotes;
        }
    }
}

public class TemplateVaguebookLyrics {
    [XmlArray("StatusUpdates")]
    [XmlArrayItem("StatusUpdate", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> vaguebook_lyrics;

    public TemplateVaguebookLyrics() {

    }
    public TemplateVaguebookLyrics LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateVaguebookLyrics));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateVaguebookLyrics;
        }
    }
}

public class TemplateEventsDumped {
    [XmlArray("StatusUpdates")]
    [XmlArrayItem("StatusUpdate", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> events_dumped;

    public TemplateEventsDumped() {

    }
    public TemplateEventsDumped LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateEventsDumped));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateEventsDumped;
        }
    }
}

/// <summary>
/// Each LoadList builds its own XmlSerializer per call and opens the file with FileShare.Read, so
/// other readers of the same file are not blocked while it loads.
/// </summary>
public class TemplateEventsNewRelationship {
    [XmlArray("StatusUpdates")]
    [XmlArrayItem("StatusUpdate", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> events_newrelationship;

    public TemplateEventsNewRelationship() {

    }
    public TemplateEventsNewRelationship LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateEventsNewRelationship));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateEventsNewRelationship;
        }
    }
}

public class TemplateEventsPassiveAggressive {

    [XmlArray("StatusUpdates")]
    [XmlArrayItem("StatusUpdate", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> events_passiveaggressive;

    public TemplateEventsPassiveAggressive() {

    }
    public TemplateEventsPassiveAggressive LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateEventsPassiveAggressive));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateEventsPassiveAggressive;
        }
    }
}

/// <summary>
/// Same StatusUpdates layout; the root element is TemplateNPCBabbles, and the field name
/// npcs_babble does not appear in the file.
/// </summary>
public class TemplateNPCBabbles {
    [XmlArray("StatusUpdates")]
    [XmlArrayItem("StatusUpdate", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> npcs_babble;

    public TemplateNPCBabbles() {

    }
    public TemplateNPCBabbles LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateNPCBabbles));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateNPCBabbles;
        }
    }
}

public class TemplateNPCBigoted {
    [XmlArray("StatusUpdates")]
    [XmlArrayItem("StatusUpdate", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> npcs_bigoted;

    public TemplateNPCBigoted() {

    }
    public TemplateNPCBigoted LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateNPCBigoted));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateNPCBigoted;
        }
    }
}

/// <summary>
/// The field is named system, but the XML never uses that name; the file still needs the
/// StatusUpdates element and a TemplateSystem root.
/// </summary>
public class TemplateSystem {
    [XmlArray("StatusUpdates")]
    [XmlArrayItem("StatusUpdate", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> system;

    public TemplateSystem() {

    }
    public TemplateSystem LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateSystem));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateSystem;
        }
    }
}

public class TemplateInterests {
    [XmlArray("StatusUpdates")]
    [XmlArrayItem("StatusUpdate", typeof(SBInputTemplateItem))]
    public List<SBInputTemplateItem> interests;

    public TemplateInterests() {

    }
    public TemplateInterests LoadList(string path) {

        XmlSerializer serializer = new XmlSerializer(typeof(TemplateInterests));
        using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
            return serializer.Deserialize(stream) as TemplateInterests;
        }
    }
}
