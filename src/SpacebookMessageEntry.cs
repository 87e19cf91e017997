/*
 * Stores Spacebook private messages and the player's message threads, and saves them to an
 * encrypted XML file. SpacebookMessageEntry builds its text from message template lines or from
 * one story template. It puts the receiver's first name in place of [TARGET] and upper-cases text
 * from Succubus senders. SpacebookMessages.SendMessage appends an entry whose ID equals its list
 * index, records it in the receiver's unread list and the sender's sent list, and files it into a
 * thread on thePlayer when either side is ID 0. GetMessage finds entries by indexing with that ID,
 * so entries must only ever be appended.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class SpacebookMessageEntry
{
	[XmlAttribute("ID")]
    public int EntryID;
    public int SenderID;
    public int ReceiverID;
    /// <summary>
    /// An ordered list of message template IDs. getText joins all of them, while getPreviewText
    /// reads only the first two.
    /// </summary>
    public int[] TemplateLineIDs;
    public bool Deleted;
    public bool isStoryMsg;
    /// <summary>
    /// Used only when isStoryMsg is true. A value of -1 makes the message fall back to
    /// TemplateLineIDs.
    /// </summary>
    public int StoryMsgID;
    public DateTime Timestamp;
    public int Turn;

    public SpacebookMessageEntry()
    {

    }

    /// <summary>
    /// Joins the lines in order, each followed by a space. For example, "Hi [TARGET]." and "See
    /// you." become "Hi &lt;receiver's first name&gt;. See you. " with a trailing space.
    /// </summary>
    public string getText()
    {
        string rtnString = string.Empty;
       
        if (!isStoryMsg || StoryMsgID == -1)
        {
            foreach (int templateLine in TemplateLineIDs)
            {
                rtnString += ReplaceTargetText(GameMain.Instance.messageTemplates.getItem(templateLine).Text) + " ";
            }
        }
        else
        {
            rtnString = ReplaceTargetText(GameMain.Instance.storyMessageTemplates.getItem(StoryMsgID).Text);
        }

        // Upper-casing runs after the name is inserted, so the receiver's name is capitalised too.
        if (GameMain.Instance.GetCharacter(SenderID).SpeciesID == (int)Character.SpeciesType.Succubus)
        {
            rtnString = rtnString.ToUpper();
        }

        return rtnString;
    }

    /// <summary>
    /// A template message needs at least two entries in TemplateLineIDs, because both indexes are
    /// read directly.
    /// </summary>
    public string getPreviewText()
    {
        string rtnString = string.Empty;

        if (!isStoryMsg || StoryMsgID == -1)
        {
            rtnString += ReplaceTargetText(GameMain.Instance.messageTemplates.getItem(TemplateLineIDs[0]).Text) + " ";
            rtnString += ReplaceTargetText(GameMain.Instance.messageTemplates.getItem(TemplateLineIDs[1]).Text) + " ";
            // The text is cut to at most 100 characters. Two lines joining to 132 characters keep
            // their first 100, while a 40-character result stays whole.
            int numChars = 100;
            if (rtnString.Length > 100)
            {
                numChars = 100;
            }
            else
            {
                numChars = rtnString.Length;
            }
            rtnString = rtnString.Substring(0, numChars);
            // The suffix is added even when nothing was cut.
            rtnString += "... [CLICK TO READ FULL MESSAGE]";
        }
        else
        {
            rtnString = ReplaceTargetText(GameMain.Instance.storyMessageTemplates.getItem(StoryMsgID).Text);
            int numChars = 100;
            if (rtnString.Length > 100)
            {
                numChars = 100;
            }
            else
            {
                numChars = rtnString.Length;
            }
            rtnString = rtnString.Substring(0, numChars);
            rtnString += "... [CLICK TO READ FULL MESSAGE]";
        }

        if (GameMain.Instance.GetCharacter(SenderID).SpeciesID == (int)Character.SpeciesType.Succubus)
        {
            rtnString = rtnString.ToUpper();
        }

        return rtnString;
    }

    public string getTimestamp()
    {
        return this.Timestamp.ToLongDateString();
    }

    protected string ReplaceTargetText(string text)
    {
        // Every occurrence of the exact, case-sensitive token is replaced.
        string returnText = text.Replace("[TARGET]", GameMain.Instance.GetCharacter(ReceiverID).FirstName);
        return returnText;
    }
}

/// <summary>
/// Saved as a SpacebookMessagesCollection root holding a Messages element with one Message child
/// per entry.
/// </summary>
[XmlRoot("SpacebookMessagesCollection")]
public class SpacebookMessages
{
    [XmlArray("Messages"), XmlArrayItem("Message")]
    public List<SpacebookMessageEntry> Messages;

    public SpacebookMessages()
    {

    }

    /// <summary>
    /// Starts with an empty message list and writes it straight to path, overwriting any existing
    /// file.
    /// </summary>
    public SpacebookMessages Initialize(string path)
    {
        List<SpacebookMessageEntry> messages = new List<SpacebookMessageEntry>();
        this.Messages = messages;
        return Save(path);
    }

    /// <summary>
    /// Returns a newly deserialized object and leaves this instance unchanged, so callers must use
    /// the return value.
    /// </summary>
    public SpacebookMessages Load(string path)
    {
        Debug.Log("[Loading Spacebook Messages...]");
        XmlSerializer serializer = new XmlSerializer(typeof(SpacebookMessages));
        using (StreamReader reader = new StreamReader(path))
        {
            string xml = reader.ReadToEnd();
            reader.Close();
            // The file holds encrypted text, so it must be decrypted before XmlSerializer can read
            // it.
            xml = Utility.DecryptXML(xml);
            return serializer.Deserialize(new StringReader(xml)) as SpacebookMessages;
        }
    }    

    /// <summary>
    /// The object is serialized to a string in memory first, then encrypted and written as UTF-8.
    /// FileMode.Create truncates any existing file.
    /// </summary>
    public SpacebookMessages Save(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(SpacebookMessages));
        using (StringWriter textWriter = new StringWriter())
        {
            using (FileStream fStream = new FileStream(path, FileMode.Create))
            {
                serializer.Serialize(textWriter, this);
                string xml = textWriter.ToString();
                xml = Utility.EncryptXML(xml);

                // The byte count comes from the same UTF-8 encoding, so exactly the encoded length
                // is written.
                fStream.Write(UTF8Encoding.UTF8.GetBytes(xml), 0, UTF8Encoding.UTF8.GetByteCount(xml));
                fStream.Close();
            }
            textWriter.Close();
        }

        return this;
    }

    /// <summary>
    /// Gives the new thread an ID equal to the current number of threads, so IDs run 0, 1, 2 as
    /// threads are added. The thread starts with the given message ID as its only entry.
    /// </summary>
    private void CreateNewMessageThread(int friendID, int lastMsgID)
    {
        // find thread highest ID, add one!
        int largestThreadID = 0;
        if (GameMain.Instance.thePlayer.MessageThreads != null)
        {
            largestThreadID += GameMain.Instance.thePlayer.MessageThreads.Count;
        }
        else
        {
            GameMain.Instance.thePlayer.MessageThreads = new List<CharacterSBMsgThread>();
        }
        CharacterSBMsgThread cSBMT = new CharacterSBMsgThread();
        cSBMT.ThreadID = largestThreadID;
        cSBMT.FriendID = friendID;
        cSBMT.Messages = new List<int>();
        cSBMT.Messages.Add(lastMsgID);
        GameMain.Instance.thePlayer.MessageThreads.Add(cSBMT);
    }

    /// <summary>
    /// Creates the entry and indexes it in both characters' lists. It then threads it on the player
    /// when either side is 0. A message received by the player also shows a notice, plays sounds
    /// and records the turn.
    /// </summary>
    public SpacebookMessageEntry SendMessage(int SenderID, int ReceiverID, int[] TemplateLineIDs, bool isStoryMsg = false, int StoryMsgID = -1)
    {
        Character fromReceiver = GameMain.Instance.GetCharacter(ReceiverID);
        Character fromSender = GameMain.Instance.GetCharacter(SenderID);

        // Find largest ID
        int largestID = 0;
        // The new ID is the current count, so with 5 stored messages the new entry gets ID 5 and
        // sits at index 5.
        if (Messages != null)
        {
            largestID += Messages.Count;
        }
        else
        {
            Messages = new List<SpacebookMessageEntry>();
        }

        SpacebookMessageEntry newEntry = new SpacebookMessageEntry();
        newEntry.EntryID = largestID;
        newEntry.SenderID = SenderID;
        newEntry.ReceiverID = ReceiverID;
        newEntry.TemplateLineIDs = TemplateLineIDs;
        
        newEntry.Timestamp = GameMain.Instance.theStation.stationTime;
        newEntry.isStoryMsg = isStoryMsg;
        newEntry.StoryMsgID = StoryMsgID;
        newEntry.Turn = GameMain.Instance.theStation.TurnsTaken;
        Messages.Add(newEntry);

        // update received and sent lists
        fromReceiver.mySpacebook.UnreadMessages.Add(newEntry.EntryID);
        fromSender.mySpacebook.SentMessages.Add(newEntry.EntryID);

        // New thread? if SenderID == playerID create a new thread associated with the friend.
        // if ReceiverID == playerID create a new thread associated with the friend.

        // Player sending a message, add to thread. Has thread already got a record of a message from the character
        // Or does it need creation?
        if (SenderID == 0)
        {
            bool threadExists = false;
            for (int i = 0; i < GameMain.Instance.thePlayer.MessageThreads.Count; i++)
            {
                if (GameMain.Instance.thePlayer.MessageThreads[i].FriendID == ReceiverID)
                {
                    threadExists = true;

                    // remove last message from out sent message queue - it is now included in this thread
                    int lastMsgID = GameMain.Instance.thePlayer.MessageThreads[i].Messages[GameMain.Instance.thePlayer.MessageThreads[i].Messages.Count - 1];
                    // Only the thread's newest message stays in the player's SentMessages, so each
                    // thread is counted once there. If the previous last message was received
                    // rather than sent, nothing is removed.
                    if (fromSender.mySpacebook.SentMessages.Contains(lastMsgID))
                    {
                        fromSender.mySpacebook.SentMessages.Remove(lastMsgID);
                    }
                    GameMain.Instance.thePlayer.MessageThreads[i].Messages.Add(largestID);
                    break;
                }
            }
            if (!threadExists)
            {
                CreateNewMessageThread(ReceiverID, largestID);
            }
        }
        // receiving a message, new message thread?
        else if (ReceiverID == 0)
        {
            bool threadExists = false;
            for (int i = 0; i < GameMain.Instance.thePlayer.MessageThreads.Count; i++)
            {
                if (GameMain.Instance.thePlayer.MessageThreads[i].FriendID == SenderID)
                {
                    // make sure hidden is false - might have 'deleted' a thread and just got a message from that character that needs adding to it.
                    GameMain.Instance.thePlayer.MessageThreads[i].hidden = false;
                    threadExists = true;
                    GameMain.Instance.thePlayer.MessageThreads[i].Messages.Add(largestID);
                    break;
                }
            }
            if (!threadExists)
            {
                CreateNewMessageThread(SenderID, largestID);
            }
            // display a message
            MessageManager.Instance().DisplayMessage(GameMain.Instance.npcs.GetNPC(SenderID), " HAS SENT YOU A MESSAGE.");
            // Range(0, 2) yields 0 or 1, picking one of the two voice files
            // messageReceived1 and messageReceived2, which are adjacent in the enum.
            int msgSoundNo = UnityEngine.Random.Range(0, 2);
            // The enum value's name is used to find a scene GameObject, which must exist and carry
            // an AudioSource.
            AudioSource source = GameObject.Find(((VOManager.VOFiles)((int)VOManager.VOFiles.messageReceived1 + msgSoundNo)).ToString()).GetComponent<AudioSource>();
            GameMain.Instance.guiController.windows.CreateNoticePopup("NEW MESSAGE FROM " + GameMain.Instance.npcs.GetNPC(SenderID).GetFullName().ToUpper() + "!", source);

            // Enhancement: Sound for a message.
            AudioSource triumphSound = GameObject.Find("Triumph3").GetComponent<AudioSource>();
            // This plays alongside the voice clip passed to the popup.
            triumphSound.Play();

            // The station records the turn of the latest message the player received.
            GameMain.Instance.theStation.Turn_LastMessageReceived = GameMain.Instance.theStation.TurnsTaken;

        }

        return newEntry;
    }

    public SpacebookMessageEntry GetMessage(int ID)
    {
        // The ID is used as a list index, so an ID outside the list throws rather than returning
        // null.
        if (Messages[ID] != null)
        {
            return Messages[ID];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Looks up each message ID in SentMessages and counts those addressed to ID. Every ID must be
    /// a valid index into Messages.
    /// </summary>
    public int CountUnreadMessagesTo(int ID, List<int> SentMessages)
    {
        int count = 0;
        for (int i = 0; i < SentMessages.Count; i++)
        {
            SpacebookMessageEntry entry = GetMessage(SentMessages[i]);
            if (entry.ReceiverID == ID)
            {
                count++;
            }
        }
        return count;
    }
}
