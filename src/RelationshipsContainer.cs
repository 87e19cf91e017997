/*
 * Holds the relationship records between pairs of characters and stores them in an encrypted XML
 * file. ID 0 stands for the player, as the player-specific branches show. Initialize builds a
 * fresh list from job data and saves it, and Load reads a saved list back; one of them must run
 * before any query, because the constructor leaves Relationships unset. The queries look up each
 * pair in either order and filter by the spacebook flag, by strength or by whether the other party
 * is dead. The friend and dating methods change both characters' request lists, the shared record,
 * the characters' status fields and spacebook posts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Save and Load both serialize this type, so a saved file must have this root element name to
/// load.
/// </summary>
[XmlRoot("RelationshipsCollection")]
public class RelationshipsContainer {

    /// <summary>
    /// Holds at most one record per unordered pair only as long as callers keep it so: the lookups
    /// match (a,b) and (b,a) to the same record, but AddRelationship in create mode never checks
    /// for an existing pair.
    /// </summary>
    [XmlArray("Relationships"),XmlArrayItem("Relationship")]
    public List<Relationship> Relationships;


    /// <summary>
    /// XmlIgnore keeps this out of the file, but XmlSerializer runs the parameterless constructor
    /// when it deserializes, so loaded containers still get the three entries added there.
    /// </summary>
    [XmlIgnore]
    public List<string> InteractionTypes;

    public RelationshipsContainer() {
        InteractionTypes = new List<string>();
        InteractionTypes.Add("Flirt");
        InteractionTypes.Add("Insult");
        InteractionTypes.Add("General");
    }

    /// <summary>
    /// Works in two modes. With definitelyDoesntExist true it appends a new record and sets its
    /// spacebook flag, and it trusts the caller that the pair is not already stored. With false it
    /// never creates anything and ignores spacebook: it returns a matching record in either order,
    /// or null. Equal IDs return null in both modes. For example, AddRelationship(3, 5, true,
    /// false) with a stored (5, 3) record returns that record.
    /// </summary>
    public Relationship AddRelationship(int id1, int id2, bool spacebook, bool definitelyDoesntExist) {

        if (id1 == id2) {
            return null;
        }

        if (definitelyDoesntExist) {
            Relationship newRelationship = new Relationship(id1, id2);
            newRelationship.isSpacebookFriends = spacebook;
            Relationships.Add(newRelationship);
            return newRelationship;
        } else {
            // The first record found wins, whichever way round its two IDs are stored.
            foreach (Relationship relationship in Relationships) {
                if (relationship.CharacterID_1 == id1 && relationship.CharacterID_2 == id2) {
                    return relationship;
                } else if (relationship.CharacterID_2 == id1 && relationship.CharacterID_1 == id2) {
                    return relationship;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Throws away any existing records and rebuilds them from the station's job assignments. It
    /// then writes the file at path and returns this, so the call can be chained.
    /// </summary>
    public RelationshipsContainer Initialize(string path, NPCContainer npcs, StationJobRecords stationJobRecord, JobsContainer jobs) {
        Relationships = new List<Relationship>();
        int startingNPCFriends=0;
        // Links the player to the first three initial coworkers in list order; the break comes
        // right after the third add.
        foreach (NPC e in stationJobRecord.InitialPlayerCoworkers) {
            this.AddRelationship(0, e.ID, true, true);
            startingNPCFriends++;
            if (startingNPCFriends >= 3) {
                break;
            }
            
        }
        foreach (NPC e in npcs.NPCs) {
            int bossID=0;
            // bossID ends up as the NPCID of the last station job record whose JobID equals the
            // BossJobID of this NPC's job. It stays 0 when no record matches.
            for(int i=0;i <stationJobRecord.stationJobRecords.Count;i++){
                 int bossJobID = jobs.getJob(e.myJob.JobID).BossJobID;
                 for (int j = 0; j < stationJobRecord.stationJobRecords.Count; j++) {
                     if (stationJobRecord.stationJobRecords[j].JobID == bossJobID) {
                         bossID = stationJobRecord.stationJobRecords[j].NPCID;
                     }
                 }
                 
                }

                // Gives the IDs of everyone holding this NPC's job, plus the boss. List.Remove
                // drops only the first entry equal to 0, whether that 0 is the player or the
                // default boss ID.
                List<int> npcIDs = stationJobRecord.GetWorkersJob(e.myJob.JobID);
            npcIDs.Add(bossID);
            npcIDs.Remove(0);
            for (int i = 0; i < npcIDs.Count; i++) {
                // Skipped when the pair already has a record, so an NPC sharing a job with another
                // gets one record, and an NPC that is its own boss or listed among its coworkers gets
                // nothing, because AddRelationship refuses equal IDs.
                if (!hasRelationship(e.ID, npcIDs[i])) {
                    this.AddRelationship(e.ID, npcIDs[i], true, true);
                }
            }
            int randomNPC = npcs.GetRandomNPC().ID;
            if (randomNPC != e.ID) {
                this.AddRelationship(randomNPC, e.ID, true, false);
            }
            randomNPC = npcs.GetRandomNPC().ID;
            if (randomNPC != e.ID) {
                this.AddRelationship(randomNPC, e.ID, true, false);
            }
        }
        // Saves right away, so the freshly built list is on disk before the container is returned.
        return this.Save(path);
    }

    /// <summary>
    /// Returns a new deserialized container and does not fill this one, so the caller must use the
    /// return value. The whole file is read and passed through Utility.DecryptXML before parsing. A
    /// missing file makes the StreamReader constructor throw.
    /// </summary>
    public RelationshipsContainer Load(string path) {
        string xml;
        Debug.Log("[Loading relationships...]");
        XmlSerializer serializer;
        serializer = new XmlSerializer(typeof(RelationshipsContainer));
        using (StreamReader streamReader = new StreamReader(path)) {
            xml = streamReader.ReadToEnd();
            streamReader.Close();

            xml = Utility.DecryptXML(xml);

            return serializer.Deserialize(new StringReader(xml)) as RelationshipsContainer;
        }

    }

    /// <summary>
    /// Serializes to a string first, then encrypts it with Utility.EncryptXML and writes it as
    /// UTF-8 bytes. FileMode.Create creates the file or truncates an existing one. GetByteCount
    /// gives the same length as the GetBytes array, so the whole text is written.
    /// </summary>
    public RelationshipsContainer Save(string path) {
        XmlSerializer serializer = new XmlSerializer(typeof(RelationshipsContainer));
        using (StringWriter textWriter = new StringWriter()) {
            using (FileStream fs = new FileStream(path, FileMode.Create)) {
                serializer.Serialize(textWriter, this);
                string save = textWriter.ToString();
                save = Utility.EncryptXML(save);
                fs.Write(System.Text.Encoding.UTF8.GetBytes(save), 0, System.Text.Encoding.UTF8.GetByteCount(save));
                fs.Close();
            }
            textWriter.Close();
        }
        return this;
    }

    /// <summary>
    /// Unlike hasRelationship, this lookup adds a new non-spacebook record when the pair is
    /// missing. For two different IDs it never returns null, and every call with an unknown pair
    /// makes the list longer. For equal IDs the create call refuses, so the result is null.
    /// </summary>
    public Relationship GetRelationship(int id, int id2) {

        foreach (Relationship relationship in Relationships) {
            if (relationship.CharacterID_1 == id && relationship.CharacterID_2 == id2) {
                return relationship;
            } else if (relationship.CharacterID_2 == id && relationship.CharacterID_1 == id2) {
                return relationship;
            }
        }

        return this.AddRelationship(id, id2, false, true);
    }

    /// <summary>
    /// A lookup with no side effects that matches the pair in either order; use it instead of
    /// GetRelationship when the list must not grow.
    /// </summary>
    public bool hasRelationship(int id, int id2) {
        for (int i = 0; i < Relationships.Count; i++) {
            if (Relationships[i].CharacterID_1 == id && Relationships[i].CharacterID_2 == id2) {
                return true;
            } else if (Relationships[i].CharacterID_1 == id2 && Relationships[i].CharacterID_2 == id) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Intersects the two living-acquaintance ID lists by comparing every pair of entries. Contains
    /// keeps each shared character once. For example, if id1 knows {4, 7} and id2 knows {7, 9}, the
    /// result holds only character 7.
    /// </summary>
    public List<Character> GetMutualAcquaintancesFor(int id1, int id2) {
        List<Character> ret = new List<Character>();
        List<int> records1 = GetAcquaintanceIDsFor(id1);
        List<int> records2 = GetAcquaintanceIDsFor(id2);

        foreach (int rec1 in records1) {
            foreach (int rec2 in records2) {
                if (rec1 == rec2) {
                    Character ch = GameMain.Instance.GetCharacter(rec1);
                    if (!ret.Contains(ch)) {
                        ret.Add(ch);
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Same intersection over the living spacebook friend IDs of both characters.
    /// </summary>
    public List<Character> GetMutualSpacebookFriendsFor(int id1, int id2) {
        List<Character> ret = new List<Character>();
        List<int> records1 = GetSpacebookFriendIDsFor(id1);
        List<int> records2 = GetSpacebookFriendIDsFor(id2);

        foreach (int rec1 in records1) {
            foreach (int rec2 in records2) {
                if (rec1 == rec2) {
                    Character ch = GameMain.Instance.GetCharacter(rec1);
                    if (!ret.Contains(ch)) {
                        ret.Add(ch);
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Starts from every spacebook friend of id1 that is in the NPC list, and removes those that
    /// also appear in both living-friend ID lists. Dead friends of id1 never reach the ID lists, so
    /// they stay in the result. For example, if id1's friends are {4, 7} and id2's are {7}, the
    /// result is [4].
    /// </summary>
    public List<Character> GetSpacebookFriendsBesidesMutualFor(int id1, int id2) {
        List<Character> ret = GetSpacebookFriendsFor(id1);
        List<int> records1 = GetSpacebookFriendIDsFor(id1);
        List<int> records2 = GetSpacebookFriendIDsFor(id2);

        foreach (int rec1 in records1) {
            foreach (int rec2 in records2) {
                if (rec1 == rec2) {
                    Character ch = GameMain.Instance.GetCharacter(rec1);
                    ret.Remove(ch);
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Collects the other party of each record that involves id, skips dead characters and keeps
    /// each character once. It reads isDead without a null check, so every stored ID must resolve
    /// through GetCharacter.
    /// </summary>
    public List<Character> GetAcquaintanceNPCsFor(int id) {
        List<Character> ret = new List<Character>();
        List<Relationship> records = GetRelationshipsFor(id);
        for (int i = 0; i < records.Count; i++) {
            if (records[i].CharacterID_1 == id) {
                Character ch = GameMain.Instance.GetCharacter(records[i].CharacterID_2);
                if (!ch.isDead) {
                    if (ret.Contains(ch) == false) {
                        ret.Add(ch);
                    }
                }
            } else if (records[i].CharacterID_2 == id) {
                Character ch = GameMain.Instance.GetCharacter(records[i].CharacterID_1);
                if (!ch.isDead) {
                    if (ret.Contains(ch) == false) {
                        ret.Add(ch);
                    }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Works like GetAcquaintanceNPCsFor over the polarized list. The Contains check matters here
    /// because that list can hold the same record more than once.
    /// </summary>
    public List<Character> GetPolarizedAcquaintanceNPCsFor(int id) {
        List<Character> ret = new List<Character>();
        List<Relationship> records = GetPolarizedRelationshipsFor(id);
        for (int i = 0; i < records.Count; i++) {
            if (records[i].CharacterID_1 == id) {
                Character ch = GameMain.Instance.GetCharacter(records[i].CharacterID_2);
                if (!ch.isDead) {
                    if (ret.Contains(ch) == false) {
                        ret.Add(ch);
                    }
                }
            } else if (records[i].CharacterID_2 == id) {
                Character ch = GameMain.Instance.GetCharacter(records[i].CharacterID_1);
                if (!ch.isDead) {
                    if (ret.Contains(ch) == false) {
                        ret.Add(ch);
                    }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Matches GetAcquaintanceNPCsFor but returns IDs, and it also skips IDs that GetCharacter
    /// cannot resolve.
    /// </summary>
    public List<int> GetAcquaintanceIDsFor(int id) {
        List<int> ret = new List<int>();
        List<Relationship> records = GetRelationshipsFor(id);
        for (int i = 0; i < records.Count; i++) {
            if (records[i].CharacterID_1 == id) {
                Character ch = GameMain.Instance.GetCharacter(records[i].CharacterID_2);
                if (ch != null && !ch.isDead) {
                    if (ret.Contains(ch.ID) == false) {
                        ret.Add(ch.ID);
                    }
                }
            } else if (records[i].CharacterID_2 == id) {
                Character ch = GameMain.Instance.GetCharacter(records[i].CharacterID_1);
                if (ch != null && !ch.isDead) {
                    if (ret.Contains(ch.ID) == false) {
                        ret.Add(ch.ID);
                    }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Walks every NPC against every record, so the cost is NPCs times records. Only members of
    /// GameMain.Instance.npcs.NPCs can be returned, in that list's order. Dead ones and spacebook
    /// friends are left out.
    /// </summary>
    public List<NPC> GetNonSpacebookFriendsFor(int id) {
        List<NPC> ret = new List<NPC>();
        foreach (NPC e in GameMain.Instance.npcs.NPCs) {
            for (int i = 0; i < Relationships.Count; i++) {
                if (Relationships[i].isSpacebookFriends == false) {
                    if (Relationships[i].CharacterID_1 == id && Relationships[i].CharacterID_2 == e.ID) {
                        if (!e.isDead) {
                            if (ret.Contains(e) == false) {
                                ret.Add(e);
                            }
                        }
                    } else if (Relationships[i].CharacterID_1 == e.ID && Relationships[i].CharacterID_2 == id) {
                        if (!e.isDead) {
                            if (ret.Contains(e) == false) {
                                ret.Add(e);
                            }
                        }
                    }
                }
            }
        }


        return ret;
    }

    /// <summary>
    /// Like GetNonSpacebookFriendsFor but keeps the spacebook records, and it does not skip dead
    /// characters. Callers such as GetRandomSpacebookFriendFor filter those themselves.
    /// </summary>
    public List<Character> GetSpacebookFriendsFor(int id) {
        List<Character> ret = new List<Character>();
        foreach (NPC e in GameMain.Instance.npcs.NPCs) {
            for (int i = 0; i < Relationships.Count; i++) {
                if (Relationships[i].isSpacebookFriends) {
                    if (Relationships[i].CharacterID_1 == id && Relationships[i].CharacterID_2 == e.ID) {
                        if (ret.Contains(e) == false) {
                            ret.Add(e);
                        }
                    } else if (Relationships[i].CharacterID_1 == e.ID && Relationships[i].CharacterID_2 == id && ret.Contains(e) == false) {
                        ret.Add(e);
                    }
                }
            }
        }


        return ret;
    }

    /// <summary>
    /// Returns every record where id is on either side, in stored order, with no filtering.
    /// </summary>
    public List<Relationship> GetRelationshipsFor(int id) {
        List<Relationship> ret = new List<Relationship>();

        for (int i = 0; i < Relationships.Count; i++) {
            if (Relationships[i].CharacterID_1 == id || Relationships[i].CharacterID_2 == id) {
                ret.Add(Relationships[i]);
            }
        }


        return ret;
    }

    /// <summary>
    /// A record counts only if it is a spacebook friendship with Strength above -50: -49 passes and
    /// -50 does not. It also needs the isRomanticallyInterested flag on the record that
    /// GetOtherCharacterRecord(id) returns. The ID added is always the party other than id.
    /// </summary>
    public List<int> GetRomanticallyInterestedIDsFor(int id) {
        List<int> ret = new List<int>();
        for (int i = 0; i < Relationships.Count; i++) {
            if (Relationships[i].isSpacebookFriends && Relationships[i].Strength > -50) {
                if (Relationships[i].CharacterID_1 == id) {
                    if (Relationships[i].GetOtherCharacterRecord(id).isRomanticallyInterested) {
                        ret.Add(Relationships[i].CharacterID_2);
                    }
                } else if (Relationships[i].CharacterID_2 == id) {
                    if (Relationships[i].GetOtherCharacterRecord(id).isRomanticallyInterested) {
                        ret.Add(Relationships[i].CharacterID_1);
                    }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Collects the records that involve id in widening bands. First it takes those with Strength
    /// beyond ±20. If that gives fewer than DrawRelationshipTree.MAX_FRIENDS, it adds those beyond
    /// ±10, then beyond ±5, then all of them. The count is checked only before each pass, so one
    /// pass can take the result past the limit.
    /// </summary>
    public List<Relationship> GetPolarizedRelationshipsFor(int id) {
        List<Relationship> ret = new List<Relationship>();

        for (int i = 0; i < Relationships.Count; i++) {
            if (Relationships[i].CharacterID_1 == id || Relationships[i].CharacterID_2 == id) {
                if (Relationships[i].Strength < -20 || Relationships[i].Strength > 20) {
                    ret.Add(Relationships[i]);
                }
            }
        }

        // Each pass scans every record again, so stronger records come back in later passes. With
        // strengths 25, 12 and 3 and a high limit, 25 is added four times.
        // GetPolarizedAcquaintanceNPCsFor removes repeats by character.
        if (ret.Count < DrawRelationshipTree.MAX_FRIENDS) {
            for (int i = 0; i < Relationships.Count; i++) {
                if (Relationships[i].CharacterID_1 == id || Relationships[i].CharacterID_2 == id) {
                    if (Relationships[i].Strength < -10 || Relationships[i].Strength > 10) {
                        ret.Add(Relationships[i]);
                    }
                }
            }
        }

        if (ret.Count < DrawRelationshipTree.MAX_FRIENDS) {
            for (int i = 0; i < Relationships.Count; i++) {
                if (Relationships[i].CharacterID_1 == id || Relationships[i].CharacterID_2 == id) {
                    if (Relationships[i].Strength < -5 || Relationships[i].Strength > 5) {
                        ret.Add(Relationships[i]);
                    }
                }
            }
        }

        if (ret.Count < DrawRelationshipTree.MAX_FRIENDS) {
            for (int i = 0; i < Relationships.Count; i++) {
                if (Relationships[i].CharacterID_1 == id || Relationships[i].CharacterID_2 == id) {
                    ret.Add(Relationships[i]);
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns spacebook records involving id, including those whose other party is dead;
    /// GetPartnerOrBestFriendFor filters that itself.
    /// </summary>
    public List<Relationship> getSpacebookFriendshipsFor(int id) {
        List<Relationship> ret = new List<Relationship>();

        for (int i = 0; i < Relationships.Count; i++) {
            if (Relationships[i].CharacterID_1 == id || Relationships[i].CharacterID_2 == id) {
                if (Relationships[i].isSpacebookFriends) {
                    ret.Add(Relationships[i]);
                }
            }
        }


        return ret;
    }

    /// <summary>
    /// Skips records whose other party is dead. The lookup through GetOtherCharacterRecord(id).MyID
    /// must resolve to a character, or isDead throws.
    /// </summary>
    public List<Relationship> getNonSpacebookFriendshipsFor(int id) {
        List<Relationship> ret = new List<Relationship>();

        for (int i = 0; i < Relationships.Count; i++) {
            if (Relationships[i].CharacterID_1 == id || Relationships[i].CharacterID_2 == id) {
                if (!(GameMain.Instance.GetCharacter(Relationships[i].GetOtherCharacterRecord(id).MyID).isDead)) {
                    if (Relationships[i].isSpacebookFriends == false) {
                        ret.Add(Relationships[i]);
                    }
                }
            }
        }


        return ret;
    }

    /// <summary>
    /// Gives the IDs of living spacebook friends on either side of a record, each ID once.
    /// </summary>
    public List<int> GetSpacebookFriendIDsFor(int id) {
        List<int> ret = new List<int>();

        for (int i = 0; i < Relationships.Count; i++) {
            if (Relationships[i].CharacterID_1 == id) {
                if (Relationships[i].isSpacebookFriends && !GameMain.Instance.GetCharacter(Relationships[i].CharacterID_2).isDead) {
                    if (ret.Contains(Relationships[i].CharacterID_2) == false) {
                        ret.Add(Relationships[i].CharacterID_2);
                    }
                }
            } else if (Relationships[i].CharacterID_2 == id && Relationships[i].isSpacebookFriends && !GameMain.Instance.GetCharacter(Relationships[i].CharacterID_1).isDead) {
                if (ret.Contains(Relationships[i].CharacterID_1) == false) {
                    ret.Add(Relationships[i].CharacterID_1);
                }
            }
        }


        return ret;
    }

    /// <summary>
    /// Same as the two-argument overload with excludeSpecial false.
    /// </summary>
    public Character GetRandomSpacebookFriendFor(int id) {
        return GetRandomSpacebookFriendFor(id, false);
    }

    /// <summary>
    /// Draws at random from an unfiltered friend list and redraws while the pick is dead, or
    /// special when excluding. After 20 failed redraws it gives up and returns null, even if a
    /// valid friend exists. For example, if every friend is dead the result is null. An empty list
    /// also returns null.
    /// </summary>
    public Character GetRandomSpacebookFriendFor(int id, bool excludeSpecial) {
        List<Character> records = GetSpacebookFriendsFor(id);
        if (records.Count > 0) {
            Character ch = records[UnityEngine.Random.Range(0, records.Count)];
            int tries = 0;

            while (ch.isDead || (excludeSpecial && ch.SpecialCharacter)) {
                ch = records[UnityEngine.Random.Range(0, records.Count)];
                tries++;
                if (tries >= 20) {
                    return null;
                }
            }

            return ch;
        } else {
            return null;
        }
    }

    /// <summary>
    /// Same as the two-argument overload with excludeSpecial false.
    /// </summary>
    public Character GetRandomNonSpacebookFriendFor(int id) {
        return GetRandomNonSpacebookFriendFor(id, false);
    }

    /// <summary>
    /// The candidate list already excludes dead NPCs, so only special characters cause a redraw.
    /// After 40 redraws the loop breaks and returns the last draw even if it is special.
    /// excludeSpecial is therefore a best effort here, unlike the null result of
    /// GetRandomSpacebookFriendFor.
    /// </summary>
    public Character GetRandomNonSpacebookFriendFor(int id, bool excludeSpecial) {
        List<NPC> records = GetNonSpacebookFriendsFor(id);
        if (records.Count > 0) {
            Character ch = records[UnityEngine.Random.Range(0, records.Count)];
            int tries = 0;

            while (excludeSpecial && ch.SpecialCharacter) {
                ch = records[UnityEngine.Random.Range(0, records.Count)];
                tries++;
                if (tries >= 40) {
                    break;
                }
            }
            return ch;
        } else {
            return null;
        }
    }

    /// <summary>
    /// Same as the two-argument overload with excludeSpecial false.
    /// </summary>
    public Character GetPartnerOrBestFriendFor(int id) {
        return GetPartnerOrBestFriendFor(id, false);
    }

    public Character GetPartnerOrBestFriendFor(int id, bool excludeSpecial) {
        // Returns their strongest living spacebook friend, or a random spacebook friend if none is found.
        double lastHighestStrength = -100;
        // id works as the marker for no friend found, and a record must beat Strength -100 to be
        // picked; on ties the first record kept wins. The fallback calls the one-argument random
        // pick, so excludeSpecial does not apply to it.
        int highestFriendID = id;
        List<Relationship> friendships = getSpacebookFriendshipsFor(id);

        foreach (Relationship record in friendships) {
            Character otherChar = GameMain.Instance.GetCharacter(record.GetOtherCharacterRecord(id).MyID);
            if (otherChar != null && !otherChar.isDead) {
                if (excludeSpecial && otherChar.SpecialCharacter) {
                    continue;
                }
                if (excludeSpecial && !otherChar.SpecialCharacter) {
                    if (record.Strength > lastHighestStrength) {
                        lastHighestStrength = record.Strength;
                        highestFriendID = record.GetOtherCharacterRecord(id).MyID;
                    }
                } else if (!excludeSpecial) {
                    if (record.Strength > lastHighestStrength) {
                        lastHighestStrength = record.Strength;
                        highestFriendID = record.GetOtherCharacterRecord(id).MyID;
                    }
                }
            }
        }

        if (highestFriendID != id) {
            return GameMain.Instance.GetCharacter(highestFriendID);
        } else {
            return this.GetRandomSpacebookFriendFor(id);
        }
    }


    /*
     * FRIEND STUFF
     */

    public bool ApproveSpacebookFriendRequest(int requester, int receiver) {
        // GetRelationship creates the record if the pair is missing, so that record can exist even
        // when the steps below return false. Both request entries are removed before anything
        // changes on the record: the receiver's pending entry holds the requester's ID, and the
        // requester's sent entry is the object GetSentFriendRequest finds. If either removal
        // fails, the record is left unchanged.
        Relationship relationship = GetRelationship(requester, receiver);

        Character receiverCharacter = GameMain.Instance.GetCharacter(receiver);
        Character requesterCharacter = GameMain.Instance.GetCharacter(requester);

        if (!receiverCharacter.pendingFriendReqs.Remove(requester)) {
            Debug.Log("Error removing friend from pending friends list.");
            return false;
        }

        // And then REAL QUICK remove corresponding 'sent friend request' from the requester.
        SentFriendRelationshipRequest sent = requesterCharacter.GetSentFriendRequest(receiver);
        if (!requesterCharacter.sentFriendReqs.Remove(sent)) {
            Debug.Log("Error for removing friend from sent list. Failing friend approval.");
            return false;
        }

        relationship.isSpacebookFriends = true;
        // timesFriended later multiplies the strength penalty in RemoveSpacebookFriendship.
        relationship.timesFriended++;
        relationship.AdjustStrength(10, "Accepted Friend Request.", receiver, true);

        string message = requesterCharacter.GetFullName() + " APPROVED YOUR SPACEBOOK FRIEND REQUEST.";
        // Only the receiver, who approved, gets the +2 cash and 5 charisma XP, with a message
        // naming the requester.
        receiverCharacter.AdjustVariableAttribute((int)NPC.NPCVariable.Cash, 2, message);
        receiverCharacter.AddCharismaXP(5, message);

        // Add spacebook status messages
        if (requester > 0) {
            // A NewFriend post is made only for IDs above 0, so the player's wall gets none. Each
            // post tags the other party.
            List<int> tagged = new List<int>();
            tagged.Add(receiver);
            GameMain.Instance.spacebook.AddStatusOrWallPost(requester, 0, 1, Spacebook.statusCategories.system, "NewFriend", -1, tagged, -1);
        }
        if (receiver > 0) {
            List<int> tagged = new List<int>();
            tagged.Add(requester);
            GameMain.Instance.spacebook.AddStatusOrWallPost(receiver, 0, 1, Spacebook.statusCategories.system, "NewFriend", -1, tagged, -1);
        }

        return true;
    }

    /// <summary>
    /// Finds characters through npcs.GetNPC for nonzero IDs and through thePlayer for ID 0, and
    /// returns false as soon as the pending or sent entry cannot be removed. Only after both
    /// removals does it cut strength by 10 on the receiver's behalf, clear the spacebook flag and
    /// take 20 cash from the receiver.
    /// </summary>
    public bool RejectSpacebookFriendRequest(int requester, int receiver) {
        Relationship relationship = GetRelationship(requester, receiver);

        if (receiver != 0) {
            if (!GameMain.Instance.npcs.GetNPC(receiver).pendingFriendReqs.Remove(requester)) {
                return false;

            }
        } else {
            if (!GameMain.Instance.thePlayer.pendingFriendReqs.Remove(requester)) {
                return false;
            }
        }

        if (requester != 0) {
            // And then REAL QUICK remove corresponding 'sent friend request' from the requester.
            SentFriendRelationshipRequest sent = GameMain.Instance.npcs.GetNPC(requester).GetSentFriendRequest(receiver);
            if (!GameMain.Instance.npcs.GetNPC(requester).sentFriendReqs.Remove(sent)) {
                return false;
            }
        } else {
            // And then REAL QUICK remove corresponding 'sent friend request' from the requester.
            SentFriendRelationshipRequest sent = GameMain.Instance.thePlayer.GetSentFriendRequest(receiver);
            if (!GameMain.Instance.thePlayer.sentFriendReqs.Remove(sent)) {
                return false;
            }
        }


        // The receiver rejected the requester, so make sure they're not friends in the relationship
        // record.
        if (relationship == null) {
            relationship = this.AddRelationship(receiver, requester, false, true);

        }

        relationship.AdjustStrength(-10, "Rejected Friend Request.", receiver, true);
        relationship.isSpacebookFriends = false;

        GameMain.Instance.GetCharacter(receiver).AdjustVariableAttribute((int)NPC.NPCVariable.Cash, -20, "Rejected Friend Request.");

        return true;
    }

    /// <summary>
    /// The strength penalty is -30 times timesFriended. A pair friended twice loses 60, while a
    /// record never friended loses nothing. The receiver loses 20 cash and the requester gains 2.
    /// Since GetRelationship creates missing records, false comes back only for equal IDs.
    /// </summary>
    public bool RemoveSpacebookFriendship(int requester, int receiver) {
        Relationship relationship = GetRelationship(requester, receiver);

        if (relationship != null) {
            relationship.isSpacebookFriends = false;
            relationship.AdjustStrength(-30 * relationship.timesFriended, "Removed from Spacebook Friends.", requester, true);

            Character receiverCharacter = GameMain.Instance.GetCharacter(receiver);
            Character requesterCharacter = GameMain.Instance.GetCharacter(requester);
            string receivedMessage = requesterCharacter.GetFullName().ToUpper() + " REMOVED YOU FROM SPACEBOOK";
            string sentMessage = receiverCharacter.GetFullName().ToUpper() + " has been removed from your Spacebook friends.";
            receiverCharacter.AdjustVariableAttribute((int)NPC.NPCVariable.Cash, -20, receivedMessage);
            requesterCharacter.AdjustVariableAttribute((int)NPC.NPCVariable.Cash, 2, sentMessage);

            // BreakupRelationship checks isDating itself; this test only avoids calling it when
            // the pair is not dating.
            if (relationship.isDating) {
                this.BreakupRelationship(requester, receiver);
            }

            // get rid of everything relation-related anyway.
            receiverCharacter.pendingRelationshipReqs.Remove(requester);
            requesterCharacter.pendingRelationshipReqs.Remove(receiver);

            SentFriendRelationshipRequest requesterSent = requesterCharacter.GetSentRelationshipRequest(receiver);
            SentFriendRelationshipRequest receiverSent = receiverCharacter.GetSentRelationshipRequest(requester);

            if (requesterSent != null) {
                requesterCharacter.sentRelationshipReqs.Remove(requesterSent);
            }

            if (receiverSent != null) {
                receiverCharacter.sentRelationshipReqs.Remove(receiverSent);
            }

            // Player-only effects. Removing someone can trigger the sentRemovedFromSpacebook
            // tutorial step. Being removed costs 10 charisma XP, shows a red message and can
            // trigger the receivedRemovedFromSpacebook tutorial step.
            if (requester == 0) {
                if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.sentRemovedFromSpacebook) {
                    GameMain.Instance.tutorialController.ShowStep_sentRemovedFromSpacebook();
                }
            } else if (receiver == 0) {
                receiverCharacter.AddCharismaXP(-10, receivedMessage);
                MessageManager.Instance().DisplayMessage(requesterCharacter, receivedMessage + " YOU LOSE CHARISMA.", Color.red);
                if (GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.receivedRemovedFromSpacebook) {
                    GameMain.Instance.tutorialController.ShowStep_receivedRemovedFromSpacebook();
                }
            }


            return true;
        } else {
            return false;
        }

    }

    /*
     * RELATIONSHIP STUFF
     */

    public bool ApproveRelationshipRequest(int requester, int receiver) {
        // Approves a dating request in this order. First, any current partner of the receiver and
        // then of the requester is dropped with penalties. Next the request pair and all other
        // sent relationship requests of both parties are cleared. Last the pair is marked as
        // dating, with rewards and posts.
        if (requester != receiver) {
            Relationship relationship = GetRelationship(requester, receiver);
            if (relationship != null) {
                Character receiverCharacter = GameMain.Instance.GetCharacter(receiver);
                Character requesterCharacter = GameMain.Instance.GetCharacter(requester);
                RelationshipIndividual receiverRecord = relationship.GetCharacterRecord(receiver);
                RelationshipIndividual requesterRecord = relationship.GetCharacterRecord(requester);

                // The penalty is twice the new pair's Strength, taken from both the ex's record
                // with the newcomer and the ex's record with the one leaving. For example,
                // Strength 15 gives -30 on each. A negative Strength makes the adjustment
                // positive.
                if (receiverCharacter.RelationshipStatus == (int)RelationshipType.dating) {
                    Character ex = GameMain.Instance.GetCharacter(receiverCharacter.RelationshipWith);
                    receiverCharacter.AdjustVariableAttribute((int)NPC.NPCVariable.Cash, 5, "Leaving for someone else!");
                    ex.AdjustVariableAttribute((int)NPC.NPCVariable.Cash, -25, "Being left for someone else!");
                    Relationship exRelationship = GameMain.Instance.relationships.GetRelationship(requesterCharacter.ID, receiverCharacter.RelationshipWith);
                    if (exRelationship != null) {
                        exRelationship.AdjustStrength(-(relationship.Strength * 2), "Stealing a romantic partner", requesterCharacter.ID, true);
                    }
                    Relationship oldRelationship = GameMain.Instance.relationships.GetRelationship(receiverCharacter.ID, receiverCharacter.RelationshipWith);
                    if (oldRelationship != null) {
                        oldRelationship.AdjustStrength(-(relationship.Strength * 2), "Leaving for someone else", receiverCharacter.RelationshipWith, true);
                    }
                    // Shown only when the player is involved: either the player is the one
                    // leaving, or the ex is the player.
                    if (receiverCharacter.ID == 0) {
                        MessageManager.Instance().DisplayMessage(ex, " saw you getting into a relationship with " + requesterCharacter.GetFullName(), Color.red);
                    } else if (receiverCharacter.RelationshipWith == 0) {
                        MessageManager.Instance().DisplayMessage(receiverCharacter, " is leaving you for " + requesterCharacter.GetFullName(), Color.red);
                    }
                    // BreakupRelationship resets RelationshipStatus and RelationshipWith for both,
                    // so the requester check below sees the state after this breakup.
                    GameMain.Instance.relationships.BreakupRelationship(receiverCharacter.ID, receiverCharacter.RelationshipWith);
                }

                if (requesterCharacter.RelationshipStatus == (int)RelationshipType.dating) {
                    Character ex = GameMain.Instance.GetCharacter(requesterCharacter.RelationshipWith);
                    requesterCharacter.AdjustVariableAttribute((int)NPC.NPCVariable.Cash, 5, "Leaving for someone else!");
                    ex.AdjustVariableAttribute((int)NPC.NPCVariable.Cash, -25, "Being left for someone else!");
                    Relationship exRelationship = GameMain.Instance.relationships.GetRelationship(receiverCharacter.ID, requesterCharacter.RelationshipWith);
                    if (exRelationship != null) {
                        exRelationship.AdjustStrength(-(relationship.Strength * 2), "Stealing a romantic partner", receiverCharacter.ID, true);
                    }
                    Relationship oldRelationship = GameMain.Instance.relationships.GetRelationship(requesterCharacter.ID, requesterCharacter.RelationshipWith);
                    if (oldRelationship != null) {
                        oldRelationship.AdjustStrength(-(relationship.Strength * 2), "Leaving for someone else", requesterCharacter.RelationshipWith, true);
                    }
                    if (receiverCharacter.ID == 0) {
                        MessageManager.Instance().DisplayMessage(ex, " saw you getting into a relationship with " + requesterCharacter.GetFullName(), Color.red);
                    } else if (requesterCharacter.RelationshipWith == 0) {
                        MessageManager.Instance().DisplayMessage(requesterCharacter, " is leaving you for " + receiverCharacter.GetFullName(), Color.red);
                    }
                    GameMain.Instance.relationships.BreakupRelationship(requesterCharacter.ID, requesterCharacter.RelationshipWith);
                }


                // The breakups above have already happened by this point, so returning false here
                // leaves them in effect.
                if (!receiverCharacter.pendingRelationshipReqs.Remove(requester)) {
                    return false;
                }

                // And then REAL QUICK remove corresponding 'sent relationship request' from the requester.
                SentFriendRelationshipRequest sent = requesterCharacter.GetSentRelationshipRequest(receiver);
                if (!requesterCharacter.sentRelationshipReqs.Remove(sent)) {
                    return false;
                }

                // Getting into a relationship withdraws both parties' other sent relationship requests.
                foreach (SentFriendRelationshipRequest relReq in requesterCharacter.sentRelationshipReqs) {
                    // Each target's pending list holds the requester's ID, which is removed there.
                    // The sent list is cleared after the loop, because removing from it while it
                    // is being enumerated would throw.
                    Character toRemove = GameMain.Instance.GetCharacter(relReq.SeekingFriendID);
                    if (toRemove != null) {
                        toRemove.pendingRelationshipReqs.Remove(requesterCharacter.ID);
                    }
                }
                requesterCharacter.sentRelationshipReqs.Clear();

                foreach (SentFriendRelationshipRequest relReq in receiverCharacter.sentRelationshipReqs) {
                    Character toRemove = GameMain.Instance.GetCharacter(relReq.SeekingFriendID);
                    if (toRemove != null) {
                        toRemove.pendingRelationshipReqs.Remove(receiverCharacter.ID);
                    }
                }
                receiverCharacter.sentRelationshipReqs.Clear();

                // Both parties' individual records start dating; the shared flag, start time and
                // count are set on the pair record just after.
                receiverRecord.StartDating();
                requesterRecord.StartDating();

                relationship.isDating = true;
                // startedDating uses the station clock, and LastRomanticThingTurn uses the turn
                // counter.
                relationship.startedDating = GameMain.Instance.theStation.stationTime;
                relationship.LastRomanticThingTurn = GameMain.Instance.theStation.TurnsTaken;
                relationship.timesDated++;

                // Awarded only when the player is one of the pair and this same record has now
                // been dated more than once.
                if (receiverCharacter.ID == 0 || requesterCharacter.ID == 0) {
                    if (relationship.timesDated > 1) {
                        Steamworks.DoAchievement("ACH_MISC_GORN");
                    }
                }

                // The status fields point at each other; BreakupRelationship sets both back to
                // notSeeking and -1.
                receiverCharacter.RelationshipStatus = (int)RelationshipType.dating;
                receiverCharacter.RelationshipWith = requesterCharacter.ID;
                requesterCharacter.RelationshipStatus = (int)RelationshipType.dating;
                requesterCharacter.RelationshipWith = receiverCharacter.ID;
                string message = receiverCharacter.GetFullName() + " ACCEPTED YOUR RELATIONSHIP REQUEST";
                string chMessage = "Accepted a relationship request from " + requesterCharacter.GetFullName();
                requesterCharacter.AdjustVariableAttribute((int)NPC.NPCVariable.Cash, 10, message);
                requesterCharacter.AdjustVariableAttribute((int)NPC.NPCVariable.Happy, 30, message);
                requesterCharacter.AdjustVariableAttribute((int)NPC.NPCVariable.Horny, 10, message);
                receiverCharacter.AddCharismaXP(30, chMessage);
                requesterCharacter.AddCharismaXP(30, message);
                // NoOfRomances counts the player's relationships, and the achievement fires once
                // it reaches 8.
                if (receiverCharacter.ID == 0 || requesterCharacter.ID == 0) {
                    GameMain.Instance.thePlayer.NoOfRomances++;
                    if (GameMain.Instance.thePlayer.NoOfRomances >= 8) {
                        Steamworks.DoAchievement("ACH_MISC_LOVER");
                    }
                    MessageManager.Instance().DisplayMessage("CHARISMA BOOST! IN A NEW RELATIONSHIP", Color.green);
                    GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.relationshipNew);
                }
                // The template is chosen for the requester, and the same index is used for both
                // posts even though they pass different keys. If the index is 0 or below, no post
                // is made.
                int statusIdx = GameMain.Instance.statusUpdateTemplates.getRandomItem(Spacebook.statusCategories.system, "AcceptNewRelationship", requesterCharacter);
                if (statusIdx > 0) {
                    List<int> tagged = new List<int>();
                    tagged.Add(receiver);
                    SpacebookEntry entry = GameMain.Instance.spacebook.AddStatusOrWallPost(requester, 0, statusIdx, Spacebook.statusCategories.system, "AcceptNewRelationship", -1, tagged, -1);
                    GameMain.Instance.theSpacebookGUI.WriteToSpacebook(entry);
                    List<int> tagged2 = new List<int>();
                    tagged2.Add(requester);
                    entry = GameMain.Instance.spacebook.AddStatusOrWallPost(receiver, 0, statusIdx, Spacebook.statusCategories.system, "NewRelationship", -1, tagged2, -1);
                    GameMain.Instance.theSpacebookGUI.WriteToSpacebook(entry);
                }
                return true;
            }
        } else {
            // Execution then reaches the failure log below as well and returns false.
            Debug.Log("Apparently " + requester + " tried to get into a relationship with themselves.");
        }
        Debug.Log("Failed approving rel request: Somehow didn't find relationship record between " + receiver + " + " + requester);
        return false;
    }

    public bool RejectRelationshipRequest(int requester, int receiver) {
        // GetRelationship creates a missing record, so the null branch here only covers equal IDs.
        Relationship relationship = GetRelationship(requester, receiver);
        if (relationship != null) {
            Character receiverCharacter = GameMain.Instance.GetCharacter(receiver);
            Character requesterCharacter = GameMain.Instance.GetCharacter(requester);
            RelationshipIndividual requesterRecord = relationship.GetCharacterRecord(requester);

            // Penalties are applied before the request entries are removed, so a failed removal
            // returns false with the penalties already in place. Only the requester's individual
            // record falls out of love, and only the requester loses 20 cash.
            requesterRecord.FallOutofLove();
            requesterRecord.SubtractRomanticStrength(-20, "REJECTED RELATIONSHIP REQUEST");
            requesterCharacter.AdjustVariableAttribute((int)NPC.NPCVariable.Cash, -20, "REJECTED RELATIONSHIP REQUEST");
            relationship.AdjustStrength(-20, "REJECTED RELATIONSHIP REQUEST", requester, true);

            if (!receiverCharacter.pendingRelationshipReqs.Remove(requester)) {
                return false;
            }

            // And then REAL QUICK remove corresponding 'sent relationship request' from the requester.
            SentFriendRelationshipRequest sent = requesterCharacter.GetSentRelationshipRequest(receiver);
            if (!requesterCharacter.sentRelationshipReqs.Remove(sent)) {
                return false;
            }
            List<int> tagged = new List<int>();
            tagged.Add(receiver);
            // The post goes on the requester's wall and tags the receiver, and only when the
            // template index is above 0.
            int statusIdx = GameMain.Instance.statusUpdateTemplates.getRandomItem(Spacebook.statusCategories.system, "RejectNewRelationship", requesterCharacter);
            if (statusIdx > 0) {
                SpacebookEntry entry = GameMain.Instance.spacebook.AddStatusOrWallPost(requester, 0, statusIdx, Spacebook.statusCategories.system, "RejectNewRelationship", -1, tagged, -1);
                GameMain.Instance.theSpacebookGUI.WriteToSpacebook(entry);
            }
            return true;
        }
        Debug.LogWarning("Failed rejecting rel request: Somehow didn't find relationship between " + receiver + " + " + requester);
        return false;
    }

    public bool BreakupRelationship(int requester, int receiver) {
        // The local names are swapped against the arguments: receiverCharacter and receiverRecord
        // belong to the requester argument, and requesterCharacter and requesterRecord to the
        // receiver argument. Nothing happens and false is returned unless the pair is dating.
        Relationship relationship = GetRelationship(requester, receiver);
        if (relationship.isDating) {
            Character receiverCharacter = GameMain.Instance.GetCharacter(requester);
            Character requesterCharacter = GameMain.Instance.GetCharacter(receiver);
            // Both characters go back to notSeeking with no partner, and
            // ApproveRelationshipRequest depends on that when it replaces a partner.
            requesterCharacter.RelationshipWith = -1;
            requesterCharacter.RelationshipStatus = (int)RelationshipType.notSeeking;
            receiverCharacter.RelationshipWith = -1;
            receiverCharacter.RelationshipStatus = (int)RelationshipType.notSeeking;

            RelationshipIndividual requesterRecord = relationship.GetCharacterRecord(receiver);
            RelationshipIndividual receiverRecord = relationship.GetCharacterRecord(requester);

            string message = "RELATIONSHIP ENDED WITH " + receiverCharacter.GetFullName();
            string message2 = "RELATIONSHIP ENDED WITH " + requesterCharacter.GetFullName();

            // Only the requester argument's record falls out of love. Both individual records get
            // the -20 romantic strength call, and the receiver argument loses 20 cash.
            receiverRecord.FallOutofLove();
            receiverRecord.SubtractRomanticStrength(-20, message2);
            requesterRecord.SubtractRomanticStrength(-20, message);
            requesterCharacter.AdjustVariableAttribute((int)NPC.NPCVariable.Cash, -20, message);
            relationship.isDating = false;
            // Each character gets a RomanticHappening adjustment of -1; the ID passed is the
            // argument that matches the other local, which follows from the swapped names.
            requesterCharacter.AddAdjustment("RomanticHappening", -1, requester, message);
            receiverCharacter.AddAdjustment("RomanticHappening", -1, receiver, message2);


            // The dumped post goes on the receiver argument's wall, if its ID is above 0, and tags
            // the requester argument.
            List<int> tagged = new List<int>();
            tagged.Add(receiverCharacter.ID);
            if (requesterCharacter.ID > 0) {
                int boyStatusIdx = GameMain.Instance.statusUpdateTemplates.getRandomItem(Spacebook.statusCategories.events_dumped, string.Empty, requesterCharacter);
                if (boyStatusIdx > 0) {
                    SpacebookEntry boyEntry = GameMain.Instance.spacebook.AddStatusOrWallPost(requesterCharacter.ID, 0, boyStatusIdx, Spacebook.statusCategories.events_dumped, "NPC", -1, tagged, -1);
                    GameMain.Instance.theSpacebookGUI.WriteToSpacebook(boyEntry);
                }
            }

            // Only one popup, message and voice line plays for the player: the first branch when
            // the player ended it, the other when the player was the one left.
            if (requester == 0) {
                GameMain.Instance.guiController.windows.CreateNoticePopup("Your relationship with " + requesterCharacter.GetFullName().ToUpper() + " ended.");
                MessageManager.Instance().DisplayMessage(requesterCharacter, " IS NO LONGER IN A RELATIONSHIP WITH YOU.", Color.magenta);
                GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.relationshipEnded);
            } else if (receiver == 0) {
                GameMain.Instance.guiController.windows.CreateNoticePopup("Your relationship with " + receiverCharacter.GetFullName().ToUpper() + " ended.");
                MessageManager.Instance().DisplayMessage(receiverCharacter, " ENDED THEIR RELATIONSHIP WITH YOU.", Color.magenta);
                GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.relationshipEnded);
            }

            // Non-player characters get EndedRelationship posts, compared by reference to
            // thePlayer. The first check is on the requester argument, but the post goes on the
            // requester's wall and tags the receiver. The second check is on the receiver argument
            // and posts on the receiver's wall, tagging the requester.
            if (receiverCharacter != GameMain.Instance.thePlayer) {
                int statusIdx = GameMain.Instance.statusUpdateTemplates.getRandomItem(Spacebook.statusCategories.system, "EndedRelationship", receiverCharacter);
                List<int> tagged2 = new List<int>();
                tagged2.Add(receiver);
                if (statusIdx > 0) {
                    SpacebookEntry entry = GameMain.Instance.spacebook.AddStatusOrWallPost(requester, 0, statusIdx, Spacebook.statusCategories.system, "EndedRelationship", -1, tagged2, -1);
                    GameMain.Instance.theSpacebookGUI.WriteToSpacebook(entry);
                }
            }

            if (requesterCharacter != GameMain.Instance.thePlayer) {
                int statusIdx = GameMain.Instance.statusUpdateTemplates.getRandomItem(Spacebook.statusCategories.system, "EndedRelationship", requesterCharacter);
                List<int> tagged2 = new List<int>();
                tagged2.Add(requester);
                if (statusIdx > 0) {
                    SpacebookEntry entry = GameMain.Instance.spacebook.AddStatusOrWallPost(receiver, 0, statusIdx, Spacebook.statusCategories.system, "EndedRelationship", -1, tagged2, -1);
                    GameMain.Instance.theSpacebookGUI.WriteToSpacebook(entry);
                }
            }
            // Refreshes the side panel after the status fields change.
            GameMain.Instance.peripheralInfoPanel.setDisplay();
            return true;
        } else {
            return false;
        }

    }

}
