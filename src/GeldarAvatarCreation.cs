/*
 * Runs an avatar-creation screen. Start loads two palette textures, randomizes the inherited
 * appearance state, wires every button to a handler and builds a colour-picker panel that stays
 * hidden until a colour button opens it. The next and previous buttons step the face, clothing or
 * facial-tech index and wrap at both ends. The picker samples the palette pixel under the touch
 * and applies it to the skin, the lips or one of two clothing layers. Every rebuild made through
 * this class goes through the hiding BuildAvatar, which also starts the profile-display coroutine
 * on GUICreationController.Instance, so the profile view follows each edit.
 */
using UnityEngine;

public class GeldarAvatarCreation : GeldarAvatarBehaviour
{
	public UIButton randomButton;
	public UIButton skinColorBtn;
	public UIButton faceNextBtn;
	public UIButton facePrevBtn;
	public UIButton lipColorBtn;
	public UIButton shirtNextBtn;
	public UIButton shirtPrevBtn;
	public UIButton shirtColorBtn1;
	public UIButton shirtColorBtn2;
	public UIButton facetechNextBtn;
	public UIButton facetechPrevBtn;
	public UISlider genderSlider; //This is the gender slider between male and female avatar
	public UICheckbox genderPrivateBox; //Toggle male and female 

	public bool GenderPrivate = true;
	private UIPanel colorPickerPanel; //Colour picker for skin color and outfit color
	private UITexture colorPickerTexture;
	private Texture2D skinPalette;
	private Texture2D mainPalette;


	void Start ()
	{

		//Load the colors for the colour picker
		skinPalette = Resources.Load ("Avatars/AvatarColors/skincolours") as Texture2D;
		// Both palettes must be loaded before RandomizeAppearance below, because it samples their
		// width, height and pixels. If either asset is missing or is not a Texture2D, the `as`
		// cast leaves the field null.
		mainPalette = Resources.Load ("Avatars/AvatarColors/maincolourstemp") as Texture2D;
		
		RandomizeAppearance (); //Randomize start
		
		SetMoodHappy (); //Initialize 
		
		// Assigning with `=` replaces any earlier click handler on each button. The skin, lip and
		// two shirt colour buttons all share ToggleColourBox, which tells them apart by GameObject
		// name, so the scene object names must match its switch cases.
		UIEventListener.Get (randomButton.gameObject).onClick = pressRandom;
		UIEventListener.Get (skinColorBtn.gameObject).onClick = ToggleColourBox;
		UIEventListener.Get (lipColorBtn.gameObject).onClick = ToggleColourBox;
		UIEventListener.Get (faceNextBtn.gameObject).onClick = ShowNextFace;
		UIEventListener.Get (facePrevBtn.gameObject).onClick = ShowPrevFace;
		UIEventListener.Get (shirtNextBtn.gameObject).onClick = ShowNextClothing;
		UIEventListener.Get (shirtPrevBtn.gameObject).onClick = ShowPrevClothing;
		UIEventListener.Get (shirtColorBtn1.gameObject).onClick = ToggleColourBox;
		UIEventListener.Get (shirtColorBtn2.gameObject).onClick = ToggleColourBox;
		UIEventListener.Get (facetechNextBtn.gameObject).onClick = ShowNextFacetech;
		UIEventListener.Get (facetechPrevBtn.gameObject).onClick = ShowPrevFacetech;
		// colorPickerPanel and colorPickerTexture stay null until this runs, so it must precede
		// any ToggleColourBox click.
		SetupColorPicker ();

		// These run after RandomizeAppearance, so the random main clothing colour it picked is
		// replaced by red, and the detail colour always starts white.
		genderSlider.sliderValue = 0;
		SetClothingMainColor (Color.red);
		SetClothingDetailColor (Color.white);
		
		
	}

	//Gender Checkbox
	private void OnGenderPrivate ()
	{
		// GenderPrivate starts true, so the first call makes it false and shows the slider; the
		// slider is visible only while the flag is false.
		GenderPrivate = !GenderPrivate;
		
		NGUITools.SetActive (genderSlider.gameObject, !GenderPrivate);
	}

	//Handler for what to do when player cange avatar gender 
	private void OnGenderChange ()
	{
	}

	/// <summary>
	/// Instantiates the panel prefab under GUICreationController's attach point. The first UIButton
	/// found in the panel becomes the back button and the first UITexture becomes the palette
	/// surface. The panel is hidden before returning.
	/// </summary>
	private void SetupColorPicker ()
	{
		GameObject resource = Resources.Load ("Avatars/AvatarColors/ColourPickerPanel") as GameObject;
		GameObject go = NGUITools.AddChild (GUICreationController.Instance.attachColourPickerHere.gameObject, resource);
		go.name = "ColourPickerPanel";
		colorPickerPanel = go.GetComponent<UIPanel> ();
		
		UIButton backBtn = go.GetComponentInChildren<UIButton> ();
		UIEventListener.Get (backBtn.gameObject).onClick = ToggleColourBox;
		
		colorPickerTexture = go.GetComponentInChildren<UITexture> ();
		NGUITools.SetActive (colorPickerPanel.gameObject, false);
	}

	/// <summary>
	/// If the panel is open, any caller closes it and the method returns, which is how the back
	/// button works. Otherwise it opens the panel centred at local (0,0), then picks the palette
	/// and handler pair by the clicked object's name. A name that matches no case opens the panel
	/// with whatever texture and handlers were set last. A click on the palette picks a colour and
	/// closes the panel; a drag keeps picking while the panel stays open.
	/// </summary>
	private void ToggleColourBox (GameObject g)
	{
		if (colorPickerPanel.gameObject.activeSelf) {
			NGUITools.SetActive (colorPickerPanel.gameObject, false);
			return;
		}
		NGUITools.SetActive (colorPickerPanel.gameObject, true);
		colorPickerPanel.transform.localPosition = new Vector3 (0f, 0f);
		switch (g.name) {
		case "skinColorBtn":
			colorPickerTexture.material.mainTexture = skinPalette;
			UIEventListener.Get (colorPickerTexture.gameObject).onClick = PickSkinColourAndClose;
			UIEventListener.Get (colorPickerTexture.gameObject).onDrag = PickSkinColour;
			break;
		case "lipColorBtn":
			colorPickerTexture.material.mainTexture = mainPalette;
			UIEventListener.Get (colorPickerTexture.gameObject).onClick = PickLipColourAndClose;
			UIEventListener.Get (colorPickerTexture.gameObject).onDrag = PickLipColour;
			break;
		case "shirtColorBtn1":
			colorPickerTexture.material.mainTexture = mainPalette;
			UIEventListener.Get (colorPickerTexture.gameObject).onClick = PickClothingMainColourAndClose;
			UIEventListener.Get (colorPickerTexture.gameObject).onDrag = PickClothingMainColour;
			break;
		case "shirtColorBtn2":
			colorPickerTexture.material.mainTexture = mainPalette;
			UIEventListener.Get (colorPickerTexture.gameObject).onClick = PickClothingDetailColourAndClose;
			UIEventListener.Get (colorPickerTexture.gameObject).onDrag = PickClothingDetailColour;
			break;
		}
		
	}

	/// <summary>
	/// The drag delta d is ignored; the position comes from UICamera.lastTouchPosition. The palette
	/// object's screen position is treated as its left and top edge, one screen pixel per texel.
	/// GetPixel counts y from the bottom, so the distance below the origin is subtracted from the
	/// height: a touch at (150,300) with the origin at (100,400) and a height of 256 reads texel
	/// (50,156). Coordinates outside the texture are clamped or repeated according to the texture's
	/// wrap mode.
	/// </summary>
	public void PickSkinColour (GameObject g, Vector2 d)
	{
		Vector2 inputPos = UICamera.lastTouchPosition; //where the camera touched
		Texture2D tex = skinPalette;
		
		Vector3 paletteOrigin = UICamera.mainCamera.WorldToScreenPoint (g.transform.position);
		Vector2 pos = new Vector2 (inputPos.x - paletteOrigin.x, tex.height - (paletteOrigin.y - inputPos.y));
		Color skinColor = tex.GetPixel ((int)pos.x, (int)pos.y);
		
		SetSkinColor (skinColor);
		// SetSkinColor already rebuilds through the hiding BuildAvatar, which starts this
		// coroutine too, so each skin pick starts it twice.
		StartCoroutine (GUICreationController.Instance.DisplayPlayerProfile ());
	}

	public void PickSkinColourAndClose (GameObject g)
	{
		// The zero delta is only a placeholder, because PickSkinColour never reads it.
		PickSkinColour (g, new Vector2 (0, 0));
		NGUITools.SetActive (colorPickerPanel.gameObject, false);
	}

	/// <summary>
	/// Uses the same touch-to-texel mapping as PickSkinColour, but against the main palette.
	/// </summary>
	public void PickLipColour (GameObject g, Vector2 d)
	{
		Vector2 inputPos = UICamera.lastTouchPosition; //where the camera touched
		Texture2D tex = mainPalette;
		
		Vector3 paletteOrigin = UICamera.mainCamera.WorldToScreenPoint (g.transform.position);
		Vector2 pos = new Vector2 (inputPos.x - paletteOrigin.x, tex.height - (paletteOrigin.y - inputPos.y));
		Color color = tex.GetPixel ((int)pos.x, (int)pos.y);
		
		// SetLipColor only tints the lip sprite and does not rebuild, so the coroutine below is
		// the only profile refresh.
		SetLipColor (color);
		StartCoroutine (GUICreationController.Instance.DisplayPlayerProfile ());
	}

	public void PickLipColourAndClose (GameObject g)
	{
		PickLipColour (g, new Vector2 (0, 0));
		NGUITools.SetActive (colorPickerPanel.gameObject, false);
	}

	/// <summary>
	/// Uses the same mapping on the main palette; the result tints the main clothing layer.
	/// </summary>
	public void PickClothingMainColour (GameObject g, Vector2 d)
	{
		Vector2 inputPos = UICamera.lastTouchPosition; //where the camera touched
		Texture2D tex = mainPalette;
		
		Vector3 paletteOrigin = UICamera.mainCamera.WorldToScreenPoint (g.transform.position);
		Vector2 pos = new Vector2 (inputPos.x - paletteOrigin.x, tex.height - (paletteOrigin.y - inputPos.y));
		Color color = tex.GetPixel ((int)pos.x, (int)pos.y);
		
		SetClothingMainColor (color);
		StartCoroutine (GUICreationController.Instance.DisplayPlayerProfile ());
	}

	public void PickClothingMainColourAndClose (GameObject g)
	{
		PickClothingMainColour (g, new Vector2 (0, 0));
		NGUITools.SetActive (colorPickerPanel.gameObject, false);
	}

	/// <summary>
	/// Uses the same mapping on the main palette; the result tints the clothing detail layer.
	/// </summary>
	public void PickClothingDetailColour (GameObject g, Vector2 d)
	{
		Vector2 inputPos = UICamera.lastTouchPosition; //where the camera touched
		Texture2D tex = mainPalette;
		
		Vector3 paletteOrigin = UICamera.mainCamera.WorldToScreenPoint (g.transform.position);
		Vector2 pos = new Vector2 (inputPos.x - paletteOrigin.x, tex.height - (paletteOrigin.y - inputPos.y));
		Color color = tex.GetPixel ((int)pos.x, (int)pos.y);
		
		SetClothingDetailColor (color);
		StartCoroutine (GUICreationController.Instance.DisplayPlayerProfile ());
	}

	public void PickClothingDetailColourAndClose (GameObject g)
	{
		PickClothingDetailColour (g, new Vector2 (0, 0));
		NGUITools.SetActive (colorPickerPanel.gameObject, false);
	}

	/// <summary>
	/// Wraps forward: with a count of 4, stepping from index 3 gives 4, which resets to 0.
	/// </summary>
	public void ShowNextFace (GameObject go)
	{
		int newFaceId = (int)_CurrentFace + 1;
		if (newFaceId >= (int)AvatarParts.Face.FACE_COUNT) {
			newFaceId = 0;
		}
		_CurrentFace = (AvatarParts.Face)newFaceId;
		BuildAvatar ();
	}

	/// <summary>
	/// Wraps backward: stepping from 0 gives -1, which becomes FACE_COUNT - 1.
	/// </summary>
	public void ShowPrevFace (GameObject go)
	{
		int newFaceId = (int)_CurrentFace - 1;
		if (newFaceId < 0) {
			newFaceId = (int)AvatarParts.Face.FACE_COUNT - 1;
		}
		_CurrentFace = (AvatarParts.Face)newFaceId;
		BuildAvatar ();
	}

	/// <summary>
	/// The clothing choice is stored as the body enum, so it also selects the torso skin textures.
	/// </summary>
	public void ShowNextClothing (GameObject go)
	{
		int newClothingId = (int)_CurrentBody + 1;
		if (newClothingId >= (int)AvatarParts.Body.BODY_COUNT) {
			newClothingId = 0;
		}
		_CurrentBody = (AvatarParts.Body)newClothingId;
		BuildAvatar ();
	}


	public void ShowPrevClothing (GameObject go)
	{
		int newClothingId = (int)_CurrentBody - 1;
		if (newClothingId < 0) {
			newClothingId = (int)AvatarParts.Body.BODY_COUNT - 1;
		}
		_CurrentBody = (AvatarParts.Body)newClothingId;
		BuildAvatar ();
	}

	/// <summary>
	/// Cycles the facial tech with the same wrap rule as faces and clothing.
	/// </summary>
	public void ShowNextFacetech (GameObject go)
	{
		int newTechId = (int)_CurrentFacialTech + 1;
		if (newTechId >= (int)AvatarParts.FacialTech.TECH_COUNT) {
			newTechId = 0;
		}
		_CurrentFacialTech = (AvatarParts.FacialTech)newTechId;
		BuildAvatar ();
	}

	public void ShowPrevFacetech (GameObject go)
	{
		int newTechId = (int)_CurrentFacialTech - 1;
		if (newTechId < 0) {
			newTechId = (int)AvatarParts.FacialTech.TECH_COUNT - 1;
		}
		_CurrentFacialTech = (AvatarParts.FacialTech)newTechId;
		BuildAvatar ();
	}

	/// <summary>
	/// Random.Range with int arguments excludes its maximum, so each index lands in [0, COUNT).
	/// Mood is forced to happy. Hair, hair colour and the clothing detail colour are left as they
	/// were.
	/// </summary>
	public void RandomizeAppearance ()
	{
		_CurrentBody = (AvatarParts.Body)Random.Range (0, (int)AvatarParts.Body.BODY_COUNT);
		_CurrentFace = (AvatarParts.Face)Random.Range (0, (int)AvatarParts.Face.FACE_COUNT);
		_CurrentFacialTech = (AvatarParts.FacialTech)Random.Range (0, (int)AvatarParts.FacialTech.TECH_COUNT);
		_CurrentHeldObject = (AvatarParts.HeldObject)Random.Range (0, (int)AvatarParts.HeldObject.OBJ_COUNT);
		_CurrentMood = AvatarParts.Mood.MOOD_HAPPY;
		// The one skin-palette sample is used for both lips and skin, so they start the same
		// colour.
		Color myC = skinPalette.GetPixel (Random.Range (0, skinPalette.width), Random.Range (0, skinPalette.height));
		Color mainC = mainPalette.GetPixel (Random.Range (0, mainPalette.width), Random.Range (0, mainPalette.height));
		SetLipColor (myC);
		SetSkinColor (myC);
		SetClothingMainColor (mainC);
		// SetSkinColor has already rebuilt once; this second rebuild follows the clothing colour
		// change.
		BuildAvatar ();
	}

	/// <summary>
	/// Adapts RandomizeAppearance to the GameObject-parameter shape that UIEventListener.onClick
	/// needs.
	/// </summary>
	public void pressRandom (GameObject go)
	{
		RandomizeAppearance ();
	}


	/// <summary>
	/// Like pressRandom, these wrap the mood setters in the click-handler shape.
	/// </summary>
	public void pressHappy (GameObject go)
	{
		SetMoodHappy ();
	}

	public void pressNeutral (GameObject go)
	{
		SetMoodNeutral ();
	}

	public void pressSad (GameObject go)
	{
		SetMoodSad ();
	}

	/// <summary>
	/// Unlike the lip and clothing setters, this tints the torso and face sprites and then
	/// rebuilds.
	/// </summary>
	public void SetSkinColor (Color newColor)
	{
		this._CurrentSkinColor = newColor;
		this._TorsoSkinSprite.color = this._CurrentSkinColor;
		this._FaceSprite.color = this._CurrentSkinColor;
		BuildAvatar ();
	}

	public void SetLipColor (Color newColor)
	{
		this._CurrentLipColor = newColor;
		this._LipSprite.color = this._CurrentLipColor;
	}

	public void SetClothingMainColor (Color newColor)
	{
		this._CurrentClothingMainColor = newColor;
		this._TorsoClothingMainSprite.color = this._CurrentClothingMainColor;
	}

	public void SetClothingDetailColor (Color newColor)
	{
		this._CurrentClothingDetailColor = newColor;
		this._TorsoClothingDetailSprite.color = this._CurrentClothingDetailColor;
	}

	/// <summary>
	/// `new` hides the base method, so only calls made through this type reach it. A method
	/// declared in a base type that calls BuildAvatar runs the base version, without the profile
	/// refresh.
	/// </summary>
	new void BuildAvatar ()
	{
		base.BuildAvatar ();
		StartCoroutine (GUICreationController.Instance.DisplayPlayerProfile ());
	}

}
