/*
 * Drives the avatar creation screen: Start loads a palette texture, randomises the look, wires
 * each button to a handler and builds a hidden colour picker panel. Each part button steps the
 * matching part index through a wrapped range. The local build method then redraws the avatar and
 * restarts the player profile display coroutine. Colour buttons open the shared picker and swap
 * its click and drag handlers, so touches on the palette sample a pixel that tints hair, main
 * clothing or detail clothing. The palette must be loaded before RandomizeAppearance runs, because
 * the random clothing colour and every pick read pixels from it.
 */
using UnityEngine;

public class EmoidAvatarCreation : EmoidAvatarBehaviour {

    public UIButton randomButton;
    public UIButton faceNextBtn;
    public UIButton facePrevBtn;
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

    private UIPanel colorPickerPanel;
    private UITexture colorPickerTexture;
    private Texture2D mainPalette;
    /// <summary>
    /// Start resets this to true; OnGenderPrivate flips it, and the gender slider is shown only
    /// while it is false.
    /// </summary>
    public bool GenderPrivate = true;
    
    private void Start() {
        // Loaded first because RandomizeAppearance, on the next line, samples a pixel from it.
        mainPalette = Resources.Load("Avatars/AvatarColors/maincolourstemp") as Texture2D;

        RandomizeAppearance();
        SetMoodNeutral();

        UIEventListener.Get(randomButton.gameObject).onClick = pressRandom;
        
        UIEventListener.Get(faceNextBtn.gameObject).onClick = ShowNextFace;
        UIEventListener.Get(facePrevBtn.gameObject).onClick = ShowPrevFace;

        UIEventListener.Get(hairNextBtn.gameObject).onClick = ShowNextHair;
        UIEventListener.Get(hairPrevBtn.gameObject).onClick = ShowPrevHair;
        // The hair and both shirt colour buttons share ToggleColourBox, which tells them apart by
        // GameObject name.
        UIEventListener.Get(hairColorBtn.gameObject).onClick = ToggleColourBox;

        UIEventListener.Get(shirtNextBtn.gameObject).onClick = ShowNextClothing;
        UIEventListener.Get(shirtPrevBtn.gameObject).onClick = ShowPrevClothing;
        UIEventListener.Get(shirtColorBtn1.gameObject).onClick = ToggleColourBox;
        UIEventListener.Get(shirtColorBtn2.gameObject).onClick = ToggleColourBox;

        UIEventListener.Get(facetechNextBtn.gameObject).onClick = ShowNextFacetech;
        UIEventListener.Get(facetechPrevBtn.gameObject).onClick = ShowPrevFacetech;

        // ToggleColourBox reads colorPickerPanel, so the panel has to exist before any colour
        // button can be pressed.
        SetupColorPicker();

        GenderPrivate = true;

        // Clothing color defaults
        SetClothingMainColor(Color.red);
        // These run after RandomizeAppearance and replace the random main clothing colour, so the
        // first avatar shown always has red main and white detail clothing.
        SetClothingDetailColor(Color.white);
    }

    /// <summary>
    /// Flips the privacy flag and hides the slider while private. When the flag goes back to false,
    /// the slider shows again with its old value.
    /// </summary>
    void OnGenderPrivate() {
        GenderPrivate = !GenderPrivate;
        NGUITools.SetActive(genderSlider.gameObject, !GenderPrivate);
        
    }

    /// <summary>
    /// Puts the slider near the end for the current sex: 0.1 for male, 0.9 for female. Any other
    /// sex value leaves the slider where it is.
    /// </summary>
    void AssignCisGender() {
        if (_CurrentSex == AvatarParts.Sex.SEX_MALE) {
            genderSlider.sliderValue = 0.1f;
        }
        else if (_CurrentSex == AvatarParts.Sex.SEX_FEMALE) {
            genderSlider.sliderValue = 0.9f;
        }
    }
    
    /// <summary>
    /// Splits the slider at 0.5: 0.9 gives female and 0.1 gives male, each followed by a rebuild. A
    /// value of exactly 0.5 changes nothing and does not rebuild.
    /// </summary>
    void OnGenderChange() {
        if (genderSlider.sliderValue > 0.5f) {
            _CurrentSex = AvatarParts.Sex.SEX_FEMALE;
            BuildAvatar();
        }
        else if (genderSlider.sliderValue < 0.5f) {
            _CurrentSex = AvatarParts.Sex.SEX_MALE;
            BuildAvatar();
        }
    }

    /// <summary>
    /// Instantiates the picker prefab under the controller's attach point. It takes the first
    /// UIButton in its children as the close button and the first UITexture as the palette surface,
    /// then starts hidden.
    /// </summary>
    void SetupColorPicker() {

        GameObject colorPickerInflator = Resources.Load("Avatars/AvatarColors/ColourPickerPanel") as GameObject;
        GameObject colorPickerPanelGameObject = NGUITools.AddChild(GUICreationController.Instance.attachColourPickerHere.gameObject, colorPickerInflator);
        colorPickerPanelGameObject.name = "ColourPickerPanel";
        colorPickerPanel = colorPickerPanelGameObject.GetComponent<UIPanel>();

        UIButton ColourPickerClose = colorPickerPanelGameObject.GetComponentInChildren<UIButton>();
        // The panel is open whenever the close button can be clicked, so routing it through
        // ToggleColourBox always closes it.
        UIEventListener.Get(ColourPickerClose.gameObject).onClick = ToggleColourBox;

        colorPickerTexture = colorPickerPanelGameObject.GetComponentInChildren<UITexture>();
        
        NGUITools.SetActive(colorPickerPanel.gameObject, false);

    }

    /// <summary>
    /// If the panel is open, any caller closes it whatever its name. Otherwise the panel opens, is
    /// centred at its local origin, and gets click and drag handlers chosen by the caller's name.
    /// </summary>
    void ToggleColourBox(GameObject g) {
        if (colorPickerPanel.gameObject.activeSelf) {
            NGUITools.SetActive(colorPickerPanel.gameObject, false);
        }
        else {
            NGUITools.SetActive(colorPickerPanel.gameObject, true);
            colorPickerPanel.transform.localPosition = new Vector3(0,0);

            // Matches scene GameObject names, not field names. An unmatched name opens the panel
            // with whatever handlers were assigned last.
            switch (g.name) {
                case "hairColorBtn":
                    colorPickerTexture.material.mainTexture = mainPalette;
                    UIEventListener.Get(colorPickerTexture.gameObject).onClick = PickHairColourAndClose;
                    UIEventListener.Get(colorPickerTexture.gameObject).onDrag = PickHairColour;
                    break;
                case "shirtColorBtn1":
                    colorPickerTexture.material.mainTexture = mainPalette;
                    UIEventListener.Get(colorPickerTexture.gameObject).onClick = PickClothingMainColourAndClose;
                    UIEventListener.Get(colorPickerTexture.gameObject).onDrag = PickClothingMainColour;
                    break;
                case "shirtColorBtn2":
                    colorPickerTexture.material.mainTexture = mainPalette;
                    UIEventListener.Get(colorPickerTexture.gameObject).onClick = PickClothingDetailColourAndClose;
                    UIEventListener.Get(colorPickerTexture.gameObject).onDrag = PickClothingDetailColour;
                    break;
                default:
                    break;
            }
            
        }
    }

    /// <summary>
    /// Drag handler. It converts the last touch position into palette pixel coordinates relative to
    /// the texture object's screen position, treating that position as the palette's top-left
    /// corner.
    /// </summary>
    public void PickHairColour(GameObject g, Vector2 d) {
        Vector2 p = UICamera.lastTouchPosition;
        Texture2D cd = mainPalette;
        Vector3 camPos = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
        // Example: touch (300,200), object at screen (250,260) and a palette 256 high give x = 50
        // and y = 256 - (260 - 200) = 196.
        Vector2 pointerPos = new Vector2(p.x - camPos.x, cd.height - (camPos.y - p.y));
        Color colorTouched = cd.GetPixel((int) pointerPos.x, (int) pointerPos.y);
        SetHairColor(colorTouched);
        // SetHairColor only tints sprites, so the profile display coroutine is restarted here to
        // show the new colour.
        StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());
    }

    /// <summary>
    /// Click handler. It samples once with a zero delta, then hides the panel directly rather than
    /// through ToggleColourBox.
    /// </summary>
    public void PickHairColourAndClose(GameObject g) {
        PickHairColour(g, new Vector2(0, 0));
        NGUITools.SetActive(colorPickerPanel.gameObject, false);
    }

    /// <summary>
    /// Uses the same touch-to-pixel mapping as PickHairColour, but applies the colour to the main
    /// clothing layer.
    /// </summary>
    public void PickClothingMainColour(GameObject g, Vector2 d) {
        Vector2 p = UICamera.lastTouchPosition;
        Texture2D cd = mainPalette;
        Vector3 camPos = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
        Vector2 pointerPos = new Vector2(p.x - camPos.x, cd.height - (camPos.y - p.y));
        Color colorTouched = cd.GetPixel((int) pointerPos.x, (int) pointerPos.y);
        SetClothingMainColor(colorTouched);
        StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());
    }

    public void PickClothingMainColourAndClose(GameObject g) {
        PickClothingMainColour(g, new Vector2(0, 0));
        NGUITools.SetActive(colorPickerPanel.gameObject, false);
    }

    /// <summary>
    /// Uses the same touch-to-pixel mapping as PickHairColour, but applies the colour to the
    /// clothing detail layer.
    /// </summary>
    public void PickClothingDetailColour(GameObject g, Vector2 d) {
        Vector2 p = UICamera.lastTouchPosition;
        Texture2D cd = mainPalette;
        Vector3 camPos = UICamera.mainCamera.WorldToScreenPoint(g.transform.position);
        Vector2 pointerPos = new Vector2(p.x - camPos.x, cd.height - (camPos.y - p.y));
        Color colorTouched = cd.GetPixel((int) pointerPos.x, (int) pointerPos.y);
        SetClothingDetailColor(colorTouched);
        StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());
    }

    public void PickClothingDetailColourAndClose(GameObject g) {
        PickClothingDetailColour(g, new Vector2(0, 0));
        NGUITools.SetActive(colorPickerPanel.gameObject, false);
    }
    
    /// <summary>
    /// Cycles faces through indices 0 to 4: from 4 the index becomes 5 and wraps to 0.
    /// </summary>
    public void ShowNextFace(GameObject go) {
        int currentFaceIndex = (int) _CurrentFace;
        currentFaceIndex += 1;
        if (currentFaceIndex >= 5) { currentFaceIndex = 0; }
        _CurrentFace = (AvatarParts.Face) currentFaceIndex;
        BuildAvatar();
    }

    /// <summary>
    /// Steps backward through 0 to 4: from 0 the index becomes -1 and wraps to 4.
    /// </summary>
    public void ShowPrevFace(GameObject go) {
        int currentFaceIndex = (int) _CurrentFace;
        currentFaceIndex -= 1;
        if (currentFaceIndex < 0) { currentFaceIndex = 4; }
        _CurrentFace = (AvatarParts.Face) currentFaceIndex;
        BuildAvatar();
    }

    /// <summary>
    /// Hair uses the same 0 to 4 wrap as faces.
    /// </summary>
    public void ShowNextHair(GameObject go) {
        int currentHairIndex = (int) _CurrentHair;
        currentHairIndex += 1;
        if (currentHairIndex >= 5) { currentHairIndex = 0; }
        _CurrentHair = (AvatarParts.Hair) currentHairIndex;
        BuildAvatar();
    }

    public void ShowPrevHair(GameObject go) {
        int currentHairIndex = (int) _CurrentHair;
        currentHairIndex -= 1;
        if (currentHairIndex < 0) { currentHairIndex = 4; }
        _CurrentHair = (AvatarParts.Hair) currentHairIndex;
        BuildAvatar();
    }

    /// <summary>
    /// Clothing changes the body index, with the same 0 to 4 wrap.
    /// </summary>
    public void ShowNextClothing(GameObject go) {
        int currentBodyIndex = (int) _CurrentBody;
        currentBodyIndex += 1;
        if (currentBodyIndex >= 5) { currentBodyIndex = 0; }
        _CurrentBody = (AvatarParts.Body) currentBodyIndex;
        BuildAvatar();
    }

    public void ShowPrevClothing(GameObject go) {
        int currentBodyIndex = (int) _CurrentBody;
        currentBodyIndex -= 1;
        if (currentBodyIndex < 0) { currentBodyIndex = 4; }
        _CurrentBody = (AvatarParts.Body) currentBodyIndex;
        BuildAvatar();
    }

    /// <summary>
    /// Facial tech has one more option than the other parts, so it wraps over 0 to 5: from 5 the
    /// index goes to 0.
    /// </summary>
    public void ShowNextFacetech(GameObject go) {
        int currentFacetechIndex = (int) _CurrentFacialTech;
        currentFacetechIndex += 1;
        if (currentFacetechIndex >= 6) { currentFacetechIndex = 0; }
        _CurrentFacialTech = (AvatarParts.FacialTech) currentFacetechIndex;
        BuildAvatar();
    }

    public void ShowPrevFacetech(GameObject go) {
        int currentFacetechIndex = (int) _CurrentFacialTech;
        currentFacetechIndex -= 1;
        if (currentFacetechIndex < 0) { currentFacetechIndex = 5; }
        _CurrentFacialTech = (AvatarParts.FacialTech) currentFacetechIndex;
        BuildAvatar();
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so body, face, hair and held object
    /// land in 0 to 4 and facial tech in 0 to 5, matching the cycling ranges. The mood is reset to
    /// neutral. Only the main clothing colour is randomised; detail, skin, lip and hair colours are
    /// kept.
    /// </summary>
    public void RandomizeAppearance() {
        _CurrentBody = (AvatarParts.Body) Random.Range(0, 5);
        _CurrentFace = (AvatarParts.Face) Random.Range(0, 5);
        _CurrentHair = (AvatarParts.Hair) Random.Range(0, 5);
        _CurrentFacialTech = (AvatarParts.FacialTech) Random.Range(0, 6);
        _CurrentHeldObject = (AvatarParts.HeldObject) Random.Range(0, 5);
        _CurrentMood = AvatarParts.Mood.MOOD_NEUTRAL;
        // The exclusive upper bounds keep both coordinates inside the palette.
        var color = mainPalette.GetPixel(
            Random.Range(0, mainPalette.width), 
            Random.Range(0, mainPalette.height)
        );
        SetClothingMainColor(color);
        BuildAvatar();
    }


    public void pressRandom(GameObject go) {
        RandomizeAppearance();
    }

    public void pressHappy(GameObject go) {
        SetMoodHappy();   
    }

    public void pressNeutral(GameObject go) {
        SetMoodNeutral();   
    }

    public void pressSad(GameObject go) {
        SetMoodSad();   
    }

    /// <summary>
    /// Tints the torso skin and face, then rebuilds, which also restarts the profile display. The
    /// lip, hair and clothing setters below only tint their sprites and do not rebuild.
    /// </summary>
    public void SetSkinColor(Color newColor) {
        this._CurrentSkinColor = newColor;
        _TorsoSkinSprite.color = _CurrentSkinColor;
        _FaceSprite.color = _CurrentSkinColor;
        BuildAvatar();
    }

    public void SetLipColor(Color newColor) {
        this._CurrentLipColor = newColor;
        _LipSprite.color = _CurrentLipColor;
    }

    public void SetHairColor(Color newColor) {
        this._CurrentHairColor = newColor;
        _HairUpperSprite.color = _CurrentHairColor;
        _HairLowerSprite.color = _CurrentHairColor;
    }

    public void SetClothingMainColor(Color newColor) {
        this._CurrentClothingMainColor = newColor;
        _TorsoClothingMainSprite.color = _CurrentClothingMainColor;
    }

    public void SetClothingDetailColor(Color newColor) {
        this._CurrentClothingDetailColor = newColor;
        _TorsoClothingDetailSprite.color = _CurrentClothingDetailColor;
    }

    /// <summary>
    /// Runs the base class build and then restarts the profile display coroutine. Calls to
    /// BuildAvatar inside this class reach this method.
    /// </summary>
    void BuildAvatar() {
        base.BuildAvatar();
        this.StartCoroutine(GUICreationController.Instance.DisplayPlayerProfile());
    }

}
