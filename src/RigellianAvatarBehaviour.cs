/*
 * Holds one avatar's selections (body, face, hair, facial tech, held object, mood) and five
 * colours. BuildAvatar turns them into visuals by loading textures from Resources with paths built
 * from enum member names, tinting each sprite and placing it at a fixed offset and depth. Head and
 * held-object positions depend on mood. LoadAvatar and SaveAvatar copy parts and colours to and
 * from a PlayerAvatar but leave mood out. Loading does not rebuild, so a BuildAvatar call, for
 * example through a SetMood method, must follow before the change shows.
 */
using UnityEngine;

public class RigellianAvatarBehaviour : MonoBehaviour
{
	protected AvatarParts.Body		_CurrentBody;
	protected AvatarParts.Face		_CurrentFace;
	protected AvatarParts.Hair		_CurrentHair;
	protected AvatarParts.HeldObject	_CurrentHeldObject;
	protected AvatarParts.Mood		_CurrentMood;
	
	/// <summary>
	/// These defaults hold until LoadAvatar or a setter replaces them; the enum fields above start
	/// at each enum's zero value.
	/// </summary>
	protected AvatarParts.FacialTech	_CurrentFacialTech	= AvatarParts.FacialTech.TECH_MIC2;
	protected Color		_CurrentHairColor	= new Color(0.20f, 0.17f, 0.17f);
	protected Color		_CurrentSkinColor	= new Color(0.4f, 1f, 0.51f);
	protected Color		_CurrentLipColor	= Color.red;
	protected Color		_CurrentClothingMainColor	= Color.red;
	protected Color		_CurrentClothingDetailColor	= Color.white;
	
	public Transform	_BodyTransform;
	public UITexture	_LegsSprite;
	public UITexture	_BootsSprite;
	public UITexture	_HeldObjectSprite;
	public UITexture	_TorsoClothingMainSprite;
	public UITexture	_TorsoClothingDetailSprite;
	public UITexture	_TorsoSkinSprite;
	
	public Transform	_HeadTransform;
	public UITexture	_FaceSprite;
	public UITexture	_EyesAndTeethSprite;
	public UITexture	_LipSprite;
	public UITexture	_FacialTechSprite;
	public UITexture	_HairUpperSprite;
	public UITexture	_HairLowerSprite;
	
	public UIButton	lookhappy;
	public UIButton	looksad;
	public UIButton	lookneutral;
	
	/// <summary>
	/// Local z per sprite, running from 9 for the legs down to 0 for the held object and facial
	/// tech, which share a layer.
	/// </summary>
	protected float z_Legs = 9f;
	protected float z_ClothingMain = 8f;
	protected float z_ClothingDetail = 7f;
	protected float z_Skin = 6f;
	protected float z_HairLower = 5f;
	protected float z_Face = 4f;
	protected float z_HairUpper = 3f;
	protected float z_Lips = 2f;
	protected float z_EyesAndTeeth = 1f;
	protected float z_HeldObject = 0f;
	protected float z_FacialTech = 0f;
	
	protected void BuildAvatar()
	{
		// Legs and boots depend only on mood. A mood whose value is 0 and MOOD_HAPPY both load the
		// hn textures, MOOD_SAD loads the sad ones, and any other mood keeps the textures assigned
		// before.
		if ((int)this._CurrentMood == 0)
		{
			this._LegsSprite.material.mainTexture = Resources.Load ("Avatars/RIGELLIAN/BODY/hnlegs") as Texture;	
			this._BootsSprite.material.mainTexture = Resources.Load ("Avatars/RIGELLIAN/BODY/hnboots") as Texture;	
		}
		else if (this._CurrentMood == AvatarParts.Mood.MOOD_HAPPY)
		{
			this._LegsSprite.material.mainTexture = Resources.Load ("Avatars/RIGELLIAN/BODY/hnlegs") as Texture;	
			this._BootsSprite.material.mainTexture = Resources.Load ("Avatars/RIGELLIAN/BODY/hnboots") as Texture;	
		}
		else if (this._CurrentMood == AvatarParts.Mood.MOOD_SAD)
		{
			this._LegsSprite.material.mainTexture = Resources.Load ("Avatars/RIGELLIAN/BODY/sadlegs") as Texture;
			this._BootsSprite.material.mainTexture = Resources.Load ("Avatars/RIGELLIAN/BODY/sadboots") as Texture;	
		}
		
		// Body
		
		_TorsoClothingMainSprite.material.mainTexture = Resources.Load ("Avatars/RIGELLIAN/BODY/"+_CurrentMood+"/Main/"+_CurrentBody+"_main") as Texture;
		// Colours are reapplied on every build, so tints set directly on these sprites between
		// builds are overwritten here.
		_TorsoClothingMainSprite.color = _CurrentClothingMainColor;
		
		// Enum values concatenate as their member names, so with MOOD_HAPPY this loads
		// Avatars/RIGELLIAN/BODY/MOOD_HAPPY/Detail/ plus the body name and _detail; Resources.Load
		// returns null for a missing path, leaving the sprite without a texture.
		_TorsoClothingDetailSprite.material.mainTexture = Resources.Load ("Avatars/RIGELLIAN/BODY/"+_CurrentMood+"/Detail/"+_CurrentBody+"_detail") as Texture;
		_TorsoClothingDetailSprite.color = _CurrentClothingDetailColor;
		
		_TorsoSkinSprite.material.mainTexture = Resources.Load ("Avatars/RIGELLIAN/BODY/"+_CurrentMood+"/Skin/"+_CurrentBody+"_skin") as Texture;
		_TorsoSkinSprite.color = _CurrentSkinColor;
		
		// Face
		
		_EyesAndTeethSprite.material.mainTexture = Resources.Load ("Avatars/SEX_FEMALE/FACE/"+_CurrentFace+"/"+_CurrentMood+"/ebt") as Texture;
		
		// Face, lips, hair, held object and facial tech always load from the SEX_FEMALE folders;
		// the face paths vary only by face and mood.
		_FaceSprite.material.mainTexture = Resources.Load ("Avatars/SEX_FEMALE/FACE/"+_CurrentFace+"/"+_CurrentMood+"/base") as Texture;
		_FaceSprite.color = _CurrentSkinColor;
		
		_LipSprite.material.mainTexture = Resources.Load ("Avatars/SEX_FEMALE/FACE/"+_CurrentFace+"/"+_CurrentMood+"/lips") as Texture;
		_LipSprite.color = _CurrentLipColor;
		
		// Hair
		Texture backHairTexture = Resources.Load ("Avatars/SEX_FEMALE/HAIR/"+_CurrentHair+"_back") as Texture;
		_HairLowerSprite.material.mainTexture = backHairTexture;
		_HairLowerSprite.color = _CurrentHairColor;
		
		Texture frontHairTexture = Resources.Load ("Avatars/SEX_FEMALE/HAIR/"+_CurrentHair+"_front") as Texture;
		_HairUpperSprite.material.mainTexture = frontHairTexture;
		_HairUpperSprite.color = _CurrentHairColor;
		
		_HeldObjectSprite.material.mainTexture = Resources.Load ("Avatars/SEX_FEMALE/DEVICE/"+_CurrentMood+"/"+_CurrentHeldObject) as Texture;
		_FacialTechSprite.material.mainTexture = Resources.Load ("Avatars/SEX_FEMALE/FACIALTECH/"+_CurrentFacialTech) as Texture;
		// Facial tech is reset to untinted white on each build; the eyes-and-teeth and held-object
		// sprites get no tint here.
		_FacialTechSprite.color = new Color(1,1,1);
		
		_LegsSprite.transform.localPosition = new Vector3(-10,-120,z_Legs);
		// Legs take the skin colour, not a clothing colour.
		_LegsSprite.color = _CurrentSkinColor;
		
		_TorsoClothingMainSprite.transform.localPosition = new Vector3(-10,0,z_ClothingMain);
		_TorsoClothingDetailSprite.transform.localPosition = new Vector3(-10,0,z_ClothingDetail);
		_TorsoSkinSprite.transform.localPosition = new Vector3(-10,0,z_Skin);
		
		_FacialTechSprite.transform.localPosition = new Vector3(0, 0, z_FacialTech);
		
		// Head and held-object positions vary by mood; a mood not listed leaves both where they
		// were.
		switch (_CurrentMood)
		{
			case  AvatarParts.Mood.MOOD_NEUTRAL:
			
				this._HeadTransform.localPosition = new Vector3(5, 180, 0);	
				_HeldObjectSprite.transform.localPosition = new Vector3(84, -54, z_HeldObject);
			
				break;
			
			case AvatarParts.Mood.MOOD_HAPPY:
			
				this._HeadTransform.localPosition = new Vector3(5, 180, 0);	
				_HeldObjectSprite.transform.localPosition = new Vector3(-116, -24, z_HeldObject);
			
				break;
			
			case AvatarParts.Mood.MOOD_SAD:
			
				// Places the head relative to the torso skin sprite set just above: -10 + 25 gives
				// x = 15, and y is 150 instead of 180.
				this._HeadTransform.localPosition = new Vector3(this._TorsoSkinSprite.transform.localPosition.x + 25f, 150, 0);	
				_HeldObjectSprite.transform.localPosition = new Vector3(-58, -64, z_HeldObject);
			
				break;
		}
	}
	
	/// <summary>
	/// Copies from the global player's avatar; like the overload below, it only sets fields, leaves
	/// mood untouched and does not rebuild.
	/// </summary>
	public void LoadAvatar()
	{
		_CurrentBody	= GameMain.Instance.thePlayer.myAvatar.myBody;
		_CurrentFace	= GameMain.Instance.thePlayer.myAvatar.myFace;
		_CurrentHair	= GameMain.Instance.thePlayer.myAvatar.myHair;
		_CurrentFacialTech = GameMain.Instance.thePlayer.myAvatar.myFacialTech;
		_CurrentHeldObject = GameMain.Instance.thePlayer.myAvatar.myHeldObject;
		
		_CurrentHairColor = GameMain.Instance.thePlayer.myAvatar.myHairColor;
		_CurrentSkinColor = GameMain.Instance.thePlayer.myAvatar.mySkinColor;
		_CurrentLipColor = GameMain.Instance.thePlayer.myAvatar.myLipColor;
		_CurrentClothingMainColor = GameMain.Instance.thePlayer.myAvatar.myClothingMainColor;
		_CurrentClothingDetailColor = GameMain.Instance.thePlayer.myAvatar.myClothingDetailColor;
	}
	
	public void LoadAvatar(PlayerAvatar av)
	{
		_CurrentBody	= av.myBody;
		_CurrentFace	= av.myFace;
		_CurrentHair	= av.myHair;
		_CurrentFacialTech = av.myFacialTech;
		_CurrentHeldObject = av.myHeldObject;
		
		_CurrentHairColor = av.myHairColor;
		_CurrentSkinColor = av.mySkinColor;
		_CurrentLipColor = av.myLipColor;
		_CurrentClothingMainColor = av.myClothingMainColor;
		_CurrentClothingDetailColor = av.myClothingDetailColor;
	}
	
	/// <summary>
	/// Returns a new PlayerAvatar on each call with parts and colours but not mood.
	/// </summary>
	public PlayerAvatar SaveAvatar()
	{
		PlayerAvatar av = new PlayerAvatar();
		
		av.myBody = _CurrentBody;
		av.myFace = _CurrentFace;
		av.myHair = _CurrentHair;
		av.myFacialTech = _CurrentFacialTech;
		av.myHeldObject = _CurrentHeldObject;
		
		av.myHairColor = _CurrentHairColor;
		av.mySkinColor = _CurrentSkinColor;
		av.myLipColor = _CurrentLipColor;
		av.myClothingMainColor = _CurrentClothingMainColor;
		av.myClothingDetailColor = _CurrentClothingDetailColor;
	
		return av;
	}
	
	/// <summary>
	/// Each mood setter rebuilds at once, which also applies any state set earlier by LoadAvatar.
	/// </summary>
	public void SetMoodNeutral()
	{
		_CurrentMood = AvatarParts.Mood.MOOD_NEUTRAL;
		
		BuildAvatar();
	}
	
	public void SetMoodHappy()
	{
		_CurrentMood = AvatarParts.Mood.MOOD_HAPPY;
		
		BuildAvatar();
	}
	
	public void SetMoodSad()
	{
		_CurrentMood = AvatarParts.Mood.MOOD_SAD;
		
		BuildAvatar();
	}
	
	/// <summary>
	/// Tints every active UITexture under this object with one colour. The next BuildAvatar
	/// restores the tints it sets, but not those of the eyes-and-teeth, boots and held-object
	/// sprites.
	/// </summary>
	public void SetAvatarColors(Color c)
	{
		UITexture[] allTextures = GetComponentsInChildren<UITexture>();
		foreach (UITexture ut in allTextures)
		{
			ut.color = c;
		}
	}
	
	/// <summary>
	/// Steps the held object through values 0 to 4 in either direction, wrapping 4 to 0 going
	/// forward and 0 to 4 going back, then rebuilds.
	/// </summary>
	public void ChangeHeldObject( bool next )
	{
		int n;
		
		if (next)
		{
			n = ((int)_CurrentHeldObject)+1;
			while (n >= 5)
			{
				n = 0;
			}
		}
		else
		{
			n = ((int)_CurrentHeldObject)-1;
			while (n < 0)
			{
				n = 4;
			}
		}
		_CurrentHeldObject = (AvatarParts.HeldObject)n;
		
		BuildAvatar();
	}
}
