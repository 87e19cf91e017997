/*
 * Builds a brand-new saved game as a coroutine. It picks a per-game folder under the user's
 * documents (or a Documents path on iOS) and records the game name in PlayerPrefs. It then
 * replaces every game-state container with a fresh instance and fills them from the creation
 * screen's controls and the streaming-asset seed files. Order matters: the player is created
 * before crew generation so its gender can set the nonbinary flag, and NPCs and relationships come
 * after the careerscape because they consume its NPC list. Between stages it waits on the
 * progress-bar coroutine, and the station is saved last.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCreator : MonoBehaviour
{
	public Player thePlayer;
	public Station theStation;
	public NPCContainer npcs;
	public RelationshipsContainer relationships;
	public StationJobRecords careerscape;
	public JobsContainer jobs;
	public Spacebook spacebook;
	public SpacebookMessages spacebookMessages;
	public EventsContainer events;

	public static GameCreator use;
	
	public IEnumerator CreateGame(string name)
	{
        string documentsPath;
		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iOS the app bundle's path segment is swapped for a Documents folder. If dataPath
            // does not contain that exact substring, Replace leaves it unchanged.
            documentsPath = Application.dataPath.Replace("redshirtgame.app/Data", 
															"/Documents/RedshirtData/");
        }
        else
        {
            documentsPath = Path.Combine(@Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Saved Games/Redshirt/");
		}
		// Each game gets its own subfolder named after the game, and every save file and the
		// ProfilePics folder sit under it.
		documentsPath = Path.Combine(documentsPath, name);
		string profilePicsPath = Path.Combine(documentsPath, "ProfilePics");

		PlayerPrefs.SetString("CurrentGame", name);
		string playerDataPath = Path.Combine(documentsPath, "player.xml");
		string stationDataPath = Path.Combine(documentsPath, "station.xml");
		string npcCollectionPath = Path.Combine(documentsPath, "npcs.xml");
		string relationshipCollectionPath = Path.Combine(documentsPath, "relationships.xml");
		string careerscapePath = Path.Combine(documentsPath, "careerscape.xml");
		string eventDataPath = Path.Combine(documentsPath, "events.xml");
		string spacebookDataPath = Path.Combine(documentsPath, "spacebook.xml");
		string spacebookMsgsDataPath = Path.Combine(documentsPath, "spacebook_messages.xml");
		
		string npcGeneratorPathMale = Path.Combine(Application.streamingAssetsPath, "name_generator_m.txt");
		string npcGeneratorPathFemale = Path.Combine(Application.streamingAssetsPath, "name_generator_f.txt");
		string jobsCollection = Path.Combine(Application.streamingAssetsPath, "System/jobs.xml");
				
		theStation = new Station();
		jobs = new JobsContainer();
		careerscape = new StationJobRecords();
		thePlayer = new Player();
		relationships = new RelationshipsContainer();
		npcs = new NPCContainer();
		spacebook = new Spacebook();
		events = new EventsContainer();
		spacebookMessages = new SpacebookMessages();
		Debug.Log ("+++++ Making new instances of everything");
		// Each yield waits for the progress bar coroutine to finish before the next stage runs, so
		// the bar advances once per stage.
		yield return StartCoroutine(GUICreationController.Instance.UpdateProgressBar());
		
		// The name is set on the fresh instance before Create, and Create's return value replaces
		// the reference. The used-name lists are reset after Create so they start empty for crew
		// generation.
		theStation.stationName = "MEGALODON-9";
		theStation = theStation.Create(stationDataPath);
		theStation.femaleNamesUsed = new List<int>();
		theStation.maleNamesUsed = new List<int>();
		
		// The slider value is doubled and rounded by Convert.ToInt32, which rounds halves to even.
		// For example, 0.75 gives 1.5 and then 2, while 0.25 gives 0.5 and then 0.
		theStation.AwayMissionFreq = Convert.ToInt32(GUICreationController.Instance.slider_AwayMissionFreq.sliderValue * 2);
		theStation.SetSickbayFreq(Convert.ToInt32(GUICreationController.Instance.slider_SickBay.sliderValue * 2));
		// Story mode is also the fallback when neither mode box is checked.
		if (GUICreationController.Instance.storyMode.isChecked)
		{
			theStation.isStoryMode = true;	
		}
		else if (GUICreationController.Instance.endlessMode.isChecked)
		{
			theStation.isStoryMode = false;	
		}
		else
		{
			theStation.isStoryMode = true;	
		}
		yield return StartCoroutine(GUICreationController.Instance.UpdateProgressBar());
		
		List<string> seedNamesMale = new List<string>();
		List<string> seedNamesFemale = new List<string>();
		// If a seed file is absent, its list stays empty and is still passed on to crew
		// generation.
		if (npcGeneratorPathFemale != null && File.Exists(npcGeneratorPathFemale))
		{
			List<string> loadNames = ScifiNameGenerator.LoadSeedNPCNames (npcGeneratorPathFemale);
			seedNamesFemale = loadNames;
		}
		if (npcGeneratorPathMale != null && File.Exists(npcGeneratorPathMale))
		{
			List<string> loadNames = ScifiNameGenerator.LoadSeedNPCNames (npcGeneratorPathMale);
			seedNamesMale = loadNames;
		}
		jobs = jobs.Load(jobsCollection);
		
		//DO PLAYER STUFF
		thePlayer.FirstName = GUICreationController.Instance.firstNameLabel.text;
		thePlayer.LastName = GUICreationController.Instance.lastNameLabel.text;
		// Requires the age label to hold integer text, otherwise Convert throws and the coroutine
		// stops here.
		thePlayer.Age = Convert.ToInt32(GUICreationController.Instance.ageLabel.text);
		thePlayer.SpeciesID = GUICreationController.Instance.selectedSpecies.SpeciesID;
		// The prompt text is treated as no entry, so the profile line is left unset.
		if (GUICreationController.Instance.aboutMeLabel.text != "TELL US ABOUT YOURSELF")
		{
			thePlayer.ProfileDescriptionLine = GUICreationController.Instance.aboutMeLabel.text;
		}
		// Species 0 to 2 take gender from their avatar's slider. Species 3 and 4 force gender
		// private and leave Gender at its default, and any other ID leaves the avatar unset.
		switch (thePlayer.SpeciesID)
		{
			case 0:
				HumanAvatarCreation avBe = GameObject.Find("Avatar").GetComponent<HumanAvatarCreation>();
				thePlayer.Gender = avBe.genderSlider.sliderValue;
				thePlayer.GenderPrivate = avBe.genderPrivateBox.isChecked;
				thePlayer.myAvatar = avBe.SaveAvatar();
				break;
			case 1:
				RigellianAvatarCreation rl = GameObject.Find("Avatar").GetComponent<RigellianAvatarCreation>();
				thePlayer.Gender = rl.genderSlider.sliderValue;
				thePlayer.GenderPrivate = rl.genderPrivateBox.isChecked;
				thePlayer.myAvatar = rl.SaveAvatar();	
				break;
			case 2:
				GeldarAvatarCreation gl = GameObject.Find("Avatar").GetComponent<GeldarAvatarCreation>();
				thePlayer.Gender = gl.genderSlider.sliderValue;
				thePlayer.GenderPrivate = gl.genderPrivateBox.isChecked;
				thePlayer.myAvatar = gl.SaveAvatar();
				break;
			case 3:
				XxthxxAvatarBehaviour xt = GameObject.Find("Avatar").GetComponent<XxthxxAvatarBehaviour>();
				thePlayer.GenderPrivate = true;
				thePlayer.myAvatar = xt.SaveAvatar();
				break;
			case 4:
				EmoidAvatarBehaviour em = GameObject.Find("Avatar").GetComponent<EmoidAvatarBehaviour>();
				thePlayer.GenderPrivate = true;
				thePlayer.myAvatar = em.SaveAvatar();
				break;
			default:
				break;
		}
		// The first checked box wins, giving 0 for all, 1 for male and 2 for female, and -1 when
		// none is checked.
		if (GUICreationController.Instance.interestedAll.isChecked)
		{
			thePlayer.InterestedIn = 0;
		}
		else if (GUICreationController.Instance.interestedMale.isChecked)
		{
			thePlayer.InterestedIn = 1;
		}
		else if (GUICreationController.Instance.interestedFemale.isChecked)
		{
			thePlayer.InterestedIn = 2;
		}
		else
		{
			thePlayer.InterestedIn = -1;
		}
		
		// The player starts in job 1 marked as current. It is added before Create so it is part of
		// the created player.
		CharacterJob playerJob = new CharacterJob(1);
		playerJob.IsCurrentJob = true;
		thePlayer.myJobs.Add(playerJob);

		thePlayer = thePlayer.Create(playerDataPath, profilePicsPath);
		
		bool nonbinary = false;
		// Strictly between 0.1 and 0.9 counts as nonbinary, so 0.5 gives true and 0.95 or 0.1
		// gives false.
		if (thePlayer.Gender > 0.1f && thePlayer.Gender < 0.9f)
		{
			nonbinary = true;
		}
		//CREW GENERATION HERE
		careerscape = careerscape.Initialize(careerscapePath, jobs, seedNamesFemale, seedNamesMale, 
													theStation.femaleNamesUsed, theStation.maleNamesUsed, nonbinary);
		yield return StartCoroutine(GUICreationController.Instance.UpdateProgressBar());
		
		Debug.Log ("++++ About to initialize NPCs");
		// The NPCs are built from the crew list that careerscape generated, with the five
		// personality sliders passed through as raw values.
		npcs = npcs.Initialize(careerscape.npcList, npcCollectionPath, 
								GUICreationController.Instance.slider_Bigotry.sliderValue,
								GUICreationController.Instance.slider_Chattiness.sliderValue,
								GUICreationController.Instance.slider_Quirkiness.sliderValue,
								GUICreationController.Instance.slider_Fickleness.sliderValue,
								GUICreationController.Instance.slider_Vanity.sliderValue);
		
		relationships = relationships.Initialize(relationshipCollectionPath, npcs, careerscape, jobs);
		spacebook = spacebook.Initialize(spacebookDataPath);
		spacebookMessages = spacebookMessages.Initialize(spacebookMsgsDataPath);
		events = events.Initialize(eventDataPath);
		yield return StartCoroutine(GUICreationController.Instance.UpdateProgressBar());
		
		// Saved after crew generation, so any names added to the station's used-name lists, which
		// were passed by reference, are included.
		theStation.Save(stationDataPath);
		yield return StartCoroutine(GUICreationController.Instance.UpdateProgressBar());		
	}
}
