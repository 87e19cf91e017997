/*
 * Drives an avatar-creation screen. Start loads three palette textures from Resources, wires each
 * UI button to a handler and builds a colour-picker panel. It then randomizes the look and sets a
 * happy mood before forcing red and white clothing colours. Part buttons step an enum selection
 * through a fixed range and call BuildAvatar, which runs the base build and then restarts the
 * profile display on GUICreationController. Colour buttons open one shared picker panel whose
 * palette and click/drag handlers are swapped according to the pressed button's GameObject name: a
 * drag samples the palette under the pointer, and a click samples once and closes the panel.
 */
using UnityEngine;

public class HumanAvatarCreation : HumanAvatarBehaviour
{
	public UIButton randomButton;
	
	public UIButton skinColorBtn;
	
	public UIButton faceNextBtn;
	public UIButton facePrevBtn;
	public UIButton lipColorBtn;
	
	public UIButton hairNextBtn;
	public UIButton hairPrevBtn;
	public UIButton hairColorBtn;
	
	public UIButton shirtNextBtn;
	public UIButton shirtPrevBtn;
	public UIButton shirtColorBtn1;
	public UIButton shirtColorBtn2;
	
	public UIButton facetechNextBtn;
	public UIButton facetechPrevBtn;
	
	public UISlider genderSlider;
	public UICheckbox genderPrivateBox;
	
	UIPanel colorPickerPanel;
	UITexture colorPickerTexture;
	
	Texture2D skinPalette;
	Texture2D mainPalette;
	Texture2D hairPalette;
	
	/// <summary>
	/// Starts true and is set to true again in Start; OnGenderPrivate flips it, and the slider is
	/// shown only while it is false.
	/// </summary>
	public bool GenderPrivate = true;
	
	void Start()
	{
		// Palettes are loaded first because RandomizeAppearance, called later in Start, samples
		// pixels from all three; a resource that fails to load or cast leaves its field null.
		skinPalette = Resources.Load ("Avatars/AvatarColors/skincolours") as Texture2D;
		mainPalette = Resources.Load ("Avatars/AvatarColors/maincolourstemp") as Texture2D;
		hairPalette = Resources.Load ("Avatars/AvatarColors/haircolours") as Texture2D;
		
		UIEventListener.Get (randomButton.gameObject).onClick = pressRandom;
		
		// All five colour buttons share ToggleColourBox, which tells them apart only by GameObject
		// name, so these objects must keep the exact names checked there.
		UIEventListener.Get (skinColorBtn.gameObject).onClick = ToggleColourBox;
		UIEventListener.Get (lipColorBtn.gameObject).onClick = ToggleColourBox;
		
		UIEventListener.Get (faceNextBtn.gameObject).onClick = ShowNextFace;
		UIEventListener.Get (facePrevBtn.gameObject).onClick = ShowPrevFace;
		
		UIEventListener.Get (hairNextBtn.gameObject).onClick = ShowNextHair;
		UIEventListener.Get (hairPrevBtn.gameObject).onClick = ShowPrevHair;
		UIEventListener.Get (hairColorBtn.gameObject).onClick = ToggleColourBox;
		
		UIEventListener.Get (shirtNextBtn.gameObject).onClick = ShowNextClothing;
		UIEventListener.Get (shirtPrevBtn.gameObject).onClick = ShowPrevClothing;
		UIEventListener.Get (shirtColorBtn1.gameObject).onClick = ToggleColourBox;
		UIEventListener.Get (shirtColorBtn2.gameObject).onClick = ToggleColourBox;
		
		UIEventListener.Get (facetechNextBtn.gameObject).onClick = ShowNextFacetech;
		UIEventListener.Get (facetechPrevBtn.gameObject).onClick = ShowPrevFacetech;
		
		// Must run before any colour button can be clicked, since ToggleColourBox reads
		// colorPickerPanel and colorPickerTexture, which are assigned here.
		SetupColorPicker();
		
		GenderPrivate = true;
		
		RandomizeAppearance(); // This also calls BuildAvatar
		
		SetMoodHappy();
		
		// Runs after RandomizeAppearance, so the random clothing colours it chose are replaced by
		// red main and white detail on first display.
		SetClothingMainColor(Color.red);
		SetClothingDetailColor(Color.white);
	}
	
	void OnGenderPrivate()
	{
		GenderPrivate = !GenderPrivate;
		
		// Example: from the initial true, the first call makes it false and shows the slider; a
		// second call hides the slider again.
		NGUITools.SetActive(genderSlider.gameObject, !GenderPrivate);
	}
	
	void OnGenderChange()
	{
		// Values above 0.5 select female and values below select male, each followed by a rebuild;
		// exactly 0.5 changes nothing and skips the rebuild, so 0.7 gives female while 0.5 keeps
		// the current sex.
		if (genderSlider.sliderValue > 0.5f)
		{
			_CurrentSex = AvatarParts.Sex.SEX_FEMALE;
			BuildAvatar();
		}
		else if (genderSlider.sliderValue < 0.5f)
		{
			_CurrentSex = AvatarParts.Sex.SEX_MALE;
			BuildAvatar();
		}
	}
	
	void SetupColorPicker()
	{
		// Setup a colour picker
		GameObject attachColourPickerHere = GUICreationController.Instance.attachColourPickerHere.gameObject;
		
		// The prefab is instantiated as a child of the controller's anchor and renamed; the first
		// UIButton found among its children is taken as the close button.
		GameObject prefab = Resources.Load ("Avatars/AvatarColors/ColourPickerPanel") as GameObject;
		GameObject c = NGUITools.AddChild (attachColourPickerHere, prefab);
		c.name = "ColourPickerPanel";
		
		colorPickerPanel = c.GetComponent<UIPanel>();
		
		// Close button
		UIButton colorCloseButton = c.GetComponentInChildren<UIButton>();
		// Wired to ToggleColourBox because the panel is active whenever this button can be
		// clicked, so the toggle takes its closing branch.
		UIEventListener.Get (colorCloseButton.gameObject).onClick = ToggleColourBox;
		
		// Texture
		colorPickerTexture = c.GetComponentInChildren<UITexture>();
		
		// The picker starts hidden; ToggleColourBox shows it on demand.
		NGUITools.SetActive(colorPickerPanel.gameObject, false);
	}
	
	/// <summary>
	/// While the panel is open, any call closes it whatever g is. While closed, it shows the panel
	/// at its parent's origin and picks a palette and handler pair by g's name. Skin shows
	/// skinPalette and every other target shows mainPalette, matching the palette each Pick method
	/// samples. The click handler samples and closes; the drag handler samples on each drag while
	/// the picker stays open.
	/// </summary>
	void ToggleColourBox(GameObject g)
	{
		if (colorPickerPanel.gameObject.activeSelf)
		{
			NGUITools.SetActive(colorPickerPanel.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(colorPickerPanel.gameObject, true);
			colorPickerPanel.transform.localPosition = new Vector3(0,0);
			
			UIEventListener.VoidDelegate OnClickDelegate;
			UIEventListener.VectorDelegate OnDragDelegate;
			
			if (g.name == "skinColorBtn")
			{
				colorPickerTexture.material.mainTexture = skinPalette;
				OnClickDelegate = PickSkinColourAndClose;
				OnDragDelegate = PickSkinColour;
			}
			else if (g.name == "hairColorBtn")
			{
				colorPickerTexture.material.mainTexture = mainPalette;
				OnClickDelegate = PickHairColourAndClose;
				OnDragDelegate = PickHairColour;
			}
			else if (g.name == "lipColorBtn")
			{
				colorPickerTexture.material.mainTexture = mainPalette;
				OnClickDelegate = PickLipColourAndClose;
				OnDragDelegate = PickLipColour;
			}
			else if (g.name == "shirtColorBtn1")
			{
				colorPickerTexture.material.mainTexture = mainPalette;
				OnClickDelegate = PickClothingMainColourAndClose;
				OnDragDelegate = PickClothingMainColour;
			}
			else if (g.name == "shirtColorBtn2")
			{
				colorPickerTexture.material.mainTexture = mainPalette;
				OnClickDelegate = PickClothingDetailColourAndClose;
				OnDragDelegate = PickClothingDetailColour;
			}
			else
			{
				// An unrecognised name returns with the panel already shown and the texture's
				// earlier click and drag handlers left in place.
				return;
			}
			
			// Plain assignment replaces the handlers from a previous opening, so only the latest
			// colour target is updated by the picker.
			UIEventListener.Get (colorPickerTexture.gameObject).onClick = OnClickDelegate;
			UIEventListener.Get (colorPickerTexture.gameObject).onDrag = OnDragDelegate;
		}
	}
	
	/// <summary>
	/// Maps the last pointer position to a palette pixel. It treats the texture's transform
	/// position as its top-left corner on screen and assumes one screen pixel per texel. Example:
	/// palette height 256, anchor at screen (100, 500) and pointer at (130, 480) give x = 30 and y
	/// = 256 - 20 = 236, which is 20 rows below the top because GetPixel counts y from the bottom.
	/// The drag delta is ignored.
	/// </summary>
	void PickSkinColour( GameObject g, Vector2 delta )
	{
		Vector2 mousePos = UICamera.lastTouchPosition;
		Vector3 anchorPos = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
		Vector2 notScaledLocalPixelPos = new Vector2((mousePos.x-anchorPos.x), (skinPalette.height - (anchorPos.y - mousePos.y)));
		Color chosenColor = skinPalette.GetPixel((int)notScaledLocalPixelPos.x, (int)notScaledLocalPixelPos.y);
		SetSkinColor(chosenColor);	
		// The profile display coroutine is started after every sample, so a drag starts one per
		// drag event.
		StartCoroutine( GUICreationController.Instance.DisplayPlayerProfile () );
	}
	
	/// <summary>
	/// The zero delta only satisfies the drag signature; the sample comes from
	/// UICamera.lastTouchPosition, and the panel is hidden afterwards.
	/// </summary>
	public void PickSkinColourAndClose( GameObject g )
	{
		PickSkinColour(g, new Vector2(0,0));
		NGUITools.SetActive(colorPickerPanel.gameObject, false);
	}
	
	/// <summary>
	/// Same pixel mapping as PickSkinColour but against mainPalette, the texture ToggleColourBox
	/// shows for the hair button.
	/// </summary>
	public void PickHairColour( GameObject g, Vector2 delta )
	{
		Vector2 mousePos = UICamera.lastTouchPosition;
		Texture2D palette = mainPalette;
		Vector3 anchorPos = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
		Vector2 notScaledLocalPixelPos = new Vector2((mousePos.x-anchorPos.x), (palette.height - (anchorPos.y - mousePos.y)));
		Color chosenColor = palette.GetPixel((int)notScaledLocalPixelPos.x, (int)notScaledLocalPixelPos.y);
		SetHairColor(chosenColor);
		StartCoroutine( GUICreationController.Instance.DisplayPlayerProfile () );
	}
	
	public void PickHairColourAndClose( GameObject g )
	{
		PickHairColour(g, new Vector2(0,0));
		NGUITools.SetActive(colorPickerPanel.gameObject, false);
	}
	
	/// <summary>
	/// Same mapping against mainPalette; only the lip tint changes.
	/// </summary>
	public void PickLipColour( GameObject g, Vector2 delta )
	{
		Vector2 mousePos = UICamera.lastTouchPosition;
		Texture2D palette = mainPalette;
		Vector3 anchorPos = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
		Vector2 notScaledLocalPixelPos = new Vector2((mousePos.x-anchorPos.x), (palette.height - (anchorPos.y - mousePos.y)));
		Color chosenColor = palette.GetPixel((int)notScaledLocalPixelPos.x, (int)notScaledLocalPixelPos.y);
		SetLipColor(chosenColor);
		StartCoroutine( GUICreationController.Instance.DisplayPlayerProfile () );
	}
	
	public void PickLipColourAndClose( GameObject g )
	{
		PickLipColour(g, new Vector2(0,0));
		NGUITools.SetActive(colorPickerPanel.gameObject, false);
	}
	
	/// <summary>
	/// Same mapping; the result tints only the main clothing sprite.
	/// </summary>
	public void PickClothingMainColour( GameObject g, Vector2 d )
	{
		Vector2 mousePos = UICamera.lastTouchPosition;
		Texture2D palette = mainPalette;
		Vector3 anchorPos = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
		Vector2 notScaledLocalPixelPos = new Vector2((mousePos.x-anchorPos.x), (palette.height - (anchorPos.y - mousePos.y)));
		Color chosenColor = palette.GetPixel((int)notScaledLocalPixelPos.x, (int)notScaledLocalPixelPos.y);
		SetClothingMainColor(chosenColor);
		StartCoroutine( GUICreationController.Instance.DisplayPlayerProfile () );
	}
	
	public void PickClothingMainColourAndClose( GameObject g )
	{
		PickClothingMainColour(g, new Vector2(0,0));
		NGUITools.SetActive(colorPickerPanel.gameObject, false);
	}
	
	/// <summary>
	/// Same mapping; the result tints only the clothing detail sprite.
	/// </summary>
	public void PickClothingDetailColour( GameObject g, Vector2 d )
	{
		Vector2 mousePos = UICamera.lastTouchPosition;
		Texture2D palette = mainPalette;
		Vector3 anchorPos = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
		Vector2 notScaledLocalPixelPos = new Vector2((mousePos.x-anchorPos.x), (palette.height - (anchorPos.y - mousePos.y)));
		Color chosenColor = palette.GetPixel((int)notScaledLocalPixelPos.x, (int)notScaledLocalPixelPos.y);
		SetClothingDetailColor(chosenColor);
		StartCoroutine( GUICreationController.Instance.DisplayPlayerProfile () );
	}
	
	public void PickClothingDetailColourAndClose( GameObject g )
	{
		PickClothingDetailColour(g, new Vector2(0,0));
		NGUITools.SetActive(colorPickerPanel.gameObject, false);
	}
	
	/// <summary>
	/// Steps the face forward through values 0 to 4; the while loop acts as a single wrap because
	/// its body ends the loop, so 4 + 1 = 5 becomes 0.
	/// </summary>
	public void ShowNextFace( GameObject go )
	{
		int n = ((int)_CurrentFace)+1;
		while (n >= 5)
		{
			n = 0;
		}
		_CurrentFace = (AvatarParts.Face)n;
		
		BuildAvatar();
	}
	
	/// <summary>
	/// Steps back through 0 to 4, wrapping 0 - 1 = -1 to 4.
	/// </summary>
	public void ShowPrevFace( GameObject go )
	{
		int n = ((int)_CurrentFace)-1;
		while (n < 0)
		{
			n = 4;
		}
		_CurrentFace = (AvatarParts.Face)n;
		
		BuildAvatar();
	}
	
	/// <summary>
	/// Hair cycles over the same 0 to 4 range as faces.
	/// </summary>
	public void ShowNextHair( GameObject go )
	{
		int n = ((int)_CurrentHair)+1;
		while (n >= 5)
		{
			n = 0;
		}
		_CurrentHair = (AvatarParts.Hair)n;
		
		BuildAvatar();
	}
	
	public void ShowPrevHair( GameObject go )
	{
		int n = ((int)_CurrentHair)-1;
		while (n < 0)
		{
			n = 4;
		}
		_CurrentHair = (AvatarParts.Hair)n;
		
		BuildAvatar();
	}
	
	/// <summary>
	/// Body selection cycles over 0 to 4, matching the range RandomizeAppearance draws from.
	/// </summary>
	public void ShowNextClothing( GameObject go )
	{
		int n = ((int)_CurrentBody)+1;
		while (n >= 5)
		{
			n = 0;
		}
		_CurrentBody = (AvatarParts.Body)n;
		
		BuildAvatar();
	}
	
	public void ShowPrevClothing( GameObject go )
	{
		int n = ((int)_CurrentBody)-1;
		while (n < 0)
		{
			n = 4;
		}
		_CurrentBody = (AvatarParts.Body)n;
		
		BuildAvatar();
	}
	
	/// <summary>
	/// Facial tech uses six values, 0 to 5, so 5 + 1 wraps to 0 here and 0 - 1 wraps to 5 in
	/// ShowPrevFacetech.
	/// </summary>
	public void ShowNextFacetech( GameObject go )
	{
		int n = ((int)_CurrentFacialTech)+1;
		while (n >= 6)
		{
			n = 0;
		}
		_CurrentFacialTech = (AvatarParts.FacialTech)n;
		
		BuildAvatar();
	}
	
	public void ShowPrevFacetech( GameObject go )
	{
		int n = ((int)_CurrentFacialTech)-1;
		while (n < 0)
		{
			n = 5;
		}
		_CurrentFacialTech = (AvatarParts.FacialTech)n;
		
		BuildAvatar();
	}
	
	/// <summary>
	/// Random.Range with int arguments excludes its upper bound, so body, face, hair and held
	/// object get 0 to 4 and facial tech 0 to 5, the same ranges the step handlers cycle through.
	/// Each colour is a random pixel from anywhere in its palette. Lips reuse the skin colour, and
	/// the two clothing colours are drawn independently from mainPalette.
	/// </summary>
	public void RandomizeAppearance()
	{
		// Generate some random colors for skin, hair, clothing
	
		_CurrentBody = (AvatarParts.Body)(Random.Range(0,5));
		_CurrentFace = (AvatarParts.Face)(Random.Range(0,5));
		_CurrentHair = (AvatarParts.Hair)(Random.Range(0,5));
		_CurrentFacialTech = (AvatarParts.FacialTech)(Random.Range(0,6));
		_CurrentHeldObject = (AvatarParts.HeldObject)(Random.Range(0,5));
		// Mood is reset to happy whatever it was before.
		_CurrentMood = AvatarParts.Mood.MOOD_HAPPY;
		
		Color skincol = skinPalette.GetPixel(Random.Range(0,skinPalette.width),Random.Range(0,skinPalette.height));
		Color haircol = hairPalette.GetPixel(Random.Range(0,hairPalette.width),Random.Range(0,hairPalette.height));
		Color mainclothcol = mainPalette.GetPixel(Random.Range(0,mainPalette.width),Random.Range(0,mainPalette.height));
		Color detailclothcol = mainPalette.GetPixel(Random.Range(0,mainPalette.width),Random.Range(0,mainPalette.height));
		
		SetSkinColor(skincol);
		SetLipColor(skincol);
		SetHairColor(haircol);
		SetClothingMainColor(mainclothcol);
		SetClothingDetailColor(detailclothcol);
		
		// Assemble the avatar
		
		BuildAvatar();
	}
	
	/// <summary>
	/// These click handlers take the clicked GameObject only to match the delegate signature and
	/// ignore it.
	/// </summary>
	public void pressRandom(GameObject go)
	{
		RandomizeAppearance();	
	}
	
	public void pressHappy(GameObject go)
	{
		SetMoodHappy();
	}
	
	public void pressNeutral(GameObject go)
	{
		SetMoodNeutral();
	}
	
	public void pressSad(GameObject go)
	{
		SetMoodSad();
	}
	
	
	
	/// <summary>
	/// Stores the colour and tints the torso and face sprites immediately, without a rebuild.
	/// </summary>
	public void SetSkinColor( Color newColor )
	{
		_CurrentSkinColor = newColor;
		
		_TorsoSkinSprite.color = _CurrentSkinColor;
		_FaceSprite.color = _CurrentSkinColor;
	}
	
	public void SetLipColor( Color newColor )
	{
		_CurrentLipColor = newColor;
		
		_LipSprite.color = _CurrentLipColor;
	}
	
	/// <summary>
	/// Both hair layers share one tint.
	/// </summary>
	public void SetHairColor( Color newColor )
	{
		_CurrentHairColor = newColor;
		
		_HairUpperSprite.color = _CurrentHairColor;
		_HairLowerSprite.color = _CurrentHairColor;
	}
	
	public void SetClothingMainColor( Color newColor )
	{
		_CurrentClothingMainColor = newColor;
		
		_TorsoClothingMainSprite.color = _CurrentClothingMainColor;
	}
	
	public void SetClothingDetailColor( Color newColor )
	{
		_CurrentClothingDetailColor = newColor;
		
		_TorsoClothingDetailSprite.color = _CurrentClothingDetailColor;
	}
	
	/// <summary>
	/// Runs the base build, then restarts the profile display only when a GUICreationController
	/// instance exists.
	/// </summary>
	void BuildAvatar()
	{
		base.BuildAvatar();
		
		// Unity's bool conversion treats a null or destroyed instance as false, so the coroutine
		// is skipped in that case.
		if (GUICreationController.Instance)
			StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());
	}
}
