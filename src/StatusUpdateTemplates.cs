/*
 * Loads the Spacebook status-update template lists from XML files under StreamingAssets and
 * answers lookups from them. Load must run before getItem, ChooseList, getRandomItem or getItems,
 * because the fifteen holder fields stay null until then. ChooseList maps a statusCategories value
 * to the list held by one holder. getItem searches that list by ID, getItems filters it by
 * subcategory and a character's requirements, and getRandomItem picks one of the filtered items.
 * Each holder class mirrors one file's XML shape and reads the file through its LoadList.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class StatusUpdateTemplates
{
    /// <summary>
    /// Each field holds one deserialized file, and its list is what ChooseList returns for the
    /// matching category.
    /// </summary>
    public TemplatePeopleFlirts template_people_flirts;
    public TemplatePeopleInsults template_people_insults;
    public TemplatePeopleGeneral template_people_general;

    public TemplateWorkPositive template_work_positive;
    public TemplateWorkNegative template_work_negative;

    public TemplateVaguebookFeelings template_vaguebook_feelings;
    public TemplateVaguebookQuotes template_vaguebook_quotes;
    public TemplateVaguebookLyrics template_vaguebook_lyrics;

    public TemplateEventsDumped template_events_dumped;
    public TemplateEventsNewRelationship template_events_newrelationship;
    public TemplateEventsPassiveAggressive template_events_passiveaggressive;

    public TemplateNPCBabbles template_npcs_babble;
    public TemplateNPCBigoted template_npcs_bigoted;

    public TemplateSystem template_system;
    public TemplateInterests template_interests;

    public StatusUpdateTemplates()
    {

    }

    /// <summary>
    /// Builds the fifteen file paths and replaces each holder with the object read from its file,
    /// then returns this for chaining.
    /// </summary>
    public StatusUpdateTemplates Load()
    {
        //PEOPLE
        string pathPeopleFlirts = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/people_flirts.xml");
        string pathPeopleInsults = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/people_insults.xml");
        string pathPeopleGeneral = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/people_general.xml");

        //WORK
        string pathWorkPositive = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/work_positive.xml");
        string pathWorkNegative = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/work_negative.xml");

        //VAGUEBOOK
        string pathVaguebookFeelings = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/vaguebook_feelings.xml");
        string pathVaguebookQuotes = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/vaguebook_quotes.xml");
        string pathVaguebookLyrics = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/vaguebook_lyrics.xml");

        //EVENTS
        string pathEventsDumped = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/events_dumped.xml");
        string pathEventsNewRelationship = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/events_newrelationship.xml");
        string pathEventsPassiveAggressive = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/events_passiveaggressive.xml");

        //NPC
        string pathNPCBabbles = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/npcs_babble.xml");
        string pathNPCBigoted = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/npcs_bigoted.xml");

        //SYSTEM
        string pathSystem = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/system.xml");
        string pathInterests = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/npcs_interests.xml");

        // These instances exist only so LoadList can be called on them. Each is replaced by the
        // new object that LoadList returns.
        template_people_flirts = new TemplatePeopleFlirts();
        template_people_insults = new TemplatePeopleInsults();
        template_people_general = new TemplatePeopleGeneral();
        template_work_positive = new TemplateWorkPositive();
        template_work_negative = new TemplateWorkNegative();
        template_vaguebook_feelings = new TemplateVaguebookFeelings();
        template_vaguebook_lyrics = new TemplateVaguebookLyrics();
        template_vaguebook_quotes = new TemplateVaguebookQuotes();
        template_events_dumped = new TemplateEventsDumped();
        template_events_newrelationship = new TemplateEventsNewRelationship();
        template_events_passiveaggressive = new TemplateEventsPassiveAggressive();
        template_npcs_babble = new TemplateNPCBabbles();
        template_npcs_bigoted = new TemplateNPCBigoted();
        template_system = new TemplateSystem();
        template_interests = new TemplateInterests();

        // LoadList opens with FileMode.Open, so a missing file throws and stops Load. The holders
        // after it keep their placeholder objects, whose lists are null.
        template_people_flirts = template_people_flirts.LoadList(pathPeopleFlirts);
        template_people_insults = template_people_insults.LoadList(pathPeopleInsults);
        template_people_general = template_people_general.LoadList(pathPeopleGeneral);
        template_work_positive = template_work_positive.LoadList(pathWorkPositive);
        template_work_negative = template_work_negative.LoadList(pathWorkNegative);
        template_vaguebook_feelings = template_vaguebook_feelings.LoadList(pathVaguebookFeelings);
        template_vaguebook_quotes = template_vaguebook_quotes.LoadList(pathVaguebookQuotes);
        template_vaguebook_lyrics = template_vaguebook_lyrics.LoadList(pathVaguebookLyrics);
        template_events_dumped = template_events_dumped.LoadList(pathEventsDumped);
        template_events_newrelationship = template_events_newrelationship.LoadList(pathEventsNewRelationship);
        template_events_passiveaggressive = template_events_passiveaggressive.LoadList(pathEventsPassiveAggressive);
        template_npcs_babble = template_npcs_babble.LoadList(pathNPCBabbles);
        template_npcs_bigoted = template_npcs_bigoted.LoadList(pathNPCBigoted);
        template_system = template_system.LoadList(pathSystem);
        template_interests = template_interests.LoadList(pathInterests);

        return this;
    }

    /// <summary>
    /// Returns the first item in the category's list whose ID matches, or null if none matches. An
    /// unmapped category also gives null, because ChooseList returns an empty list for it.
    /// </summary>
    public SBInputTemplateItem getItem(int ID, Spacebook.statusCategories category)
    {
        List<SBInputTemplateItem> list = ChooseList(category);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].ID == ID)
            {
                return list[i];
            }
        }
        return null;
    }

    public List<SBInputTemplateItem> ChooseList(Spacebook.statusCategories category)
    {
        // Categories with no case, such as none, return this fresh empty list. Mapped categories
        // return the holder's own list, not a copy, so changes made by a caller affect the loaded
        // templates.
        List<SBInputTemplateItem> list = new List<SBInputTemplateItem>();

        switch (category)
        {
            // People
            case Spacebook.statusCategories.people_flirts: { list = template_people_flirts.people_flirts;} break;
            case Spacebook.statusCategories.people_insults: { list = template_people_insults.people_insults; } break;
            case Spacebook.statusCategories.people_general: { list = template_people_general.people_general; } break;
            // Interests
            case Spacebook.statusCategories.interests: { list = template_interests.interests; } break;
            // Work
            case Spacebook.statusCategories.work_positive: { list = template_work_positive.work_positive; } break;
            case Spacebook.statusCategories.work_negative: { list = template_work_negative.work_negative; } break;
            // Vaguebook
            case Spacebook.statusCategories.vaguebook_feelings: { list = template_vaguebook_feelings.vaguebook_feelings; } break;
            case Spacebook.statusCategories.vaguebook_quotes: { list = template_vaguebook_quotes.vaguebook_quotes; } break;
            case Spacebook.statusCategories.vaguebook_lyrics: { list = template_vaguebook_lyrics.vaguebook_lyrics; } break;
            // Events
            case Spacebook.statusCategories.events_dumped: { list = template_events_dumped.events_dumped; } break;
            case Spacebook.statusCategories.events_newrelationship: { list = template_events_newrelationship.events_newrelationship; } break;
            case Spacebook.statusCategories.events_passiveaggressive: { list = template_events_passiveaggressive.events_passiveaggressive; } break;
            // NPCS
            case Spacebook.statusCategories.npcs_babble: { list = template_npcs_babble.npcs_babble; } break;
            case Spacebook.statusCategories.npcs_bigoted: { list = template_npcs_bigoted.npcs_bigoted; } break;
            // System
            case Spacebook.statusCategories.system: { list = template_system.system; } break;
        };

        return list;
    }

    /// <summary>
    /// Returns the ID of a random eligible item, or -1 if there is none. Range with integer bounds
    /// excludes the maximum, so with 3 items the index is 0, 1 or 2.
    /// </summary>
    public int getRandomItem(Spacebook.statusCategories category, string subcategory, Character c)
    {
        List<SBInputTemplateItem> items = getItems(category, subcategory, c);

        if (items.Count > 0)
        {
            int randItem = UnityEngine.Random.Range(0, items.Count);

            return items[randItem].ID;
        }

        return -1;
    }

    /// <summary>
    /// Returns a new list of the category's items whose Subcategory matches exactly, filtered by
    /// c's requirements. Removing items from the result leaves the templates as they were.
    /// </summary>
    public List<SBInputTemplateItem> getItems(Spacebook.statusCategories category, string subcategory, Character c)
    {
        List<SBInputTemplateItem> list = ChooseList(category);

        List<SBInputTemplateItem> returnedItems = new List<SBInputTemplateItem>();

        for (int i = 0; i < list.Count; i++)
        {
            // String equality here is ordinal and case-sensitive, so the subcategory must match
            // the XML text exactly.
            if (list[i].Subcategory == subcategory)
            {
                // A null character skips the requirement checks and returns every item in the
                // subcategory.
                if (c == null)
                {
                    returnedItems.Add(list[i]);

                }
                else if (list[i].Requirements != null)
                {
                    // Items with requirements are kept only when the character passes
                    // DoRequirements. Items with no requirements always pass.
                    if (c.DoRequirements(list[i].Requirements))
                    {
                        returnedItems.Add(list[i]);
                    }
                }
                else
                {
                    returnedItems.Add(list[i]);
                }
            }
        }

        return returnedItems;
    }  
}

/// <summary>
/// Maps a file with a root element named after the class, containing a StatusUpdates element whose
/// StatusUpdate children become people_flirts.
/// </summary>
public class TemplatePeopleFlirts
{
    [XmlArray("StatusUpdates"), XmlArrayItem(typeof(SBInputTemplateItem), ElementName = "StatusUpdate")]
    public List<SBInputTemplateItem> people_flirts;
    
    public TemplatePeopleFlirts()
    {

    }

    /// <summary>
    /// Opens the file read-only and lets others read it at the same time. It returns a new
    /// deserialized object and leaves this instance unchanged.
    /// </summary>
    public TemplatePeopleFlirts LoadList(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(TemplatePeopleFlirts));
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return serializer.Deserialize(stream) as TemplatePeopleFlirts;
        }
    }
}

/// <summary>
/// Has the same XML shape as the flirts holder, with the StatusUpdate items read into
/// people_insults.
/// </summary>
public class TemplatePeopleInsults
{
    [XmlArray("StatusUpdates"), XmlArrayItem(typeof(SBInputTemplateItem), ElementName = "StatusUpdate")]
    public List<SBInputTemplateItem> people_insults;

    public TemplatePeopleInsults()
    {

    }
    
    /// <summary>
    /// Returns a new object read from path. A missing file throws, because the stream opens with
    /// FileMode.Open.
    /// </summary>
    public TemplatePeopleInsults LoadList(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(TemplatePeopleInsults));
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return serializer.Deserialize(stream) as TemplatePeopleInsults;
        }
    }
}

/// <summary>
/// Has the same XML shape as the other holders, with the StatusUpdate items read into
/// people_general.
/// </summary>
public class TemplatePeopleGeneral
{
    [XmlArray("StatusUpdates"), XmlArrayItem(typeof(SBInputTemplateItem), ElementName = "StatusUpdate")]
    public List<SBInputTemplateItem> people_general;

    public TemplatePeopleGeneral()
    {

    }

    /// <summary>
    /// Returns a new object read from path. The stream is disposed when the using block ends, even
    /// if deserialization throws.
    /// </summary>
    public TemplatePeopleGeneral LoadList(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(TemplatePeopleGeneral));
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return serializer.Deserialize(stream) as TemplatePeopleGeneral;
        }
    }
}
