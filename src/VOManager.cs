/*
 * Plays, stops and queues voice-over clips held on scene objects. Start gathers the AudioSources
 * of objects tagged VoiceOver, and StopAllVO stops just those. PlayVO stops them before finding
 * the requested clip by object name. Queued clips are stored per UI panel and flagged with
 * isVOQueued.
 */
using UnityEngine;
using System.Collections.Generic;

public class VOManager : MonoBehaviour
{
    public bool isVOQueued = false;
    public List<AudioSource> VOList = new List<AudioSource>();
    public Dictionary<UIPanel, AudioSource> VOQueue = new Dictionary<UIPanel, AudioSource>();
    public enum VOFiles
    {
        arrivedAmbassador,
        arrivedCrewmember,
        awayMission1,
        awayMission2,
        awayMissionCasualties,
        awayMissionCommencing,
        commencingWork,
        endMessage,
        endOfDay,
        endScreenDied,
        endScreenWon,
        eventInvitationAccepted,
        eventInvitationReceived,
        eventInvitationReceivedShort,
        eventInvitationRejected,
        friendRemoved,
        friendRequestAccepted,
        friendRequestReceived1,
        friendRequestReceived2,
        friendRequestRejected,
        friendRequestSent1,
        friendRequestSent2,
        increasedCareerRank,
        increasedCharismaRank,
        messageReceived1,
        messageReceived2,
        messageSent,
        newAspirationMultiple,
        outOfActions,
        promotionAccepted,
        promotionDenied,
        readingRecentPost1,
        readingRecentPost2,
        relationshipEnded,
        relationshipNew,
        relationshipRequestAccepted,
        relationshipRequestReceived1,
        relationshipRequestReceived2,
        relationshipRequestRejected,
        relationshipRequestSent1,
        relationshipRequestSent2,
        removedSpacebook,
        sickBay,
        spacebookFriendNew,
        startingEvent,
        statusTagged,
        statusUpdated,
        timeForSleep,
        timeForWork1,
        timeForWork2,
        yellowAlert
    }

    // Use this for initialization
    void Start()
    {
        GameObject[] voiceOverObjects = GameObject.FindGameObjectsWithTag("VoiceOver");
        foreach (GameObject voiceOverObject in voiceOverObjects)
        {
            VOList.Add(voiceOverObject.GetComponent<AudioSource>());
        }
    }

	public void PlayVO (VOFiles file)
    {
        // Stopping comes before the tutorial check, so during the early tutorial a call still
        // silences whatever was playing.
        StopAllVO();
        if (GameMain.Instance.playerTutorialProgress.preTutorialStep < 2)
            return;
        // The enum member's name must match a scene object's name exactly, such as an object named
        // yellowAlert for VOFiles.yellowAlert.
        AudioSource source = GameObject.Find(file.ToString()).GetComponent<AudioSource>();
        source.Play();
    }

    /// <summary>
    /// Only the sources collected in Start are stopped, so a clip on an untagged object keeps
    /// playing.
    /// </summary>
    public void StopAllVO()
    {
        for (int i = 0; i < VOList.Count; i++)
        {
            VOList[i].Stop();
        }
    }

    public void QueueVO(string source, UIPanel panel)
    {
        AudioSource voc = GameObject.Find(source).GetComponent<AudioSource>();
        // Dictionary.Add throws if this panel already has a queued clip, so each panel holds at
        // most one entry.
        VOQueue.Add(panel, voc);
        isVOQueued = true;
    }

    public void QueueVO(AudioSource source, UIPanel panel)
    {
        VOQueue.Add(panel, source);
        isVOQueued = true;
    }

}
