/*
 * Holds an avatar's chosen parts, mood and colours, and turns them into textures, tints and
 * positions on a set of NGUI UITexture layers. BuildAvatar builds Resources paths from the enum
 * member names of mood, body, face, held object and facial tech. It loads each texture, reapplies
 * the stored colours and resets layer positions, placing the head and held object per mood. The
 * load and save methods copy parts and colours between these fields and a PlayerAvatar without
 * rebuilding, so sprites change only after BuildAvatar or a mood setter runs. Mood is not part of
 * the copied data.
 */
using UnityEngine;

public class GeldarAvatarBehaviour : MonoBehaviour {

    protected AvatarParts.Body _CurrentBody;
    protected AvatarParts.Face _CurrentFace;
    protected AvatarParts.HeldObject _CurrentHeldObject;
    protected AvatarParts.Mood _CurrentMood;

    public Transform _BodyTransform;
    public UITexture _LegsSprite;
    public UITexture _HeldObjectSprite;
    public UITexture _TorsoClothingMainSprite; 
    public UITexture _TorsoClothingDetailSprite;
    public UITexture _TorsoSkinSprite;

    public Transform _HeadTransform;
    public UITexture _FaceSprite;
    public UITexture _EyesAndTeethSprite;
    public UITexture _LipSprite;
    public UITexture _FacialTechSprite;

    /// <summary>
    /// Defaults used until a load or setter replaces them.
    /// </summary>
    protected AvatarParts.FacialTech _CurrentFacialTech = AvatarParts.FacialTech.TECH_MIC2;
    protected Color _CurrentSkinColor = new Color(0.955f, 0.797f, 0.738f, 1);
    protected Color _CurrentLipColor = new Color(0.97f, 0.797f, 0.738f, 1);
    protected Color _CurrentClothingMainColor = Color.red;
    protected Color _CurrentClothingDetailColor = Color.white;

    /// <summary>
    /// Depth values from the legs at 9 up to the eyes and teeth at 1. z_HeldObject and z_FacialTech
    /// are not assigned in this class, so they stay 0 unless a subclass sets them.
    /// </summary>
    protected float z_Legs = 9.0f;
    protected float z_ClothingMain = 8.0f;
    protected float z_ClothingDetail = 7.0f;
    protected float z_Skin = 6.0f;
    protected float z_Face = 4.0f;
    protected float z_Lips = 2.0f;
    protected float z_EyesAndTeeth = 1.0f;
    protected float z_HeldObject;
    protected float z_FacialTech;
    
    public UIButton lookhappy;
    public UIButton looksad;
    public UIButton lookneutral;

    protected void BuildAvatar() {
        
        // Happy and neutral share one legs texture and sad has its own. Any other mood leaves the
        // previous legs texture in place.
        if (_CurrentMood == AvatarParts.Mood.MOOD_NEUTRAL) {
            this._LegsSprite.material.mainTexture = Resources.Load("Avatars/SEX_MALE/BODY/hnlegs") as Texture;
        }
        else if (_CurrentMood == AvatarParts.Mood.MOOD_HAPPY) {
            this._LegsSprite.material.mainTexture = Resources.Load("Avatars/SEX_MALE/BODY/hnlegs") as Texture;
        }
        else if (_CurrentMood == AvatarParts.Mood.MOOD_SAD) {
            this._LegsSprite.material.mainTexture = Resources.Load("Avatars/SEX_MALE/BODY/sadlegs") as Texture;
        }

        // Enum values concatenate as their member names, so MOOD_SAD with body member B loads
        // "Avatars/SEX_MALE/BODY/MOOD_SAD/Main/B_main". Resources.Load returns null for a missing
        // path, leaving the layer without a texture.
        this._TorsoClothingMainSprite.material.mainTexture = Resources.Load("Avatars/SEX_MALE/BODY/" + _CurrentMood + "/Main/" + _CurrentBody + "_main") as Texture;
        this._TorsoClothingMainSprite.color = _CurrentClothingMainColor;
        this._TorsoClothingDetailSprite.material.mainTexture = Resources.Load("Avatars/SEX_MALE/BODY/" + _CurrentMood + "/Detail/" + _CurrentBody + "_detail") as Texture;
        this._TorsoClothingDetailSprite.color = _CurrentClothingDetailColor;
        this._TorsoSkinSprite.material.mainTexture = Resources.Load("Avatars/SEX_MALE/BODY/" + _CurrentMood + "/Skin/" + _CurrentBody + "_skin") as Texture;
        this._TorsoSkinSprite.color = _CurrentSkinColor;

        // Face layers are grouped by face, then by mood. Eyes and teeth get no tint, while the
        // face takes the skin colour and the lips take the lip colour.
        this._EyesAndTeethSprite.material.mainTexture = Resources.Load("Avatars/GELDAR/FACE/" + _CurrentFace + "/" + _CurrentMood + "/" + "ebt") as Texture;
        
        this._FaceSprite.material.mainTexture = Resources.Load("Avatars/GELDAR/FACE/" + _CurrentFace + "/" + _CurrentMood + "/" + "base") as Texture;
        this._FaceSprite.color = _CurrentSkinColor;
        this._LipSprite.material.mainTexture = Resources.Load("Avatars/GELDAR/FACE/" + _CurrentFace + "/" + _CurrentMood + "/" + "lips") as Texture;
        this._LipSprite.color = _CurrentLipColor;

        this._HeldObjectSprite.material.mainTexture = Resources.Load("Avatars/SEX_MALE/DEVICE/" + _CurrentMood + "/" + _CurrentHeldObject) as Texture;
        
        // Resetting the facial tech tint to white undoes any tint left by SetAvatarColors.
        this._FacialTechSprite.material.mainTexture = Resources.Load("Avatars/SEX_MALE/FACIALTECH/" + _CurrentFacialTech) as Texture;
        this._FacialTechSprite.color = Color.white;

        // Reset Z positions

        this._LegsSprite.transform.localPosition = new Vector3(7, -150, z_Legs);
        // Only the legs, torso layers and facial tech are repositioned here; the face layers move
        // with the head transform set below.
        this._TorsoClothingMainSprite.transform.localPosition = new Vector3(-21, -5.5f, z_ClothingMain);
        this._TorsoClothingDetailSprite.transform.localPosition = new Vector3(-21, -5.5f, z_ClothingDetail);
        this._TorsoSkinSprite.transform.localPosition = new Vector3(-5, 0, z_Skin);
        this._FacialTechSprite.transform.localPosition = new Vector3(0, 0, z_FacialTech);

        switch (_CurrentMood) {
            case AvatarParts.Mood.MOOD_NEUTRAL:
                this._HeadTransform.localPosition = new Vector3(0, 180, 0);
                this._HeldObjectSprite.transform.localPosition = new Vector3(84, -66, z_HeldObject);
                break;

            case AvatarParts.Mood.MOOD_HAPPY:
                this._HeadTransform.localPosition = new Vector3(0, 180, 0);
                this._HeldObjectSprite.transform.localPosition = new Vector3(-108, -24, z_HeldObject);
                break;

            case AvatarParts.Mood.MOOD_SAD:
                // Reads the skin sprite x just set to -5, so the sad head sits at x = 20. That
                // line must stay before this switch.
                this._HeadTransform.localPosition = new Vector3(this._TorsoSkinSprite.transform.localPosition.x + 25, 150, 0);
                this._HeldObjectSprite.transform.localPosition = new Vector3(-62, -80, z_HeldObject);
                break;
        }
    }

    /// <summary>
    /// Copies parts and colours from the game's current player avatar. Mood is untouched and
    /// nothing is redrawn.
    /// </summary>
    public void LoadAvatar() {
        this._CurrentBody = GameMain.Instance.thePlayer.myAvatar.myBody;
        this._CurrentFace = GameMain.Instance.thePlayer.myAvatar.myFace;
        this._CurrentFacialTech = GameMain.Instance.thePlayer.myAvatar.myFacialTech;
        this._CurrentHeldObject = GameMain.Instance.thePlayer.myAvatar.myHeldObject;

        this._CurrentSkinColor = GameMain.Instance.thePlayer.myAvatar.mySkinColor;
        this._CurrentLipColor = GameMain.Instance.thePlayer.myAvatar.myLipColor;
        this._CurrentClothingMainColor = GameMain.Instance.thePlayer.myAvatar.myClothingMainColor;
        this._CurrentClothingDetailColor = GameMain.Instance.thePlayer.myAvatar.myClothingDetailColor;
    }

    /// <summary>
    /// Builds a new PlayerAvatar from the current parts and colours on each call; mood is not
    /// included.
    /// </summary>
    public PlayerAvatar SaveAvatar() {
        PlayerAvatar av = new PlayerAvatar();
        av.myBody = this._CurrentBody;
        av.myFace = this._CurrentFace;
        av.myFacialTech = this._CurrentFacialTech;
        av.myHeldObject = this._CurrentHeldObject;

        av.mySkinColor = this._CurrentSkinColor;
        av.myLipColor = this._CurrentLipColor;
        av.myClothingMainColor = this._CurrentClothingMainColor;
        av.myClothingDetailColor = this._CurrentClothingDetailColor;

        return av;
    }

    /// <summary>
    /// Same copy as the parameterless overload, but from the given avatar.
    /// </summary>
    public void LoadAvatar(PlayerAvatar av) {
        this._CurrentBody = av.myBody;
        this._CurrentFace = av.myFace;
        this._CurrentFacialTech = av.myFacialTech;
        this._CurrentHeldObject = av.myHeldObject;

        this._CurrentSkinColor = av.mySkinColor;
        this._CurrentLipColor = av.myLipColor;
        this._CurrentClothingMainColor = av.myClothingMainColor;
        this._CurrentClothingDetailColor = av.myClothingDetailColor;
    }

    public void SetMoodNeutral() {
        this._CurrentMood = AvatarParts.Mood.MOOD_NEUTRAL;
        BuildAvatar();
    }

    public void SetMoodHappy() {
        this._CurrentMood = AvatarParts.Mood.MOOD_HAPPY;
        BuildAvatar();
    }

    /// <summary>
    /// Tints every active UITexture on this object and its children. A later BuildAvatar restores
    /// the torso, face, lip and facial tech tints, but the legs, eyes and teeth, and held object
    /// keep this colour.
    /// </summary>
    public void SetAvatarColors(Color c) {
        UITexture[] availTex = this.GetComponentsInChildren<UITexture>();
        foreach (UITexture tex in availTex) {
            tex.color = c;
        }
    }

    public void SetMoodSad() {
        this._CurrentMood = AvatarParts.Mood.MOOD_SAD;
        BuildAvatar();
    }

    /// <summary>
    /// Steps the held object forward or back through 0 to 4 with wrap-around, then rebuilds.
    /// </summary>
    public void ChangeHeldObject(bool next) {
        int currentHeldObjectIndex = (int) _CurrentHeldObject;
        if (next) {
            currentHeldObjectIndex += 1;
            if (currentHeldObjectIndex >= 5) { currentHeldObjectIndex = 0; }
        }
        else {
            currentHeldObjectIndex -= 1;
            if (currentHeldObjectIndex < 0) { currentHeldObjectIndex = 4; }
        }
        _CurrentHeldObject = (AvatarParts.HeldObject) currentHeldObjectIndex;
        BuildAvatar();
    }
}
