/*
 * Drives an avatar creation screen by editing the face, pupil, spots and colour choices held by
 * the base behaviour. Buttons step through part variants or randomize everything, and a palette
 * texture supplies colours. Start must load mainPalette before RandomizeAppearance, because every
 * random colour is sampled from it. One shared colour picker panel serves all colour targets:
 * ToggleColourBox rebinds the texture's click and drag handlers to the setter for whichever button
 * opened it. Every change ends by starting GUICreationController's profile display coroutine, so
 * the shown profile follows each edit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class XxthxxAvatarCreation : XxthxxAvatarBehaviour
{
	public UIButton randomButton;
	public UIButton skinColorBtn;
	public UIButton eyeBallNextBtn;
	public UIButton eyeBallPrevBtn;
	public UIButton eyePupilNextBtn;
	public UIButton eyePupilPrevBtn;
	public UIButton eyeBallColorBtn;
	public UIButton eyePupilColorBtn;
	public UIButton lipColorBtn;
	public UIButton spotsNextBtn;
	public UIButton spotsPrevBtn;
	public UIButton spotsColorBtn;
	
	/// <summary>
	/// Created once in SetupColorPicker, then shown or hidden by ToggleColourBox and the AndClose
	/// pickers.
	/// </summary>
	private UIPanel colorPickerPanel;
	private UITexture colorPickerTexture;
	private Texture2D skinPalette;
	private Texture2D mainPalette;
	
	private static Dictionary<string, int> cw;
	
	void Start()
	{
		// Must be loaded before RandomizeAppearance runs, since that method samples pixels from
		// it.
		mainPalette = Resources.Load("Avatars/AvatarColors/maincolourstemp") as Texture2D;
		RandomizeAppearance();
		SetMoodHappy();

		UIEventListener.Get(randomButton.gameObject).onClick = pressRandom;
		UIEventListener.Get(skinColorBtn.gameObject).onClick = ToggleColourBox;
		UIEventListener.Get(eyeBallColorBtn.gameObject).onClick = ToggleColourBox;
		UIEventListener.Get(eyePupilColorBtn.gameObject).onClick = ToggleColourBox;
		UIEventListener.Get(lipColorBtn.gameObject).onClick = ToggleColourBox;
		UIEventListener.Get(eyeBallNextBtn.gameObject).onClick = ShowNextFace;
		UIEventListener.Get(eyeBallPrevBtn.gameObject).onClick = ShowPrevFace;
		UIEventListener.Get(eyePupilNextBtn.gameObject).onClick = ShowNextEyePupil;
		UIEventListener.Get(eyePupilPrevBtn.gameObject).onClick = ShowPrevEyePupil;
		UIEventListener.Get(spotsNextBtn.gameObject).onClick = ShowNextSpots;
		UIEventListener.Get(spotsPrevBtn.gameObject).onClick = ShowPrevSpots;
		UIEventListener.Get(spotsColorBtn.gameObject).onClick = ToggleColourBox;
		
		SetupColorPicker();
	}
	
	void SetupColorPicker()
	{
		var colorPickerPrefab = Resources.Load("Avatars/AvatarColors/ColourPickerPanel") as GameObject;
		
		// The panel is instantiated under the controller's attach point. Its first child button
		// becomes the close button and is wired to the same toggle.
		var cp = NGUITools.AddChild(GUICreationController.Instance.attachColourPickerHere.gameObject, colorPickerPrefab);
		cp.name = "ColourPickerPanel";
		colorPickerPanel = cp.GetComponent<UIPanel>();
		
		var colourBoxCloseBtn = cp.GetComponentInChildren<UIButton>();
		UIEventListener.Get(colourBoxCloseBtn.gameObject).onClick = ToggleColourBox;
		
		colorPickerTexture = cp.GetComponentInChildren<UITexture>();
		
		NGUITools.SetActive(colorPickerPanel.gameObject, false);
	}
	
	void ToggleColourBox(GameObject g)
	{
		// An open panel closes no matter which button was pressed, so pressing any colour button a
		// second time closes it.
		if (colorPickerPanel.gameObject.activeSelf)
		{
			NGUITools.SetActive(colorPickerPanel.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(colorPickerPanel.gameObject, true);
			
			// Reset to the parent's origin each time the panel opens.
			colorPickerPanel.transform.localPosition = new Vector3(0, 0);	
			
			// The sender's GameObject name picks the colour target; a click applies the colour and
			// closes the panel, and a drag applies it continuously. A name with no matching case
			// returns with the panel open and the texture still bound to its previous handlers.
			switch(g.name)
			{
			case "skinColorBtn":
				colorPickerTexture.material.mainTexture = mainPalette;
				UIEventListener.Get(colorPickerTexture.gameObject).onClick = PickSkinColourAndClose;
				UIEventListener.Get(colorPickerTexture.gameObject).onDrag = PickSkinColour;
				break;
			case "spotsColorBtn":
				colorPickerTexture.material.mainTexture = mainPalette;
				UIEventListener.Get(colorPickerTexture.gameObject).onClick = PickSpotsColourAndClose;
				UIEventListener.Get(colorPickerTexture.gameObject).onDrag = PickSpotsColour;
				break;
			case "lipColorBtn":
				colorPickerTexture.material.mainTexture = mainPalette;
				UIEventListener.Get(colorPickerTexture.gameObject).onClick = PickLipColourAndClose;
				UIEventListener.Get(colorPickerTexture.gameObject).onDrag = PickLipColour;
				break;
			case "EyeBallColorBtn":
				colorPickerTexture.material.mainTexture = mainPalette;
				UIEventListener.Get(colorPickerTexture.gameObject).onClick = PickEyeBallColourAndClose;
				UIEventListener.Get(colorPickerTexture.gameObject).onDrag = PickEyeBallColour;
				break;
			case "IrisColorBtn":
				colorPickerTexture.material.mainTexture = mainPalette;
				UIEventListener.Get(colorPickerTexture.gameObject).onClick = PickEyePupilColourAndClose;
				UIEventListener.Get(colorPickerTexture.gameObject).onDrag = PickEyePupilColour;
				break;
			default:
				return;
			}
		}
	}
	
	// Colour picking functions.
	public void PickSkinColour(GameObject g, Vector2 d)
	{
		// The palette pixel comes from the last touch relative to the texture's screen position. x
		// is the horizontal offset, and y is the texture height minus the vertical drop below that
		// position. Example: texture at screen (100, 300), height 256, touch at (150, 280) gives
		// pixel (50, 236).
		Vector2 mp = UICamera.lastTouchPosition;
		Texture2D q = mainPalette;
		Vector3 screenPos = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
		Vector2 calcedmp = new Vector2(mp.x - screenPos.x, q.height - ((screenPos.y) - mp.y));
		Color s = q.GetPixel((int)calcedmp.x, (int)calcedmp.y);
		
		SetBodyColor(s);
		// The drag delta is ignored; every call resamples from the current touch position and then
		// refreshes the displayed profile.
		StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());
	}
	
	public void PickSkinColourAndClose(GameObject g)
	{
		// Reuses the drag handler with a zero delta, which it ignores, then hides the picker.
		PickSkinColour(g, new Vector2(0,0));
		NGUITools.SetActive(colorPickerPanel.gameObject, false);
	}
	
	public void PickLipColour(GameObject g, Vector2 delta)
	{
		Vector2 mp = UICamera.lastTouchPosition;
		Texture2D q = mainPalette;
		Vector3 screenPos = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
		Vector2 calcedmp = new Vector2(mp.x - screenPos.x, q.height - ((screenPos.y) - mp.y));
		Color s = q.GetPixel((int)calcedmp.x, (int)calcedmp.y);
		
		SetLipColor(s);
		StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());
	}
	
	public void PickLipColourAndClose(GameObject g)
	{
		PickLipColour(g, new Vector2(0,0));
		NGUITools.SetActive(colorPickerPanel.gameObject, false);
	}
	
	/// <summary>
	/// Same sampling as PickSkinColour, applied to the spots sprite.
	/// </summary>
	public void PickSpotsColour(GameObject g, Vector2 d)
	{
		Vector2 mp = UICamera.lastTouchPosition;
		Texture2D q = mainPalette;
		Vector3 screenPos = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
		Vector2 calcedmp = new Vector2(mp.x - screenPos.x, q.height - ((screenPos.y) - mp.y));
		Color s = q.GetPixel((int)calcedmp.x, (int)calcedmp.y);
		
		SetSpotsColor(s);
		StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());
	}
	
	public void PickSpotsColourAndClose(GameObject g)
	{
		PickSpotsColour(g, new Vector2(0,0));
		NGUITools.SetActive(colorPickerPanel.gameObject, false);
	}
	
	/// <summary>
	/// Colours only the lids; SetBodyColor also tints them with the skin colour whenever it runs.
	/// </summary>
	public void PickLidColour(GameObject g, Vector2 delta)
	{
		Vector2 mp = UICamera.lastTouchPosition;
		Texture2D q = mainPalette;
		Vector3 screenPos = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
		Vector2 calcedmp = new Vector2(mp.x - screenPos.x, q.height - ((screenPos.y) - mp.y));
		Color s = q.GetPixel((int)calcedmp.x, (int)calcedmp.y);
		
		SetLidColor(s);
		StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());
	}
	
	
	public void PickLidColourAndClose(GameObject g)
	{
		PickLidColour(g, new Vector2(0,0));
		NGUITools.SetActive(colorPickerPanel.gameObject, false);
	}
	
	public void PickEyeBallColour(GameObject g, Vector2 delta)
	{
		Vector2 mp = UICamera.lastTouchPosition;
		Texture2D q = mainPalette;
		Vector3 screenPos = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
		Vector2 calcedmp = new Vector2(mp.x - screenPos.x, q.height - ((screenPos.y) - mp.y));
		Color s = q.GetPixel((int)calcedmp.x, (int)calcedmp.y);
		
		SetEyeBallColor(s);
		StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());
	}
	
	
	public void PickEyeBallColourAndClose(GameObject g)
	{
		PickEyeBallColour(g, new Vector2(0,0));
		NGUITools.SetActive(colorPickerPanel.gameObject,false);
	}
	
	public void PickEyePupilColour(GameObject g, Vector2 delta)
	{
		Vector2 mp = UICamera.lastTouchPosition;
		Texture2D q = mainPalette;
		Vector3 screenPos = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
		Vector2 calcedmp = new Vector2(mp.x - screenPos.x, q.height - ((screenPos.y) - mp.y));
		Color s = q.GetPixel((int)calcedmp.x, (int)calcedmp.y);
		
		SetEyePupilColor(s);
		StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());
	}
	
	public void PickEyePupilColourAndClose(GameObject g)
	{
		PickEyePupilColour(g, new Vector2(0,0));
		NGUITools.SetActive(colorPickerPanel.gameObject, false);
	}
		
	
	public void ShowNextFace(GameObject go)
	{
		// Faces cycle through values 0 to 4: next from 4 wraps to 0, and prev from 0 wraps to 4,
		// matching the range RandomizeAppearance draws from.
		int currentFaceIndex = (int)_CurrentEyeBall;
		
		currentFaceIndex++;
		
		if (currentFaceIndex >= 5)
		{
			currentFaceIndex = 0;
		}
		
		_CurrentEyeBall = (AvatarParts.Face)currentFaceIndex;
		
		BuildAvatar();
	}
	
	public void ShowPrevFace(GameObject go)
	{
		int currentFaceIndex = (int)_CurrentEyeBall;
		
		currentFaceIndex--;
		
		if (currentFaceIndex < 0)
		{
			currentFaceIndex = 4;
		}
		
		_CurrentEyeBall = (AvatarParts.Face)currentFaceIndex;
		
		BuildAvatar();
	}
		
	public void ShowNextEyePupil(GameObject go)
	{
		// The pupil choice is stored as a FacialTech value and cycles from 0 to 5, so next from 5
		// gives 0.
		int currentHairIndex = (int)_CurrentEyePupil;
		
		currentHairIndex++;
		
		if (currentHairIndex >= 6)
		{
			currentHairIndex = 0;
		}
		
		_CurrentEyePupil = (AvatarParts.FacialTech)currentHairIndex;
		
		BuildAvatar();
	}
	
	public void ShowPrevEyePupil(GameObject go)
	{
		int currentHairIndex = (int)_CurrentEyePupil;

		currentHairIndex--;

		if (currentHairIndex < 0)
		{
			currentHairIndex = 5;
		}
		
		_CurrentEyePupil = (AvatarParts.FacialTech)currentHairIndex;
		
		BuildAvatar();
	}
	
	public void ShowNextSpots(GameObject go)
	{
		// Spots cycle from 0 to 2, so prev from 0 gives 2.
		int currentHairIndex = (int)_CurrentSpots;
		
		currentHairIndex++;
		
		if (currentHairIndex >= 3)
		{
			currentHairIndex = 0;
		}
		
		_CurrentSpots = (AvatarParts.Spots)currentHairIndex;
		
		BuildAvatar();
	}
	
	public void ShowPrevSpots(GameObject go)
	{
		int currentHairIndex = (int)_CurrentSpots;
		
		currentHairIndex--;
		
		if (currentHairIndex < 0)
		{
			currentHairIndex = 2;
		}
		
		_CurrentSpots = (AvatarParts.Spots)currentHairIndex;
		
		BuildAvatar();
	}
	
	public void RandomizeAppearance()
	{
		// Each int Range excludes its upper bound, so these draw the same ranges the step buttons
		// cycle through: faces 0-4, pupils 0-5, spots 0-2 and held object 0-4.
		_CurrentEyeBall = (AvatarParts.Face)UnityEngine.Random.Range(0, 5);
		_CurrentEyePupil = (AvatarParts.FacialTech)UnityEngine.Random.Range(0, 6);
		_CurrentSpots = (AvatarParts.Spots)UnityEngine.Random.Range(0, 3);
		_CurrentHeldObject = (AvatarParts.HeldObject)UnityEngine.Random.Range(0, 5);
		_CurrentMood = AvatarParts.Mood.MOOD_HAPPY;

		// Each colour is an independent random palette pixel, with x from 0 to width - 1 and y
		// from 0 to height - 1.
		Color bodyColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		Color lc = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		Color sc = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		Color ebc = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		Color epc = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		
		// SetBodyColor also paints the lids with the skin colour; nothing here gives the lids a
		// separate colour.
		SetBodyColor(bodyColor);
		SetLipColor(lc);
		SetSpotsColor(sc);
		SetEyeBallColor(ebc);
		SetEyePupilColor(epc);
		
		// A single rebuild after all parts and colours are set, which also refreshes the profile.
		BuildAvatar();
	}
	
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
	
	public void SetBodyColor(Color newColor)
	{
		// Skin colour also tints the lid sprite and overwrites any colour set by SetLidColor,
		// although _CurrentLidsColor keeps its old value.
		_CurrentSkinColor = newColor;
		_BodySprite.color = _CurrentSkinColor;
		_LidsSprite.color = _CurrentSkinColor;
	}
	
	public void SetLipColor(Color newColor)
	{
		_CurrentLipsColor = newColor;
		_LipsSprite.color = _CurrentLipsColor;
	}

	public void SetSpotsColor(Color newColor)
	{
		_CurrentSpotsColor = newColor;
		_SpotsSprite.color = _CurrentSpotsColor;
	}
	
	public void SetLidColor(Color newColor)
	{
		_CurrentLidsColor = newColor;
		_LidsSprite.color = _CurrentLidsColor;
	}
	
	public void SetEyeBallColor(Color newColor)
	{
		_CurrentEyeBallColor = newColor;
		_EyeBallSprite.color = _CurrentEyeBallColor;
	}
	
	public void SetEyePupilColor(Color newColor)
	{
		_CurrentEyePupilColor = newColor;
		_EyePupilSprite.color = _CurrentEyePupilColor;
	}
	
	
	/// <summary>
	/// Hides the base BuildAvatar: the base rebuild runs first, then the profile display coroutine
	/// starts so it shows the rebuilt avatar.
	/// </summary>
	private void BuildAvatar()
	{
		base.BuildAvatar();
		StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());
	}
}
