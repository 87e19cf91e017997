/*
 * Builds a random 128x128 human portrait and writes it to disk as a PNG. Generate picks a face,
 * hair, pose, uniform, background and facial tech from the enums' ranges. LoadBaseParts then
 * builds resource paths from those enum names, PickColors samples tints from three palette
 * textures, and DrawBaseParts and DrawPoseDetails hand each part to AddToTexture with its tint.
 * These steps share state through fields and must run in that order: paths need the picks, colors
 * need the palettes, and drawing needs newTexture.
 */
using UnityEngine;
using System;
using System.IO;

public class ProfilePicHuman : ProfilePicBase
{
	// We'll randomly generate these and then keep track of them.
	public ProfilePicParts.Sex _thisSex;
	public Face _thisFace;
	public Hair _thisHair;
	public Pose _thisPose;
	public Uniform _thisUniform;
	public FacialTech _thisFacialTech;

	/// <summary>
	/// Tints sampled by PickColors and reused across several parts, so neck, face, lips and arms
	/// share one skin tone.
	/// </summary>
	public Color skinColor;
	public Color hairColor;
	public Color uniformColor;

	protected Texture2D faceBase;
	protected Texture2D ebt;		// Eyebrows, lashes, teeth
	protected Texture2D lips;
	protected Texture2D neck;
	protected Texture2D hairFront;
	protected Texture2D hairBack;
	protected Texture2D uniformBase;
	protected Texture2D uniformDetail;
	protected Texture2D facialTech;
	protected Texture2D poseDetail_1;
	protected Texture2D poseDetail_2;
	protected Texture2D poseDetail_3;

	// Palettes.
	protected Texture2D skinPalette;
	protected Texture2D mainPalette;
	protected Texture2D hairPalette;

	/// <summary>
	/// In each enum below, the trailing *_COUNT member is the exclusive upper bound for
	/// Random.Range and is never picked; the other names become folder or file names in resource
	/// paths.
	/// </summary>
	public enum Face
	{
		FACE_0,
		FACE_1,
		FACE_2,
		FACE_3,

		FACE_COUNT,
	}

	public enum FacialTech
	{
		TECH_NONE,
		TECH_GOGGLES1,
		TECH_GOGGLES2,
		TECH_MIC1,
		TECH_MIC2,
		TECH_NODE,

		TECH_COUNT,
	}

	public enum Hair
	{
		HAIR_0,
		HAIR_1,
		HAIR_2,
		HAIR_3,
		HAIR_4,

		HAIR_COUNT,
	}

	public enum Pose
	{
		POSE_DEFAULT,
		POSE_LOOKDOWN,
		POSE_LOOKRIGHT,

		POSE_COUNT,
	}

	public enum Uniform
	{
		UNIFORM_0,
		UNIFORM_1,
		UNIFORM_2,
		UNIFORM_3,

		UNIFORM_COUNT,
	}

	public bool Generate(string npcSavePath, ProfilePicParts.Sex thisSex)
	{
		_thisSex = thisSex;

		// Assign palettes first.
		skinPalette = Resources.Load("Avatars/AvatarColors/skincolours") as Texture2D;
		mainPalette = Resources.Load("Avatars/AvatarColors/maincolourstemp") as Texture2D;
		hairPalette = Resources.Load("Avatars/AvatarColors/haircolours") as Texture2D;

		// Let's randomly generate our parts.
		_thisFace = (Face)UnityEngine.Random.Range((int)Face.FACE_0, (int)Face.FACE_COUNT);
		_thisHair = (Hair)UnityEngine.Random.Range((int)Hair.HAIR_0, (int)Hair.HAIR_COUNT);
		_thisPose = (Pose)UnityEngine.Random.Range((int)Pose.POSE_DEFAULT, (int)Pose.POSE_COUNT);
		_thisUniform = (Uniform)UnityEngine.Random.Range((int)Uniform.UNIFORM_0, (int)Uniform.UNIFORM_COUNT);
		// Random.Range with ints excludes the upper bound, so BG.BG_COUNT itself is never picked,
		// only the values from BG_0 up to the one before BG_COUNT.
		_thisBG = (BG)UnityEngine.Random.Range((int)BG.BG_0, (int)BG.BG_COUNT);
		// TECH_NONE is one of the six pickable values, so about one portrait in six loads the
		// TECH_NONE resource name like any other tech.
		_thisFacialTech = (FacialTech)UnityEngine.Random.Range((int)FacialTech.TECH_NONE, (int)FacialTech.TECH_COUNT);

		// And now let's load them.
		LoadBaseParts();
		// Example: female, looking down, mic 1 loads
		// ProfilePictures/FACIAL_TECH/SEX_FEMALE/POSE_LOOKDOWN/TECH_MIC1.
		facialTech = (Texture2D)Resources.Load("ProfilePictures/FACIAL_TECH/" + _thisSex + "/" + _thisPose + "/" + _thisFacialTech);

		// And now Colors!
		PickColors();

		// Remember to give our new texture a size!
		newTexture = new Texture2D(128, 128);

		// Let's do this!
		DrawBaseParts();
		AddToTexture(facialTech, Color.white);
		DrawPoseDetails();

		SaveTexture(npcSavePath);
		return true;
	}

	/// <summary>
	/// Runs the same pipeline as Generate minus facial tech: _thisFacialTech is not re-rolled, and
	/// the facialTech texture is neither loaded nor drawn here.
	/// </summary>
	public bool GenerateAwayMissionNPCs(string npcSavePath, ProfilePicParts.Sex thisSex)
	{
		_thisSex = thisSex;

		// Assign palettes first.
		skinPalette = Resources.Load("Avatars/AvatarColors/skincolours") as Texture2D;
		mainPalette = Resources.Load("Avatars/AvatarColors/maincolourstemp") as Texture2D;
		hairPalette = Resources.Load("Avatars/AvatarColors/haircolours") as Texture2D;

		// Let's randomly generate our parts. Away mission crew wear no facial tech.
		_thisFace = (Face)UnityEngine.Random.Range((int)Face.FACE_0, (int)Face.FACE_COUNT);
		_thisHair = (Hair)UnityEngine.Random.Range((int)Hair.HAIR_0, (int)Hair.HAIR_COUNT);
		_thisPose = (Pose)UnityEngine.Random.Range((int)Pose.POSE_DEFAULT, (int)Pose.POSE_COUNT);
		_thisUniform = (Uniform)UnityEngine.Random.Range((int)Uniform.UNIFORM_0, (int)Uniform.UNIFORM_COUNT);
		_thisBG = (BG)UnityEngine.Random.Range((int)BG.BG_0, (int)BG.BG_COUNT);

		// And now let's load them.
		LoadBaseParts();

		// And now Colors!
		PickColors();

		// Remember to give our new texture a size!
		newTexture = new Texture2D(128, 128);

		// Let's do this!
		DrawBaseParts();
		DrawPoseDetails();

		SaveTexture(npcSavePath);
		return true;
	}

	/// <summary>
	/// Paths nest sex, then pose, then part; e.g. SEX_MALE, POSE_DEFAULT, FACE_2 and HAIR_3 give
	/// ProfilePictures/SEX_MALE/POSE_DEFAULT/FACE_2/base and
	/// ProfilePictures/HAIR/SEX_MALE/POSE_DEFAULT/HAIR_3_front.
	/// </summary>
	private void LoadBaseParts()
	{
		string facePath = "ProfilePictures/" + _thisSex + "/" + _thisPose + "/";
		string hairPath = "ProfilePictures/HAIR/" + _thisSex + "/" + _thisPose + "/" + _thisHair;
		string uniformPath = "ProfilePictures/UNIFORMS/" + _thisSex + "/" + _thisPose + "/";

		bgTexture = (Texture2D)Resources.Load("ProfilePictures/BACKGROUNDS/" + _thisBG);
		faceBase = (Texture2D)Resources.Load(facePath + _thisFace + "/base");
		ebt = (Texture2D)Resources.Load(facePath + _thisFace + "/ebt");
		lips = (Texture2D)Resources.Load(facePath + _thisFace + "/lips");
		// The neck depends only on sex and pose, not on the face picked.
		neck = (Texture2D)Resources.Load(facePath + "neck");
		hairFront = (Texture2D)Resources.Load(hairPath + "_front");
		hairBack = (Texture2D)Resources.Load(hairPath + "_back");
		uniformBase = (Texture2D)Resources.Load(uniformPath + "Base/" + _thisUniform + "_base");
		uniformDetail = (Texture2D)Resources.Load(uniformPath + "Detail/" + _thisUniform + "_detail");
	}

	/// <summary>
	/// Needs the palettes loaded by Generate first, as it reads their width and height to pick one
	/// random pixel from each.
	/// </summary>
	private void PickColors()
	{
		skinColor = skinPalette.GetPixel(UnityEngine.Random.Range(0, skinPalette.width), UnityEngine.Random.Range(0, skinPalette.height));
		hairColor = hairPalette.GetPixel(UnityEngine.Random.Range(0, hairPalette.width), UnityEngine.Random.Range(0, hairPalette.height));
		uniformColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
	}

	/// <summary>
	/// Passes each part to AddToTexture in a fixed order, background first and hair front last;
	/// uniform detail and eyebrows, lashes and teeth take Color.white as their tint.
	/// </summary>
	private void DrawBaseParts()
	{
		AddToTexture(bgTexture, Color.white);
		// Only hairBack is null-checked, so a hair style with no back resource just skips this
		// layer.
		if (hairBack != null)
		{
			AddToTexture(hairBack, hairColor);
		}
		AddToTexture(neck, skinColor);
		AddToTexture(uniformBase, uniformColor);
		AddToTexture(uniformDetail, Color.white);
		AddToTexture(faceBase, skinColor);
		AddToTexture(ebt, Color.white);
		AddToTexture(lips, skinColor);
		AddToTexture(hairFront, hairColor);
	}

	// Some poses need extra details added.
	private void DrawPoseDetails()
	{
		// POSE_LOOKRIGHT matches neither branch and adds nothing.
		string uniformPath = "ProfilePictures/UNIFORMS/" + _thisSex + "/" + _thisPose + "/";

		if (_thisPose == Pose.POSE_DEFAULT)
		{
			// The wave pose adds an arm in skin tone, fabric in uniform color and a per-uniform
			// overlay such as Wave/UNIFORM_2_wave.
			poseDetail_1 = (Texture2D)Resources.Load(uniformPath + "wave_arm");
			poseDetail_2 = (Texture2D)Resources.Load(uniformPath + "Wave/wave_fabric");
			poseDetail_3 = (Texture2D)Resources.Load(uniformPath + "Wave/" + _thisUniform + "_wave");
			AddToTexture(poseDetail_1, skinColor);
			AddToTexture(poseDetail_2, uniformColor);
			AddToTexture(poseDetail_3, Color.white);
		}
		else if (_thisPose == Pose.POSE_LOOKDOWN)
		{
			poseDetail_1 = (Texture2D)Resources.Load(uniformPath + "hand");
			poseDetail_2 = (Texture2D)Resources.Load(uniformPath + "phone");
			// The phone gets its own sample from the main palette and is drawn before the hand.
			Color phoneCol = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
			AddToTexture(poseDetail_2, phoneCol);
			AddToTexture(poseDetail_1, skinColor);
		}
	}

	/// <summary>
	/// Random.Range(0, 100) returns 0..99, so values 51..99 flip: 49 chances in 100.
	/// </summary>
	private void SaveTexture(string npcSavePath)
	{
		// Will we randomly flip our triumphant creation?
		if (UnityEngine.Random.Range(0, 100) > 50)
		{
			newTexture = ProfilePicUtilities.flipTexture(newTexture);
		}

		byte[] bytes = newTexture.EncodeToPNG();
		// .png is appended to the given path; File.WriteAllBytes replaces any existing file of
		// that name.
		File.WriteAllBytes(npcSavePath + ".png", bytes);
	}
}
