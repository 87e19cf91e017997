/*
 * Makes a plain profile picture with a random background under one palette-tinted cube face. It is
 * saved as a PNG at the given path plus ".png", with no pose layers and no flip.
 */
using UnityEngine;
using System.IO;

public class ProfilePicGelatinoid : ProfilePicBase
{
    public enum Face
    {
        FACE_0,
        FACE_1,
        FACE_2,
        FACE_COUNT
    }

    private Face _thisFace;

    private Texture2D faceBase;

    private Texture2D mainPalette;

    public bool Generate(string npcSavePath)
    {
        mainPalette = Resources.Load("Avatars/AvatarColors/maincolourstemp") as Texture2D;

        // Range(0, 3) excludes 3, so the face is FACE_0, FACE_1 or FACE_2 and never FACE_COUNT.
        _thisFace = (Face)UnityEngine.Random.Range(0, 3);
        _thisBG = (BG)UnityEngine.Random.Range(0, 5);

        bgTexture = (Texture2D)Resources.Load("ProfilePictures/BACKGROUNDS/" + _thisBG);
        faceBase = (Texture2D)Resources.Load("ProfilePictures/CUBES/" + _thisFace);

        // A white face pixel takes exactly this palette colour under the multiply in AddToTexture.
        Color faceBaseColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
        newTexture = new Texture2D(128, 128);

        //ADD TEXTURE TEXTURES TO MAIN
        AddToTexture(bgTexture, Color.white);
        AddToTexture(faceBase, faceBaseColor);

        //SAVE!
        byte[] bytes = newTexture.EncodeToPNG();
        File.WriteAllBytes(npcSavePath + ".png", bytes);

        return true;
    }
}
