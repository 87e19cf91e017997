/*
 * Holds one avatar's appearance choices (sex, body, face, hair, facial tech, held object, mood and
 * five colours) and turns them into textured, tinted and positioned UITexture layers. BuildAvatar
 * is the rendering step: it loads each layer's texture from a Resources path built from enum
 * names, reapplies the stored colours and places the layers according to sex and mood. The mood
 * setters and ChangeHeldObject change state and then rebuild. LoadAvatar only copies state in from
 * a PlayerAvatar and SaveAvatar copies it out; neither carries mood.
 */
using UnityEngine;

public class HumanAvatarBehaviour : MonoBehaviour
{
	#region member variables

	/// <summary>
	/// Each enum value's name becomes a folder in the texture paths, so the default gives paths
	/// such as "Avatars/SEX_MALE/BODY/hnlegs".
	/// </summary>
	protected AvatarParts.Sex _CurrentSex = AvatarParts.Sex.SEX_MALE;
	
	protected AvatarParts.Body _CurrentBody;
	protected AvatarParts.Face _CurrentFace;
	protected AvatarParts.Hair _CurrentHair;
	protected AvatarParts.FacialTech _CurrentFacialTech = AvatarParts.FacialTech.TECH_MIC2;
	protected AvatarParts.HeldObject _CurrentHeldObject;
	protected AvatarParts.Mood _CurrentMood;
	
	protected Color _CurrentHairColor = new Color (0.2f, 0.17f, 0.17f, 1f);
	protected Color _CurrentSkinColor = new Color (0.955f, 0.797f, 0.738f, 1f);
	protected Color _CurrentLipColor = new Color (0.97f, 0.797f, 0.738f, 1f);
	protected Color _CurrentClothingMainColor = Color.red;
	protected Color _CurrentClothingDetailColor = Color.white;
	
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
	public UITexture _HairUpperSprite;
	public UITexture _HairLowerSprite;
	
	/// <summary>
	/// Layer depths for BuildAvatar. It applies only the legs, clothing, skin, held object and
	/// facial tech values, and the last two share 0.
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
	
	public UIButton lookhappy;
	public UIButton looksad;
	public UIButton lookneutral;


	#endregion

	#region member functions

	protected void BuildAvatar ()
	{
		
		// Neutral and happy share one legs texture. A mood matching none of these branches keeps
		// the previous legs texture. Resources.Load returns null when no asset exists at the path.
		if (_CurrentMood == AvatarParts.Mood.MOOD_NEUTRAL) {
			_LegsSprite.material.mainTexture = Resources.Load ("Avatars/" + _CurrentSex.ToString () + "/BODY/hnlegs") as Texture;
		} else if (_CurrentMood == AvatarParts.Mood.MOOD_HAPPY) {
			_LegsSprite.material.mainTexture = Resources.Load ("Avatars/" + _CurrentSex.ToString () + "/BODY/hnlegs") as Texture;
		} else if (_CurrentMood == AvatarParts.Mood.MOOD_SAD) {
			_LegsSprite.material.mainTexture = Resources.Load ("Avatars/" + _CurrentSex + "/BODY/sadlegs") as Texture;
		} 
		// body clothing & skin
		_TorsoClothingMainSprite.material.mainTexture = Resources.Load ("Avatars/" + _CurrentSex + "/BODY/" + _CurrentMood + "/Main/" + _CurrentBody.ToString () + "_main") as Texture;
		// Colours are reapplied on every build, so a setter can change a field and then rely on a
		// rebuild to show it.
		_TorsoClothingMainSprite.color = this._CurrentClothingMainColor;
		_TorsoClothingDetailSprite.material.mainTexture = Resources.Load ("Avatars/" + _CurrentSex + "/BODY/" + _CurrentMood + "/Detail/" + _CurrentBody.ToString () + "_detail") as Texture;
		_TorsoClothingDetailSprite.color = this._CurrentClothingDetailColor;
		
		_TorsoSkinSprite.material.mainTexture = Resources.Load ("Avatars/" + _CurrentSex + "/BODY/" + _CurrentMood + "/Skin/" + _CurrentBody.ToString () + "_skin") as Texture;
		_TorsoSkinSprite.color = this._CurrentSkinColor;
		
		// face
		_EyesAndTeethSprite.material.mainTexture = Resources.Load ("Avatars/" + _CurrentSex + "/FACE/" + _CurrentFace.ToString () + "/" + _CurrentMood + "/ebt") as Texture;
		// The path depends on sex, face and mood, for example
		// "Avatars/SEX_FEMALE/FACE/<face>/MOOD_SAD/base". The face base is tinted with the skin
		// colour.
		_FaceSprite.material.mainTexture = Resources.Load ("Avatars/" + _CurrentSex + "/FACE/" + _CurrentFace.ToString () + "/" + _CurrentMood + "/base") as Texture;
		_FaceSprite.color = this._CurrentSkinColor;
		
		_LipSprite.material.mainTexture = Resources.Load ("Avatars/" + _CurrentSex + "/FACE/" + _CurrentFace.ToString () + "/" + _CurrentMood + "/lips") as Texture;
		_LipSprite.color = this._CurrentLipColor;
		
		// hair
		Texture hairLowerTexture = Resources.Load ("Avatars/" + _CurrentSex + "/HAIR/" + _CurrentHair.ToString () + "_back") as Texture;
		// Hair textures depend only on sex and hair style, not mood.
		_HairLowerSprite.material.mainTexture = hairLowerTexture;
		_HairLowerSprite.color = this._CurrentHairColor;
		
		_HairUpperSprite.material.mainTexture = Resources.Load ("Avatars/" + _CurrentSex + "/HAIR/" + _CurrentHair.ToString () + "_front") as Texture;
		_HairUpperSprite.color = this._CurrentHairColor;
		//held object
		_HeldObjectSprite.material.mainTexture = Resources.Load ("Avatars/" + _CurrentSex + "/DEVICE/" + _CurrentMood + "/" + _CurrentHeldObject) as Texture;
		
		// facial tech
		_FacialTechSprite.material.mainTexture = Resources.Load ("Avatars/" + _CurrentSex + "/FACIALTECH/" + _CurrentFacialTech.ToString ()) as Texture;
		// Facial tech has no stored colour and is always reset to untinted white.
		_FacialTechSprite.color = Color.white;
		//Avatar Z Space 
		switch (_CurrentSex) {
		// Both sexes use the same clothing offsets; only the legs and torso skin offsets differ.
		case AvatarParts.Sex.SEX_FEMALE:
			_LegsSprite.transform.localPosition = new Vector3 (-10f, -120f, z_Legs);
			_TorsoClothingMainSprite.transform.localPosition = new Vector3 (-21f, -5.5f, z_ClothingMain);
			_TorsoClothingDetailSprite.transform.localPosition = new Vector3 (-21f, -5.5f, z_ClothingDetail);
			_TorsoSkinSprite.transform.localPosition = new Vector3 (-10f, 0f, z_Skin);
			_FacialTechSprite.transform.localPosition = new Vector3 (0, 0, z_FacialTech);
			break;

		case AvatarParts.Sex.SEX_MALE:
			_LegsSprite.transform.localPosition = new Vector3 (7f, -150f, z_Legs);
			_TorsoClothingMainSprite.transform.localPosition = new Vector3 (-21f, -5.5f, z_ClothingMain);
			_TorsoClothingDetailSprite.transform.localPosition = new Vector3 (-21f, -5.5f, z_ClothingDetail);
			_TorsoSkinSprite.transform.localPosition = new Vector3 (-5f, 0f, z_Skin);
			_FacialTechSprite.transform.localPosition = new Vector3 (0, 0, z_FacialTech);
			break;
		}

		// This must run after the sex switch, because the sad case reads the torso x set there.
		switch (_CurrentMood) {
		case AvatarParts.Mood.MOOD_NEUTRAL:
			_HeadTransform.localPosition = new Vector3 (0f, 180f, 0);
			if (_CurrentSex == AvatarParts.Sex.SEX_MALE) {
			_HeldObjectSprite.transform.localPosition = new Vector3 (84f, -66f, z_HeldObject);
			} else {
			_HeldObjectSprite.transform.localPosition = new Vector3 (84, -54, z_HeldObject);
			}
			break;

		case AvatarParts.Mood.MOOD_HAPPY:
			_HeadTransform.localPosition = new Vector3 (0, 180, 0);
			if (_CurrentSex == AvatarParts.Sex.SEX_MALE) {
			_HeldObjectSprite.transform.localPosition = new Vector3 (-108f, -24f, z_HeldObject);
			} else {
			_HeldObjectSprite.transform.localPosition = new Vector3 (-116f, -24, z_HeldObject);
			}
			break;

		case AvatarParts.Mood.MOOD_SAD:
			if (_CurrentSex == AvatarParts.Sex.SEX_MALE) {
				// The sad head follows the torso: a male torso at x -5 puts the head at x 20, and
				// a female torso at -10 puts it at 10.
				_HeadTransform.localPosition = new Vector3 (_TorsoSkinSprite.transform.localPosition.x + 25, 150f, 0);
				_HeldObjectSprite.transform.localPosition = new Vector3 (-62f, -80f, z_HeldObject);
			} else {
				_HeadTransform.localPosition = new Vector3 (_TorsoSkinSprite.transform.localPosition.x + 20, 150f, 0); 
				_HeldObjectSprite.transform.localPosition = new Vector3 (-58f, -64f, z_HeldObject);
			}
			break;
		}
	}

	/// <summary>
	/// Copies state from the current player's avatar without rebuilding and leaves mood unchanged.
	/// A caller must then call a mood setter or something else that triggers BuildAvatar before the
	/// change shows.
	/// </summary>
	public void LoadAvatar ()
	{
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
	/// Same copy as the parameterless overload, but from a given PlayerAvatar; it also does not
	/// rebuild.
	/// </summary>
	public void LoadAvatar (PlayerAvatar av)
	{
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

	public void SetAvatarColors (Color c)
	{
		// GetComponentsInChildren includes this object and, by default, skips inactive children.
		// The next BuildAvatar restores colours on the layers it tints, but the legs,
		// eyes-and-teeth and held-object layers keep c.
		UITexture[] textures = gameObject.GetComponentsInChildren<UITexture> ();
		foreach (UITexture tex in textures) {
			tex.color = c;
				
		}
	}

	/// <summary>
	/// Mood is not stored, so LoadAvatar(SaveAvatar()) restores everything except mood.
	/// </summary>
	public PlayerAvatar SaveAvatar ()
	{

		return new PlayerAvatar () {
			mySex = this._CurrentSex,
			myBody = this._CurrentBody,
			myFace = this._CurrentFace,
			myHair = this._CurrentHair,
			myFacialTech = this._CurrentFacialTech,
			myHeldObject = this._CurrentHeldObject,

			myHairColor = this._CurrentHairColor,
			mySkinColor = this._CurrentSkinColor,
			myLipColor = this._CurrentLipColor,
			myClothingMainColor = this._CurrentClothingMainColor,
			myClothingDetailColor = this._CurrentClothingDetailColor
		};
	}

	/// <summary>
	/// Each mood setter changes only the mood and rebuilds, which swaps mood-specific textures and
	/// moves the head and held object.
	/// </summary>
	public void SetMoodNeutral ()
	{
		_CurrentMood = AvatarParts.Mood.MOOD_NEUTRAL;
		BuildAvatar ();
	}

	public void SetMoodHappy ()
	{
		_CurrentMood = AvatarParts.Mood.MOOD_HAPPY;
		BuildAvatar ();
	}

	public void SetMoodSad ()
	{
		_CurrentMood = AvatarParts.Mood.MOOD_SAD;
		BuildAvatar ();
	}

	/// <summary>
	/// Steps the held object forward or back, wrapping at both ends within [0, OBJ_COUNT).
	/// </summary>
	public void ChangeHeldObject (bool next)
	{
		int newHeldObjectId;
		
		if (next) {
			newHeldObjectId = (int)_CurrentHeldObject + 1;
			
			if (newHeldObjectId >= (int)AvatarParts.HeldObject.OBJ_COUNT) {
				newHeldObjectId = 0;
			}
		} else {
			newHeldObjectId = (int)_CurrentHeldObject - 1;
			
			if (newHeldObjectId < 0) {
				newHeldObjectId = (int)AvatarParts.HeldObject.OBJ_COUNT - 1;
			}
		}
		
		// The index always stays in [0, OBJ_COUNT), so the cast gives a defined enum member.
		_CurrentHeldObject = (AvatarParts.HeldObject)newHeldObjectId;
		BuildAvatar ();
	}

	#endregion
}
