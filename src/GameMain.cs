/*
 * Runs the main game scene. Start creates empty data containers and fills them from the shared
 * definition files in streaming assets and from the current save's XML files. It then plays the
 * loading screen, brings NPCs to life, sets up the GUI and wipes to the main, game-over or won
 * screen. Other code reaches this component through the static Instance property to spend actions
 * (CheckPlayerAction, then DoPlayerAction), roll the day over (EndDay, then ResetDay), remove NPCs
 * and save. Save paths live in private fields that InitialiseGame sets before its first save, and
 * that SaveGame re-points when given a different folder name. The background-music fades share
 * mainBackground and mainBackgroundPointReached, so a fade-out has to come before a fade-back for
 * playback to resume where it stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;


/// <summary>
/// A single instance is expected on the object named "TheStationComputer", because that is the only
/// place the Instance lookup searches.
/// </summary>
public class GameMain : MonoBehaviour
{
    public int MaxCharismaRank = 7;
    /// <summary>
    /// Start assigns a fresh instance to each data container it lists, and InitialiseGame may swap
    /// those for loaded ones, so anything set on these fields in the inspector does not survive
    /// into play.
    /// </summary>
    public AspirationsContainer aspirations;
    public AssetsContainer shopAssets;
    public AudioListener mainAudioListener;
    public AudioSource mainBackground;
    public AwayMissionDetails awayMissions;
    public bool gameStarted;
    public Camera blackCam;
    public Camera loadingCam;
    public Camera mainCam;
    public StationJobRecords stationJobRecords;
    public Color c1;
    public Color c2;
    public EventsContainer events;
    public FlavourFeeder flavour;
    /// <summary>
    /// Playback time of the background track when a fade-out finished, which
    /// FadeBackToBackgroundMusic uses to resume from the same point.
    /// </summary>
    public float mainBackgroundPointReached;
    public GameObject avatarSpace;
    public GameObject m_guiControllerObj;
    public GroupActivityContainer groupActivities;
    public GUIActivityScreen screenActivityGUI;
    public GUIAwayMissionScreen screenAwayMissionGUI;
    public GUIController guiController;
    public GUIDayEndScreen screenDayEndGUI;
    public GUIDisplayAspirations aspirationsMgr;
    public GUIPeripheralInfoPanel peripheralInfoPanel;
    public GUIPlayerActions playerActions;
    public GUISickbayScreen screenSickbayGUI;
    public GUISpacebook theSpacebookGUI;
    public GUIWindowXManager windowXMgr;
    public GUIWindowZManager windowZMgr;
    public GUIWorkScreen screenWorkGUI;
    public GUIGameOver screenGameOverGUI;
    public HolodeckProgramContainer holodeckPrograms;
    public InterestsContainer interests;
    public JobsContainer jobs;
    public LocationsContainer locations;
    public Mesh[] meshes;
    public MessageTemplates messageTemplates;
    public NPCContainer npcs;
    public Player thePlayer;
    public RareActivityContainer rareActivities;
    public RelationshipsContainer relationships;
    public RestaurantContainer restaurants;
    public SkillsContainer skills;
    public SoloActivityContainer soloActivities;
    public SpaceBackground starfield;
    public Spacebook spacebook;
    public SpacebookMessages spacebookMessages;
    public SpeciesContainer speciesList;
    public Station theStation;
    public StationBehaviour stationAgent;
    public StationUpdates stationUpdates;
    public StatusUpdateTemplates statusUpdateTemplates;
    public StoryHints storyHints;
    public StoryMessageTemplates storyMessageTemplates;
    public StoryWatcher storyWatcher;
    public TheWatcher theWatcher;
    /// <summary>
    /// Root folder for saves and screenshots, built with a trailing slash because the screenshot
    /// code joins "Screenshots/" to it by plain string concatenation.
    /// </summary>
    public string documentspath;
    /// <summary>
    /// Earlier save location under the application data folder, assigned only on platforms other
    /// than iPhone and used only to move an existing save into documentspath.
    /// </summary>
    public string old_documentspath;
    /// <summary>
    /// Folder of the save currently in use, while savename holds just its folder name, which is
    /// also stored in PlayerPrefs under "CurrentGame".
    /// </summary>
    public string savefullpath;
    public string savename;
    public TutorialController tutorialController;
    public TutorialProgress playerTutorialProgress;
    public UILabel loadingLabelText;
    public UIRoot loadingPanel;
    public WallPostTemplates wallPostTemplates;
    public VOManager VOMgr;
    public NPCUtilities npcUtilities;

    /// <summary>
    /// Per-save XML file paths, set by InitialiseGame and redirected by SaveGame when it saves
    /// under a new folder name, so every later save writes to the redirected files.
    /// </summary>
    private string careerscapePath;
    private string eventDataPath;
    private string npcCollectionPath;
    private string playerDataPath;
    private string relationshipCollectionPath;
    private string spacebookDataPath;
    private string spacebookMessagesDataPath;
    private string stationDataPath;

    private string tutorialProgressPath;

    public SBProfileAttributes profileAttribs;

    private static GameMain _instance;

    /// <summary>
    /// Looks up the object by name on first use and caches its GameMain. When no such object exists
    /// it returns null without caching anything, so a later call searches again.
    /// </summary>
    public static GameMain Instance
    {
        get
        {
            if (_instance == null)
            {
                if (GameObject.Find("TheStationComputer") == null)
                {
                    return null;
                }
                else
                {
                    _instance = GameObject.Find("TheStationComputer").GetComponent<GameMain>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Instantiate names the copy with a "(Clone)" suffix, so the rename to "Audios" lets this Find
    /// check see the existing object and avoid creating a second one in a later scene load.
    /// </summary>
    private void Awake()
    {
        if (!(bool)GameObject.Find("Audios"))
        {
            GameObject audios = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Audios"), Vector3.zero, Quaternion.identity);
            audios.name = "Audios";
        }
    }

    /// <summary>
    /// Runs as a coroutine, so the loading sequence spreads over many frames. Each stage waits for
    /// the previous one: data load, wipe to the loading screen, teletype text, profile pictures, AI
    /// and GUI setup, and finally the wipe to the game.
    /// </summary>
    private IEnumerator Start()
    {
        // InitialiseGame calls Load on these instances and keeps the returned object, so each
        // container must exist before it runs, and a container whose file is missing stays as the
        // empty instance made here.
        aspirations = new AspirationsContainer();
        stationJobRecords = new StationJobRecords();
        events = new EventsContainer();
        groupActivities = new GroupActivityContainer();
        holodeckPrograms = new HolodeckProgramContainer();
        interests = new InterestsContainer();
        jobs = new JobsContainer();
        locations = new LocationsContainer();
        messageTemplates = new MessageTemplates();
        npcs = new NPCContainer();
        playerTutorialProgress = new TutorialProgress();
        rareActivities = new RareActivityContainer();
        relationships = new RelationshipsContainer();
        restaurants = new RestaurantContainer();
        shopAssets = new AssetsContainer();
        skills = new SkillsContainer();
        soloActivities = new SoloActivityContainer();
        speciesList = new SpeciesContainer();
        stationUpdates = new StationUpdates();
        statusUpdateTemplates = new StatusUpdateTemplates();
        storyHints = new StoryHints();
        storyMessageTemplates = new StoryMessageTemplates();
        thePlayer = new Player();
        spacebook = new Spacebook();
        spacebookMessages = new SpacebookMessages();
        theStation = new Station();
        wallPostTemplates = new WallPostTemplates();
        awayMissions = new AwayMissionDetails();
        profileAttribs = new SBProfileAttributes();
        
        // When the save folder does not exist, InitialiseGame asks for the menu scene instead of
        // loading data.
        InitialiseGame();
        
        // this is the prototype load screen code
        GameObject oldscreen = GameObject.Find("UIMainMenuRoot");

        // Present only when arriving from the main menu scene. Its objects are moved to the
        // Default layer and its camera's mask set to 1 (the bit for layer 0, Default), so the wipe
        // to the loading camera captures the menu before the menu object is destroyed.
        if ((bool)oldscreen)
        {
            oldscreen.layer = LayerMask.NameToLayer("Default");
            
            foreach (Transform child in oldscreen.gameObject.GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = LayerMask.NameToLayer("Default");
            }
            Camera oldcam = oldscreen.GetComponentInChildren<Camera>();
            oldcam.cullingMask = 1;
            yield return StartCoroutine(ScreenWipe.use.ShapeWipe(oldcam,
                                        loadingCam,
                                        0.8F,
                                        ScreenWipe.ZoomType.In,
                                        meshes[0],
                                        180F));
            UnityEngine.Object.Destroy(oldscreen);
        }
        else
        {
            // With no menu to wipe from, the loading camera is simply switched on.
            NGUITools.SetActive(loadingCam.gameObject, true);
        }
        Debug.Log("1. Have displayed loading screen...");
        string teletypeLine = "ADJUSTING UNIFORMS";
        AudioSource teletype = GameObject.Find("Teletype1").GetComponent<AudioSource>();
        teletype.Play();
        do
        {
            // Appends the next character of teletypeLine, picked by the label's current length.
            // The label must therefore start shorter than the line, normally empty, because the
            // body runs once before the length test. An empty label takes 18 passes, one per
            // character of "ADJUSTING UNIFORMS", each followed by a teletypeDelay wait.
            loadingLabelText.text += teletypeLine[loadingLabelText.text.Length];
            yield return new WaitForSeconds(Utility.teletypeDelay);
        }
        while (loadingLabelText.text.Length < teletypeLine.Length);
        Debug.Log("2. Finished teletyping text...");
        teletype.Stop();
        // Waits until the player's and every NPC's profile texture has been loaded, one after
        // another, before the AI and GUI are set up.
        yield return StartCoroutine(LoadNPCProfilePics());
        Debug.Log("3. Loaded NPC Profile pics");
        InitialiseAI();
        Debug.Log("4. Initialzed AI ");
        theSpacebookGUI.Initialise();
        peripheralInfoPanel.setDisplay();
        aspirationsMgr.DisplayAspirations();
        LoadAvatar();
        starfield.ScrollBackground();
        CursorManager.SetDefaultCursor();
        Debug.Log("5. Set cursor ");
        storyWatcher.Check();
        Debug.Log("6. Checked story");
        
    
        // The loading panel and its children go onto the Default layer, and the loading camera is
        // limited to it, so whichever wipe follows captures only the loading screen.
        loadingPanel.gameObject.layer = LayerMask.NameToLayer("Default");
        loadingCam.cullingMask = 1;
        foreach (Transform child in loadingPanel.gameObject.GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = LayerMask.NameToLayer("Default");
        }
        // Death is tested before victory, so a station with both flags set shows the death screen.
        // Both end screens replace the quit button's click handler with QuitToMenu and wipe to the
        // game-over camera using a random mesh from meshes.
        if (theStation.playerDied)
        {
            NGUITools.SetActive(screenGameOverGUI.gameOverUI.gameObject, true);
            screenGameOverGUI.GameOverText.text = "EVERYBODY'S DEAD, " + thePlayer.FirstName.ToUpper() + ".";
            UIEventListener.Get(screenGameOverGUI.QuitButton.gameObject).onClick = Instance.guiController.QuitToMenu;
            yield return StartCoroutine(ScreenWipe.use.DoRandomShapeWipe(loadingCam, screenGameOverGUI.gameOver2DCam, 0.5f, Instance.meshes));
            
            Debug.Log("7. Showing game over screen");
        }
        else if (theStation.wonGame)
        {
            NGUITools.SetActive(screenGameOverGUI.gameOverUI.gameObject, true);
            screenGameOverGUI.GameOverText.text = "YOU ESCAPED THE STATION! BUT AS FOR THE REST OF THE CREW? WELL, EVERYBODY'S DEAD, " + thePlayer.FirstName.ToUpper() + ".";
            UIEventListener.Get(screenGameOverGUI.QuitButton.gameObject).onClick = Instance.guiController.QuitToMenu;
            yield return StartCoroutine(ScreenWipe.use.DoRandomShapeWipe(loadingCam, screenGameOverGUI.gameOver2DCam, 0.5f, Instance.meshes));
            Debug.Log("7. Showing won game screen");
        }
        else
        {
            // The normal path wipes from the loading camera to the main camera using the first
            // mesh, so meshes must hold at least one entry.
            yield return StartCoroutine(ScreenWipe.use.ShapeWipe(loadingCam,
                                    mainCam,
                                    0.8F,
                                    ScreenWipe.ZoomType.In,
                                    meshes[0],
                                    90F));
            Debug.Log("7. Finished revealing game");
        }
        // Destroyed only after the chosen wipe has finished, because the wipe renders from the
        // loading camera that shows this panel.
        UnityEngine.Object.Destroy(loadingPanel.gameObject);
        // The audio fade is started but not waited for, so the steps after it run while the music
        // is still crossfading.
        StartCoroutine(InitialiseAudio());
        Debug.Log("8. Finished audio initalization");
        CheckFirstPlay();
        Screen.lockCursor = false;
        Debug.Log("9. Unlocked cursor again");
        // Set last, so Escape handling in CheckInputKeys stays off for the whole loading sequence.
        gameStarted = true;
    }

    /// <summary>
    /// Crossfades from the menu theme to the track chosen by storyWatcher. StopAllCoroutines then
    /// stops every coroutine still running on this component, not just this one, so any other
    /// coroutine started here and still in progress, such as profile loading or an NPC tick, ends
    /// too.
    /// </summary>
    private IEnumerator InitialiseAudio()
    {
        //Fade from main theme to background music.
        AudioSource mainTheme = GameObject.Find("ThemeMain").GetComponent<AudioSource>();
        mainBackground = storyWatcher.StoryMusic();
        yield return StartCoroutine(ChangeMusic(mainTheme, mainBackground));
        base.StopAllCoroutines();
    }

    /// <summary>
    /// audio2 starts at whatever volume it already has while audio1's volume falls from
    /// Utility.musicVolume by the elapsed time. With musicVolume 0.5, audio1 reaches 0 after about
    /// half a second. Only after that is audio1 stopped and audio2 set to the music volume.
    /// </summary>
    public IEnumerator ChangeMusic(AudioSource audio1, AudioSource audio2)
    {
        Debug.Log("Changing music...");
        float fTimeCounter = 0.0f;
        float target = Utility.musicVolume;

        audio2.Play();
        while (fTimeCounter < target)
        {
            // Clamp01 caps the counter at 1, and the loop ends once the counter reaches the target
            // volume.
            fTimeCounter = Mathf.Clamp01(fTimeCounter + Time.deltaTime);
            audio1.volume = target - fTimeCounter;

            yield return new WaitForSeconds(0.01f);
        }
        audio1.Stop();
        audio2.volume = Utility.musicVolume;
        
    }

    /// <summary>
    /// Plays source at full music volume at once while mainBackground fades out at one volume unit
    /// per second. The stop position is stored so FadeBackToBackgroundMusic can resume the
    /// background track later.
    /// </summary>
    public IEnumerator PlayClipFadeBackgroundMusic(AudioSource source) {
        float fTimeCounter = 0.0f;
        float startingVolume =Utility.musicVolume;
        source.volume = Utility.musicVolume;
        source.Play();
       
        while (fTimeCounter < startingVolume)
        {
            fTimeCounter = Mathf.Clamp01(fTimeCounter + Time.deltaTime);
            mainBackground.volume = startingVolume - fTimeCounter;
           
            yield return new WaitForSeconds(0.01f);
        }
        mainBackgroundPointReached = mainBackground.time;
        mainBackground.Stop();
    }

    /// <summary>
    /// Same fade as PlayClipFadeBackgroundMusic without starting another clip, and it also records
    /// the stop position for a later resume.
    /// </summary>
    public IEnumerator FadeOutBackgroundMusic()
    {
        float fTimeCounter = 0.0f;
        float startingVolume = Utility.musicVolume;
        while (fTimeCounter < startingVolume)
        {
            fTimeCounter = Mathf.Clamp01(fTimeCounter + Time.deltaTime);
            mainBackground.volume = startingVolume - fTimeCounter;
            yield return new WaitForSeconds(0.01f);
        }
        mainBackgroundPointReached = mainBackground.time;
        mainBackground.Stop();
    }

    /// <summary>
    /// Seeks mainBackground to the stored position, starts it silent and raises its volume by the
    /// elapsed time until it reaches the music volume, which takes about 0.6 seconds for a volume
    /// of 0.6.
    /// </summary>
    public IEnumerator FadeBackToBackgroundMusic() {
        float fTimeCounter = 0.0f;
        float target =Utility.musicVolume;

        mainBackground.time = mainBackgroundPointReached;
        mainBackground.volume = 0.0f;
        mainBackground.Play();
        while (fTimeCounter < target)
        {
            fTimeCounter = Mathf.Clamp01(fTimeCounter + Time.deltaTime);
            mainBackground.volume = fTimeCounter;
            yield return new WaitForSeconds(0.01f);
        }
        mainBackground.volume = Utility.musicVolume;
    }

    /// <summary>
    /// Picks the save folder from PlayerPrefs and moves an old-location save into the documents
    /// folder if one exists. If the folder is missing it sends the game to the menu scene.
    /// Otherwise it loads shared definitions, then per-save data, then saves at once, so any
    /// per-save file that was missing is written from its default container.
    /// </summary>
    private void InitialiseGame()
    {
        savename = PlayerPrefs.GetString("CurrentGame");
        
        // On iPhone the documents folder is derived from the application data path and
        // old_documentspath is not assigned here.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            documentspath = Application.dataPath.Replace("redshirtgame.app/Data", "/Documents/RedshirtData/");
        }  else {
            // SpecialFolder.Personal is the user's documents folder on desktop platforms.
            documentspath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Saved Games/Redshirt/");
            old_documentspath = Application.dataPath + "/RedshirtData/";
        }

        string newpath = Path.Combine(documentspath, savename);
        string oldpath = Path.Combine(old_documentspath, savename);
        // Directory.Move throws IOException when the destination already exists. In that case the
        // failure is only logged, the old folder stays where it is, and the new path is still used
        // below.
        if (Directory.Exists(oldpath))
        {
            try
            {
                Directory.Move(oldpath, newpath);
            }
            catch (IOException e)
            {
                Debug.Log("Tried to move " + oldpath + " but: " + e);
            }
        }
        // Assigned whether or not the move succeeded, so all later reads and writes go to the
        // documents location.
        savefullpath = newpath;

        if (!Directory.Exists(savefullpath))
        {
            // Without a save folder nothing is loaded, and Start carries on using the empty
            // containers it created.
            Application.LoadLevel("menu");
        }
        else
        {
            // Listing our file paths
            playerDataPath = Path.Combine(savefullpath, "player.xml");
            stationDataPath = Path.Combine(savefullpath, "station.xml");
            npcCollectionPath = Path.Combine(savefullpath, "npcs.xml");
            relationshipCollectionPath = Path.Combine(savefullpath, "relationships.xml");
            eventDataPath = Path.Combine(savefullpath, "events.xml");
            spacebookDataPath = Path.Combine(savefullpath, "spacebook.xml");
            spacebookMessagesDataPath = Path.Combine(savefullpath, "spacebook_messages.xml");
            careerscapePath = Path.Combine(savefullpath, "careerscape.xml");
            tutorialProgressPath = Path.Combine(savefullpath, "tutorialprogress.xml");

            // Shared game definitions come from the System folder under streaming assets and are
            // the same for every save, unlike the per-save paths above.
            string skillsDataPath = Path.Combine(Application.streamingAssetsPath, "System/skills.xml");
            string jobDataPath = Path.Combine(Application.streamingAssetsPath, "System/jobs.xml");
            string speciesDataPath = Path.Combine(Application.streamingAssetsPath, "System/species.xml");
            string soloActivitiesPath = Path.Combine(Application.streamingAssetsPath, "System/activities_solo.xml");
            string groupActivitiesPath = Path.Combine(Application.streamingAssetsPath, "System/activities_group.xml");
            string rareActivitiesPath = Path.Combine(Application.streamingAssetsPath, "System/activities_rare.xml");
            string aspirationsPath = Path.Combine(Application.streamingAssetsPath, "System/aspirations.xml");
            string holodeckActivitiesPath = Path.Combine(Application.streamingAssetsPath, "System/activities_holodeck.xml");
            string restaurantActivitiesPath = Path.Combine(Application.streamingAssetsPath, "System/activities_restaurants.xml");
            string locationsPath = Path.Combine(Application.streamingAssetsPath, "System/locations.xml");
            string interestsPath = Path.Combine(Application.streamingAssetsPath, "System/interests.xml");
            string shopassetsPath = Path.Combine(Application.streamingAssetsPath, "System/shopassets.xml");
            string awayMissionsPath = Path.Combine(Application.streamingAssetsPath, "System/awayMissions.xml");
            string spacebookMsgsPath = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/messages.xml");
            string storyMsgsPath = Path.Combine(Application.streamingAssetsPath, "System/Story/story_messages.xml");
            string storyHintsPath = Path.Combine(Application.streamingAssetsPath, "System/Story/story_hints.xml");
            string spacebookProfileAttribsPath = Path.Combine(Application.streamingAssetsPath, "System/Spacebook/profile_attributes.xml");

            // checks
            if (File.Exists(aspirationsPath)) aspirations = aspirations.Load(aspirationsPath);
            if (File.Exists(locationsPath)) locations = locations.Load(locationsPath);
            if (File.Exists(skillsDataPath)) skills = skills.Load(skillsDataPath);
            if (File.Exists(jobDataPath)) jobs = jobs.Load(jobDataPath);
            if (File.Exists(soloActivitiesPath)) soloActivities = soloActivities.Load(soloActivitiesPath);
            if (File.Exists(groupActivitiesPath)) groupActivities = groupActivities.Load(groupActivitiesPath);
            if (File.Exists(rareActivitiesPath)) rareActivities = rareActivities.Load(rareActivitiesPath);
            if (File.Exists(holodeckActivitiesPath)) holodeckPrograms = holodeckPrograms.Load(holodeckActivitiesPath);
            if (File.Exists(restaurantActivitiesPath)) restaurants = restaurants.Load(restaurantActivitiesPath);
            if (File.Exists(speciesDataPath)) speciesList = speciesList.Load(speciesDataPath);
            if (File.Exists(shopassetsPath)) shopAssets = shopAssets.Load(shopassetsPath);
            if (File.Exists(spacebookMsgsPath)) messageTemplates = messageTemplates.Load(spacebookMsgsPath);
            if (File.Exists(storyMsgsPath)) storyMessageTemplates = storyMessageTemplates.Load(storyMsgsPath);
            if (File.Exists(awayMissionsPath)) awayMissions = awayMissions.Load(awayMissionsPath);
            if (File.Exists(storyHintsPath)) storyHints = storyHints.Load(storyHintsPath);
            if (File.Exists(interestsPath)) interests = interests.Load(interestsPath);
            if (File.Exists(spacebookProfileAttribsPath)) profileAttribs = profileAttribs.Load(spacebookProfileAttribsPath);

            // These three load without a path and replace their containers unconditionally.
            statusUpdateTemplates = statusUpdateTemplates.Load();
            wallPostTemplates = wallPostTemplates.Load();
            stationUpdates = stationUpdates.Load();

            // Per-save data is loaded after the definitions, again only for files that exist, so a
            // save lacking a file keeps that part empty until the save below writes it.
            if (File.Exists(npcCollectionPath)) { npcs = npcs.Load(npcCollectionPath); }

            if (File.Exists(careerscapePath)) stationJobRecords = stationJobRecords.Load(careerscapePath);

            if (File.Exists(relationshipCollectionPath))
            {
                relationships = relationships.Load(relationshipCollectionPath);
            }

            if (File.Exists(eventDataPath))
            {
                events = events.Load(eventDataPath);
            }

            if (File.Exists(spacebookDataPath)) spacebook = spacebook.Load(spacebookDataPath);

            if (File.Exists(spacebookMessagesDataPath)) spacebookMessages = spacebookMessages.Load(spacebookMessagesDataPath);

            if (File.Exists(stationDataPath))
            {
                theStation = theStation.Load(stationDataPath);
            }

            if (File.Exists(playerDataPath))
            {
                thePlayer = thePlayer.Load(playerDataPath);
            }

            if (File.Exists(tutorialProgressPath))
            {
                playerTutorialProgress = playerTutorialProgress.Load(tutorialProgressPath);
            }
            else
            {
                // A save without tutorial progress starts fresh, with the progress initialised
                // against the path it will be saved to.
                playerTutorialProgress.Initialize(tutorialProgressPath);
            }

            // Patching and the time display run after the player and station are loaded, and the
            // immediate SaveGame writes the loaded state back under the current save name.
            DoPatch();
            
            peripheralInfoPanel.setTimeDisplay();
            SaveGame();
        }
    }

    /// <summary>
    /// Clears didPatch on every load, so the loaded station never keeps that flag set from its
    /// saved file.
    /// </summary>
    private void DoPatch() {
        // patch code: Phase 2 patches happen every time.
        theStation.didPatch = false;
    }

    /// <summary>
    /// Loads the player's texture first, then each NPC's in list order, each finishing before the
    /// next starts. All are read from savefullpath, so that path must point at the intended save
    /// before this runs.
    /// </summary>
    private IEnumerator LoadNPCProfilePics()
    {
        Debug.Log("----- LOADING PLAYER PROFILE PIC -----");
        yield return StartCoroutine(thePlayer.LoadProfileTextureIntoMemory(savefullpath));
        Debug.Log("----- LOADING NPC PROFILES ----- ");
        foreach (NPC npc in npcs.NPCs)
        {
            yield return StartCoroutine(npc.LoadProfileTextureIntoMemory(savefullpath));
        }
    }

    /// <summary>
    /// Builds the player's avatar under avatarSpace and discards the returned object.
    /// </summary>
    public void LoadAvatar()
    {
        LoadAvatar(avatarSpace);
    }

    /// <summary>
    /// Each of species IDs 0 to 4 loads its own prefab from Resources/Avatars, adds it as a child
    /// of avObj named "Avatar", scales it (0.8 for ID 3, 0.7 for the rest) and calls that prefab
    /// behaviour's LoadAvatar. Any other ID adds nothing and returns null.
    /// </summary>
    public GameObject LoadAvatar(GameObject avObj)
    {
        GameObject listAvatar = null;
        UnityEngine.Object avatarPrefab;
        switch (thePlayer.SpeciesID)
        {
            case 0:
                avatarPrefab = Resources.Load("Avatars/HumanAvatar") as UnityEngine.GameObject;
                listAvatar = NGUITools.AddChild(avObj, (GameObject)avatarPrefab);
                listAvatar.name = "Avatar";
                listAvatar.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                HumanAvatarBehaviour HumanAV = listAvatar.GetComponent<HumanAvatarBehaviour>();
                HumanAV.LoadAvatar();
                break;
            case 1:
                avatarPrefab = Resources.Load("Avatars/RigellianAvatar") as UnityEngine.GameObject;
                listAvatar = NGUITools.AddChild(avObj, (GameObject)avatarPrefab);
                listAvatar.name = "Avatar";
                listAvatar.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                RigellianAvatarBehaviour RigellianAV = listAvatar.GetComponent<RigellianAvatarBehaviour>();
                RigellianAV.LoadAvatar();
                break;
            case 2:
                avatarPrefab = Resources.Load("Avatars/GeldarAvatar") as UnityEngine.GameObject;
                listAvatar = NGUITools.AddChild(avObj, (GameObject)avatarPrefab);
                listAvatar.name = "Avatar";
                listAvatar.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                GeldarAvatarBehaviour GeldarAV = listAvatar.GetComponent<GeldarAvatarBehaviour>();
                GeldarAV.LoadAvatar();
                break;
            case 3:
                avatarPrefab = Resources.Load("Avatars/XxthxxAvatar") as UnityEngine.GameObject;
                listAvatar = NGUITools.AddChild(avObj, (GameObject)avatarPrefab);
                listAvatar.name = "Avatar";
                listAvatar.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                XxthxxAvatarBehaviour XxthxxAV = listAvatar.GetComponent<XxthxxAvatarBehaviour>();
                XxthxxAV.LoadAvatar();
                break;
            case 4:
                avatarPrefab = Resources.Load("Avatars/EmoidAvatar") as UnityEngine.GameObject;
                listAvatar = NGUITools.AddChild(avObj, (GameObject)avatarPrefab);
                listAvatar.name = "Avatar";
                listAvatar.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                EmoidAvatarBehaviour EmoidAV = listAvatar.GetComponent<EmoidAvatarBehaviour>();
                EmoidAV.LoadAvatar();
                break;
        }
        // The mood pose is set through thePlayer.myAvatar rather than the object returned here.
        // Happiness below -40 is sad, above 40 is happy, and anything from -40 to 40 inclusive,
        // such as exactly -40, is neutral.
        if (thePlayer.Happiness < -40)
            thePlayer.myAvatar.SetSad(thePlayer.SpeciesID);
        else if (thePlayer.Happiness > 40)
            thePlayer.myAvatar.SetHappy(thePlayer.SpeciesID);
        else
            thePlayer.myAvatar.SetNeutral(thePlayer.SpeciesID);

        return listAvatar;
    }

    /// <summary>
    /// Gives each NPC its runtime presence under the NPCParent object, then adds the station's
    /// StationBehaviour by type name. This runs once from Start, and a second call would add
    /// another StationBehaviour.
    /// </summary>
    private void InitialiseAI()
    {
        GameObject npcParent = GameObject.Find("NPCParent");
        for (int i = 0; i < npcs.NPCs.Count; i++)
        {
            npcs.NPCs[i].BringMeToLife(npcParent);
        }
        //Adds the station's AI controller
        stationAgent = (StationBehaviour)base.gameObject.AddComponent("StationBehaviour");
    }

    /// <summary>
    /// A negative action count is treated as a fresh day and refilled, so -1 becomes MaxActions,
    /// before the info panel refreshes and the pre-tutorial is set up.
    /// </summary>
    public void CheckFirstPlay()
    {
        if (thePlayer.TodayActions < 0)
        {
            thePlayer.TodayActions = thePlayer.MaxActions;
        }
        peripheralInfoPanel.setDisplay();
        tutorialController.PreTutorialSetUp();
        
    }

    /// <summary>
    /// ID 0 always means the player and positive IDs are looked up among NPCs. Negative IDs, such
    /// as the -1 used for having no partner, return null.
    /// </summary>
    public Character GetCharacter(int ID)
    {
        if (ID == 0)
        {
            return thePlayer;
        }
        else if (ID > 0)
        {
            return npcs.GetNPC(ID);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Saves under the current name, so the folder is unchanged and only the nine data files are
    /// rewritten.
    /// </summary>
    public bool SaveGame()
    {
        return SaveGame(this.savename);
    }

    /// <summary>
    /// A different folder name turns this into a save-as. It creates the folder, redirects every
    /// per-save path, copies profile pictures, makes the new folder current in PlayerPrefs, resets
    /// the contextual-tutorial flag from the "showHelp" preference and reloads profile pictures.
    /// Then it writes the nine data files, returning true, or logs the exception and returns false.
    /// In that case files written before the failure stay written.
    /// </summary>
    public bool SaveGame(string foldername)
    {
        // Change if new save file
        if (foldername != this.savename)
        {
            string newpath = Path.Combine(documentspath, foldername);
            if (!Directory.Exists(newpath))
            {
                Directory.CreateDirectory(newpath);
            }

            playerDataPath = Path.Combine(newpath, "player.xml");
            stationDataPath = Path.Combine(newpath, "station.xml");
            npcCollectionPath = Path.Combine(newpath, "npcs.xml");
            relationshipCollectionPath = Path.Combine(newpath, "relationships.xml");
            eventDataPath = Path.Combine(newpath, "events.xml");
            spacebookDataPath = Path.Combine(newpath, "spacebook.xml");
            spacebookMessagesDataPath = Path.Combine(newpath, "spacebook_messages.xml");
            careerscapePath = Path.Combine(newpath, "careerscape.xml");
            tutorialProgressPath = Path.Combine(newpath, "tutorialprogress.xml");

            string profilepicspath = Path.Combine(newpath, "ProfilePics");
            string oldProfilepicspath = Path.Combine(this.savefullpath, "ProfilePics");
            // Pictures are copied only when the new ProfilePics folder did not exist yet, and
            // files already present there are never overwritten.
            if (!Directory.Exists(profilepicspath))
            {
                Directory.CreateDirectory(profilepicspath);
                
                string[] files;
                files = Directory.GetFiles(oldProfilepicspath);
                foreach(string oldFileName in files) {
                    string newFileName = Path.Combine(profilepicspath, Path.GetFileName(oldFileName));
                    if (!File.Exists(newFileName)) {
                        File.Copy(oldFileName, newFileName);
                    }
                }
            }

            // savefullpath changes only after the copy, because the copy reads from the old folder
            // through it.
            this.savefullpath = newpath;
            this.savename = foldername;
            PlayerPrefs.SetString("CurrentGame", this.savename);

            // and reset some options for the new save
            // show tutorial hints
            int showHintsVal = PlayerPrefs.GetInt("showHelp", 1);
            if (showHintsVal == 1)
            {
                playerTutorialProgress.displayContextualTutorial = true;
            }
            else
            {
                playerTutorialProgress.displayContextualTutorial = false;
            }
            // Started after savefullpath points at the new folder so the textures are read from
            // there. It is not waited for, so the files below are written while loading is still
            // under way.
            this.StartCoroutine(LoadNPCProfilePics());
        }
        try
        {
            // Each Save returns the object that is then kept in the field. The station is written
            // first and tutorial progress last.
            this.theStation = this.theStation.Save(this.stationDataPath);
            this.thePlayer = this.thePlayer.Save(this.playerDataPath);
            this.spacebook = this.spacebook.Save(this.spacebookDataPath);
            this.spacebookMessages = this.spacebookMessages.Save(this.spacebookMessagesDataPath);
            this.npcs = this.npcs.Save(this.npcCollectionPath);
            this.relationships = this.relationships.Save(this.relationshipCollectionPath);
            this.events = this.events.Save(this.eventDataPath);
            this.stationJobRecords = this.stationJobRecords.Save(this.careerscapePath);
            this.playerTutorialProgress = this.playerTutorialProgress.Save(this.tutorialProgressPath);

            return true;
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            return false;
        }
    }

    private void Update()
    {
        CheckInputKeys();
    }

    /// <summary>
    /// Only one key is handled per frame because the checks form a single else-if chain: Escape
    /// first, then the screenshot keys, then the arrows. A press of Escape before gameStarted is
    /// set does nothing.
    /// </summary>
    private void CheckInputKeys()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && gameStarted)
        {
            UIPanel topPanel = windowZMgr.TopPanel();

            // The topmost tutorial panel's queued voice-over is stopped and dropped first, so it
            // does not keep playing after the panel closes. The window is then closed or the
            // pre-tutorial advanced, depending on whether the pre-tutorial is finished.
            if (topPanel != null && topPanel == tutorialController.tutorialLatestPanel)
            {
                if (VOMgr.VOQueue.ContainsKey(tutorialController.tutorialLatestPanel))
                {
                    VOMgr.VOQueue[tutorialController.tutorialLatestPanel].Stop();
                    VOMgr.VOQueue.Remove(tutorialController.tutorialLatestPanel);
                }

                if (playerTutorialProgress.preTutorialFinished)
                {
                    tutorialController.closeTutorialWindow(null);
                }
                else
                {

                    tutorialController.PreTutorialNextStep(null);
                }

            }
            else if (tutorialController.tutorialLatestPanel != null && tutorialController.tutorialLatestPanel.name == "TutorialHint")
            {
                tutorialController.closeTutorialWindow(null);
            }
            else
            {
                // While any of the five full-screen phase screens (time passing, day end, sickbay,
                // work, away mission) is showing, Escape closes nothing.
                if (!NGUITools.GetActive(screenActivityGUI.timepassingUI.gameObject)
                && !NGUITools.GetActive(screenDayEndGUI.EndDayUI.gameObject)
                && !NGUITools.GetActive(screenSickbayGUI.sickBayUI.gameObject)
                && !NGUITools.GetActive(screenWorkGUI.workScreenUI.gameObject)
                && !NGUITools.GetActive(screenAwayMissionGUI.awayMissionScreenUI.gameObject))
                {
                    // Z-managed windows close first, except tutorial-tagged panels and the work
                    // popup. X-managed windows come next, and the pause menu opens only when no
                    // window remains and no work dialog is active.
                    if (windowZMgr.panels.Count > 0 && topPanel != null && topPanel.tag != "Tutorial" && topPanel.name != "WorkPopup")
                    {
                        if (VOMgr.VOQueue.ContainsKey(topPanel))
                        {
                            VOMgr.VOQueue[topPanel].Stop();
                            VOMgr.VOQueue.Remove(topPanel);
                        }
                        guiController.windows.CloseTopWindow();
                    }
                    else if (windowXMgr.panels.Count > 0)
                    {
                        guiController.windows.CloseTopWindow();
                    }
                    else if (!playerActions.activeWorkDialog)
                    {
                        guiController.windows.ShowPauseMenu();
                    }

                }
                else
                {
                    Debug.Log("DEBUG: Not closing window as a time passing UI is active.");
                }
            }
        }
        else if ((Input.GetKeyDown(KeyCode.F12) || Input.GetKeyDown(KeyCode.SysReq)))
        {
            try
            {
                // The file name is the player's first name followed by twelve digits giving
                // two-digit year, month, day, hour, minute and second, then ".png".
                string screenshotName = thePlayer.FirstName + DateTime.Now.ToString("yyMMddHHmmss") + ".png";
                string screenshotsPath = Path.Combine(documentspath, "Screenshots");
                // When the Screenshots folder is missing, the first press only creates it and
                // reports an error, so the capture happens on the next press.
                if (Directory.Exists(screenshotsPath))
                {
                    Application.CaptureScreenshot(documentspath + "Screenshots/" + screenshotName);
                    AudioClip screenshotSound = (AudioClip)Resources.Load("Audio/Interface/screenshot");
                    NGUITools.PlaySound(screenshotSound);
                }
                else
                {
                    guiController.windows.CreateNoticePopup("Error capturing screenshot; please try again");
                    Directory.CreateDirectory(screenshotsPath);
                }
            }
            catch (UnityException e)
            {
                guiController.windows.CreateNoticePopup("Failed to capture screenshot. " + e.Message);
            }
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow) &&
                    !NGUITools.GetActive(screenActivityGUI.timepassingUI.gameObject) && !NGUITools.GetActive(screenDayEndGUI.EndDayUI.gameObject) &&
                    !NGUITools.GetActive(screenSickbayGUI.sickBayUI.gameObject) && !NGUITools.GetActive(screenWorkGUI.workScreenUI.gameObject) &&
                    !NGUITools.GetActive(screenAwayMissionGUI.awayMissionScreenUI.gameObject))
        {
            if (theSpacebookGUI.showFeed)
            {
                theSpacebookGUI.ShowSpacebookFeedGoBack(null);
            }
            else if (theSpacebookGUI.showProfile)
            {
                theSpacebookGUI.GetComponent<GUIProfile>().ShowSpacebookProfileGoBack(null);
            }
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow) &&
                          !NGUITools.GetActive(screenActivityGUI.timepassingUI.gameObject) && !NGUITools.GetActive(screenDayEndGUI.EndDayUI.gameObject) &&
                          !NGUITools.GetActive(screenSickbayGUI.sickBayUI.gameObject) && !NGUITools.GetActive(screenWorkGUI.workScreenUI.gameObject) &&
                          !NGUITools.GetActive(screenAwayMissionGUI.awayMissionScreenUI.gameObject))
        {
            if (theSpacebookGUI.showFeed)
            {
                theSpacebookGUI.ShowSpacebookFeedGoForward(null);
            }
            else if (theSpacebookGUI.showProfile)
            {
                theSpacebookGUI.GetComponent<GUIProfile>().ShowSpacebookProfileGoForward(null);
            }
        }
    }

    /// <summary>
    /// Checks for a one-point action and shows the not-enough-actions notice on failure.
    /// </summary>
    public bool CheckPlayerAction()
    {
        return CheckPlayerAction(1, true);
    }

    /// <summary>
    /// Only tests the balance and never spends it. With 2 actions and a cost of 3 the result is -1,
    /// so it returns false and shows the notice only when show is true.
    /// </summary>
    public bool CheckPlayerAction(int cost, bool show = false)
    {
        int points = thePlayer.TodayActions - cost;
        if (points >= 0)
        {
            return true;
        }
        if (show)
        {
            playerActions.NotEnoughActionsNotice();
        }
        return false;
    }

    public void DoPlayerAction()
    {
        DoPlayerAction(1, true);
    }

    /// <summary>
    /// Spends cost actions, counting a turn only for a positive cost, and then runs the turn's
    /// follow-up. That follow-up is either the work phase or, when doResponses is set, NPC,
    /// station, story and invite updates, followed by Spacebook and panel refreshes. Callers are
    /// expected to check the balance first with CheckPlayerAction.
    /// </summary>
    public void DoPlayerAction(int cost, bool doResponses)
    {
        thePlayer.TodayActions -= cost;
       
        if (cost > 0)
        {
            theStation.TurnsTaken++;
        }
        // Called for its effect on outstanding invites, and its result does not change anything
        // here.
        if (playerActions.RejectOutstandingInvites())
        {
        }
        
        if (thePlayer.TodayActions >= 0)
        {
            if (thePlayer.TodayActions == 0)
            {
                // Reaching exactly zero plays the out-of-actions voice-over and, if hints are
                // enabled, shows the matching tutorial step once.
                Instance.VOMgr.PlayVO(VOManager.VOFiles.outOfActions);

                // we want to educate the player about how to view their spacebook
                if (playerTutorialProgress.displayContextualTutorial && !playerTutorialProgress.reachedOutOfActions)
                {
                    tutorialController.ShowStep_reachedOutOfActions();
                }
            }
            // Trigger final action flag
            if (theStation.isStoryMode && theStation.DaysTillTheEnd == 0 && !theStation.takenFinalAction && cost > 0)
            {
                theStation.takenFinalAction = true;
                storyWatcher.Check();
                return;
                
            }
            

            // On work days after the pre-tutorial, each action goes to work, and the NPC and story
            // responses in the next branch do not run for it.
            if (playerTutorialProgress.preTutorialFinished && !thePlayer.ShouldIgnoreWork)
            {
                Debug.Log("DEBUG: [Turn " + theStation.TurnsTaken + "] : triggering work phase.");
                playerActions.GoToWork();
            }
            else if (doResponses && !theStation.takenFinalAction)
            {
                this.StartCoroutine(TickNPCActions());
                theWatcher.CheckWatcher();
                this.stationAgent.AIUpdate();
                thePlayer.CheckProgress();
                playerActions.CheckInvites();
                thePlayer.CheckCharismaChange();
                this.storyWatcher.Check();
            }
            theSpacebookGUI.UpdateNotifications();
            if (guiController.showingSpacebookPanel)
            {
                theSpacebookGUI.RefreshSpacebook();
            }
            theSpacebookGUI.RefreshProfilePics();
            peripheralInfoPanel.setDisplay();
        }
        else
        {
            // A negative balance skips all follow-up except the avatar pose update below.
            Debug.LogError("ERROR: SOMETHING WENT WRONG, ACTIONS GOT TO -1.");
        }
        SetAvatarPose();
    }

    /// <summary>
    /// Applies the same mood thresholds as LoadAvatar, at most -40 to 40 inclusive for neutral, but
    /// only while none of the five full-screen phase screens is showing.
    /// </summary>
    public void SetAvatarPose()
    {
        // neatening this so that the avatar doesn't change all the time
        if ( !NGUITools.GetActive(screenActivityGUI.timepassingUI.gameObject) &&
             !NGUITools.GetActive(screenDayEndGUI.EndDayUI.gameObject) &&
             !NGUITools.GetActive(screenSickbayGUI.sickBayUI.gameObject) &&
             !NGUITools.GetActive(screenWorkGUI.workScreenUI.gameObject)&&
             !NGUITools.GetActive(screenAwayMissionGUI.awayMissionScreenUI.gameObject))
        {
            if (thePlayer.Happiness < -40)
            thePlayer.myAvatar.SetSad(thePlayer.SpeciesID);
        else if (thePlayer.Happiness > 40)
            thePlayer.myAvatar.SetHappy(thePlayer.SpeciesID);
        else
            thePlayer.myAvatar.SetNeutral(thePlayer.SpeciesID);
            
        }
    }

    /// <summary>
    /// Updates every living NPC that has an agent within a single frame and then yields once.
    /// Entries that are null, dead or without an agent are skipped. Count is read on each pass, so
    /// the loop follows any change in list size.
    /// </summary>
    public IEnumerator TickNPCActions()
    {

        int i = 0;
        while (i < this.npcs.NPCs.Count)
        {
            if (npcs.NPCs[i] != null && !npcs.NPCs[i].isDead && npcs.NPCs[i].agent != null)
            {
                npcs.NPCs[i].agent.AIUpdate();
            }
            i++;
        }
        yield return null;
    }

    /// <summary>
    /// The day-end screen coroutine is started without waiting, after any open tutorial window is
    /// closed.
    /// </summary>
    public void ForwardNextDay()
    {
        tutorialController.closeTutorialWindow(null);
        StartCoroutine(screenDayEndGUI.StartScreen());
    }
    
    /// <summary>
    /// Messages and windows are cleared before the rollover, so nothing from the old day is shown
    /// again as a notification on the new one.
    /// </summary>
    public void EndDay()
    {
        // clear message buffers and notifications so we don't show multiple notifications
        MessageManager.Instance().unprocessedmsgs.Clear();
        MessageManager.Instance().ClearAllMessages();
        guiController.windows.CloseEverything();
        ResetDay();
    }

    /// <summary>
    /// Saves before anything changes, so the file holds the end of the old day. It then trims
    /// history, advances the clock, resets daily counters and applies daily health, hunger and
    /// weekend rules. Finally it sends the player to the death mission, the sickbay or the normal
    /// new-day updates, and checks the story away-mission prompts.
    /// </summary>
    private void ResetDay()
    {
        SaveGame();
        // only keep five days worth of adjustments for the player in the daily adjustments... nobody needs that much information
        thePlayer.myDailyAdjustments.Clear();

        // The cutoff is midnight of the current station date minus five days. If the date is day
        // 20, adjustments stamped at or before day 15 at 00:00 are removed and anything later is
        // kept.
        DateTime adjustmentCutoff = theStation.stationTime.Date;

        adjustmentCutoff = adjustmentCutoff.AddDays(-5.0);

        for (int i = 0; i < thePlayer.myAdjustments.Count; i++)
        {
            if (DateTime.Compare(thePlayer.myAdjustments[i].Timestamp, adjustmentCutoff) <= 0)
            {

                thePlayer.myAdjustments.Remove(thePlayer.myAdjustments[i]);
                // Steps the index back after a removal so the entry that slid into this slot is
                // checked too.
                i--;

            }
        }

        // Story state is updated before the clock moves forward, so it still sees the old day.
        storyWatcher.UpdateStuff();

        // Advance a day
        theStation.stationTime = theStation.stationTime.AddDays(1);

        // Set stuff for the new day
        theStation.DaysTillTheEnd--;
        // After the rollover the player's actions are refilled, the sleep button is hidden and the
        // remaining-actions display is shown.
        theStation.DaysSinceLastAwayMission++;
        theStation.createdCrewToday = false;
        thePlayer.TodayActions = thePlayer.MaxActions;
        NGUITools.SetActive(guiController.sleepButton.gameObject, false);
        NGUITools.SetActive(guiController.actionsRemaining, true);

        // Uses the new date, so posts stamped more than 14 days before midnight of the new day are
        // removed, strictly before the cutoff. An old post is kept only when the player, ID 0,
        // both created it and is among its targets.
        DateTime postCutoff = theStation.stationTime.Date;

        postCutoff = postCutoff.AddDays(-14.0);

        for (int i = 0; i < spacebook.StatusesAndWallPosts.Count; i++)
        {
            if (DateTime.Compare(spacebook.StatusesAndWallPosts[i].Timestamp, postCutoff) < 0)
            {

                if (!spacebook.StatusesAndWallPosts[i].TargetNPCIDs.Contains(0) || spacebook.StatusesAndWallPosts[i].CreatorID != 0)
                {
                    spacebook.StatusesAndWallPosts.Remove(spacebook.StatusesAndWallPosts[i]);
                    i--;
                }

            }
        }

        // clear out some nonpermanent stuff from NPCs
        foreach (NPC npc in npcs.NPCs)
        {
            npc.myDailyAdjustments.Clear();
            npc.peopleSeenToday.Clear();
            npc.myAdjustments.Clear();
            npc.LikesGivenToday.Clear();
            npc.myEvents.Clear();
        }
        thePlayer.peopleSeenToday.Clear();
        thePlayer.LikesGivenToday.Clear();
        thePlayer.extraActionsBoughtToday = 0;
        thePlayer.myEvents.Clear();
        thePlayer.CheckProgress();

        // Every day costs one health. Happiness above 80 loses 5, while happiness below -80 costs
        // one more health and gains 5. Values from -80 to 80 inclusive are left alone.
        thePlayer.AdjustVariableAttribute(Character.VariableAttribIndex.Health, -1, "New Day");

        if (thePlayer.Happiness > 80)
        {
            thePlayer.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, -5, "New Day");
        }
        else if (thePlayer.Happiness < -80)
        {
            thePlayer.AdjustVariableAttribute(Character.VariableAttribIndex.Health, -1, "Feeling unhappy.");
            thePlayer.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, 5, "New Day");
        }

        // Each day without eating raises the counter. From the second day, while more than one day
        // remains, health drops by five per day counted, so -10 on day 2 and -15 on day 3, and a
        // warning is shown. Having eaten only clears the flag so the next day is judged again.
        if (!thePlayer.HasEatenLately)
        {
            thePlayer.DaysSinceLastEaten++;
            if (thePlayer.DaysSinceLastEaten > 1 && theStation.DaysTillTheEnd > 1)
            {
                int lostHealth = thePlayer.DaysSinceLastEaten * -5;
                thePlayer.AdjustVariableAttribute(Character.VariableAttribIndex.Health, lostHealth, "Hasn't eaten lately.");
                guiController.windows.CreateOverlayPopup("WARNING: Nutrition Required", "WARNING: In the interests of optimal station operation, daily nutrition is recommended. Please order from the S.H.O.P. or arrange an event at one of our many fine food establishments. [Health: "+lostHealth+"]", false);
                
                if (playerTutorialProgress.displayContextualTutorial && !playerTutorialProgress.showHunger)
                {
                    tutorialController.ShowStep_showHunger();
                }
            }
        }
        else
        {
            thePlayer.HasEatenLately = false;
        }

        // Uses the day just advanced to, so waking on a Saturday or Sunday skips work for that day
        // and adds 10 happiness.
        if (theStation.stationTime.DayOfWeek != DayOfWeek.Saturday && theStation.stationTime.DayOfWeek != DayOfWeek.Sunday)
        {
            thePlayer.ShouldIgnoreWork = false;
        }
        else
        {
            thePlayer.ShouldIgnoreWork = true;
            thePlayer.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, 10, "No work today!");
        }

        // The kill flag outranks the sickbay, and the sickbay applies only while more than two
        // days remain. Both of those branches skip the normal new-day NPC, story and Spacebook
        // updates below.
        if (theStation.KILLFLAG)
        {
            playerActions.TriggerDeathMission();
        }
        else if (thePlayer.Health < theStation.SickbayThreshold && theStation.DaysTillTheEnd > 2)
        {
            playerActions.GoToSickbay();
        }
        else
        {
            this.StartCoroutine(TickNPCActions());
            thePlayer.CheckRomanticPartnerEvents();
            storyWatcher.Check();
            theSpacebookGUI.RefreshProfilePics();
            thePlayer.CheckProgress();
            playerActions.CheckInvites();
            theSpacebookGUI.ShowSpacebookFeed();
            theSpacebookGUI.UpdateNotifications();

            thePlayer.CheckCharismaChange();
            thePlayer.CheckAssetExpiry();
        }
        peripheralInfoPanel.setTimeDisplay();
        peripheralInfoPanel.setDisplay();


        // STORY: AWAY MISSION: has bought transporter ticket
        if (theStation.isStoryMode &&
            thePlayer.CheckAssetOwnership(36) &&
            theStation.DaysTillTheEnd > 0) {

            // if we're still in Days 14-13
            if (theStation.StoryLastUpdate < 15) {
                theStation.StoryLastUpdate = 14;
            }
            storyWatcher.LeaveStationPromptTicket();
        }
        // STORY: AWAY MISSION: player is assistant
        else if (theStation.isStoryMode &&
            thePlayer.myJob.JobID == 36 &&
            theStation.DaysTillTheEnd > 0) {

            // create the Station Commander as a random NPC
            if (!theStation.createdCommander) {
                // The commander is created only once, guarded by the station's createdCommander
                // flag.
                storyWatcher.CreateCommander();
            }
            // if we're still in Days 14-13
            if (theStation.StoryLastUpdate < 15) {
                theStation.StoryLastUpdate = 14;
            }
            storyWatcher.LeaveStationPromptAssistant();
        }
    }

    /// <summary>
    /// Detaches an NPC from the world, for death or removal. It destroys its agent, ends every
    /// relationship, cancels friend and relationship requests in both directions and, on death,
    /// hands on a boss job. It then marks the NPC dead, drops the player's NPC aspirations aimed at
    /// it and saves.
    /// </summary>
    public void KillorRemoveNPC(NPC npc, bool died)
    {
        UnityEngine.Object.Destroy(npc.agent);

        // set dating NPCs to be unattached
        List<Relationship> RelationshipsToKill = relationships.GetRelationshipsFor(npc.ID);

        foreach (Relationship relationshipToKill in RelationshipsToKill) {

            // A dating partner is set back to no partner (-1) and seeking, and loses 60 happiness.
            // When the NPC died and that partner is the player, an achievement is unlocked.
            if (relationshipToKill.isDating) {

                Character other = this.GetCharacter(relationshipToKill.GetOtherCharacterRecord(npc.ID).MyID);
                npc.RelationshipWith = -1;
                npc.RelationshipStatus = (int)RelationshipType.seeking;
                other.RelationshipWith = -1;
                other.RelationshipStatus = (int)RelationshipType.seeking;

                relationshipToKill.isDating = false;

                other.AdjustVariableAttribute(Character.VariableAttribIndex.Happiness, -60, "Relationship breakup due to partner death.");

                if (died && other.ID == 0) {
                    Steamworks.DoAchievement("ACH_MISC_STAR_CROSSED");
                }

            }
            // Applied to every relationship of the NPC, dating or not, leaving both sides at -200
            // platonic strength and no longer Spacebook friends.
            relationshipToKill.Character1Record.PlatonicStrength = -200;
            relationshipToKill.Character2Record.PlatonicStrength = -200;
            relationshipToKill.isSpacebookFriends = false;
        }

        // Requests are cleared from both ends: requests others sent to this NPC are removed from
        // their sent lists, and requests this NPC sent are removed from the others' pending lists.
        foreach (int charid in npc.pendingFriendReqs) 
        {
           Character other = Instance.GetCharacter(charid); 
           SentFriendRelationshipRequest request = other.GetSentFriendRequest(npc.ID);
           if (request != null) {
              other.sentFriendReqs.Remove(request);
           }
        }
        npc.pendingFriendReqs.Clear();
        
        foreach (int charid in npc.pendingRelationshipReqs) {
            Character other = Instance.GetCharacter(charid);
            SentFriendRelationshipRequest request = other.GetSentRelationshipRequest(npc.ID);
            if (request != null) {
                other.sentRelationshipReqs.Remove(request);
            }
        }
        npc.pendingRelationshipReqs.Clear();
        
        foreach (SentFriendRelationshipRequest request in npc.sentFriendReqs) {
            Character other = Instance.GetCharacter(request.SeekingFriendID); 
            other.pendingFriendReqs.Remove(npc.ID);
        }
        npc.sentFriendReqs.Clear();
        
        foreach (SentFriendRelationshipRequest request in npc.sentRelationshipReqs) {
            Character other = Instance.GetCharacter(request.SeekingFriendID); 
            other.pendingRelationshipReqs.Remove(npc.ID);
        }
        npc.sentRelationshipReqs.Clear();

        // clear requests
        foreach(int charid in new List<int>(thePlayer.pendingFriendReqs)) {
            if (charid == npc.ID) {
                thePlayer.pendingFriendReqs.Remove(npc.ID);
            }
        }
        foreach(int charid in new List<int>(thePlayer.pendingRelationshipReqs)) {
            if (charid == npc.ID) {
                thePlayer.pendingRelationshipReqs.Remove(npc.ID);
            }
        }

        if (died) {
            NPCStationJobRecord testnpcrecord = this.stationJobRecords.GetJobNPC(npc.ID);
            if (testnpcrecord != null) {
                
                Job testjob = this.jobs.getJob(testnpcrecord.JobID);
                this.stationJobRecords.stationJobRecords.Remove(testnpcrecord);

                // don't bother if it's just a regular person
                if (testnpcrecord.isBoss) {
                    bool done = false;

                    // if there's someone else in the department, promote one of them at random
                    List<int> myCoworkers = new List<int>(this.stationJobRecords.GetUnderlingsOfJob(testjob.JobID));

                    Utility.Shuffle<int>(myCoworkers);

                    // The shuffled list is tested only at its first entry, so if that entry is the
                    // player (ID 0) nobody is promoted and a generic NPC is created instead. For
                    // example, coworkers [0, 12] shuffled to [0, 12] lead to a new NPC even though
                    // 12 exists.
                    if (myCoworkers.Count > 0 && myCoworkers[0] != 0) {
                        Character newboss = GetCharacter(myCoworkers[0]);
                        // promote the character
                        newboss.AddUpdatePersonalJobRecord(testjob.JobID, true);
                        // The promoted coworker's old underling record is removed before the boss
                        // record is added, so they end up with one record for the job.
                        this.stationJobRecords.stationJobRecords.Remove(
                            this.stationJobRecords.GetJobNPC(newboss.ID)
                            );
                        
                        // create the new NPCJobRecord
                        NPCStationJobRecord newRecord = new NPCStationJobRecord();
                        newRecord.isBoss = true;
                        newRecord.MyBossID = newboss.ID;
                        newRecord.NPCID = newboss.ID;
                        newRecord.JobID = testjob.JobID;
                        this.stationJobRecords.stationJobRecords.Add(newRecord);

                        // fix up everybody's "MyBossID" and remove this list item
                        myCoworkers.Remove(newboss.ID);
                        foreach (int npcID in myCoworkers)
                        {
                            NPCStationJobRecord coworker = this.stationJobRecords.GetJobNPC(npcID);
                            coworker.MyBossID = newboss.ID;
                        }

                        guiController.windows.CreateNoticePopup(npc.GetFullName() + " died. " + newboss.GetFullName() + " received a promotion to their old job!".ToUpper());
            
                        done = true;
                    }
            
                    if (!done) {
                        // When no coworker was promoted, a newly generated NPC fills the job and
                        // the notice names them.
                        NPC newboss = npcUtilities.CreateGenericJobNPC(testjob.JobID);
                        done = true;
                        guiController.windows.CreateNoticePopup(npc.GetFullName() + " died. " + newboss.GetFullName() + " received a promotion to their old job!".ToUpper());
                    }
                }
            }
        }
        npc.isDead = true;
        // Removes the player's NPC-type aspirations that target this NPC, and re-checks
        // aspirations only if one was removed.
        bool updatedAspiration = false;
        foreach (CharacterAspiration thisaspiration in this.thePlayer.CurrentAspirations())
        {
            if (this.aspirations.GetAspiration(thisaspiration.ID).Type == "NPC" && thisaspiration.Target == npc.ID)
            {
                this.thePlayer.myAspirations.Remove(thisaspiration);
                updatedAspiration = true;
            }
        }
        if (updatedAspiration)
        {
            thePlayer.CheckAspirations();
        }
        SaveGame();
    }

    /// <summary>
    /// Sorts each activity list and renumbers its IDs from 1 in sorted order, then writes it back
    /// over its definition file in streaming assets. Because IDs follow sort position, an ID stored
    /// before sorting may name a different activity afterwards.
    /// </summary>
    private void SortActivitiesIntoOrder()
    {
        string soloActivitiesPath = Path.Combine(Application.streamingAssetsPath, "System/activities_solo.xml");
        string groupActivitiesPath = Path.Combine(Application.streamingAssetsPath, "System/activities_group.xml");
        string holodeckActivitiesPath = Path.Combine(Application.streamingAssetsPath, "System/activities_holodeck.xml");
        string restaurantActivitiesPath = Path.Combine(Application.streamingAssetsPath, "System/activities_restaurants.xml");

        
        // Keys sort ascending by action points, then rank, then karma-cred cost. Two one-point
        // activities of rank 2 and rank 1 become IDs 2 and 1 respectively.
        List<SoloActivity> sortedSoloList = (from x in this.soloActivities.activities
                                             orderby x.ActionPoints, x.Rank, x.CostKarmaCreds ascending
                                             select x).ToList<SoloActivity>();

        for (int i = 0; i < sortedSoloList.Count; i++)
        {
            sortedSoloList[i].ID = i + 1;
        }
        this.soloActivities.activities = sortedSoloList;
        this.soloActivities = this.soloActivities.Save(soloActivitiesPath);

        // The group, holodeck and restaurant lists also sort by isRomantic after action points,
        // and false sorts before true, so non-romantic entries come first within the same point
        // cost.
        List<GroupActivity> sortedGroupList = (from x in this.groupActivities.activities
                                               orderby x.ActionPoints, x.isRomantic, x.Rank, x.CostKarmaCreds ascending
                                               select x).ToList<GroupActivity>();
        for (int j = 0; j < sortedGroupList.Count; j++)
        {
            sortedGroupList[j].ID = j + 1;
        }
        this.groupActivities.activities = sortedGroupList;
        this.groupActivities = this.groupActivities.Save(groupActivitiesPath);

        List<HolodeckProgram> sortedHolodeckList = (from x in this.holodeckPrograms.programs
                                                    orderby x.ActionPoints, x.isRomantic, x.Rank, x.CostKarmaCreds ascending
                                                    select x).ToList<HolodeckProgram>();
        for (int k = 0; k < sortedHolodeckList.Count; k++)
        {
            sortedHolodeckList[k].ID = k + 1;
        }
        this.holodeckPrograms.programs = sortedHolodeckList;
        this.holodeckPrograms = this.holodeckPrograms.Save(holodeckActivitiesPath);

        List<Restaurant> sortedRestaurantList = (from x in this.restaurants.restaurants
                                                 orderby x.ActionPoints, x.isRomantic, x.Rank, x.CostKarmaCreds ascending
                                                 select x).ToList<Restaurant>();
        for (int l = 0; l < sortedRestaurantList.Count; l++)
        {
            sortedRestaurantList[l].ID = l + 1;
        }
        this.restaurants.restaurants = sortedRestaurantList;
        this.restaurants = this.restaurants.Save(restaurantActivitiesPath);
         

        Debug.Log("Done sorting and resaving activities!");

    }
}
