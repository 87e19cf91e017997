/*
 * Forwards mood and color changes to whichever species-specific avatar behaviour matches a numeric
 * species ID, and holds the part and color choices for one avatar. Each method switches on IDs 0
 * to 4 and calls the operation of the same name on that species' component; any other ID does
 * nothing. Overloads without a GameObject act on the scene object named Avatar, found again on
 * each call, while those that take a GameObject act on the one passed in, which must carry the
 * component for that species.
 */
using UnityEngine;

/// <summary>
/// A plain class, not a component: it owns no scene object and reaches avatars only through Find or
/// the GameObject passed in.
/// </summary>
public class PlayerAvatar
{
    //change this when adding new avatars, or changing new avatar data in ez3d
    //0 is HumanTown (the original building block character for Claire and Alpha)
    //1 is RigellianTown (building block alien character originally saved in the people holodeck)
    //2 is GeldarTown (a building block alien character)
    //3 is XxthxxTown (VIVA character)
    //4 is Emoid (aliens that populate emoid town/pyramid)
    //note: animations must be named the same between towns in IdleStill, IdleStress, TalkHappy, TalkSad
	
	//New Model Stuff
	public AvatarParts.Sex mySex;
	public AvatarParts.Body myBody;
	public AvatarParts.Face myFace;
	public AvatarParts.Hair myHair;
	public AvatarParts.FacialTech myFacialTech;
	public AvatarParts.HeldObject myHeldObject;

	/// <summary>
	/// Colors chosen for each region; SetColor below takes its color as an argument rather than
	/// reading these.
	/// </summary>
	public Color myHairColor;
	public Color mySkinColor;
	public Color myLipColor;
	public Color myClothingMainColor;
	public Color myClothingDetailColor;
	public Color myEyeColor;

	public AvatarParts.Spots mySpots;
	/// <summary>
	/// Finds the object named Avatar on each call rather than caching it, so it acts on whatever
	/// avatar is in the scene at that moment; the species ID must match the component that object
	/// carries, since for any other species GetComponent returns null.
	/// </summary>
	public void SetSad(int speciesID)
    {
        switch (speciesID)
        {
            case 0:
                HumanAvatarBehaviour habeh = GameObject.Find("Avatar").GetComponent<HumanAvatarBehaviour>();
                habeh.SetMoodSad();
                break;
            case 1:
                RigellianAvatarBehaviour ravbeh = GameObject.Find("Avatar").GetComponent<RigellianAvatarBehaviour>();
                ravbeh.SetMoodSad();
                break;
            case 2:
                GeldarAvatarBehaviour gelavbeh = GameObject.Find("Avatar").GetComponent<GeldarAvatarBehaviour>();
                gelavbeh.SetMoodSad();
                break;
            case 3:
                XxthxxAvatarBehaviour xthavbeh = GameObject.Find("Avatar").GetComponent<XxthxxAvatarBehaviour>();
                xthavbeh.SetMoodSad();
                break;
            case 4:
                EmoidAvatarBehaviour emcavbeh = GameObject.Find("Avatar").GetComponent<EmoidAvatarBehaviour>();
                emcavbeh.SetMoodSad();
                break;
        }

    }
    /// <summary>
    /// Same dispatch as above on an object the caller supplies, so it can act on any avatar
    /// instance, not only the one named Avatar.
    /// </summary>
    public void SetSad(int speciesID, GameObject go)
    {
        switch (speciesID)
        {
            case 0:
                HumanAvatarBehaviour habeh = go.GetComponent<HumanAvatarBehaviour>();
                habeh.SetMoodSad();
                break;
            case 1:
                RigellianAvatarBehaviour ravbeh = go.GetComponent<RigellianAvatarBehaviour>();
                ravbeh.SetMoodSad();
                break;
            case 2:
                GeldarAvatarBehaviour gelavbeh = go.GetComponent<GeldarAvatarBehaviour>();
                gelavbeh.SetMoodSad();
                break;
            case 3:
                XxthxxAvatarBehaviour xthavbeh = go.GetComponent<XxthxxAvatarBehaviour>();
                xthavbeh.SetMoodSad();
                break;
            case 4:
                EmoidAvatarBehaviour emcavbeh = go.GetComponent<EmoidAvatarBehaviour>();
                emcavbeh.SetMoodSad();
                break;
        }
    }
    /// <summary>
    /// Each case repeats the Avatar lookup, so an unhandled species ID skips the Find entirely and
    /// changes nothing.
    /// </summary>
    public void SetHappy(int speciesID)
    {
        switch (speciesID)
        {
            case 0:
                HumanAvatarBehaviour habeh = GameObject.Find("Avatar").GetComponent<HumanAvatarBehaviour>();
                habeh.SetMoodHappy();
                break;
            case 1:
                RigellianAvatarBehaviour ravbeh = GameObject.Find("Avatar").GetComponent<RigellianAvatarBehaviour>();
                ravbeh.SetMoodHappy();
                break;
            case 2:
                GeldarAvatarBehaviour gelavbeh = GameObject.Find("Avatar").GetComponent<GeldarAvatarBehaviour>();
                gelavbeh.SetMoodHappy();
                break;
            case 3:
                XxthxxAvatarBehaviour xthavbeh = GameObject.Find("Avatar").GetComponent<XxthxxAvatarBehaviour>();
                xthavbeh.SetMoodHappy();
                break;
            // In this overload species 4 gets the happy mood, as does the
            // GameObject overload below for the same species.
            case 4:
                EmoidAvatarBehaviour emcavbeh = GameObject.Find("Avatar").GetComponent<EmoidAvatarBehaviour>();
                emcavbeh.SetMoodHappy();
                break;
        }

    }
    /// <summary>
    /// Unlike SetSad and SetHappy, this overload has no dispatch of its own and hands off to the
    /// GameObject version, so the Find runs even for an unhandled species ID.
    /// </summary>
    public void SetNeutral(int speciesID)
    {
        GameObject go = GameObject.Find("Avatar");
        SetNeutral(speciesID, go);
    }
    /// <summary>
    /// The component type is chosen by species ID, not by inspecting the object; an ID of 2 on an
    /// object carrying only a human behaviour looks up GeldarAvatarBehaviour and gets null.
    /// </summary>
    public void SetNeutral(int speciesID, GameObject go)
    {
        switch (speciesID)
        {
            case 0:
                HumanAvatarBehaviour habeh = go.GetComponent<HumanAvatarBehaviour>();
                habeh.SetMoodNeutral();
                break;
            case 1:
                RigellianAvatarBehaviour ravbeh = go.GetComponent<RigellianAvatarBehaviour>();
                ravbeh.SetMoodNeutral();
                break;
            case 2:
                GeldarAvatarBehaviour gelavbeh = go.GetComponent<GeldarAvatarBehaviour>();
                gelavbeh.SetMoodNeutral();
                break;
            case 3:
                XxthxxAvatarBehaviour xthavbeh = go.GetComponent<XxthxxAvatarBehaviour>();
                xthavbeh.SetMoodNeutral();
                break;
            case 4:
                EmoidAvatarBehaviour emcavbeh = go.GetComponent<EmoidAvatarBehaviour>();
                emcavbeh.SetMoodNeutral();
                break;
        }

    }

    /// <summary>
    /// Species 4 gets SetMoodHappy here, as in the "Avatar" overload above.
    /// </summary>
    public void SetHappy(int speciesID, GameObject go)
    {
        // Mirrors the Avatar overload on the supplied object, with no scene lookup.
        switch (speciesID)
        {
            case 0:
                HumanAvatarBehaviour habeh = go.GetComponent<HumanAvatarBehaviour>();
                habeh.SetMoodHappy();
                break;
            case 1:
                RigellianAvatarBehaviour ravbeh = go.GetComponent<RigellianAvatarBehaviour>();
                ravbeh.SetMoodHappy();
                break;
            case 2:
                GeldarAvatarBehaviour gelavbeh = go.GetComponent<GeldarAvatarBehaviour>();
                gelavbeh.SetMoodHappy();
                break;
            case 3:
                XxthxxAvatarBehaviour xthavbeh = go.GetComponent<XxthxxAvatarBehaviour>();
                xthavbeh.SetMoodHappy();
                break;
            case 4:
                EmoidAvatarBehaviour emcavbeh = go.GetComponent<EmoidAvatarBehaviour>();
                emcavbeh.SetMoodHappy();
                break;
        }
    }
    /// <summary>
    /// Passes the single color c to the species component's SetAvatarColors; how it is spread
    /// across the model is left to that component.
    /// </summary>
    public void SetColor(int speciesID, GameObject go, Color c)
    {
        switch (speciesID)
        {
            case 0:
                HumanAvatarBehaviour habeh = go.GetComponent<HumanAvatarBehaviour>();
                habeh.SetAvatarColors(c);
                break;
            case 1:
                RigellianAvatarBehaviour ravbeh = go.GetComponent<RigellianAvatarBehaviour>();
                ravbeh.SetAvatarColors(c);
                break;
            case 2:
                GeldarAvatarBehaviour gelavbeh = go.GetComponent<GeldarAvatarBehaviour>();
                gelavbeh.SetAvatarColors(c);
                break;
            case 3:
                XxthxxAvatarBehaviour xthavbeh = go.GetComponent<XxthxxAvatarBehaviour>();
                xthavbeh.SetAvatarColors(c);
                break;
            case 4:
                EmoidAvatarBehaviour emcavbeh = go.GetComponent<EmoidAvatarBehaviour>();
                emcavbeh.SetAvatarColors(c);
                break;
        }
    }
    /// <summary>
    /// Calls SetMoodSad on the species component of the object named Avatar, with the same effect
    /// as SetSad(speciesID), and writes no data.
    /// </summary>
    public void Save(int speciesID)
    {
        switch (speciesID)
        {
            case 0:
                HumanAvatarBehaviour habeh = GameObject.Find("Avatar").GetComponent<HumanAvatarBehaviour>();
                habeh.SetMoodSad();
                break;
            case 1:
                RigellianAvatarBehaviour ravbeh = GameObject.Find("Avatar").GetComponent<RigellianAvatarBehaviour>();
                ravbeh.SetMoodSad();
                break;
            case 2:
                GeldarAvatarBehaviour gelavbeh = GameObject.Find("Avatar").GetComponent<GeldarAvatarBehaviour>();
                gelavbeh.SetMoodSad();
                break;
            case 3:
                XxthxxAvatarBehaviour xthavbeh = GameObject.Find("Avatar").GetComponent<XxthxxAvatarBehaviour>();
                xthavbeh.SetMoodSad();
                break;
            case 4:
                EmoidAvatarBehaviour emcavbeh = GameObject.Find("Avatar").GetComponent<EmoidAvatarBehaviour>();
                emcavbeh.SetMoodSad();
                break;

        }

    }
}
