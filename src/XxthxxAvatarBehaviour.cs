/*
 * Builds the Xxthxx avatar from layered UITexture sprites and moves its state in and out of a
 * PlayerAvatar. BuildAvatar loads each layer's texture from a Resources path made from the current
 * mood or part enum name and tints it with the matching colour field. LoadAvatar copies a stored
 * avatar into those fields without rebuilding, so BuildAvatar or a mood setter must follow before
 * the change shows. The avatar fields are reused with other meanings: face holds the eyeball,
 * facial tech the pupil, hair colour the spots colour, and the clothing colours the lids and pupil
 * colours. Because of this, the load and save methods must stay mirror images of each other.
 */
using UnityEngine;

public class XxthxxAvatarBehaviour : MonoBehaviour
{
	protected AvatarParts.Spots _CurrentSpots;
	protected AvatarParts.HeldObject _CurrentHeldObject;
	protected AvatarParts.FacialTech _CurrentEyePupil;
	protected AvatarParts.Face _CurrentEyeBall;

	protected AvatarParts.Mood _CurrentMood;

	public Transform _BodyTransform;

	public UITexture _BodySprite;

	public UITexture _SpotsSprite;
	public UITexture _HeldObjectSprite;
	public UITexture _EyeBallSprite;
	public UITexture _EyePupilSprite;
	public UITexture _LidsSprite;
	public UITexture _LipsSprite;
	public UITexture _TeethSprite;

	/// <summary>
	/// Per-layer depth values; the held object's depth is written into its local position in
	/// BuildAvatar.
	/// </summary>
	protected float z_Body = 7.0f;

	protected float z_Spots = 6.0f;
	protected float z_HeldObject = 5.0f;

	protected float z_EyeBall = 4.0f;
	protected float z_EyePupil = 3.0f;
	protected float z_Lids = 0.0f;
	protected float z_Lips = 2.0f;
	protected float z_Teeth = 1.0f;

	/// <summary>
	/// Defaults used until LoadAvatar overwrites them.
	/// </summary>
	protected Color _CurrentEyeBallColor = Color.yellow;
	protected Color _CurrentEyePupilColor = Color.white;
	protected Color _CurrentSkinColor = new Color(0.3f, 0.77f, 0.47f, 1.0f);
	protected Color _CurrentLipsColor = new Color(1.0f, 0.9f, 0.9f, 1.0f);
	protected Color _CurrentLidsColor = Color.cyan;
	protected Color _CurrentSpotsColor = Color.magenta;

    protected void BuildAvatar()
    {
        // Concatenating an enum gives its name, so MOOD_HAPPY loads
        // "Avatars/XXTHXX/MOOD_HAPPY/body"; a missing asset makes Resources.Load return null, and
        // the layer gets no texture.
        _BodySprite.material.mainTexture = Resources.Load("Avatars/XXTHXX/" + _CurrentMood + "/body") as Texture2D;
        _BodySprite.color = _CurrentSkinColor;

        _TeethSprite.material.mainTexture = Resources.Load("Avatars/XXTHXX/" + _CurrentMood + "/teeth") as Texture2D;

        _LipsSprite.material.mainTexture = Resources.Load("Avatars/XXTHXX/" + _CurrentMood + "/lips") as Texture2D;
        _LipsSprite.color = _CurrentLipsColor;

        _LidsSprite.material.mainTexture = Resources.Load("Avatars/XXTHXX/" + _CurrentMood + "/lids") as Texture2D;
        _LidsSprite.color = _CurrentLidsColor;

        _SpotsSprite.material.mainTexture = Resources.Load("Avatars/XXTHXX/SPOTS/" + _CurrentSpots) as Texture2D;
        _SpotsSprite.color = _CurrentSpotsColor;

        _EyeBallSprite.material.mainTexture = Resources.Load("Avatars/XXTHXX/EyeBalls/" + _CurrentEyeBall) as Texture2D;
        _EyeBallSprite.color = _CurrentEyeBallColor;

        _EyePupilSprite.material.mainTexture = Resources.Load("Avatars/XXTHXX/EyePupils/" + _CurrentEyePupil) as Texture2D;
        _EyePupilSprite.color = _CurrentEyePupilColor;

        // The held object texture depends on both mood and held object, for example
        // "Avatars/XXTHXX/DEVICE/MOOD_SAD/" followed by the object's name.
        _HeldObjectSprite.material.mainTexture = Resources.Load("Avatars/XXTHXX/DEVICE/" + _CurrentMood + "/" + _CurrentHeldObject) as Texture2D;

        // Each mood places the held object at its own offset; a mood not listed leaves the
        // previous position in place.
        switch (_CurrentMood)
        {
            case AvatarParts.Mood.MOOD_NEUTRAL:
                _HeldObjectSprite.transform.localPosition = new Vector3(228, -172, z_HeldObject);
                break;
            case AvatarParts.Mood.MOOD_HAPPY:
                _HeldObjectSprite.transform.localPosition = new Vector3(284, 108, z_HeldObject);
                break;
            case AvatarParts.Mood.MOOD_SAD:
                _HeldObjectSprite.transform.localPosition = new Vector3(7, -280, z_HeldObject);
                break;
        }
    }

	/// <summary>
	/// Reads from the global player's avatar and does not copy the mood, which keeps its current
	/// value.
	/// </summary>
	public void LoadAvatar()
	{
		_CurrentEyeBall = GameMain.Instance.thePlayer.myAvatar.myFace;
		_CurrentSpots = GameMain.Instance.thePlayer.myAvatar.mySpots;
		_CurrentEyePupil = GameMain.Instance.thePlayer.myAvatar.myFacialTech;
		_CurrentHeldObject = GameMain.Instance.thePlayer.myAvatar.myHeldObject;
		
		_CurrentSkinColor = GameMain.Instance.thePlayer.myAvatar.mySkinColor;
		_CurrentLipsColor = GameMain.Instance.thePlayer.myAvatar.myLipColor;
        _CurrentSpotsColor = GameMain.Instance.thePlayer.myAvatar.myHairColor;
        _CurrentLidsColor = GameMain.Instance.thePlayer.myAvatar.myClothingMainColor;
		_CurrentEyeBallColor = GameMain.Instance.thePlayer.myAvatar.myEyeColor;
		_CurrentEyePupilColor = GameMain.Instance.thePlayer.myAvatar.myClothingDetailColor;
	}
    
    public void LoadAvatar(PlayerAvatar av)
    {
        _CurrentEyeBall = av.myFace;
        _CurrentSpots = av.mySpots;
        _CurrentEyePupil = av.myFacialTech;
        _CurrentHeldObject = av.myHeldObject;

        _CurrentSkinColor = av.mySkinColor;
        _CurrentLipsColor = av.myLipColor;
        _CurrentSpotsColor = av.myHairColor;
        _CurrentLidsColor = av.myClothingMainColor;
        _CurrentEyeBallColor = av.myEyeColor;
        _CurrentEyePupilColor = av.myClothingDetailColor;
    }

	/// <summary>
	/// Uses the same field mapping as LoadAvatar in reverse, so saving and reloading returns the
	/// same values; the mood is not stored.
	/// </summary>
	public PlayerAvatar SaveAvatar()
	{
		PlayerAvatar avatar = new PlayerAvatar();

		avatar.myFace = _CurrentEyeBall;
		avatar.mySpots = _CurrentSpots;
		avatar.myFacialTech = _CurrentEyePupil;
		avatar.myHeldObject = _CurrentHeldObject;

		avatar.myHairColor = _CurrentSpotsColor;

		avatar.mySkinColor = _CurrentSkinColor;
		avatar.myLipColor = _CurrentLipsColor;
		avatar.myClothingMainColor = _CurrentLidsColor;
		avatar.myEyeColor = _CurrentEyeBallColor;
		avatar.myClothingDetailColor = _CurrentEyePupilColor;

		return avatar;
	}

	/// <summary>
	/// Tints every active UITexture under this object, including teeth and the held object; the
	/// next BuildAvatar restores the per-layer colours on the tinted layers but not on the teeth or
	/// held object.
	/// </summary>
	public void SetAvatarColors(Color c)
	{
		foreach (UITexture sprite in this.GetComponentsInChildren<UITexture>())
		{
			sprite.color = c;
		}
	}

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
    /// Held objects cycle through 0 to 4 in either direction, so 4 steps forward to 0 and 0 steps
    /// back to 4.
    /// </summary>
    public void ChangeHeldObject(bool next)
    {
        int held;
        if (next)
        {
            held = (int)_CurrentHeldObject + 1;
            if (held >= 5) { held = 0; }
        }
        else
        {
            held = (int)_CurrentHeldObject - 1;
            if (held < 0) { held = 4; }
        }

        _CurrentHeldObject = (AvatarParts.HeldObject)held;

        BuildAvatar();
    }
}
