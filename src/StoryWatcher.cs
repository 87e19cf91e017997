/*
 * Drives a story-mode countdown to the station's end through Check, which compares
 * theStation.DaysTillTheEnd and player stats against one-shot flags kept on
 * GameMain.Instance.theStation. The six story Trigger methods called from Check set their flag
 * before doing anything else, so each story beat fires once, and all six add a PlayerStoryHint
 * only in story mode. At set day counts, Check swaps the background music through the CheckMusic
 * coroutine, spawns crew, and raises yellow and red alert popups that post the next numbered story
 * update. The ending starts from a popup's Accept button. CheckEnd may open a friend picker, then
 * ContinueEnd chooses one victory or destruction in a fixed priority. A winning path also runs
 * WinAchievements, and the game is saved at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoryWatcher : MonoBehaviour
{
  public enum StoryThreads
  {
    /// <summary>
    /// No code here reads these values directly, and StoryThread on the station is passed as-is to
    /// the story update lookup.
    /// </summary>
    insuranceScam,
    unscrupulousLease,
    /// <summary>
    /// As the last member it equals the number of threads before it, 2, so it can serve as a count
    /// or a loop bound.
    /// </summary>
    StoryThreads_Count
  }

  /// <summary>
  /// Set from outside this code, because UpdateStuff writes to it with no null check.
  /// </summary>
  public UILabel DaysRemainingLabel = (UILabel) null;
  /// <summary>
  /// Latches one music change on a threshold day, so repeated CheckMusic calls with the same day
  /// count don't restart the crossfade, and it is cleared by the first call on a non-threshold day.
  /// </summary>
  private bool changedMusicToday = false;

  /// <summary>
  /// Maps days remaining to a scene AudioSource that is found by GameObject name. In story mode: 15
  /// or fewer gives RedAlert, 16 to 100 gives YellowAlert, and above 100 gives Calm. Outside story
  /// mode there is no red stage, so 100 or fewer gives YellowAlert. For example, at 15 days story
  /// mode returns RedAlert and free play returns YellowAlert. The starting value is the current
  /// mainBackground, but every day count matches one branch.
  /// </summary>
  public AudioSource StoryMusic()
  {
    AudioSource audioSource = GameMain.Instance.mainBackground;
    if (GameMain.Instance.theStation.isStoryMode)
    {
      if (GameMain.Instance.theStation.DaysTillTheEnd <= 15)
        audioSource = GameObject.Find("RedAlert").GetComponent<AudioSource>();
      else if (GameMain.Instance.theStation.DaysTillTheEnd > 15 && GameMain.Instance.theStation.DaysTillTheEnd <= 100)
        audioSource = GameObject.Find("YellowAlert").GetComponent<AudioSource>();
      else if (GameMain.Instance.theStation.DaysTillTheEnd > 100)
        audioSource = GameObject.Find("Calm").GetComponent<AudioSource>();
    }
    else if (GameMain.Instance.theStation.DaysTillTheEnd <= 100)
      audioSource = GameObject.Find("YellowAlert").GetComponent<AudioSource>();
    else if (GameMain.Instance.theStation.DaysTillTheEnd > 100)
      audioSource = GameObject.Find("Calm").GetComponent<AudioSource>();
    return audioSource;
  }

  /// <summary>
  /// Runs only on the exact threshold days 100 and 15, the days on which StoryMusic's answer
  /// changes, so the music is not re-picked every day.
  /// </summary>
  public IEnumerator CheckMusic()
  {
    if (GameMain.Instance.theStation.DaysTillTheEnd == 100 || GameMain.Instance.theStation.DaysTillTheEnd == 15)
    {
      if (!this.changedMusicToday)
      {
        this.changedMusicToday = true;
        // Skipped when there is no current track. The latch is still set, so no change is tried
        // again that day.
        if (GameMain.Instance.mainBackground != null)
        {
          AudioSource oldBG = GameMain.Instance.mainBackground;
          AudioSource newBG = this.StoryMusic();
          // Comparing against the current track avoids a pointless crossfade, for example at 15
          // days outside story mode, where StoryMusic still returns YellowAlert.
          if (newBG != oldBG)
          {
            // mainBackground is switched before the crossfade finishes, so later StoryMusic or
            // Stop calls see the new track.
            GameMain.Instance.mainBackground = this.StoryMusic();
            yield return this.StartCoroutine(GameMain.Instance.ChangeMusic(oldBG, newBG));
          }
        }
        // Leaving here keeps the reset below from clearing the latch on the same threshold day.
        yield break;
      }
    }
    // Any day that is not 100 or 15 re-arms the latch for the next threshold.
    if (this.changedMusicToday)
      this.changedMusicToday = false;
  }

  /// <summary>
  /// Gated work runs in a fixed order: music, the story start, the label, four progress beats, crew
  /// arrivals, then at most one alert or end step from the else-if chain. Each beat's flag makes it
  /// one-shot.
  /// </summary>
  public void Check()
  {
    // Started as a coroutine so a crossfade can span frames while Check returns at once.
    this.StartCoroutine(this.CheckMusic());
    // The story starts at 160 days or fewer, unless the player is set to ignore work, in which
    // case it waits for a later call.
    if (!GameMain.Instance.theStation.triggeredStory && GameMain.Instance.theStation.DaysTillTheEnd <= 160 && !GameMain.Instance.thePlayer.ShouldIgnoreWork)
      this.TriggerStory();
    // Runs on every call, so the days label keeps counting once the story has started.
    this.UpdateStuff();
    if (!GameMain.Instance.theStation.triggeredCareers && GameMain.Instance.thePlayer.CareerRank >= 2)
      this.TriggerCareer();
    if (!GameMain.Instance.theStation.triggeredMoney && GameMain.Instance.thePlayer.WealthKarmaCreds >= 1000)
      this.TriggerMoney();
    // Needs the player to be dating an NPC whose CareerRank is at least 2. The NPC is looked up by
    // RelationshipWith and used without a null check.
    if (!GameMain.Instance.theStation.triggeredRelationship && GameMain.Instance.thePlayer.RelationshipStatus == (int) RelationshipType.dating && GameMain.Instance.npcs.GetNPC(GameMain.Instance.thePlayer.RelationshipWith).CareerRank >= 2)
      this.TriggerRelationship();
    if (!GameMain.Instance.theStation.triggeredSchmoozing && GameMain.Instance.thePlayer.CharismaRank >= 3)
      this.TriggerSchmoozing();
    // Bribery comes only after both the money and schmoozing beats have fired, and once
    // WealthKarmaCreds reaches 5000.
    if (!GameMain.Instance.theStation.triggeredBribery && GameMain.Instance.theStation.triggeredMoney && GameMain.Instance.theStation.triggeredSchmoozing && GameMain.Instance.thePlayer.WealthKarmaCreds >= 5000)
      this.TriggerBribery();
    // Random.Range with ints excludes the upper bound, so the third test compares against a fresh
    // value from 20 to 39 on each call. Any day in that range may therefore match by chance.
    if (GameMain.Instance.theStation.DaysTillTheEnd == 40 || GameMain.Instance.theStation.DaysTillTheEnd == 30 || GameMain.Instance.theStation.DaysTillTheEnd == Random.Range(20, 40))
    {
      // createdCrewToday is not cleared in this code. The first matching call creates a crew
      // member, and later matches fall through to the one-time pair below.
      if (!GameMain.Instance.theStation.createdCrewToday)
      {
        GameMain.Instance.theStation.createdCrewToday = true;
        NPC crewMember = GameMain.Instance.npcUtilities.CreateCrewNPC();
        // The update ID is a random 3, 4 or 5 from an exclusive upper bound, and the same range is
        // used when the commander is posted.
        SpacebookEntry spacebookEntry = GameMain.Instance.spacebook.AddSystemUpdate(Random.Range(3, 6), Spacebook.stationUpdateCategories.admin, crewMember);
        GameMain.Instance.theSpacebookGUI.WriteToSpacebook(spacebookEntry);
        crewMember.BuyItem(36, 0);
      }
      else if (!GameMain.Instance.theStation.sentRelationshipStoryMessage)
      {
        GameMain.Instance.theStation.sentRelationshipStoryMessage = true;
        NPC raker = GameMain.Instance.npcUtilities.CreateCrewNPC("Raker");
        NPC droi = GameMain.Instance.npcUtilities.CreateCrewNPC("Droi");
        // The last argument is true only when the two NPCs have no relationship yet.
        Relationship relationship = GameMain.Instance.relationships.AddRelationship(raker.ID, droi.ID, true, !GameMain.Instance.relationships.hasRelationship(raker.ID, droi.ID));
        // Strength is raised by 100 and the pair is flagged as dating, so they start as an
        // established couple.
        relationship.AdjustStrength(100.0, string.Empty, raker.ID, false);
        relationship.isDating = true;
        // The pair is created in every mode, but the message, the hint and the purchase happen
        // only in story mode.
        if (GameMain.Instance.theStation.isStoryMode)
        {
          GameMain.Instance.spacebookMessages.SendMessage(raker.ID, 0, null, true, 18);
          PlayerStoryHint playerStoryHint = new PlayerStoryHint();
          playerStoryHint.hintID = 7;
          playerStoryHint.targetID = raker.ID;
          playerStoryHint.targetType = nameof (NPC);
          GameMain.Instance.theStation.myStoryHints.Add(playerStoryHint);
          raker.BuyItem(36, 0);
        }
      }
      // Plays on every matching call, including calls where both inner branches were already used.
      GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.arrivedCrewmember);
    }
    // At most one branch of this chain runs per call, so alerts that become due together are
    // spread over later calls. If the day count drops from 101 straight to 10, yellow fires on
    // this call and red on the next.
    if (GameMain.Instance.theStation.DaysTillTheEnd <= 100 && !GameMain.Instance.theStation.triggeredYellowAlert2)
    {
      GameMain.Instance.theStation.triggeredYellowAlert2 = true;
      // The flag is set in every mode, so free play never gets a delayed yellow alert after
      // switching.
      if (GameMain.Instance.theStation.isStoryMode)
      {
        AudioSource siren = GameObject.Find("ScifiSirenLoop").GetComponent<AudioSource>();
        siren.Play();
        // Story updates are numbered in order per thread. For example, with StoryLastUpdate at 2
        // the lookup asks for 3, and only on a hit is the update posted, the counter moved to 3
        // and the date stamped. A missing ID leaves the counter alone, so the same ID is tried at
        // the next alert.
        int nextUpdateId = GameMain.Instance.theStation.StoryLastUpdate + 1;
        StationUpdateItem storyUpdateById = GameMain.Instance.stationUpdates.GetStoryUpdateByID(nextUpdateId, GameMain.Instance.theStation.StoryThread);
        if (storyUpdateById != null)
        {
          SpacebookEntry spacebookEntry = GameMain.Instance.spacebook.AddSystemUpdate(nextUpdateId, Spacebook.stationUpdateCategories.story_updates);
          GameMain.Instance.theSpacebookGUI.WriteToSpacebook(spacebookEntry);
          ++GameMain.Instance.theStation.StoryLastUpdate;
          GameMain.Instance.theStation.StoryLastUpdateDate = GameMain.Instance.theStation.stationTime;
        }
        AudioSource audioSource = GameObject.Find(VOManager.VOFiles.yellowAlert.ToString()).GetComponent<AudioSource>();
        // This popup shows empty text when the lookup above returned null.
        UIPanel panel = GameMain.Instance.guiController.windows.CreateOverlayPopup("YELLOW ALERT", storyUpdateById != null ? storyUpdateById.Text : string.Empty, false, audioSource);
        // Turns the GUI alert tint yellow, matching the yellow music stage that StoryMusic picks
        // below 100 days.
        GameMain.Instance.guiController.SetAlertColour(Color.yellow);
      }
    }
    else if (GameMain.Instance.theStation.DaysTillTheEnd <= 15 && !GameMain.Instance.theStation.triggeredRedAlert1)
    {
      GameMain.Instance.theStation.triggeredRedAlert1 = true;
      if (GameMain.Instance.theStation.isStoryMode)
      {
        int nextUpdateId = GameMain.Instance.theStation.StoryLastUpdate + 1;
        StationUpdateItem storyUpdateById = GameMain.Instance.stationUpdates.GetStoryUpdateByID(nextUpdateId, GameMain.Instance.theStation.StoryThread);
        if (storyUpdateById != null)
        {
          SpacebookEntry spacebookEntry = GameMain.Instance.spacebook.AddSystemUpdate(nextUpdateId, Spacebook.stationUpdateCategories.story_updates);
          GameMain.Instance.theSpacebookGUI.WriteToSpacebook(spacebookEntry);
          ++GameMain.Instance.theStation.StoryLastUpdate;
          GameMain.Instance.theStation.StoryLastUpdateDate = GameMain.Instance.theStation.stationTime;
        }
        AudioSource siren = GameObject.Find("ScifiSirenLoop").GetComponent<AudioSource>();
        siren.Play();
        AudioSource audioSource = GameObject.Find(VOManager.VOFiles.yellowAlert.ToString()).GetComponent<AudioSource>();
        UIPanel panel = GameMain.Instance.guiController.windows.CreateOverlayPopup("RED ALERT", storyUpdateById != null ? storyUpdateById.Text : string.Empty, false, audioSource);
        GameMain.Instance.guiController.SetAlertColour(Color.red);
      }
    }
    else if (GameMain.Instance.theStation.DaysTillTheEnd <= 25 && !GameMain.Instance.theStation.createdCommander)
      this.CreateCommander();
    else if (GameMain.Instance.theStation.DaysTillTheEnd <= 1 && !GameMain.Instance.theStation.triggeredRedAlertFinal)
    {
      GameMain.Instance.theStation.triggeredRedAlertFinal = true;
      if (GameMain.Instance.theStation.isStoryMode)
      {
        int nextUpdateId = GameMain.Instance.theStation.StoryLastUpdate + 1;
        StationUpdateItem storyUpdateById = GameMain.Instance.stationUpdates.GetStoryUpdateByID(nextUpdateId, GameMain.Instance.theStation.StoryThread);
        string alertText = "WARNING. YOUR TIME IS ALMOST UP.";
        if (storyUpdateById != null)
        {
          SpacebookEntry spacebookEntry = GameMain.Instance.spacebook.AddSystemUpdate(nextUpdateId, Spacebook.stationUpdateCategories.story_updates);
          GameMain.Instance.theSpacebookGUI.WriteToSpacebook(spacebookEntry);
          ++GameMain.Instance.theStation.StoryLastUpdate;
          GameMain.Instance.theStation.StoryLastUpdateDate = GameMain.Instance.theStation.stationTime;
          alertText = storyUpdateById.Text;
        }
        AudioSource siren = GameObject.Find("ScifiSirenLoop").GetComponent<AudioSource>();
        siren.Play();
        AudioSource audioSource = GameObject.Find(VOManager.VOFiles.yellowAlert.ToString()).GetComponent<AudioSource>();
        UIPanel panel = GameMain.Instance.guiController.windows.CreateOverlayPopup("RED ALERT", alertText, false, audioSource);
        GameMain.Instance.guiController.SetAlertColour(Color.red);
      }
    }
    else
    {
      // The self-destruct popup appears only in story mode, once the count is at 0 or below and
      // takenFinalAction is set. Nothing here flags it as shown.
      if (GameMain.Instance.theStation.DaysTillTheEnd > 0 || !GameMain.Instance.theStation.takenFinalAction || !GameMain.Instance.theStation.isStoryMode)
        return;
      AudioSource siren = GameObject.Find("ScifiSirenLoop").GetComponent<AudioSource>();
      siren.Play();
      AudioSource audioSource = GameObject.Find(VOManager.VOFiles.yellowAlert.ToString()).GetComponent<AudioSource>();
      UIPanel panel = GameMain.Instance.guiController.windows.CreateOverlayPopup("RED ALERT", "Due to budgetary restrictions, the station will shortly self-destruct. Thank you for your cooperation.", false, audioSource);
      GameMain.Instance.guiController.SetAlertColour(Color.red);
      GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.endMessage);
      // GetComponentsInChildren searches all descendants, so the Accept button is found at any
      // depth. Clicking it starts the ending through CheckEnd.
      foreach (UIImageButton button in panel.GetComponentsInChildren<UIImageButton>())
      {
        if (button.name == "AcceptButton")
          UIEventListener.Get(((Component) button).gameObject).onClick = new UIEventListener.VoidDelegate(this.CheckEnd);
      }
    }
  }

  /// <summary>
  /// Posts the commander as an admin station update with a random ID from 3 to 5. It sets
  /// createdCommander last, which stops the 25-day branch in Check from repeating.
  /// </summary>
  public void CreateCommander()
  {
    NPC commanderNpc = GameMain.Instance.npcUtilities.CreateCommanderNPC();
    SpacebookEntry spacebookEntry = GameMain.Instance.spacebook.AddSystemUpdate(Random.Range(3, 6), Spacebook.stationUpdateCategories.admin, commanderNpc);
    GameMain.Instance.theSpacebookGUI.WriteToSpacebook(spacebookEntry);
    GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.arrivedCrewmember);
    GameMain.Instance.theStation.createdCommander = true;
  }

  /// <summary>
  /// Iterating a Transform yields only its direct children, so the Accept button must be a direct
  /// child of the popup. Accepting leaves the station at once through the money or bribery ending
  /// with no companion.
  /// </summary>
  public void LeaveStationPromptTicket()
  {
    foreach (Transform child in GameMain.Instance.guiController.windows.CreateOverlayPopup("SHUTTLE MANAGEMENT", "Would you like to use your ticket to depart Megalodon-9 today?\n(PLEASE NOTE: if you are also buying a ticket for a friend, you must wait for the scheduled FINAL DEPARTURE.)", true).transform)
    {
      if (((Object) ((Component) child).gameObject).name == "AcceptButton")
        UIEventListener.Get(((Component) child).gameObject).onClick = new UIEventListener.VoidDelegate(this.DefinitelyLeaveStationTicket);
    }
  }

  /// <summary>
  /// Same popup wiring as the ticket prompt, but accepting takes the career ending with no
  /// companion.
  /// </summary>
  public void LeaveStationPromptAssistant()
  {
    foreach (Transform child in GameMain.Instance.guiController.windows.CreateOverlayPopup("COMMANDER'S ASSISTANT", "The Commander needs to depart Megalodon-9 soon, and will take you along too. Schedule your joint departure for today and leave now?\n(PLEASE NOTE: if you are also buying a ticket for a friend, you must wait for the scheduled FINAL DEPARTURE.)", true).transform)
    {
      if (((Object) ((Component) child).gameObject).name == "AcceptButton")
        UIEventListener.Get(((Component) child).gameObject).onClick = new UIEventListener.VoidDelegate(this.DefinitelyLeaveStationAssistant);
    }
  }

  private void PlayEndAudioWon()
  {
    AudioSource audioSource = GameObject.Find("Triumph3").GetComponent<AudioSource>();
    audioSource.Play();
    GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.endScreenWon);
  }

  public void PlayEndAudioLost()
  {
    AudioSource audioSource = GameObject.Find("Triumph1").GetComponent<AudioSource>();
    audioSource.Play();
    GameMain.Instance.VOMgr.PlayVO(VOManager.VOFiles.endScreenDied);
  }

  /// <summary>
  /// Skips CheckEnd and ContinueEnd, so no friend can be picked and the ending does not check what
  /// the player owns. The bribery or money outcome then depends only on boughtFromTed.
  /// </summary>
  private void DefinitelyLeaveStationTicket(
    GameObject go)
  {
    this.VictoryMoneyOrBribery((NPC) null);
    this.WinAchievements();
    GameMain.Instance.SaveGame();
  }

  private void DefinitelyLeaveStationAssistant(
    GameObject go)
  {
    this.VictoryJob((NPC) null);
    this.WinAchievements();
    GameMain.Instance.SaveGame();
  }

  /// <summary>
  /// Unlike the other story beats, this adds its hint with no story-mode check. Target ID 0 and an
  /// empty type mean the hint points at no NPC.
  /// </summary>
  public void TriggerFirstPostStorySleep()
  {
    GameMain.Instance.theStation.triggeredFirstPostStorySleep = true;
    PlayerStoryHint playerStoryHint = new PlayerStoryHint();
    playerStoryHint.hintID = 6;
    playerStoryHint.targetID = 0;
    playerStoryHint.targetType = string.Empty;
    GameMain.Instance.theStation.myStoryHints.Add(playerStoryHint);
  }

  private void TriggerStory()
  {
    // The flag is set before the story-mode check, so free play also marks the story as started,
    // which stops Check from calling this again, but only logs.
    GameMain.Instance.theStation.triggeredStory = true;
    Debug.Log((object) "Story has been triggered");
    if (!GameMain.Instance.theStation.isStoryMode)
      return;
    AudioSource siren = GameObject.Find("ScifiSirenLoop").GetComponent<AudioSource>();
    siren.Play();
    AudioSource audioSource = GameObject.Find(VOManager.VOFiles.yellowAlert.ToString()).GetComponent<AudioSource>();
    UIPanel panel = GameMain.Instance.guiController.windows.CreateOverlayPopup("YELLOW ALERT", "The station has been placed on yellow alert. There is no cause for alarm. Orders to change the light bulbs have been issued.", false, audioSource);
    // The true argument also searches inactive children, so the Accept button is wired up even if
    // it is hidden when the popup is built.
    foreach (UIImageButton button in panel.GetComponentsInChildren<UIImageButton>(true))
    {
      if (button.name == "AcceptButton")
        UIEventListener.Get(((Component) button).gameObject).onClick = new UIEventListener.VoidDelegate(this.ShowStoryHelpHint);
    }
    GameMain.Instance.guiController.SetAlertColour(Color.yellow);
    // The sender is a random Spacebook friend of character 0. With no friend it falls back to the
    // boss of the player's job, and the result is used without a further null check.
    NPC sender = (NPC) GameMain.Instance.relationships.GetRandomSpacebookFriendFor(0) ?? (NPC) GameMain.Instance.GetCharacter(GameMain.Instance.stationJobRecords.GetBossofJob(GameMain.Instance.thePlayer.myJob.JobID));
    GameMain.Instance.spacebookMessages.SendMessage(sender.ID, 0, null, true, 0);
    PlayerStoryHint playerStoryHint = new PlayerStoryHint();
    playerStoryHint.hintID = 0;
    playerStoryHint.targetID = sender.ID;
    playerStoryHint.targetType = nameof (NPC);
    GameMain.Instance.theStation.myStoryHints.Add(playerStoryHint);
    GameMain.Instance.guiController.storyButton.isEnabled = true;
    GameMain.Instance.theSpacebookGUI.UpdateNotifications();
    // Refreshes the label now that triggeredStory is set, so the countdown shows on the same call.
    this.UpdateStuff();
  }

  /// <summary>
  /// Closes the NGUI panel that holds the clicked object through windowZMgr, which also has panels
  /// added to it in ShowSelectFriend.
  /// </summary>
  private void CloseWindow(GameObject go)
  {
    UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
    GameMain.Instance.windowZMgr.ClosePanel(panel);
  }

  /// <summary>
  /// Closes the alert first, then shows the story tutorial step once. After storyActivated is set,
  /// later calls only close the popup.
  /// </summary>
  private void ShowStoryHelpHint(GameObject go)
  {
    UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
    GameMain.Instance.windowZMgr.ClosePanel(panel);
    if (GameMain.Instance.playerTutorialProgress.storyActivated)
      return;
    GameMain.Instance.tutorialController.ShowStep_storyActivated();
  }

  /// <summary>
  /// Uses the same sender fallback as TriggerStory, with its own message and hint IDs.
  /// </summary>
  private void TriggerCareer()
  {
    GameMain.Instance.theStation.triggeredCareers = true;
    if (!GameMain.Instance.theStation.isStoryMode)
      return;
    NPC sender = (NPC) GameMain.Instance.relationships.GetRandomSpacebookFriendFor(0) ?? (NPC) GameMain.Instance.GetCharacter(GameMain.Instance.stationJobRecords.GetBossofJob(GameMain.Instance.thePlayer.myJob.JobID));
    GameMain.Instance.spacebookMessages.SendMessage(sender.ID, 0, null, true, 1);
    PlayerStoryHint playerStoryHint = new PlayerStoryHint();
    playerStoryHint.hintID = 1;
    playerStoryHint.targetID = sender.ID;
    playerStoryHint.targetType = nameof (NPC);
    GameMain.Instance.theStation.myStoryHints.Add(playerStoryHint);
  }

  /// <summary>
  /// The two NPCs, their dating relationship and the message are created in every mode. Only the
  /// hint needs story mode.
  /// </summary>
  private void TriggerRelationship()
  {
    GameMain.Instance.theStation.triggeredRelationship = true;
    NPC jarelle = GameMain.Instance.npcUtilities.CreateSpecificNPC("Ja'relle", 1f, (int) Character.SpeciesType.Mouseman, 35);
    NPC kesley = GameMain.Instance.npcUtilities.CreateSpecificNPC("Kesley Brusher", 0f, (int) Character.SpeciesType.Human, 5);
    Relationship relationship = GameMain.Instance.relationships.AddRelationship(kesley.ID, jarelle.ID, true, true);
    relationship.AdjustStrength(100.0, string.Empty, kesley.ID, false);
    relationship.isDating = true;
    GameMain.Instance.spacebookMessages.SendMessage(kesley.ID, 0, null, true, 4);
    if (!GameMain.Instance.theStation.isStoryMode)
      return;
    PlayerStoryHint playerStoryHint = new PlayerStoryHint();
    playerStoryHint.hintID = 4;
    playerStoryHint.targetID = kesley.ID;
    playerStoryHint.targetType = nameof (NPC);
    GameMain.Instance.theStation.myStoryHints.Add(playerStoryHint);
  }

  /// <summary>
  /// The special shop is enabled and the message is sent in every mode. Only the hint needs story
  /// mode.
  /// </summary>
  private void TriggerMoney()
  {
    GameMain.Instance.theStation.triggeredMoney = true;
    NPC targ = GameMain.Instance.npcUtilities.CreateSpecificNPC("T'arg", 0f, (int) Character.SpeciesType.Horsefolk, 0);
    GameMain.Instance.theStation.SpecialSHOPEnabled = true;
    GameMain.Instance.spacebookMessages.SendMessage(targ.ID, 0, null, true, 2);
    Debug.Log((object) "Sent Spacebook message from T'arg and triggered money.");
    if (!GameMain.Instance.theStation.isStoryMode)
      return;
    PlayerStoryHint playerStoryHint = new PlayerStoryHint();
    playerStoryHint.hintID = 2;
    playerStoryHint.targetID = targ.ID;
    playerStoryHint.targetType = nameof (NPC);
    GameMain.Instance.theStation.myStoryHints.Add(playerStoryHint);
  }

  /// <summary>
  /// Same sender fallback as TriggerStory. Outside story mode it only sets the flag.
  /// </summary>
  private void TriggerSchmoozing()
  {
    GameMain.Instance.theStation.triggeredSchmoozing = true;
    if (!GameMain.Instance.theStation.isStoryMode)
      return;
    NPC sender = (NPC) GameMain.Instance.relationships.GetRandomSpacebookFriendFor(0) ?? (NPC) GameMain.Instance.GetCharacter(GameMain.Instance.stationJobRecords.GetBossofJob(GameMain.Instance.thePlayer.myJob.JobID));
    GameMain.Instance.spacebookMessages.SendMessage(sender.ID, 0, null, true, 3);
    PlayerStoryHint playerStoryHint = new PlayerStoryHint();
    playerStoryHint.hintID = 3;
    playerStoryHint.targetID = sender.ID;
    playerStoryHint.targetType = nameof (NPC);
    GameMain.Instance.theStation.myStoryHints.Add(playerStoryHint);
  }

  /// <summary>
  /// Outside story mode nothing is created, and flagCreateTed stays unset, since the return comes
  /// before it.
  /// </summary>
  private void TriggerBribery()
  {
    GameMain.Instance.theStation.triggeredBribery = true;
    if (!GameMain.Instance.theStation.isStoryMode)
      return;
    NPC parg = GameMain.Instance.npcUtilities.CreateSpecificNPC("P'arg", 0f, (int) Character.SpeciesType.Succubus, 0);
    GameMain.Instance.theStation.flagCreateTed = true;
    GameMain.Instance.spacebookMessages.SendMessage(parg.ID, 0, null, true, 5);
    PlayerStoryHint playerStoryHint = new PlayerStoryHint();
    playerStoryHint.hintID = 5;
    playerStoryHint.targetID = parg.ID;
    playerStoryHint.targetType = nameof (NPC);
    GameMain.Instance.theStation.myStoryHints.Add(playerStoryHint);
  }

  /// <summary>
  /// For example, 42 days in story mode after the story has started gives "42 DAYS TO GO". Any
  /// other state blanks the label.
  /// </summary>
  public void UpdateStuff()
  {
    if (GameMain.Instance.theStation.isStoryMode && GameMain.Instance.theStation.triggeredStory)
      this.DaysRemainingLabel.text = GameMain.Instance.theStation.DaysTillTheEnd.ToString() + " DAYS TO GO";
    else
      this.DaysRemainingLabel.text = string.Empty;
  }

  /// <summary>
  /// Every Victory method follows the same pattern: set wonGame, build endString, show the
  /// game-over screen, then award an achievement and mark a completion item only when both the
  /// SteamObject scene object and the Steam interface exist. That mark is made before
  /// WinAchievements saves and counts the completion record.
  /// </summary>
  private void VictoryJob(NPC selectedNPC)
  {
    GameMain.Instance.theStation.wonGame = true;
    GameMain.Instance.screenGameOverGUI.endString = "As Commander's Assistant, you left the station with the senior officers! You escaped the destruction.";
    if (selectedNPC != null)
      GameMain.Instance.screenGameOverGUI.endString += "... At least you took " + selectedNPC.GetFullName() + " with you!";
    GameMain.Instance.screenGameOverGUI.StartScreen();
    if (GameObject.Find("SteamObject") == null || Steamworks.SteamInterface == null)
      return;
    Steamworks.DoAchievement("ACH_WIN_CAREER");
    Steamworks.Instance.completionInfo.GetItem("Career").completed = true;
  }

  private void VictoryRelationship(NPC npc)
  {
    GameMain.Instance.theStation.wonGame = true;
    GameMain.Instance.screenGameOverGUI.endString = "Your romantic partner " + npc.GetFullName() + " invited you on a shuttle with them. You escaped the destruction, while everyone else suffered a horrible, fiery end. Congratulations!";
    GameMain.Instance.screenGameOverGUI.StartScreen();
    if (GameObject.Find("SteamObject") == null || Steamworks.SteamInterface == null)
      return;
    Steamworks.DoAchievement("ACH_WIN_ROMANCE");
    Steamworks.Instance.completionInfo.GetItem("Romance").completed = true;
  }

  /// <summary>
  /// Both branches set wonGame and can add a companion clause. The text, the achievement and the
  /// completion item depend on boughtFromTed.
  /// </summary>
  private void VictoryMoneyOrBribery(NPC selectedNPC)
  {
    if (GameMain.Instance.theStation.boughtFromTed)
    {
      GameMain.Instance.theStation.wonGame = true;
      GameMain.Instance.screenGameOverGUI.endString = "You have a shuttle ticket! You've escaped the destruction thanks to your wealth and cunning, while everyone else suffered a horrible death.";
      if (selectedNPC != null)
        GameMain.Instance.screenGameOverGUI.endString += "... At least you took " + selectedNPC.GetFullName() + " with you!";
      GameMain.Instance.screenGameOverGUI.StartScreen();
      if (GameObject.Find("SteamObject") == null || Steamworks.SteamInterface == null)
        return;
      Steamworks.DoAchievement("ACH_WIN_BRIBERY");
      Steamworks.Instance.completionInfo.GetItem("Bribery").completed = true;
    }
    else
    {
      GameMain.Instance.theStation.wonGame = true;
      GameMain.Instance.screenGameOverGUI.endString = "You have a shuttle ticket! You've escaped the destruction thanks to your enormous wealth, while everyone else suffered a horrible death.";
      if (selectedNPC != null)
        GameMain.Instance.screenGameOverGUI.endString += "... At least you took " + selectedNPC.GetFullName() + " with you!";
      GameMain.Instance.screenGameOverGUI.StartScreen();
      if (GameObject.Find("SteamObject") == null || Steamworks.SteamInterface == null)
        return;
      Steamworks.DoAchievement("ACH_WIN_MONEY");
      Steamworks.Instance.completionInfo.GetItem("Money").completed = true;
    }
  }

  private void VictorySchmoozing(NPC npc)
  {
    GameMain.Instance.theStation.wonGame = true;
    GameMain.Instance.screenGameOverGUI.endString = "You've charismatically befriended " + npc.GetFullName() + " who invited you on the shuttle with them. Everyone else perishes in a horrible, fiery death.";
    GameMain.Instance.screenGameOverGUI.StartScreen();
    if (GameObject.Find("SteamObject") == null || Steamworks.SteamInterface == null)
      return;
    Steamworks.DoAchievement("ACH_WIN_SCHMOOZE");
    Steamworks.Instance.completionInfo.GetItem("Schmoozing").completed = true;
  }

  /// <summary>
  /// The loss path sets playerDied instead of wonGame and runs no achievements. It stops the
  /// current background track and plays the main theme at the saved music volume.
  /// </summary>
  private void Destruction()
  {
    GameMain.Instance.screenGameOverGUI.endString = "SORRY, YOU DID NOT MAKE IT OFF MEGALODON-9 BEFORE IT WAS DESTROYED.";
    this.PlayEndAudioLost();
    GameMain.Instance.screenGameOverGUI.StartScreen();
    GameMain.Instance.theStation.playerDied = true;
    AudioSource audioSource = GameObject.Find("ThemeMain").GetComponent<AudioSource>();
    GameMain.Instance.mainBackground.Stop();
    audioSource.volume = Utility.musicVolume;
    audioSource.Play();
  }

  /// <summary>
  /// Two achievements key off exact station settings, -80 and 2. A completion-count achievement
  /// needs at least 2 completed items, and the "all" achievement needs exactly 5. The endings
  /// record is written back first, so the next game counts this ending.
  /// </summary>
  private void WinAchievements()
  {
    // The music swap happens before the Steam checks, so it runs even with no Steam interface.
    this.PlayEndAudioWon();
    AudioSource themeMusic = GameObject.Find("ThemeMain").GetComponent<AudioSource>();
    themeMusic.volume = Utility.musicVolume;
    GameMain.Instance.mainBackground.Stop();
    themeMusic.Play();
    // The two settings-based achievements need only the Steam interface. The completion record and
    // the count below also need the SteamObject in the scene.
    if (Steamworks.SteamInterface == null)
      return;
    if (GameMain.Instance.theStation.SickbayThreshold == -80)
      Steamworks.DoAchievement("ACH_COMPLETE_DOCTOR");
    if (GameMain.Instance.theStation.AwayMissionFreq == 2)
      Steamworks.DoAchievement("ACH_COMPLETE_AWAYMISSIONS");
    if (GameObject.Find("SteamObject") == null)
      return;
    Steamworks.Instance.completionInfo.Save(Steamworks.Instance.completionInfoPath);
    int completedCount = 0;
    // The count is read after the Victory method has marked this ending's item. For example, with
    // 2 of 5 items completed only ACH_GAME_TWO fires, and with all 5 both fire.
    foreach (InfoItem infoItem in GameObject.Find("SteamObject").GetComponent<Steamworks>().completionInfo.infoItems)
    {
      if (infoItem.completed)
        ++completedCount;
    }
    if (completedCount >= 2)
      Steamworks.DoAchievement("ACH_GAME_TWO");
    if (completedCount != 5)
      return;
    Steamworks.DoAchievement("ACH_GAME_ALL");
  }

  /// <summary>
  /// The friend picker opens when CheckAssetOwnership(36, 2) passes, or at CareerRank 7 with
  /// CheckAssetOwnership(36). Otherwise the ending is resolved at once with no companion.
  /// </summary>
  private void CheckEnd(GameObject g)
  {
    if (GameMain.Instance.thePlayer.CheckAssetOwnership(36, 2) || GameMain.Instance.thePlayer.CareerRank == 7 && GameMain.Instance.thePlayer.CheckAssetOwnership(36))
      this.ShowSelectFriend();
    else
      this.ContinueEnd((NPC) null);
  }

  /// <summary>
  /// Builds the picker from a prefab under the main panel and registers it with windowZMgr. A click
  /// on the window itself ends with no companion. The grid is assumed to have at least as many
  /// child slots as friends shown.
  /// </summary>
  private void ShowSelectFriend()
  {
    GameObject ticketWindow = NGUITools.AddChild(((Component) GameMain.Instance.guiController.mainPanel).gameObject, (GameObject) Resources.Load("Panels/ExtraTicketWindow"));
    ((Object) ticketWindow).name = "ExtraTicketWindow";
    UIPanel windowPanel = ticketWindow.GetComponent<UIPanel>();
    GameMain.Instance.windowZMgr.AddPanel(windowPanel);
    UIEventListener.Get(ticketWindow).onClick = new UIEventListener.VoidDelegate(this.NoFriend);
    UIGrid grid = ticketWindow.GetComponentInChildren<UIGrid>();
    Transform gridTransform = grid.transform;
    List<Character> friends = GameMain.Instance.relationships.GetSpacebookFriendsFor(0);
    // Shuffling and then taking at most the first 6 shows a random subset when the player has more
    // than 6 friends. For example, 9 friends gives 6 slots and 2 gives 2.
    Utility.Shuffle<Character>(friends);
    int shownCount = friends.Count;
    if (shownCount > 6)
      shownCount = 6;
    for (int index = 0; index < shownCount; ++index)
    {
      Character friend = friends[index];
      // A null entry leaves its slot unfilled but keeps the slot's index, so later friends stay in
      // their own grid positions.
      if (friend != null)
      {
        GameObject slot = ((Component) gridTransform.GetChild(index)).gameObject;
        GUIProfilePicture profilePicture = slot.GetComponent<GUIProfilePicture>();
        profilePicture.character = friend;
        profilePicture.DrawProfilePicture(GUIProfilePicture.picSizes.Normal, true);
        slot.GetComponentInChildren<UILabel>().text = friend.GetFullName().ToUpper();
        GameObject profileObject = ((Component) ((Component) profilePicture).GetComponentInChildren<GUIProfileManager>()).gameObject;
        profileObject.GetComponent<GUIProfileManager>().ID = friend.ID;
        // disableClick is set on the profile and ChooseFriend is added with +=, so picking a
        // friend goes to the ending and not to a normal profile action.
        profileObject.GetComponent<GUIProfileManager>().disableClick = true;
        UIEventListener.Get(profileObject).onClick += new UIEventListener.VoidDelegate(this.ChooseFriend);
        grid.Reposition();
      }
    }
  }

  private void NoFriend(GameObject g) => this.ContinueEnd((NPC) null);

  /// <summary>
  /// The ID written into the slot's GUIProfileManager identifies the companion, who is looked up as
  /// an NPC and passed to ContinueEnd.
  /// </summary>
  private void ChooseFriend(GameObject go)
  {
    int id = go.GetComponent<GUIProfileManager>().ID;
    Debug.Log((object) ("Selected NPC with ID: " + id));
    NPC npc = GameMain.Instance.npcs.GetNPC(id);
    this.ContinueEnd(npc);
  }

  /// <summary>
  /// Exactly one outcome runs, in this priority: CareerRank 7 gives the career ending, then a
  /// qualifying dating partner, then owning asset 36, then a friend holding a ticket, and otherwise
  /// destruction. selectedNPC is used only by the career and money endings. The game is saved
  /// whatever the outcome.
  /// </summary>
  private void ContinueEnd(NPC selectedNPC)
  {
    NPC ticketHoldingFriend = (NPC) null;
    // A friend qualifies when alive, holding a ticket and with relationship strength above 20.
    // When several qualify, the last one in the list is kept.
    foreach (Character friend in GameMain.Instance.relationships.GetSpacebookFriendsFor(0))
    {
      if (!friend.isDead && friend.HasTicket)
      {
        Relationship relationship = GameMain.Instance.relationships.GetRelationship(0, friend.ID);
        if (relationship != null && relationship.Strength > 20.0)
          ticketHoldingFriend = (NPC) friend;
      }
    }
    NPC partner = this.CheckRelationship();
    if (GameMain.Instance.thePlayer.CareerRank == 7)
    {
      this.VictoryJob(selectedNPC);
      this.WinAchievements();
    }
    else if (partner != null)
    {
      this.VictoryRelationship(partner);
      this.WinAchievements();
    }
    else if (GameMain.Instance.thePlayer.CheckAssetOwnership(36))
    {
      this.VictoryMoneyOrBribery(selectedNPC);
      this.WinAchievements();
    }
    else if (ticketHoldingFriend != null)
    {
      this.VictorySchmoozing(ticketHoldingFriend);
      this.WinAchievements();
    }
    else
      this.Destruction();
    GameMain.Instance.SaveGame();
  }

  /// <summary>
  /// Returns the dating partner only when the partner has a ticket and the pair have dated more
  /// than 14 days of station time. For example, dating since day 3 at day 18 gives 15, which
  /// qualifies, while day 17 gives exactly 14, which does not.
  /// </summary>
  private NPC CheckRelationship()
  {
    if (GameMain.Instance.thePlayer.RelationshipStatus == (int) RelationshipType.dating && GameMain.Instance.npcs.GetNPC(GameMain.Instance.thePlayer.RelationshipWith).HasTicket && (GameMain.Instance.theStation.stationTime - GameMain.Instance.relationships.GetRelationship(0, GameMain.Instance.thePlayer.RelationshipWith).startedDating).TotalDays > 14.0)
      return (NPC) GameMain.Instance.GetCharacter(GameMain.Instance.thePlayer.RelationshipWith);
    return (NPC) null;
  }
}
