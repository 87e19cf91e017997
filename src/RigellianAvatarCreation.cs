/*
 * Runs the Rigellian avatar creation screen: Start loads three colour palettes, randomizes the
 * avatar, wires each button's click to a handler and builds a hidden colour picker panel. Next and
 * previous buttons step a part index with wrap-around and rebuild the avatar. A colour button
 * opens the shared picker, loads the matching palette into it and rebinds its click and drag
 * handlers to that one target. Each pick reads the palette pixel under the touch, applies it to
 * the inherited colour fields and sprites, and restarts the controller's player profile display
 * coroutine so the profile shows the change.
 */
using UnityEngine;

public class RigellianAvatarCreation : RigellianAvatarBehaviour {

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

    //Color Picker stuff
    private UIPanel colorPickerPanel;
    private UITexture colorPickerTexture;

    /// <summary>
    /// Loaded in Start before anything samples them; RandomizeAppearance and the pick handlers read
    /// pixels from these, so they must be loaded first.
    /// </summary>
    Texture2D skinPalette;
    Texture2D mainPalette;
    Texture2D hairPalette;

	/// <summary>
	/// True means the gender slider is hidden; OnGenderPrivate flips it and shows or hides the
	/// slider to match.
	/// </summary>
	public bool GenderPrivate = true;

    void Start()
    {
        skinPalette = Resources.Load("Avatars/AvatarColors/rigellianskincolours") as Texture2D;
        mainPalette = Resources.Load("Avatars/AvatarColors/maincolourstemp") as Texture2D;
        hairPalette = Resources.Load("Avatars/AvatarColors/haircolours") as Texture2D;

        // Runs after the palettes load because it samples a random pixel from each of them.
        RandomizeAppearance();

        SetMoodHappy();

        //Setup custom buttons
        UIEventListener.Get(randomButton.gameObject).onClick = pressRandom;
        UIEventListener.Get(skinColorBtn.gameObject).onClick = this.ToggleColourBox;

        UIEventListener.Get(lipColorBtn.gameObject).onClick = this.ToggleColourBox;

        UIEventListener.Get(faceNextBtn.gameObject).onClick = this.ShowNextFace;
        UIEventListener.Get(facePrevBtn.gameObject).onClick = this.ShowPrevFace;

        UIEventListener.Get(hairNextBtn.gameObject).onClick = this.ShowNextHair;
        UIEventListener.Get(hairPrevBtn.gameObject).onClick = this.ShowPrevHair;
        UIEventListener.Get(hairColorBtn.gameObject).onClick = this.ToggleColourBox;

        UIEventListener.Get(shirtNextBtn.gameObject).onClick = this.ShowNextClothing;
        UIEventListener.Get(shirtPrevBtn.gameObject).onClick = this.ShowPrevClothing;
        UIEventListener.Get(shirtColorBtn1.gameObject).onClick = this.ToggleColourBox;
        UIEventListener.Get(shirtColorBtn2.gameObject).onClick = this.ToggleColourBox;

        UIEventListener.Get(facetechNextBtn.gameObject).onClick = this.ShowNextFacetech;
        UIEventListener.Get(facetechPrevBtn.gameObject).onClick = this.ShowPrevFacetech;
        

        // The clothing colours set below replace the random main clothing colour chosen by
        // RandomizeAppearance, so a fresh screen always starts with red and white clothing.
        SetupColorPicker();
        genderSlider.sliderValue = 1;

        SetClothingMainColor(Color.red);
        SetClothingDetailColor(Color.white);
    }

    void OnGenderPrivate()
    {
        GenderPrivate = !GenderPrivate;
        // The slider is active only while the flag is false.
        NGUITools.SetActive(genderSlider.gameObject, !GenderPrivate);
    }

    void SetupColorPicker()
    {
        // The panel is instantiated from a prefab under the controller's attach point, and its
        // first UIButton and first UITexture in children become the close button and the palette
        // surface.
        GameObject inst = Resources.Load("Avatars/AvatarColors/ColourPickerPanel") as GameObject;
        GameObject currentBox = NGUITools.AddChild(GUICreationController.Instance.attachColourPickerHere.gameObject, inst);
        currentBox.name = "ColourPickerPanel";

        colorPickerPanel = currentBox.GetComponent<UIPanel>();

        UIButton buttonToggleOpen = currentBox.GetComponentInChildren<UIButton>();
        // While the panel is open this button hits the "active" branch of ToggleColourBox and
        // closes it.
        UIEventListener.Get(buttonToggleOpen.gameObject).onClick = this.ToggleColourBox;

        colorPickerTexture = currentBox.GetComponentInChildren<UITexture>();

        NGUITools.SetActive(colorPickerPanel.gameObject, false);
    }

    /// <summary>
    /// Opens or closes the shared picker; on opening, the sender's GameObject name picks the
    /// palette and the handlers, so the button objects must be named exactly as in the cases below.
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
            //Move to front
            colorPickerPanel.transform.localPosition = new Vector3(0, 0);

            // A name that matches no case, such as the picker's own close button, opens the panel
            // with whatever palette and handlers the previous opening left.
            switch (g.name)
            {
                case "skinColorBtn":
                    colorPickerTexture.material.mainTexture = skinPalette;
                    // onClick fires on a tap and closes the panel after applying; onDrag applies
                    // the colour continuously while the finger moves and leaves the panel open.
                    UIEventListener.Get(colorPickerTexture.gameObject).onClick = this.PickSkinColourAndClose;
                    UIEventListener.Get(colorPickerTexture.gameObject).onDrag = this.PickSkinColour;
                    break;
                case "hairColorBtn":
                    // Hair uses the main palette here, the same one PickHairColour samples; only
                    // RandomizeAppearance draws hair colours from hairPalette.
                    colorPickerTexture.material.mainTexture = mainPalette;
                    UIEventListener.Get(colorPickerTexture.gameObject).onClick = this.PickHairColourAndClose;
                    UIEventListener.Get(colorPickerTexture.gameObject).onDrag = this.PickHairColour;
                    break;
                case "lipColorBtn":
                    colorPickerTexture.material.mainTexture = mainPalette;
                    UIEventListener.Get(colorPickerTexture.gameObject).onClick = this.PickLipColourAndClose;
                    UIEventListener.Get(colorPickerTexture.gameObject).onDrag = this.PickLipColour;
                    break;
                case "shirtColorBtn1":
                    colorPickerTexture.material.mainTexture = mainPalette;
                    UIEventListener.Get(colorPickerTexture.gameObject).onClick = this.PickClothingMainColourAndClose;
                    UIEventListener.Get(colorPickerTexture.gameObject).onDrag = this.PickClothingMainColour;
                    break;
                case "shirtColorBtn2":
                    colorPickerTexture.material.mainTexture = mainPalette;
                    UIEventListener.Get(colorPickerTexture.gameObject).onClick = this.PickClothingDetailColourAndClose;
                    UIEventListener.Get(colorPickerTexture.gameObject).onDrag = this.PickClothingDetailColour;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// The delta argument is not read; the pixel comes from the last touch position, which lets the
    /// click wrapper pass a zero vector.
    /// </summary>
    void PickSkinColour(GameObject g, Vector2 delta)
    {
        Vector2 v = UICamera.lastTouchPosition;
        Texture2D t = skinPalette;
        Vector3 t2 = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
        // Turns the touch into a palette pixel: x is the offset right of the texture object's
        // screen position, and y counts down from the palette's top row by how far the touch is
        // below that position. Example: object at screen (400, 300), touch at (450, 280), palette
        // height 256 gives s = (50, 256 - 20) = (50, 236).
        Vector2 s = new Vector2(v.x - t2.x, t.height - (t2.y - v.y));

        // The float coordinates are truncated to whole pixel indices before sampling.
        Color skincolor = t.GetPixel((int)s.x, (int)s.y);

        SetSkinColor(skincolor);

        StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());		
    }

    //Second version we don't get notifications of drag...
    public void PickSkinColourAndClose(GameObject g)
    {
        PickSkinColour(g, new Vector2(0, 0));
        NGUITools.SetActive(colorPickerPanel.gameObject, false);
    }

    /// <summary>
    /// Same touch-to-pixel mapping as PickSkinColour, sampling the main palette and applying it as
    /// the hair colour.
    /// </summary>
    public void PickHairColour(GameObject g, Vector2 delta)
    {
        Vector2 v = UICamera.lastTouchPosition;
        Texture2D t = mainPalette;
        Vector3 t2 = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
        Vector2 s = new Vector2(v.x - t2.x, t.height - (t2.y - v.y));

        Color haircolor = t.GetPixel((int)s.x, (int)s.y);

        SetHairColor(haircolor);

        StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());		
    }

    //Second version we don't get notifications of drag...
    public void PickHairColourAndClose(GameObject g)
    {
        PickHairColour(g, new Vector2(0, 0));
        NGUITools.SetActive(colorPickerPanel.gameObject, false);
    }

    /// <summary>
    /// Same touch-to-pixel mapping as PickSkinColour, sampling the main palette and applying it as
    /// the lip colour.
    /// </summary>
    public void PickLipColour(GameObject g, Vector2 delta)
    {
        Vector2 v = UICamera.lastTouchPosition;
        Texture2D t = mainPalette;
        Vector3 t2 = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
        Vector2 s = new Vector2(v.x - t2.x, t.height - (t2.y - v.y));

        Color lipcolor = t.GetPixel((int)s.x, (int)s.y);

        SetLipColor(lipcolor);

        StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());
    }

    //Second version we don't get notifications of drag...
    public void PickLipColourAndClose(GameObject g)
    {
        PickLipColour(g, new Vector2(0, 0));
        NGUITools.SetActive(colorPickerPanel.gameObject, false);
    }

    /// <summary>
    /// Same touch-to-pixel mapping as PickSkinColour, sampling the main palette and applying it as
    /// the main clothing colour.
    /// </summary>
    public void PickClothingMainColour(GameObject g, Vector2 d)
    {
        Vector2 v = UICamera.lastTouchPosition;
        Texture2D t = mainPalette;
        Vector3 t2 = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
        Vector2 s = new Vector2(v.x - t2.x, t.height - (t2.y - v.y));

        Color clothingcolor = t.GetPixel((int)s.x, (int)s.y);

        SetClothingMainColor(clothingcolor);

        StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());		
    }

    //Second version we don't get notifications of drag...
    public void PickClothingMainColourAndClose(GameObject g)
    {
        PickClothingMainColour(g, new Vector2(0, 0));
        NGUITools.SetActive(colorPickerPanel.gameObject, false);
    }

    /// <summary>
    /// Same touch-to-pixel mapping as PickSkinColour, sampling the main palette and applying it as
    /// the clothing detail colour.
    /// </summary>
    public void PickClothingDetailColour(GameObject g, Vector2 d)
    {
        Vector2 v = UICamera.lastTouchPosition;
        Texture2D t = mainPalette;
        Vector3 t2 = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
        Vector2 s = new Vector2(v.x - t2.x, t.height - (t2.y - v.y));

        Color clothingcolor = t.GetPixel((int)s.x, (int)s.y);

        SetClothingDetailColor(clothingcolor);

        StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());		
    }

    //Second version we don't get notifications of drag...
    public void PickClothingDetailColourAndClose(GameObject g)
    {
        PickClothingDetailColour(g, new Vector2(0, 0));
        NGUITools.SetActive(colorPickerPanel.gameObject, false);
    }


    public void ShowNextFace(GameObject go)
    {
        // Faces cycle through indices 0 to 4; stepping past 4 wraps to 0, so 4 + 1 gives 5, which
        // becomes 0.
        int f = (int)_CurrentFace + 1;
        if (f >= 5) { f = 0; }

        _CurrentFace = (AvatarParts.Face)f;

        BuildAvatar();
    }

    public void ShowPrevFace(GameObject go)
    {
        // Stepping below 0 wraps to the last face, index 4.
        int f = (int)_CurrentFace - 1;
        if (f < 0) { f = 4; }

        _CurrentFace = (AvatarParts.Face)f;

        BuildAvatar();
    }

    public void ShowNextHair(GameObject go)
    {
        // Hair styles use the same 0 to 4 wrap as faces.
        int hair = (int)_CurrentHair + 1;
        if (hair >= 5) { hair = 0; }

        _CurrentHair = (AvatarParts.Hair)hair;

        BuildAvatar();
    }

    public void ShowPrevHair(GameObject go)
    {
        int hair = (int)_CurrentHair - 1;
        if (hair < 0) { hair = 4; }

        _CurrentHair = (AvatarParts.Hair)hair;

        BuildAvatar();
    }

    public void ShowNextClothing(GameObject go)
    {
        // Body, shown on the shirt buttons, uses the same 0 to 4 wrap.
        int shirt = (int)_CurrentBody + 1;
        if (shirt >= 5) { shirt = 0; }

        _CurrentBody = (AvatarParts.Body)shirt;

        BuildAvatar();
    }

    public void ShowPrevClothing(GameObject go)
    {
        int shirt = (int)_CurrentBody - 1;
        if (shirt < 0) { shirt = 4; }

        _CurrentBody = (AvatarParts.Body)shirt;

        BuildAvatar();
    }

    public void ShowNextFacetech(GameObject go)
    {
        int facetech = (int)_CurrentFacialTech + 1;
        // Facial tech has six entries, 0 to 5, so it wraps at 6 instead of 5.
        if (facetech >= 6) { facetech = 0; }

        _CurrentFacialTech = (AvatarParts.FacialTech)facetech;

        BuildAvatar();
    }

    public void ShowPrevFacetech(GameObject go)
    {
        int facetech = (int)_CurrentFacialTech - 1;
        if (facetech < 0) { facetech = 5; }

        _CurrentFacialTech = (AvatarParts.FacialTech)facetech;

        BuildAvatar();
    }


    /// <summary>
    /// Picks every part and the skin, hair and main clothing colours at random; lip and clothing
    /// detail colours keep their current values.
    /// </summary>
    public void RandomizeAppearance()
    {
        // Random.Range with int arguments excludes the upper bound, so these yield 0 to 4 and
        // facial tech 0 to 5, matching the wrap limits of the step buttons.
        _CurrentBody = (AvatarParts.Body)Random.Range(0, 5);
        _CurrentFace = (AvatarParts.Face)Random.Range(0, 5);
        _CurrentHair = (AvatarParts.Hair)Random.Range(0, 5);
        _CurrentFacialTech = (AvatarParts.FacialTech)Random.Range(0, 6);
        _CurrentHeldObject = (AvatarParts.HeldObject)Random.Range(0, 5);
        _CurrentMood = AvatarParts.Mood.MOOD_HAPPY;

        // Pixel coordinates are drawn from 0 to width minus 1 and 0 to height minus 1, so each
        // sample lies inside its palette.
        Color newColor = skinPalette.GetPixel(Random.Range(0, skinPalette.width), Random.Range(0, skinPalette.height));
        Color newColor2 = hairPalette.GetPixel(Random.Range(0, hairPalette.width), Random.Range(0, hairPalette.height));
        Color newColor3 = mainPalette.GetPixel(Random.Range(0, mainPalette.width), Random.Range(0, mainPalette.height));

        // SetSkinColor already rebuilds the avatar, so with the final BuildAvatar the avatar is
        // built twice per randomize.
        SetSkinColor(newColor);
        SetHairColor(newColor2);
        SetClothingMainColor(newColor3);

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

    /// <summary>
    /// Skin tints the torso, face and legs sprites and rebuilds; the other colour setters only tint
    /// their sprites and do not rebuild.
    /// </summary>
    public void SetSkinColor(Color newColor)
    {
        _CurrentSkinColor = newColor;

        _TorsoSkinSprite.color = _CurrentSkinColor;
        _FaceSprite.color = _CurrentSkinColor;
        _LegsSprite.color = _CurrentSkinColor;

        BuildAvatar();
    }

    public void SetLipColor(Color newColor)
    {
        _CurrentLipColor = newColor;

        _LipSprite.color = _CurrentLipColor;
    }

    public void SetHairColor(Color newColor)
    {
        _CurrentHairColor = newColor;

        _HairUpperSprite.color = _CurrentHairColor;
        _HairLowerSprite.color = _CurrentHairColor;
    }

    public void SetClothingMainColor(Color newColor)
    {
        _CurrentClothingMainColor = newColor;

        _TorsoClothingMainSprite.color = _CurrentClothingMainColor;
    }

    public void SetClothingDetailColor(Color newColor)
    {
        _CurrentClothingDetailColor = newColor;

        _TorsoClothingDetailSprite.color = _CurrentClothingDetailColor;
    }

    /// <summary>
    /// Hides the inherited BuildAvatar; calls written in this class reach this version, which
    /// rebuilds and then restarts the profile display coroutine, while calls made from base-class
    /// code reach the base version without that refresh.
    /// </summary>
    new void BuildAvatar()
    {
        base.BuildAvatar();

        StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());		
    }

}
