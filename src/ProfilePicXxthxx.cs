/*
 * Builds a random 128×128 profile picture and saves it as a PNG at the given path plus ".png". One
 * of three poses, a background and four pose-specific layers are loaded from Resources. Face, eye
 * and lip tints are taken from random pixels of a palette texture. The layers are added onto
 * newTexture in a fixed order, and the result may be flipped before it is encoded.
 */
using UnityEngine;

public class ProfilePicXxthxx : ProfilePicBase
{
	public enum Pose
	{
		POSE_0 = 0,
		POSE_1 = 1,
		POSE_2 = 2,
		POSE_COUNT = 3
	}

	private Pose _thisPose;

	private Texture2D faceBase;

	private Texture2D eye;

	private Texture2D lips;

	private Texture2D pupil;

	private Texture2D mainPalette;

	public ProfilePicXxthxx()
	{
	}

	public bool Generate(string npcSavePath)
	{
		mainPalette = Resources.Load("Avatars/AvatarColors/maincolourstemp") as Texture2D;
		// Random.Range with ints excludes the upper bound, so this picks POSE_0 to POSE_2 and
		// never POSE_COUNT; the background index is 0 to 4.
		_thisPose = (Pose)Random.Range(0, 3);
		_thisBG = (BG)Random.Range(0, 5);
		// The enum names become folder segments, for example "ProfilePictures/XXTHXX/POSE_1/eye".
		bgTexture = (Texture2D)Resources.Load("ProfilePictures/BACKGROUNDS/" + _thisBG);
		faceBase = (Texture2D)Resources.Load("ProfilePictures/XXTHXX/" + _thisPose + "/base");
		eye = (Texture2D)Resources.Load("ProfilePictures/XXTHXX/" + _thisPose + "/eye");
		lips = (Texture2D)Resources.Load("ProfilePictures/XXTHXX/" + _thisPose + "/lips");
		pupil = (Texture2D)Resources.Load("ProfilePictures/XXTHXX/" + _thisPose + "/pupil");
		Color faceColor = mainPalette.GetPixel(Random.Range(0, mainPalette.width), Random.Range(0, mainPalette.height));
		Color lipsColor = mainPalette.GetPixel(Random.Range(0, mainPalette.width), Random.Range(0, mainPalette.height));
		Color eyeColor = mainPalette.GetPixel(Random.Range(0, mainPalette.width), Random.Range(0, mainPalette.height));
		// Layers are passed to AddToTexture in this order: background, face, eye, pupil, lips. The
		// background and pupil get white rather than a palette colour.
		newTexture = new Texture2D(128, 128);
		AddToTexture(bgTexture, Color.white);
		AddToTexture(faceBase, faceColor);
		AddToTexture(eye, eyeColor);
		AddToTexture(pupil, Color.white);
		AddToTexture(lips, lipsColor);
		// The roll is 0 to 99, and only 51 to 99 flip, so 49 of 100 outcomes replace newTexture
		// with the flipped copy.
		if (Random.Range(0, 100) > 50)
		{
			newTexture = ProfilePicUtilities.flipTexture(newTexture);
		}
		byte[] bytes = newTexture.EncodeToPNG();
		System.IO.File.WriteAllBytes(npcSavePath + ".png", bytes);
		return true;
	}
}
