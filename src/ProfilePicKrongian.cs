/*
 * Builds a random 128x128 Krongian portrait in one method and saves it as a PNG. Generate picks a
 * face and background and loads every body part from one folder per sex and face. It samples skin
 * from the skin palette and both hair and uniform from the main palette, passes the parts to
 * AddToTexture over a fresh texture, may mirror it, and writes the file.
 */
using UnityEngine;
using System;
using System.IO;

public class ProfilePicKrongian : ProfilePicBase
{
	// We'll randomly generate these and then keep track of them.
	protected ProfilePicParts.Sex _thisSex;
	protected Face _thisFace;

	protected Texture2D faceBase;
	protected Texture2D ebt;		// Eyebrows, lashes, teeth
	protected Texture2D lips;
	protected Texture2D hair;
	protected Texture2D uniformBase;
	protected Texture2D uniformDetail;

	// Palettes.
	protected Texture2D skinPalette;
	protected Texture2D mainPalette;

	/// <summary>
	/// FACE_COUNT is the exclusive Random.Range bound, so only faces 0 to 2 are picked.
	/// </summary>
	public enum Face
	{
		FACE_0,
		FACE_1,
		FACE_2,

		FACE_COUNT,
	}

	public bool Generate(string npcSavePath, ProfilePicParts.Sex thisSex)
	{
		_thisSex = thisSex;

		// Assign palettes first.
		skinPalette = Resources.Load("Avatars/AvatarColors/skincolours") as Texture2D;
		mainPalette = Resources.Load("Avatars/AvatarColors/maincolourstemp") as Texture2D;

		// Let's randomly generate our parts.
		_thisFace = (Face)UnityEngine.Random.Range((int)Face.FACE_0, (int)Face.FACE_COUNT);
		_thisBG = (BG)UnityEngine.Random.Range((int)BG.BG_0, (int)BG.BG_COUNT);

		// And now let's load them.
		bgTexture = (Texture2D)Resources.Load("ProfilePictures/BACKGROUNDS/" + _thisBG);
		// All parts share one folder, e.g. SEX_FEMALE with FACE_1 gives
		// ProfilePictures/KRONGIAN/SEX_FEMALE/FACE_1/ followed by base, ebt, lips, hair, uniform
		// or detail.
		faceBase = (Texture2D)Resources.Load("ProfilePictures/KRONGIAN/" + _thisSex + "/" + _thisFace + "/base");
		ebt = (Texture2D)Resources.Load("ProfilePictures/KRONGIAN/" + _thisSex + "/" + _thisFace + "/ebt");
		lips = (Texture2D)Resources.Load("ProfilePictures/KRONGIAN/" + _thisSex + "/" + _thisFace + "/lips");
		hair = (Texture2D)Resources.Load("ProfilePictures/KRONGIAN/" + _thisSex + "/" + _thisFace + "/hair");
		uniformBase = (Texture2D)Resources.Load("ProfilePictures/KRONGIAN/" + _thisSex + "/" + _thisFace + "/uniform");
		uniformDetail = (Texture2D)Resources.Load("ProfilePictures/KRONGIAN/" + _thisSex + "/" + _thisFace + "/detail");

		// And now Colors!
		Color skinColor = skinPalette.GetPixel(UnityEngine.Random.Range(0, skinPalette.width), UnityEngine.Random.Range(0, skinPalette.height));
		// Hair and uniform are two separate samples of the same main palette, so they can land on
		// the same color.
		Color hairColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
		Color uniformColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));

		// Remember to give our new texture a size!
		newTexture = new Texture2D(128, 128);

		// Let's do this!
		AddToTexture(bgTexture, Color.white);
		// There are no neck or pose layers here; the uniform goes on right after the background.
		AddToTexture(uniformBase, uniformColor);
		AddToTexture(uniformDetail, Color.white);
		AddToTexture(faceBase, skinColor);
		AddToTexture(ebt, Color.white);
		AddToTexture(lips, skinColor);
		AddToTexture(hair, hairColor);

		// Will we randomly flip our triumphant creation?
		if (UnityEngine.Random.Range(0, 100) > 50)
		{
			// Flips when the roll is 51..99, 49 chances in 100.
			newTexture = ProfilePicUtilities.flipTexture(newTexture);
		}

		byte[] bytes = newTexture.EncodeToPNG();
		// .png is appended and any existing file is overwritten.
		File.WriteAllBytes(npcSavePath + ".png", bytes);
		return true;
	}
}
