using UnityEngine;

/// <summary>
/// Used for changing the avatar images
/// </summary>
public class EmoidAvatarBehaviour : MonoBehaviour {

    /// <summary>
    /// The enum values are turned into resource path segments by their names, so renaming an enum
    /// member breaks asset lookup.
    /// </summary>
    protected AvatarParts.Sex _CurrentSex;
    protected AvatarParts.Body _CurrentBody;
    protected AvatarParts.Face _CurrentFace;
    protected AvatarParts.Hair _CurrentHair;
    protected AvatarParts.FacialTech _CurrentFacialTech;
    protected AvatarParts.HeldObject _CurrentHeldObject;
    protected AvatarParts.Mood _CurrentMood;

    // Body Sprites
    public Transform _BodyTransform;
    public UITexture _LegsSprite;
    public UITexture _HeldObjectSprite;
    public UITexture _TorsoClothingMainSprite;
    public UITexture _TorsoClothingDetailSprite;
    public UITexture _TorsoSkinSprite;

    // Head Sprites
    public Transform _HeadTransform;
    public UITexture _FaceSprite;
    public UITexture _EyesAndTeethSprite;
    public UITexture _LipSprite;
    public UITexture _FacialTechSprite;
    public UITexture _HairUpperSprite;
    public UITexture _HairLowerSprite;
	
	/// <summary>
	/// Never assigned here, so these depths stay 0 unless a subclass sets them.
	/// </summary>
	protected float z_HeldObject;
	protected float z_FacialTech;

	// Texture colors
	protected Color _CurrentHairColor = new Color(0.2f, 0.17f, 0.17f, 1);
	protected Color _CurrentSkinColor = Color.white;
	protected Color _CurrentLipColor = Color.white;
	protected Color _CurrentClothingMainColor = Color.red;
	protected Color _CurrentClothingDetailColor = Color.white;

    public UIButton lookhappy;
    public UIButton looksad;
    public UIButton lookneutral;
	
	// SORTING LAYERS
	protected float z_Legs = 9f;
	protected float z_ClothingMain = 8f;
	protected float z_ClothingDetail = 7f;
	protected float z_Skin = 6f;
	protected float z_HairLower = 5f;
	protected float z_Face = 4f;
	protected float z_HairUpper = 3f;
	protected float z_Lips = 2f;
	protected float z_EyesAndTeeth = 1f;
	
	/// <summary>
	/// Used for building the avatar, mainly call this when any size changes or 
	/// when any part of the avatar changes.
	/// 
	/// So it doesn't have to wait until the second Update.
	/// </summary>
	protected void BuildAvatar()
	{
		// SETUP BODY SPRITES
		// mood, legs
		if(_CurrentMood == AvatarParts.Mood.MOOD_NEUTRAL)
		{
			// assign neutral image
			_LegsSprite.material.mainTexture = (Texture)Resources.Load("Avatars/" + _CurrentSex + "/BODY/hnlegs");
		}
		else if(_CurrentMood == AvatarParts.Mood.MOOD_HAPPY)
		{
			// happy image should be the same as the neutral, unlike the torso
			_LegsSprite.material.mainTexture = (Texture)Resources.Load("Avatars/" + _CurrentSex + "/BODY/hnlegs");
		}
		else if(_CurrentMood == AvatarParts.Mood.MOOD_SAD)
		{
			// assign sad image
			_LegsSprite.material.mainTexture = (Texture)Resources.Load("Avatars/" + _CurrentSex + "/BODY/sadlegs");
		}
		
		// Torso
		// clothing main: mood, clothing number, clothing colour
		_TorsoClothingMainSprite.material.mainTexture = (Texture)Resources.Load("Avatars/" + _CurrentSex + "/BODY/" +
		                                                                     _CurrentMood + "/Main/" +
		                                                                     _CurrentBody + "_main");
		// Tinting lets one grey asset serve every clothing colour.
		_TorsoClothingMainSprite.color = _CurrentClothingMainColor;
		                                                     
		// clothing detail: mood, clothing number, clothing colour
		_TorsoClothingDetailSprite.material.mainTexture = (Texture)Resources.Load("Avatars/" + _CurrentSex + "/BODY/" +
		                                                                       _CurrentMood + "/Detail/" +
		                                                                       _CurrentBody + "_detail");
		_TorsoClothingDetailSprite.color = _CurrentClothingDetailColor;
		                                                     
		// skin: clothing number, mood
		_TorsoSkinSprite.material.mainTexture = (Texture)Resources.Load("Avatars/" + _CurrentSex + "/BODY/" +
		                                                             _CurrentMood + "/Skin/" +
		                                                             _CurrentBody + "_skin");
		
		// assign the colour
		_TorsoSkinSprite.color = _CurrentSkinColor;
			
		// HEAD
		// eyes and teeth: mood, face num
		_EyesAndTeethSprite.material.mainTexture = (Texture)Resources.Load("Avatars/" + _CurrentSex + "/FACE/" + _CurrentFace + "/" + _CurrentMood + "/ebt");
		
		// face: mood, face num, skin colour
		_FaceSprite.material.mainTexture = (Texture)Resources.Load("Avatars/" + _CurrentSex + "/FACE/" + _CurrentFace + "/" + _CurrentMood + "/base");
		// The face shares the skin colour with the torso so the two match.
		_FaceSprite.color = _CurrentSkinColor;
		
		// lips: mood, lip colour (default to base)
		_LipSprite.material.mainTexture = (Texture)Resources.Load("Avatars/" + _CurrentSex + "/FACE/" + _CurrentFace + "/" + _CurrentMood + "/lips");
		_LipSprite.color = _CurrentLipColor;

        // hair lower: hair, hair colour
        Texture hairLower = (Texture)Resources.Load("Avatars/" + _CurrentSex + "/HAIR/" + _CurrentHair + "_back");
		
		_HairLowerSprite.material.mainTexture = hairLower;
		_HairLowerSprite.color = _CurrentHairColor;
		
		// hair upper: hair, hair colour
		_HairUpperSprite.material.mainTexture = (Texture)Resources.Load("Avatars/" + _CurrentSex + "/HAIR/" + _CurrentHair + "_front");
		_HairUpperSprite.color = _CurrentHairColor;
		
		// CLOTHING EXTRAS
		// held object: mood, object type
		_HeldObjectSprite.material.mainTexture = (Texture)Resources.Load("Avatars/" + _CurrentSex + "/DEVICE/" + _CurrentMood + "/" + _CurrentHeldObject);
		
		// facial tech: facial tech type
		_FacialTechSprite.material.mainTexture = (Texture)Resources.Load("Avatars/" + _CurrentSex + "/FACIALTECH/" + _CurrentFacialTech);
		// Facial tech is never tinted; it is reset to white here because SetAvatarColors may have
		// changed it.
		_FacialTechSprite.color = Color.white;
		
		
		// POSITIONS
		switch (_CurrentSex) {
		case AvatarParts.Sex.SEX_FEMALE:
			_LegsSprite.transform.localPosition = new Vector3(-10f,-120f, z_Legs);
			
			_TorsoClothingMainSprite.transform.localPosition = new Vector3(-21f, -5.5f, z_ClothingMain);
			
			_TorsoClothingDetailSprite.transform.localPosition = new Vector3(-21f, -5.5f, z_ClothingDetail);
			
			// The sad head position below is derived from this x value, so this must be set first.
			_TorsoSkinSprite.transform.localPosition = new Vector3(-10f, 0f, z_Skin);
			
			_FacialTechSprite.transform.localPosition = new Vector3(0f, 0f, z_FacialTech);
			break;
			
		case AvatarParts.Sex.SEX_MALE:
			_LegsSprite.transform.localPosition = new Vector3(7f,-150f, z_Legs);
			
			_TorsoClothingMainSprite.transform.localPosition = new Vector3(-21f, -5.5f, z_ClothingMain);
			
			_TorsoClothingDetailSprite.transform.localPosition = new Vector3(-21f, -5.5f, z_ClothingDetail);
			
			_TorsoSkinSprite.transform.localPosition = new Vector3(-5f, 0f, z_Skin);
			
			_FacialTechSprite.transform.localPosition = new Vector3(0f, 0f, z_FacialTech);
			break;
		}
		
		
        // sets the position of the head and the held object depending on the sex and the mood
        switch (_CurrentMood)
        {
            case AvatarParts.Mood.MOOD_NEUTRAL:

                _HeadTransform.localPosition = new Vector3(0f, 180f, 0f);

                if (_CurrentSex == AvatarParts.Sex.SEX_MALE)
                    _HeldObjectSprite.transform.localPosition = new Vector3(84, -66, z_HeldObject);
                else
                    _HeldObjectSprite.transform.localPosition = new Vector3(84f, -54f, z_HeldObject);
                break;

            case AvatarParts.Mood.MOOD_HAPPY:

                _HeadTransform.localPosition = new Vector3(0f, 180f, 0f);

                if (_CurrentSex == AvatarParts.Sex.SEX_MALE)
                    _HeldObjectSprite.transform.localPosition = new Vector3(-108f, -24f, z_HeldObject);
                else
					_HeldObjectSprite.transform.localPosition = new Vector3(-116, -24, z_HeldObject);

                break;

            case AvatarParts.Mood.MOOD_SAD:

                if (_CurrentSex == AvatarParts.Sex.SEX_MALE)
                {
                    // The head follows the torso skin x: for a male, -5 + 25 gives a head x of 20.
                    _HeadTransform.localPosition = new Vector3(_TorsoSkinSprite.transform.localPosition.x + 25f, 150f, 0f);
                    _HeldObjectSprite.transform.localPosition = new Vector3(-62, -80, z_HeldObject);
                }
                else
                {
                    // For a female, -10 + 20 gives a head x of 10.
                    _HeadTransform.localPosition = new Vector3(_TorsoSkinSprite.transform.localPosition.x + 20f, 150f, 0f);
                    _HeldObjectSprite.transform.localPosition = new Vector3(-58f, -64f, z_HeldObject);
                }
                break;
        }

    }

    /// <summary>
    /// When called, loads the current (player's) avatar
    /// </summary>
    public void LoadAvatar()
    {
        // Only copies the values and does not rebuild; call a mood setter or BuildAvatar
        // afterwards to show the result.
        _CurrentSex = GameMain.Instance.thePlayer.myAvatar.mySex;
        _CurrentBody = GameMain.Instance.thePlayer.myAvatar.myBody;
        _CurrentFace = GameMain.Instance.thePlayer.myAvatar.myFace;
        _CurrentHair = GameMain.Instance.thePlayer.myAvatar.myHair;
        _CurrentFacialTech = GameMain.Instance.thePlayer.myAvatar.myFacialTech;
        _CurrentHeldObject = GameMain.Instance.thePlayer.myAvatar.myHeldObject;

        _CurrentHairColor = GameMain.Instance.thePlayer.myAvatar.myHairColor;
        _CurrentSkinColor = GameMain.Instance.thePlayer.myAvatar.mySkinColor;
        _CurrentLipColor = GameMain.Instance.thePlayer.myAvatar.myLipColor;
        _CurrentClothingMainColor = GameMain.Instance.thePlayer.myAvatar.myClothingMainColor;
        _CurrentClothingDetailColor = GameMain.Instance.thePlayer.myAvatar.myClothingDetailColor;
    }

    /// <summary>
    /// When called, loads a given avatar
    /// </summary>
    public void LoadAvatar(PlayerAvatar av)
    {
        // Copies the given avatar's fields; as with the other overload, nothing is redrawn here.
        _CurrentSex = av.mySex;
        _CurrentBody = av.myBody;
        _CurrentFace = av.myFace;
        _CurrentHair = av.myHair;
        _CurrentFacialTech = av.myFacialTech;
        _CurrentHeldObject = av.myHeldObject;

        _CurrentHairColor = av.myHairColor;
        _CurrentSkinColor = av.mySkinColor;
        _CurrentLipColor = av.myLipColor;
        _CurrentClothingMainColor = av.myClothingMainColor;
        _CurrentClothingDetailColor = av.myClothingDetailColor;
        
    }

    /// <summary>
    /// WARNING: takes a while to run, don't call too often
    /// Will change every single picture (must be in children for it to work) the color
    /// </summary>
    /// <param name="c"></param>
    public void SetAvatarColors(Color c)
    {
        // Walks every child UITexture each call, so the cost grows with the number of layers.
        UITexture[] textures = GetComponentsInChildren<UITexture>();
        foreach (UITexture sprite in textures)
            sprite.color = c;
    }

    /// <summary>
    /// Mood is not stored, so a saved avatar always comes back with the default mood.
    /// </summary>
    public PlayerAvatar SaveAvatar()
    {
        PlayerAvatar newAvatar = new PlayerAvatar();

        newAvatar.mySex = _CurrentSex;
        newAvatar.myBody = _CurrentBody;
        newAvatar.myFace = _CurrentFace;
        newAvatar.myHair = _CurrentHair;
        newAvatar.myFacialTech = _CurrentFacialTech;
       
        newAvatar.myHeldObject = _CurrentHeldObject;
        newAvatar.myHairColor = _CurrentHairColor;
        newAvatar.mySkinColor = _CurrentSkinColor;
        newAvatar.myLipColor = _CurrentLipColor;
        newAvatar.myClothingMainColor = _CurrentClothingMainColor;
        newAvatar.myClothingDetailColor = _CurrentClothingDetailColor;

        return newAvatar;
    }
		
	/// <summary>
	/// When called, sets the mood to neutral
	/// </summary>
	public void SetMoodNeutral()
	{
		// Each setter sets the mood and then rebuilds, because textures and positions depend on
		// the mood.
		_CurrentMood = AvatarParts.Mood.MOOD_NEUTRAL;
		BuildAvatar();
	}
	
	/// <summary>
	/// When called, sets the mood to happy
	/// </summary>
	public void SetMoodHappy()
	{
		_CurrentMood = AvatarParts.Mood.MOOD_HAPPY;
		BuildAvatar();
	}
	
	/// <summary>
	/// When called, sets the mood to sad
	/// </summary>
	public void SetMoodSad()
	{
		_CurrentMood = AvatarParts.Mood.MOOD_SAD;
		BuildAvatar();
	}
			
    /// <summary>
    /// When called, either goes backwards or forwards the current held object
    /// </summary>
    /// <param name="next"></param>
	public void ChangeHeldObject(bool next)
	{
		// the next object
		if(next)
		{
			// Wraps forward: from OBJ_PHONE2 (4) the next object is OBJ_COMM1 (0).
			int currentHeldObjectCounter = (int) _CurrentHeldObject + 1;
			
			// if number is out of bounds, then make the front and back connected
			if(currentHeldObjectCounter >= (int)AvatarParts.HeldObject.OBJ_COUNT)
				currentHeldObjectCounter = (int)AvatarParts.HeldObject.OBJ_COMM1;
			
			_CurrentHeldObject = (AvatarParts.HeldObject) currentHeldObjectCounter;
			BuildAvatar();
		}
		else	// previou object
		{
			// Wraps backward: from OBJ_COMM1 (0) the previous object is OBJ_PHONE2 (4).
			int currentHeldObjectCounter = (int) _CurrentHeldObject - 1;
			
			// if number is out of bounds, then make the front and back connected
			if(currentHeldObjectCounter < 0)
				currentHeldObjectCounter = (int)AvatarParts.HeldObject.OBJ_PHONE2;
			
			_CurrentHeldObject = (AvatarParts.HeldObject) currentHeldObjectCounter;
			BuildAvatar();
			
		}
	}
}
