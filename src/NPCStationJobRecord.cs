/*
 * Plain record pairing an NPC with a job, a boss ID and a boss flag.
 */
using UnityEngine;

public class NPCStationJobRecord {
    public int JobID;
    public int NPCID;
    public int MyBossID;
    public bool isBoss;
}
