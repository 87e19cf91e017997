/*
 * Builds a random 128x128 Pesces portrait from three layered assets and saves it as a PNG.
 * Generate picks a face, pose and background and loads base, detail and goggles textures from a
 * face-then-pose folder. It tints the first two layers with separate main-palette samples, then
 * may mirror the image and writes it.
 */
using UnityEngine;
using System;
using System.IO;

public class ProfilePicPesces : ProfilePicBase
{
	// Our randomly generated stuff.
	protected Face _thisFace;
	protected Pose _thisPose;

	protected Texture2D poseDetail_1;
	protected Texture2D poseDetail_2;
	protected Texture2D poseDetail_3;

	// Palettes.
	protected Texture2D mainPalette;

	/// <summary>
	/// Two faces and two poses give four folders, e.g. ProfilePictures/PESCES/FACE_1/POSE_0/.
	/// </summary>
	public enum Face
	{
		FACE_0,
		FACE_1,

		FACE_COUNT,
	}

	public enum Pose
	{
		POSE_0,
		POSE_1,

		POSE_COUNT,
	}

	/// <summary>
	/// Takes no sex argument; no Pesces path includes a sex folder.
	/// </summary>
	public bool Generate(string npcSavePath)
	{
		// Assign palettes first.
		mainPalette = Resources.Load("Avatars/AvatarColors/maincolourstemp") as Texture2D;

		// Let's randomly generate our parts.
		_thisFace = (Face)UnityEngine.Random.Range((int)Face.FACE_0, (int)Face.FACE_COUNT);
		_thisPose = (Pose)UnityEngine.Random.Range((int)Pose.POSE_0, (int)Pose.POSE_COUNT);
		_thisBG = (BG)UnityEngine.Random.Range((int)BG.BG_0, (int)BG.BG_COUNT);

		// And now let's load them.
		bgTexture = (Texture2D)Resources.Load("ProfilePictures/BACKGROUNDS/" + _thisBG);
		poseDetail_1 = (Texture2D)Resources.Load("ProfilePictures/PESCES/" + _thisFace + "/" + _thisPose + "/base");
		poseDetail_2 = (Texture2D)Resources.Load("ProfilePictures/PESCES/" + _thisFace + "/" + _thisPose + "/detail");
		poseDetail_3 = (Texture2D)Resources.Load("ProfilePictures/PESCES/" + _thisFace + "/" + _thisPose + "/goggles");

		// And now Colors!
		Color detailCol = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		Color skinCol = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));

		// Remember to give our new texture a size!
		newTexture = new Texture2D(128, 128);

		// Let's do this!
		AddToTexture(bgTexture, Color.white);
		AddToTexture(poseDetail_1, detailCol);
		AddToTexture(poseDetail_2, skinCol);
		// Goggles are always drawn, with a white tint.
		AddToTexture(poseDetail_3, Color.white);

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
