/*
 * Runs the character-creation screen. It lists species and shows the chosen species' avatar,
 * checks name input as it is typed, and offers a station-config panel of trait sliders. Finish
 * starts a chain of coroutines: LoadScreen, then LoadingCycle, CreateGameDirectories,
 * MakePlayerPic and CreateGame, which finally loads the "main" level. While that chain runs,
 * UpdateProgressText types random loading messages in parallel. UpdateProgressBar advances the bar
 * and clears finished messages, and it and UpdateProgressText pace each other through the shared
 * fields teletypeText, elapsed and deltaTime2. The save fields, documentspath and teletype are
 * filled by earlier steps and read by later ones, so the order of the chain matters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

public class GUICreationController : MonoBehaviour
{
	/// <summary>
	/// Keeps the UpdateProgressText loop running; CreateGame sets it false once the game has been
	/// created.
	/// </summary>
	private bool inprogress = true;
	/// <summary>
	/// Counts calls to UpdateProgressBar. Each call moves the bar's target to CallsToProgress /
	/// (MaxCallsToProgress + 1), so with 7 the first call aims at 1/8 = 0.125 and the second at 2/8
	/// = 0.25.
	/// </summary>
	private int CallsToProgress;
	private int MaxCallsToProgress = 7;
	/// <summary>
	/// CreateGameDirectories sets these three fields, MakePlayerPic writes into profilePicsPath,
	/// and CreateGame passes savegamename on.
	/// </summary>
	string savepath;
	string profilePicsPath;
	string savegamename;
	/// <summary>
	/// Set near the end of Start, after its frame waits; the F1 screenshot and the save folder are
	/// both built from it.
	/// </summary>
	private string documentspath;
	/// <summary>
	/// Text for the random example alien; LoadingPage fills these and then copies them to the
	/// labels.
	/// </summary>
	private string knowyouralientext = string.Empty;
	private string alientitle = string.Empty;
	private string aliendesc = string.Empty;
	/// <summary>
	/// The indices picked last time, kept so that the next loading message and example species
	/// differ from the previous one.
	/// </summary>
	public int LoadingTextLastIndex = -1;
	public int ExampleSpeciesLastIndex = -1;
	/// <summary>
	/// The full message currently being typed. UpdateProgressBar compares its length with the label
	/// to decide whether to slow down.
	/// </summary>
	private string teletypeText = string.Empty;

	private static GUICreationController _instance;
	/// <summary>
	/// Looks up the "WizardController" object on first access and caches its component; later calls
	/// return the cached one.
	/// </summary>
	public static GUICreationController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.Find ("WizardController").GetComponent<GUICreationController>();
			}
			return _instance;
		}
	}
	
	public Camera mainCam;
	public Camera profileCam;
	public GameObject avatarDisplayObj;
	public Mesh circle;
	public Species selectedSpecies;
	public UIButton backToMenuButton;
	public UIButton createButton;
	public UICheckbox interestedAll;
	public UICheckbox interestedFemale;
	public UICheckbox interestedMale;
	public UICheckbox storyMode;
	public UICheckbox endlessMode;
	public UIInput firstnameField;
	public UIInput lastnameField;
	public UILabel ageLabel;
	public UILabel SpeciesDescLabel;
	public UILabel SpeciesNameLabel;
	public UIPanel attachColourPickerHere;
	public UIPanel loadingPanel;
	public UIPanel profilePanel;
	public UIPopupList speciesMenu;
	public UIRoot UICreationRoot;
	public UISlider loadingProgressBar;
	public UITexture playerProfilePic;
	public UILabel loadingLabel;
	public UITexture randomBG;
	public UITexture randomPlanet;
	public GameObject AvatarHere;
	public UILabel knowYourAlienLabel;
	public UILabel firstNameLabel;
	public UILabel lastNameLabel;
	public UILabel alienLabel;
	public UILabel descLabel;
	public UILabel percentLabel;
	public UIInput aboutMeField;
	public UILabel aboutMeLabel;
	/// <summary>
	/// Filled by setupSpecies and used by OnSelectionChange and LoadingPage to look species up by
	/// name or by index.
	/// </summary>
	private SpeciesContainer speciesList;
	string LoadingTextPath;

	public Texture2D humanskinPalette;
	public Texture2D rigellianskinPalette;
	public Texture2D mainPalette;
	public Texture2D humanhairPalette;

	private float deltaTime = 0.0f;
	/// <summary>
	/// Time gathered by the teletype loop; UpdateProgressText turns it into the number of
	/// characters to reveal.
	/// </summary>
	private float deltaTime2 = 0.0f;
	/// <summary>
	/// Time a finished message has stayed fully shown; once it reaches 0.5 s, the next
	/// UpdateProgressBar call clears the message so a new one is picked.
	/// </summary>
	private float elapsed = 0.0f;

	// Station config
	public UIPanel megalodon9Panel;
	public UIButton backToCharacterCreatorButton;
	public UIButton resetSettingsButton;
	public UIButton finishButton;
	public UISlider slider_Bigotry;
	public UISlider slider_Chattiness;
	public UISlider slider_Fickleness;
	public UISlider slider_Quirkiness;
	public UISlider slider_Vanity;
	public UISlider slider_AwayMissionFreq;
	public UISlider slider_SickBay;
	public UIButtonColor slider_BigotryButton;
	public UIButtonColor slider_ChattinessButton;
	public UIButtonColor slider_FicklenessButton;
	public UIButtonColor slider_QuirkinessButton;
	public UIButtonColor slider_VanityButton;
	public UIButtonColor slider_AwayMissionFreqButton;
	public UIButtonColor slider_SickBayButton;

	private bool writingInProgress = false;
	private AudioSource teletype;

	public UILabel warningLabel;

	private static Dictionary<string, int> cx, cy, cz;
	
	IEnumerator Start()
	{
		// speciesList must be loaded before OnSelectionChange, because that method looks the
		// selected species up in it.
		setupSpecies();
		OnSelectionChange("Human");
		// Found only when arriving from the main menu. Its camera and objects are moved to the
		// Default layer, and the culling mask 1 keeps just that layer, so the wipe renders the old
		// screen before it is destroyed.
		GameObject oldscreen = GameObject.Find("UIMainMenuRoot");
		if(oldscreen)
		{
			Camera oldcam = oldscreen.GetComponentInChildren<Camera>();
			oldcam.cullingMask = 1;
			oldscreen.layer = LayerMask.NameToLayer("Default");

			foreach( Transform child in oldscreen.GetComponentsInChildren<Transform>())
			{
				child.gameObject.layer = LayerMask.NameToLayer("Default");
			}

			// Waits for the wipe to finish, so the old screen is destroyed only after it has left
			// the view.
			yield return StartCoroutine(ScreenWipe.use.ShapeWipe(oldcam, mainCam, 0.8f, ScreenWipe.ZoomType.Out, circle, 180.0f, null));

			Destroy(oldscreen);
		}

		// Handlers are attached only after the wipe; until then these buttons and sliders do
		// nothing.
		UIEventListener.Get(createButton.gameObject).onClick = ShowStationConfig;
		UIEventListener.Get(resetSettingsButton.gameObject).onClick = ResetStationConfig;
		UIEventListener.Get(backToMenuButton.gameObject).onClick = BackToMenu;
		UIEventListener.Get(backToCharacterCreatorButton.gameObject).onClick = BackToCharacterCreator;
		UIEventListener.Get(finishButton.gameObject).onClick = Finish;

		UIEventListener.Get(slider_Bigotry.gameObject).onHover = OnTooltip;
		UIEventListener.Get(slider_Chattiness.gameObject).onHover = OnTooltip;
		UIEventListener.Get(slider_Fickleness.gameObject).onHover = OnTooltip;
		UIEventListener.Get(slider_Quirkiness.gameObject).onHover = OnTooltip;
		UIEventListener.Get(slider_Vanity.gameObject).onHover = OnTooltip;
		UIEventListener.Get(slider_SickBay.gameObject).onHover = OnTooltip;
		UIEventListener.Get(slider_AwayMissionFreq.gameObject).onHover = OnTooltip;
		UIEventListener.Get(slider_BigotryButton.gameObject).onHover = OnTooltip;
		UIEventListener.Get(slider_ChattinessButton.gameObject).onHover = OnTooltip;
		UIEventListener.Get(slider_FicklenessButton.gameObject).onHover = OnTooltip;
		UIEventListener.Get(slider_QuirkinessButton.gameObject).onHover = OnTooltip;
		UIEventListener.Get(slider_VanityButton.gameObject).onHover = OnTooltip;
		UIEventListener.Get(slider_SickBayButton.gameObject).onHover = OnTooltip;
		UIEventListener.Get(slider_AwayMissionFreqButton.gameObject).onHover = OnTooltip;

		// NGUI calls these for each typed character; returning '\0' drops the character.
		firstnameField.validator = ProcessFirstNameInput; 
		lastnameField.validator = ProcessLastNameInput;
		aboutMeField.validator = ProcessAboutMeInput;

		LoadingTextPath = Path.Combine(Application.streamingAssetsPath, "loadingtext.txt");

		// Waits for the frame to render the avatar, so DisplayPlayerProfile has something to
		// capture.
		yield return new WaitForEndOfFrame();
		StartCoroutine(DisplayPlayerProfile());

		// Both branches end documentspath with a slash, because later code appends "Screenshots/"
		// to it by plain concatenation.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			documentspath = Application.dataPath.Replace("redshirtgame.app/Data", "/Documents/RedshirtData/");
		}
		else
		{
			documentspath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Saved Games/Redshirt/");
		}
	}

	void Update(){
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape first closes an open colour picker. Only without a picker does it leave for
			// the menu, and only while the loading panel is not enabled.
			if (GameObject.Find("ColourPickerPanel")) 
			{
				NGUITools.SetActive(GameObject.Find("ColourPickerPanel"), false);
			} else {
				if (loadingPanel.enabled == false) 
				{
					StopAllCoroutines();
					BackToMenu(null);
				}
			}
		}
		else if(Input.GetKeyDown(KeyCode.F1))
		{
			// The name is a twelve-digit timestamp of two-digit year, month, day, hour, minute and
			// second, plus ".png".
			string filename = DateTime.Now.ToString("yyMMddHHmmss") + ".png";
			Application.CaptureScreenshot( documentspath + "Screenshots/" + filename);
			AudioClip ac =  Resources.Load("Audio/Interface/screenshot") as AudioClip;
			NGUITools.PlaySound(ac);
		}
	}
	
	void setupSpecies()
	{
		// Starts from an empty container and replaces it only when the species file exists.
		speciesList = new SpeciesContainer();
		string speciesFile = Path.Combine(Application.streamingAssetsPath, "System/species.xml");
		List<string> p = new List<string>();

		if(File.Exists(speciesFile))
		{
			speciesList = speciesList.Load(speciesFile);
		}
			
		// The menu always offers these five names, whatever the file contains; OnSelectionChange
		// and LoadingPage switch on the same strings.
		p.Add("Human");
		p.Add("Asrion");
		p.Add("Geldar");
		p.Add("Emoid");
		p.Add("Xx'th'xx");
			
		speciesMenu.items = p;
	}
	
	void OnSelectionChange(string selectedName)
	{
		// An empty selection changes nothing, so the current avatar stays.
		if (selectedName != string.Empty) 
		{
			// The child count is read once, before the loop. Destroy takes effect only at the end
			// of the frame, so GetChild(j) still finds every old child while the loop runs.
			for(int i = avatarDisplayObj.transform.GetChildCount(), j=0 ; j < i ; j++)
			{
				Destroy(avatarDisplayObj.transform.GetChild(j).gameObject);
			}

			speciesMenu.GetComponentInChildren<UILabel>().text = selectedName;
			selectedSpecies = speciesList.getSpecies (selectedName);
			SpeciesDescLabel.text = selectedSpecies.DescriptionText;
			SpeciesNameLabel.text = selectedName.ToUpper ();

			// Each branch puts the species' creator prefab under avatarDisplayObj at 0.75 scale
			// and sets its fixed starting age. A name outside these cases updates the labels but
			// adds no avatar.
			switch (selectedName) 
			{
			case "Human":
				GameObject humanAv = Resources.Load("Avatars/CharacterCreator/HumanAvatarCreator") as GameObject;
				GameObject humanAvatar = NGUITools.AddChild(avatarDisplayObj, humanAv);
				humanAvatar.name = "Avatar";
				humanAvatar.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
				ageLabel.text = "20";
				break;
			case "Asrion":
				GameObject rigelAV = Resources.Load("Avatars/CharacterCreator/RigellianAvatarCreator") as GameObject;
				GameObject rigelAvatar = NGUITools.AddChild(avatarDisplayObj, rigelAV);
				rigelAvatar.name = "Avatar";
				rigelAvatar.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
				ageLabel.text = "20";
				break;
			case "Geldar":
				GameObject geldarAv = Resources.Load("Avatars/CharacterCreator/GeldarAvatarCreator") as GameObject;
				GameObject geldarAvatar = NGUITools.AddChild(avatarDisplayObj, geldarAv);
				geldarAvatar.name = "Avatar";
				geldarAvatar.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
				ageLabel.text = "20";
				break;
			case "Emoid":
				GameObject emoidAv = Resources.Load("Avatars/CharacterCreator/EmoidAvatarCreator") as GameObject;
				GameObject emoidAvatar = NGUITools.AddChild(avatarDisplayObj, emoidAv);
				emoidAvatar.name = "Avatar";
				emoidAvatar.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
				ageLabel.text = "2";
				break;
			case "Xx'th'xx":
				GameObject xxthxxAv = Resources.Load("Avatars/CharacterCreator/XxthxxAvatarCreator") as GameObject;
				GameObject xxthxxAvatar = NGUITools.AddChild(avatarDisplayObj, xxthxxAv);
				xxthxxAvatar.name = "Avatar";
				xxthxxAvatar.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
				ageLabel.text = "356";
				break;
			}

			NGUITools.SetActive (avatarDisplayObj, true);
		}
	}

	/// <summary>
	/// Rejects input once the text holds 12 characters. Otherwise the regex strips any character
	/// that is not a letter, digit, apostrophe, space or hyphen; for 'é' that leaves an empty
	/// string, so '\0' is returned and the key is ignored.
	/// </summary>
	char ProcessFirstNameInput(string currentText, char nextChar)
	{
		if (currentText.Length >= 12)
		{
			nextChar = '\0';
		}
		else
		{
			string inputString = nextChar.ToString();
			Regex pattern = new Regex("[^a-zA-Z0-9' -]");
			inputString = pattern.Replace(inputString, string.Empty);
			char[] intText = inputString.ToCharArray();
			if (intText.Length < 1)
			{
				nextChar = '\0';
			}
		}
		return nextChar;
	}

	/// <summary>
	/// Limits the text to 80 characters. A single character always gives a one-element array, so
	/// any character is accepted below the limit.
	/// </summary>
	char ProcessAboutMeInput(string currentText, char nextChar)
	{
		if (currentText.Length >= 80)
		{
			nextChar = '\0';
		}
		else
		{
			string inputString = nextChar.ToString();			
			char[] intText = inputString.ToCharArray();
			if (intText.Length < 1)
			{
				nextChar = '\0';
			}
		}
		return nextChar;
	}

	/// <summary>
	/// Same rule as the first name: at most 12 characters, taken only from letters, digits,
	/// apostrophe, space and hyphen.
	/// </summary>
	char ProcessLastNameInput(string currentText, char nextChar)
	{
		if (currentText.Length >= 12)
		{
			nextChar = '\0';
		}
		else
		{
			string inputString = nextChar.ToString();
			Regex pattern = new Regex("[^a-zA-Z0-9' -]");
			inputString = pattern.Replace(inputString, string.Empty);
			char[] intText = inputString.ToCharArray();
			if (intText.Length < 1)
			{
				nextChar = '\0';
			}
		}
		return nextChar;
	}

	public IEnumerator DisplayPlayerProfile() 
	{
		// Waits for the physics step so the camera and avatar positions are settled before the
		// head position is read.
		yield return new WaitForFixedUpdate();

		if (mainCam.gameObject.activeSelf)
		{
			// Projects the profile camera's world position to screen pixels and centres a 128x128
			// capture square on it. For the Mouseman species the square sits 70 pixels lower,
			// since y is 134 rather than 64 below that point.
			Vector3 headPos = mainCam.WorldToScreenPoint (profileCam.transform.position);
			float x,y;
			if (selectedSpecies.SpeciesID == (int)Character.SpeciesType.Mouseman){
				x = headPos.x - 64;
				y = headPos.y - 134;
			}
			else{
				x = headPos.x - 64;
				y = headPos.y - 64;
			}

			Rect captureRect = new Rect(x, y, 128, 128);
			// Capturing is done at the end of the frame so the rendered image is complete. When
			// the main camera is inactive, nothing is captured and the old picture stays.
			yield return new WaitForEndOfFrame();
			Texture2D pic = Utility.Capture(captureRect);
			playerProfilePic.material.mainTexture = pic;

		} else {
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Called by the finish button. It swaps back to the profile panel, fetches the teletype sound
	/// that UpdateProgressText needs, and keeps UICreationRoot alive across level loads under a new
	/// name until CreateGame destroys it.
	/// </summary>
	protected void Finish(GameObject go)
	{
		NGUITools.SetActive(profilePanel.gameObject, true);
		NGUITools.SetActive(megalodon9Panel.gameObject, false);
		teletype = GameObject.Find("Teletype2").GetComponent<AudioSource>();
		createButton.isEnabled = false;
			
		UnityEngine.Object.Destroy(GameObject.Find("ColourPickerPanel"));
		UnityEngine.Object.DontDestroyOnLoad(UICreationRoot);
		UICreationRoot.name = "UIPreviousRoot";
		
		Screen.lockCursor = true;
		
		StartCoroutine(LoadScreen());
	}
	
	private IEnumerator CreateGameDirectories()
	{
		// For a first name "Ann" this gives ".Ann." followed by the twelve-digit timestamp, so
		// each save gets its own folder under documentspath.
		savegamename = "." + firstNameLabel.text + "." + DateTime.Now.ToString("yyMMddHHmmss");
		savepath = Path.Combine(documentspath, savegamename);
		Directory.CreateDirectory(savepath);
		
		profilePicsPath = Path.Combine(savepath, "ProfilePics");
		Directory.CreateDirectory(profilePicsPath);
		
		// Each pass moves the bar one step before the next part of the chain runs.
		yield return StartCoroutine(UpdateProgressBar());

		yield return new WaitForEndOfFrame();

		yield return StartCoroutine(MakePlayerPic());
	}
	
	
	
	/// <summary>
	/// Saves the texture that DisplayPlayerProfile captured as 0.png in the profile pictures
	/// folder, then moves the bar and hands over to CreateGame.
	/// </summary>
	private IEnumerator MakePlayerPic()
	{				
		yield return new WaitForEndOfFrame();
		Texture2D texture = (Texture2D)playerProfilePic.material.mainTexture;
		byte[] bytes = texture.EncodeToPNG();
		File.WriteAllBytes(profilePicsPath + "/0.png", bytes);
	
		yield return StartCoroutine(UpdateProgressBar());
		
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(CreateGame());
	}
	
	private IEnumerator LoadScreen()
	{
		// Shows the loading panel and zeroes the bar before the chain begins; UpdateProgressBar
		// only ever adds to this value.
		NGUITools.SetActive(loadingPanel.gameObject, true);
		loadingProgressBar.sliderValue = 0f;
		
		yield return StartCoroutine( LoadingCycle() );
		yield return StartCoroutine(CreateGameDirectories());
	}
	
	/// <summary>
	/// Waits for the example alien page to be built. The text coroutine is started without waiting,
	/// so it keeps typing alongside the rest of the chain until inprogress becomes false.
	/// </summary>
	public IEnumerator LoadingCycle()
	{
		yield return StartCoroutine(LoadingPage());
		StartCoroutine(UpdateProgressText());
	}

	public IEnumerator LoadingPage()
	{
		// Removes the example avatar from any earlier page before a new one is created.
		UnityEngine.Object.Destroy(GameObject.Find("ExampleAvatar"));

		descLabel.text = string.Empty;
		alienLabel.text = string.Empty;
		knowYourAlienLabel.text = string.Empty;
		backToMenuButton.gameObject.SetActive(false);

		// The integer Random.Range excludes its upper bound, so planet and background numbers run
		// from 1 to 6 and the alien number from 101 to 399.
		int randomPlanetNo = UnityEngine.Random.Range(1, 7);
		randomPlanet.material.mainTexture = Resources.Load("Backgrounds/spacebg/planets/planet" + randomPlanetNo) as Texture;
		int spaceBGNo = UnityEngine.Random.Range(1, 7);
		randomBG.material.mainTexture = Resources.Load("Backgrounds/spacebg/" + spaceBGNo) as Texture;

		knowyouralientext = "KNOW YOUR ALIEN #" + UnityEngine.Random.Range(101,400);
		int speciesToChoose = UnityEngine.Random.Range(0, 5);

		// Draws again until the index differs from the last page's, so two pages in a row never
		// show the same species.
		while(speciesToChoose == ExampleSpeciesLastIndex)
		{
			speciesToChoose = UnityEngine.Random.Range(0,5);
		}

		ExampleSpeciesLastIndex = speciesToChoose;
		Species chosenSpecies = speciesList.getSpecies(speciesToChoose);

		alientitle = chosenSpecies.SpeciesName;
		aliendesc = chosenSpecies.GetDescriptionText();

		// Builds a random look from the integer ranges below; the colours are then chosen per
		// species in the switch.
		PlayerAvatar av = new PlayerAvatar();
		av.myBody = (AvatarParts.Body)UnityEngine.Random.Range(0, 5);
		av.myFace = (AvatarParts.Face)UnityEngine.Random.Range(0, 5);
		av.myFacialTech = (AvatarParts.FacialTech)UnityEngine.Random.Range(0, 6);
		av.myHair = (AvatarParts.Hair)UnityEngine.Random.Range(0, 5);
		av.myHeldObject = (AvatarParts.HeldObject)UnityEngine.Random.Range(0, 5);
		av.mySex = (AvatarParts.Sex)UnityEngine.Random.Range(0, 2);
		av.mySpots = (AvatarParts.Spots)UnityEngine.Random.Range(0, 3);
		av.myClothingDetailColor = Color.white;
		av.myClothingMainColor = Color.red;
				
		// Switches on the species name from the data, so a name outside these cases shows the text
		// but no avatar.
		switch (alientitle) 
		{
		    case "Human": 
				GameObject humanAv = Resources.Load("Avatars/HumanAvatar") as GameObject;
				GameObject humanAvatar = NGUITools.AddChild(AvatarHere, humanAv);
				humanAvatar.name = "ExampleAvatar";
				humanAvatar.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
				// Each colour is one randomly chosen pixel of the palette texture.
				av.myHairColor = humanhairPalette.GetPixel(UnityEngine.Random.Range(0, humanhairPalette.width), UnityEngine.Random.Range(0, humanhairPalette.height));
				av.mySkinColor = humanskinPalette.GetPixel(UnityEngine.Random.Range(0, humanskinPalette.width), UnityEngine.Random.Range(0, humanskinPalette.height));
				av.myLipColor = av.mySkinColor;
				HumanAvatarBehaviour h = humanAvatar.GetComponent<HumanAvatarBehaviour>();
				h.LoadAvatar(av);
				h.SetMoodHappy();		
			break;
		    case "Asrion": 
				GameObject rigelAV = Resources.Load("Avatars/RigellianAvatar") as GameObject;
				GameObject rigelAvatar = NGUITools.AddChild(AvatarHere, rigelAV);
				rigelAvatar.name = "ExampleAvatar";
				rigelAvatar.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
				av.myHairColor = humanhairPalette.GetPixel(UnityEngine.Random.Range(0, humanhairPalette.width), UnityEngine.Random.Range(0, humanhairPalette.height));
				av.mySkinColor = rigellianskinPalette.GetPixel(UnityEngine.Random.Range(0, rigellianskinPalette.width), UnityEngine.Random.Range(0, rigellianskinPalette.height));
				av.myLipColor = Color.red;
				RigellianAvatarBehaviour r = rigelAvatar.GetComponent<RigellianAvatarBehaviour>();
				r.LoadAvatar(av);
				r.SetMoodHappy();			
			break;
		    case "Geldar":
				GameObject geldarAv = Resources.Load("Avatars/GeldarAvatar") as GameObject;
				GameObject geldarAvatar = NGUITools.AddChild(AvatarHere, geldarAv);
				geldarAvatar.name = "ExampleAvatar";
				geldarAvatar.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
				// Only skin and lip colours are set for this species.
				av.mySkinColor = humanskinPalette.GetPixel(UnityEngine.Random.Range(0, humanskinPalette.width), UnityEngine.Random.Range(0, humanskinPalette.height));
				av.myLipColor = av.mySkinColor;
				GeldarAvatarBehaviour g = geldarAvatar.GetComponent<GeldarAvatarBehaviour>();
				g.LoadAvatar(av);
				g.SetMoodHappy();			
			break;
		    case "Emoid":
				GameObject emoidAv = Resources.Load("Avatars/EmoidAvatar") as GameObject;
				GameObject emoidAvatar = NGUITools.AddChild(AvatarHere, emoidAv);
				emoidAvatar.name = "ExampleAvatar";
				emoidAvatar.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
				av.myHairColor = Color.black;
				av.mySkinColor = Color.white;
				av.myLipColor = Color.white;
				EmoidAvatarBehaviour e = emoidAvatar.GetComponent<EmoidAvatarBehaviour>();
				e.LoadAvatar(av);
				e.SetMoodHappy();			
			break;
		    case "Xx'th'xx": 
				GameObject xthAv = Resources.Load("Avatars/XxthxxAvatar") as GameObject;
				GameObject xthAvatar = NGUITools.AddChild(AvatarHere, xthAv);
				xthAvatar.name = "ExampleAvatar";
				xthAvatar.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
				av.myEyeColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
				av.myHairColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
				av.mySkinColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
				av.myLipColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
				XxthxxAvatarBehaviour x = xthAvatar.GetComponent<XxthxxAvatarBehaviour>();
				x.LoadAvatar(av);
				x.SetMoodHappy();			
			break;	
		}

		knowYourAlienLabel.text = knowyouralientext;
		alienLabel.text = alientitle;
		descLabel.text = aliendesc;

		yield return new WaitForEndOfFrame();
	}
	
	public IEnumerator UpdateProgressBar()
	{
		CallsToProgress++;

		deltaTime = 0;
		// Integer CallsToProgress is divided by a double, so the result is a fraction; for
		// example, 3 / 8.0 = 0.375.
		float targetValue = (float)(CallsToProgress / (MaxCallsToProgress + 1.0));

		// Once a message has been fully shown for half a second, clearing the label and text makes
		// UpdateProgressText pick a new message on its next pass.
		if(elapsed >= 0.5f)
		{
			elapsed = 0;
			deltaTime2 = 0;
			loadingLabel.text = string.Empty;
			teletypeText = string.Empty;
		}

		// The loop always runs at least once. While a message is being typed, each pass waits 0.2
		// s, which slows the bar to match the text.
		do{
			if(teletypeText.Length > 0)
			{
				if(loadingLabel.text.Length <= teletypeText.Length)
				{
					yield return new WaitForSeconds(0.2f);
				}
			}

			// Adds the frame's delta time on each pass until the bar reaches the target;
			// percentLabel shows it rounded, for example 0.375 as "38%".
			loadingProgressBar.sliderValue += Time.deltaTime;
			percentLabel.text = (loadingProgressBar.sliderValue * 100).ToString("n0") + "%";
			yield return new WaitForEndOfFrame();
		}while(loadingProgressBar.sliderValue < targetValue);

		yield return new WaitForFixedUpdate();
	}
	
	public IEnumerator UpdateProgressText()
	{
		loadingLabel.text = string.Empty;
		deltaTime2 = 0;

		do
		{
			deltaTime2 += Time.deltaTime;
			// Counts how many whole teletype delays have passed; that is how many characters are
			// revealed. If three and a half delays have passed, intLen is 3.
			int intLen = (int)Mathf.Floor(deltaTime2 / Utility.teletypeDelay);

			// An empty label means no message is active. It happens at the start and after
			// UpdateProgressBar clears one, and it leads to a new random message with the first
			// character shown and the sound started.
			if(loadingLabel.text.Length == 0)
			{
				teletypeText = GetLoadingText();

				if(teletype.isPlaying == false)
				{
					teletype.Play();
				}
				writingInProgress = true;
				loadingLabel.text = teletypeText[0].ToString();
			}
			else if(intLen <= teletypeText.Length)
			{
				loadingLabel.text = teletypeText.Substring(0, intLen).ToString();
				writingInProgress = true;
			}

			// When the whole message is shown, the sound stops and elapsed starts counting toward
			// the 0.5 s clear in UpdateProgressBar.
			if(loadingLabel.text.Length >= teletypeText.Length)
			{
				teletype.Stop();
				elapsed += Time.deltaTime;
				writingInProgress = false;
			}

			yield return new WaitForSeconds(Utility.teletypeDelay);
		}while(inprogress);
	}

	private IEnumerator CreateGame()
	{
		// Waits for GameCreator to finish building the save named savegamename. Only then does it
		// stop the teletype loop, destroy the UI root kept alive by Finish, and load the main
		// level.
		yield return StartCoroutine(GetComponent<GameCreator>().CreateGame(savegamename));
		inprogress = false;
		teletype.Stop();
		Destroy(UICreationRoot.gameObject);

		Application.LoadLevel("main");		
		yield return null;
	}

	void ShowStationConfig(GameObject g)
	{
		// The warning appears only for the species whose ID equals Tigerfolk; for every other
		// species it is cleared.
		if (selectedSpecies.SpeciesID == (int)Character.SpeciesType.Tigerfolk) {
			warningLabel.text = "TRIGGER WARNING: WHEN PLAYING ANY ASRION CHARACTER, YOU MAY RECEIVE UNSOLICITED ADVANCES FROM 'BIGOTED' MALE CREW MEMBERS. TO AVOID THIS, REDUCE THE 'BIGOTRY SLIDER' TO ZERO.";
		} 
		else 
		{
			warningLabel.text = string.Empty;
		}

		NGUITools.SetActive(profilePanel.gameObject, false);
		NGUITools.SetActive(megalodon9Panel.gameObject, true);
	}

	/// <summary>
	/// Sets the defaults. The five trait sliders at 0.2 add up to 1.0, the same total that the
	/// trait change handlers keep.
	/// </summary>
	void ResetStationConfig(GameObject g)
	{
		slider_AwayMissionFreq.sliderValue = 0.5f;
		slider_SickBay.sliderValue = 0.5f;
		slider_Bigotry.sliderValue = 0.2f;
		slider_Chattiness.sliderValue = 0.2f;
		slider_Fickleness.sliderValue = 0.2f;
		slider_Quirkiness.sliderValue = 0.2f;
		slider_Vanity.sliderValue = 0.2f;			
	}

	void BackToCharacterCreator(GameObject g)
	{
		NGUITools.SetActive(profilePanel.gameObject, true);
		NGUITools.SetActive(megalodon9Panel.gameObject, false);
	}

	/// <summary>
	/// Removes the ScreenWipe component and renames this object "Destroy". It then keeps this
	/// object and "Audios" through the load of the menu level and frees unused assets.
	/// </summary>
	void BackToMenu(GameObject g)
	{
		Destroy ( GameObject.Find("WizardController").GetComponent<ScreenWipe>());
		GameObject thisObj = this.gameObject;
		thisObj.name = "Destroy";
		DontDestroyOnLoad (this.gameObject);
		DontDestroyOnLoad (GameObject.Find("Audios"));
		Resources.UnloadUnusedAssets();
		Application.LoadLevel("menu");
	}

	/// <summary>
	/// Reads the text file again on every call and returns one random non-empty line. The fallback
	/// message is used when the file is missing or the picked line is empty.
	/// </summary>
	public string GetLoadingText()
	{
		string strLoadingText = string.Empty;

		if(LoadingTextPath != null && File.Exists(LoadingTextPath))
		{
			List<string> loadingtexts = new List<string>();
			StreamReader Reader = new StreamReader(LoadingTextPath);//load the file
			string txt = Reader.ReadToEnd();//putting the file into a string
			Reader.Close();
			// The file is split on '\n'. The last element is skipped because the file ends with a
			// newline, and empty lines are skipped too.
			string[] temptexts = txt.Split ('\n');
			
			for (int i = 0; i < temptexts.Length; i++)
			{
				if (i != temptexts.Length - 1) //Last line is empty
					if(temptexts[i].Length > 0)
					{
						string text = temptexts[i].Replace(System.Environment.NewLine, string.Empty);
						loadingtexts.Add (text);
					}
			}

			int speciesToChoose = UnityEngine.Random.Range(0, loadingtexts.Count);
			
			// Draws again only when there is more than one line, so a single-line file does not
			// loop forever on its only index.
			while(LoadingTextLastIndex == speciesToChoose && loadingtexts.Count > 1)
			{
				speciesToChoose = UnityEngine.Random.Range(0, loadingtexts.Count);
			}
			
			LoadingTextLastIndex = speciesToChoose;		
			strLoadingText = loadingtexts[speciesToChoose];
		}
		
		if (strLoadingText == null || strLoadingText ==string.Empty)
		{
			strLoadingText = "LOADING, PLEASE WAIT...";
		}
		
		return strLoadingText;
	}

	/// <summary>
	/// Keeps the five trait sliders summing to 1. The other four share 1 - val in their current
	/// proportions; if all four are zero, each gets a quarter. For example, with the others at 0.2
	/// each (sum 0.8) and val 0.6, each becomes 0.4 * 0.2 / 0.8 = 0.1.
	/// </summary>
	void	OnBigotrySliderChange(float val) 
	{
		float otherTraitsValue = slider_Chattiness.sliderValue + slider_Fickleness.sliderValue + slider_Quirkiness.sliderValue + slider_Vanity.sliderValue;
		if (otherTraitsValue > 0.0f) {
			slider_Chattiness.sliderValue = (1.0f - val) * (slider_Chattiness.sliderValue / otherTraitsValue);
			slider_Fickleness.sliderValue = (1.0f - val) * (slider_Fickleness.sliderValue / otherTraitsValue);
			slider_Quirkiness.sliderValue = (1.0f - val) * (slider_Quirkiness.sliderValue / otherTraitsValue);
			slider_Vanity.sliderValue = (1.0f - val) * (slider_Vanity.sliderValue / otherTraitsValue);
		} 
		else 
		{
			slider_Chattiness.sliderValue = (1.0f - val) * 0.25f;
			slider_Fickleness.sliderValue = (1.0f - val) * 0.25f;
			slider_Quirkiness.sliderValue = (1.0f - val) * 0.25f;
			slider_Vanity.sliderValue = (1.0f - val) * 0.25f;
		}
	}
	/// <summary>
	/// Same proportional rebalancing, here keeping the others in line with Chattiness.
	/// </summary>
	void	OnChattinessSliderChange(float val) 
	{
		float otherTraitsValue = slider_Bigotry.sliderValue + slider_Fickleness.sliderValue + slider_Quirkiness.sliderValue + slider_Vanity.sliderValue;
		if (otherTraitsValue > 0.0f) {
			slider_Bigotry.sliderValue = (1.0f - val) * (slider_Bigotry.sliderValue / otherTraitsValue);
			slider_Fickleness.sliderValue = (1.0f - val) * (slider_Fickleness.sliderValue / otherTraitsValue);
			slider_Quirkiness.sliderValue = (1.0f - val) * (slider_Quirkiness.sliderValue / otherTraitsValue);
			slider_Vanity.sliderValue = (1.0f - val) * (slider_Vanity.sliderValue / otherTraitsValue);
		} else {
			slider_Bigotry.sliderValue = (1.0f - val) * 0.25f;
			slider_Fickleness.sliderValue = (1.0f - val) * 0.25f;
			slider_Quirkiness.sliderValue = (1.0f - val) * 0.25f;
			slider_Vanity.sliderValue = (1.0f - val) * 0.25f;
		}
	}
	/// <summary>
	/// Same proportional rebalancing, here keeping the others in line with Fickleness.
	/// </summary>
	void	OnFicklenessSliderChange(float val) 
	{
		float otherTraitsValue = slider_Bigotry.sliderValue + slider_Chattiness.sliderValue + slider_Quirkiness.sliderValue + slider_Vanity.sliderValue;
		if (otherTraitsValue > 0.0f) {
			slider_Bigotry.sliderValue = (1.0f - val) * (slider_Bigotry.sliderValue / otherTraitsValue);
			slider_Chattiness.sliderValue = (1.0f - val) * (slider_Chattiness.sliderValue / otherTraitsValue);
			slider_Quirkiness.sliderValue = (1.0f - val) * (slider_Quirkiness.sliderValue / otherTraitsValue);
			slider_Vanity.sliderValue = (1.0f - val) * (slider_Vanity.sliderValue / otherTraitsValue);
		} else {
			slider_Bigotry.sliderValue = (1.0f - val) * 0.25f;
			slider_Chattiness.sliderValue = (1.0f - val) * 0.25f;
			slider_Quirkiness.sliderValue = (1.0f - val) * 0.25f;
			slider_Vanity.sliderValue = (1.0f - val) * 0.25f;
		}
	}
	/// <summary>
	/// Same proportional rebalancing, here keeping the others in line with Quirkiness.
	/// </summary>
	void	OnQuirkinessSliderChange(float val) 
	{
		float otherTraitsValue = slider_Bigotry.sliderValue + slider_Chattiness.sliderValue + slider_Fickleness.sliderValue + slider_Vanity.sliderValue;
		if (otherTraitsValue > 0.0f) {
			slider_Bigotry.sliderValue = (1.0f - val) * (slider_Bigotry.sliderValue / otherTraitsValue);
			slider_Chattiness.sliderValue = (1.0f - val) * (slider_Chattiness.sliderValue / otherTraitsValue);
			slider_Fickleness.sliderValue = (1.0f - val) * (slider_Fickleness.sliderValue / otherTraitsValue);
			slider_Vanity.sliderValue = (1.0f - val) * (slider_Vanity.sliderValue / otherTraitsValue);
		} else {
			slider_Bigotry.sliderValue = (1.0f - val) * 0.25f;
			slider_Chattiness.sliderValue = (1.0f - val) * 0.25f;
			slider_Fickleness.sliderValue = (1.0f - val) * 0.25f;
			slider_Vanity.sliderValue = (1.0f - val) * 0.25f;
		}
	}
	/// <summary>
	/// Same proportional rebalancing, here keeping the others in line with Vanity.
	/// </summary>
	void	OnVanitySliderChange(float val) 
	{
		float otherTraitsValue = slider_Bigotry.sliderValue + slider_Chattiness.sliderValue + slider_Fickleness.sliderValue + slider_Quirkiness.sliderValue;
		if (otherTraitsValue > 0.0f) {
			slider_Bigotry.sliderValue = (1.0f - val) * (slider_Bigotry.sliderValue / otherTraitsValue);
			slider_Chattiness.sliderValue = (1.0f - val) * (slider_Chattiness.sliderValue / otherTraitsValue);
			slider_Fickleness.sliderValue = (1.0f - val) * (slider_Fickleness.sliderValue / otherTraitsValue);
			slider_Quirkiness.sliderValue = (1.0f - val) * (slider_Quirkiness.sliderValue / otherTraitsValue);
		} else {
			slider_Bigotry.sliderValue = (1.0f - val) * 0.25f;
			slider_Chattiness.sliderValue = (1.0f - val) * 0.25f;
			slider_Fickleness.sliderValue = (1.0f - val) * 0.25f;
			slider_Quirkiness.sliderValue = (1.0f - val) * 0.25f;
		}
	}

	/// <summary>
	/// Chooses the text by the hovered object's name; any name not listed gives an empty tip.
	/// Passing null when the pointer leaves hides the tooltip.
	/// </summary>
	void OnTooltip(GameObject go, bool show)
	{
		string tip = string.Empty;
		switch (go.name)
		{
		case "Slider_Bigotry":
			tip = "BIGOTRY: How likely characters are to dislike anyone outside their own species, hold preconceived ideas about Asrions, etc.";
			break;
		case "Slider_Chattiness":
			tip = "CHATTINESS: How likely characters are to post messages and Spacebook statuses.";
			break;
		case "Slider_Fickleness":
			tip = "FICKLENESS: How likely characters are to change their mind and have extreme reactions to others.";
			break;
		case "Slider_Quirkiness":
			tip = "QUIRKINESS: How likely characters are to try new things outside of their current interests, and contact people they wouldn't normally.";
			break;
		case "Slider_Vanity":
			tip = "VANITY: How likely characters are to be self-centred, and offended when they are not invited places.";
			break;
		case "Slider_AwayMission":
			tip = "How often Away Missions may randomly occur.";
			break;
		case "Slider_Sickbay":
			tip = "How likely it is you will be forced to go to Sickbay when your health falls low.";
			break;
		}
		UITooltip.ShowText(show ? tip : null);
	}
}
