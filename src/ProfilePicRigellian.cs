/*
 * Builds a random 128x128 Rigellian portrait from the female human art and saves it as a PNG.
 * Generate picks face, hair, pose, background and facial tech, and loads every part from
 * SEX_FEMALE folders, with a Rigellian subfolder for the uniform and arms. It samples skin from
 * its own skin palette and hair, uniform and lips from the main palette. It then passes the layers
 * to AddToTexture in a fixed order, adds pose extras, may mirror the image, and writes the file,
 * keeping all state in private fields.
 */
using UnityEngine;
using System;
using System.IO;

public class ProfilePicRigellian : ProfilePicBase
{
	// We'll randomly generate these and then keep track of them.
	private Face _thisFace;
	private Hair _thisHair;
	private Pose _thisPose;
	private FacialTech _thisFacialTech;

	private Texture2D faceBase;
	private Texture2D ebt;		// Eyebrows, lashes, teeth
	private Texture2D lips;
	private Texture2D neck;
	private Texture2D hairFront;
	private Texture2D hairBack;
	private Texture2D uniformBase;
	private Texture2D uniformDetail;
	private Texture2D arms;
	private Texture2D poseDetail_1;
	private Texture2D poseDetail_2;
	private Texture2D poseDetail_3;
	private Texture2D skinPalette;
	private Texture2D mainPalette;
	private Texture2D facialTech;

	/// <summary>
	/// Each *_COUNT member is the exclusive Random.Range bound and is never picked.
	/// </summary>
	public enum Face
	{
		FACE_0,
		FACE_1,
		FACE_2,
		FACE_3,

		FACE_COUNT,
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

	/// <summary>
	/// Takes no sex argument: every path below is fixed to SEX_FEMALE.
	/// </summary>
	public bool Generate(string npcSavePath)
	{
		// Assign pallettes first.
		skinPalette = Resources.Load("Avatars/AvatarColors/rigellianskincolours") as Texture2D;
		mainPalette = Resources.Load("Avatars/AvatarColors/maincolourstemp") as Texture2D;

		// Let's randomly generate our parts.
		_thisFace = (Face)UnityEngine.Random.Range((int)Face.FACE_0, (int)Face.FACE_COUNT);
		_thisHair = (Hair)UnityEngine.Random.Range((int)Hair.HAIR_0, (int)Hair.HAIR_COUNT);
		_thisPose = (Pose)UnityEngine.Random.Range((int)Pose.POSE_DEFAULT, (int)Pose.POSE_COUNT);
		_thisBG = (BG)UnityEngine.Random.Range((int)BG.BG_0, (int)BG.BG_COUNT);
		// TECH_NONE is one of six pickable values and is loaded by name like the others.
		_thisFacialTech = (FacialTech)UnityEngine.Random.Range((int)FacialTech.TECH_NONE, (int)FacialTech.TECH_COUNT);

		// And now let's load them.
		bgTexture = (Texture2D)Resources.Load("ProfilePictures/BACKGROUNDS/" + _thisBG);
		// Example: POSE_LOOKRIGHT and FACE_3 give
		// ProfilePictures/SEX_FEMALE/POSE_LOOKRIGHT/FACE_3/base; the neck uses only the pose
		// folder.
		faceBase = (Texture2D)Resources.Load("ProfilePictures/SEX_FEMALE/" + _thisPose + "/" + _thisFace + "/base");
		ebt = (Texture2D)Resources.Load("ProfilePictures/SEX_FEMALE/" + _thisPose + "/" + _thisFace + "/ebt");
		lips = (Texture2D)Resources.Load("ProfilePictures/SEX_FEMALE/" + _thisPose + "/" + _thisFace + "/lips");
		neck = (Texture2D)Resources.Load("ProfilePictures/SEX_FEMALE/" + _thisPose + "/" + "neck");
		hairFront = (Texture2D)Resources.Load("ProfilePictures/HAIR/SEX_FEMALE/" + _thisPose + "/" + _thisHair + "_front");
		hairBack = (Texture2D)Resources.Load("ProfilePictures/HAIR/SEX_FEMALE/" + _thisPose + "/" + _thisHair + "_back");
		// No uniform is picked; base, detail and arms always come from the Rigellian subfolder of
		// the pose.
		uniformBase = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/SEX_FEMALE/" + _thisPose + "/" + "Rigellian/base");
		uniformDetail = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/SEX_FEMALE/" + _thisPose + "/" + "Rigellian/detail");
		arms = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/SEX_FEMALE/" + _thisPose + "/" + "Rigellian/arms");
		facialTech = (Texture2D)Resources.Load("ProfilePictures/FACIAL_TECH/SEX_FEMALE/" + _thisPose + "/" + _thisFacialTech);

		// And now Colors!
		Color skinColor = skinPalette.GetPixel(UnityEngine.Random.Range(0, skinPalette.width), UnityEngine.Random.Range(0, skinPalette.height));
		Color hairColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		Color uniformColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		// Lips get their own main-palette sample rather than the skin tone.
		Color lipsColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));

		// Remember to give our new texture a size!
		newTexture = new Texture2D(128, 128);

		// Let's do this!
		AddToTexture(bgTexture, Color.white);
		// Only hairBack is null-checked; a hair style without a back resource skips that layer.
		if (hairBack != null)
		{
			AddToTexture(hairBack, hairColor);
		}
		AddToTexture(neck, skinColor);
		AddToTexture(uniformBase, uniformColor);
		AddToTexture(uniformDetail, Color.white);
		AddToTexture(faceBase, skinColor);
		AddToTexture(ebt, Color.white);
		AddToTexture(lips, lipsColor);
		AddToTexture(hairFront, hairColor);
		// Arms and facial tech go on after the front hair, before any pose extras.
		AddToTexture(arms, skinColor);
		AddToTexture(facialTech, Color.white);

		// Some poses need extra details added.
		if (_thisPose == Pose.POSE_DEFAULT)
		{
			// The default pose adds only the wave arm in skin tone; POSE_LOOKRIGHT adds nothing.
			poseDetail_1 = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/SEX_FEMALE/" + _thisPose + "/" + "wave_arm");
			AddToTexture(poseDetail_1, skinColor);
		}
		else if (_thisPose == Pose.POSE_LOOKDOWN)
		{
			poseDetail_1 = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/SEX_FEMALE/" + _thisPose + "/" + "hand");
			poseDetail_2 = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/SEX_FEMALE/" + _thisPose + "/" + "phone");
			// The phone gets a separate sample and is drawn before the hand.
			Color phoneCol = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
			AddToTexture(poseDetail_2, phoneCol);
			AddToTexture(poseDetail_1, skinColor);
		}

		// Will we randomly flip our triumphant creation?
		if (UnityEngine.Random.Range(0, 100) > 50)
		{
			// Flips on rolls 51..99, 49 chances in 100.
			newTexture = ProfilePicUtilities.flipTexture(newTexture);
		}

		byte[] bytes = newTexture.EncodeToPNG();
		// .png is appended; an existing file is overwritten.
		File.WriteAllBytes(npcSavePath + ".png", bytes);
		return true;

	}
}
