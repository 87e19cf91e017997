/*
 * Builds a random emoid profile picture by stacking layers onto a 128 by 128 texture and saving it
 * as a PNG. It uses part fields inherited from ProfilePicHuman and picks each part with
 * Random.Range. It then loads the matching textures from Resources and paints them through
 * AddToTexture from back to front, so each later layer covers the earlier ones. Face, neck and
 * lips stay untinted, hair is drawn black, and one palette colour tints the uniform.
 */
using UnityEngine;
using System.IO;

public class ProfilePicEmoid : ProfilePicHuman
{
    public bool Generate(string npcSavePath, ProfilePicParts.Sex thisSex)
    {
        _thisSex = thisSex;
        // Each tint is read from a random pixel of this palette, so the possible colours are
        // exactly the palette's pixels.
        mainPalette = Resources.Load("Avatars/AvatarColors/maincolourstemp") as Texture2D;

        //RANDOM STUFF
        _thisFace = (Face)UnityEngine.Random.Range(0, 4);
        _thisHair = (Hair)UnityEngine.Random.Range(0, 5);
        _thisPose = (Pose)UnityEngine.Random.Range(0, 3);
        _thisUniform = (Uniform)UnityEngine.Random.Range(0, 4);
        _thisBG = (BG)UnityEngine.Random.Range(0, 5);
        _thisFacialTech = (FacialTech)UnityEngine.Random.Range(0, 6);

        //BUILD TEXTURE
        bgTexture = (Texture2D)Resources.Load("ProfilePictures/BACKGROUNDS/" + _thisBG);
        faceBase = (Texture2D)Resources.Load("ProfilePictures/" + _thisSex + "/" + _thisPose + "/" + _thisFace + "/base");
        ebt = (Texture2D)Resources.Load("ProfilePictures/" + _thisSex + "/" + _thisPose + "/" + _thisFace + "/ebt");
        lips = (Texture2D)Resources.Load("ProfilePictures/" + _thisSex + "/" + _thisPose + "/" + _thisFace + "/lips");
        neck = (Texture2D)Resources.Load("ProfilePictures/" + _thisSex + "/" + _thisPose + "/neck");
        hairFront = (Texture2D)Resources.Load("ProfilePictures/HAIR/" + _thisSex + "/" + _thisPose + "/" + _thisHair + "_front");
        hairBack = (Texture2D)Resources.Load("ProfilePictures/HAIR/" + _thisSex + "/" + _thisPose + "/" + _thisHair + "_back");
        uniformBase = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/" + _thisSex + "/" + _thisPose + "/Base/" + _thisUniform + "_base");
        uniformDetail = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/" + _thisSex + "/" + _thisPose + "/Detail/" + _thisUniform + "_detail");
        facialTech = (Texture2D)Resources.Load("ProfilePictures/FACIAL_TECH/" + _thisPose + "/" + _thisFacialTech);
        Color uniformBaseColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));
        // AddToTexture runs over the canvas pixels and reads each layer by the same index, so
        // every loaded layer needs at least 128 by 128 pixels.
        newTexture = new Texture2D(128, 128);

        //ADD TEXTURE TEXTURES TO MAIN
        AddToTexture(bgTexture, Color.white);
        if (hairBack != null)
        {
            // Multiplying by black zeroes the colour but keeps alpha: a pixel (0.8, 0.6, 0.4, 1)
            // becomes (0, 0, 0, 1), so the hair shows as a black shape.
            AddToTexture(hairBack, Color.black);
        }
        AddToTexture(neck, Color.white);
        AddToTexture(uniformBase, uniformBaseColor);
        AddToTexture(uniformDetail, Color.white);
        AddToTexture(faceBase, Color.white);
        AddToTexture(ebt, Color.white);
        AddToTexture(lips, Color.white);
        AddToTexture(hairFront, Color.black);
        AddToTexture(facialTech, Color.white);

        //POSE
        if (_thisPose == Pose.POSE_DEFAULT)
        {
            poseDetail_1 = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/" + _thisSex + "/" + _thisPose + "/" + "wave_arm");
            poseDetail_2 = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/" + _thisSex + "/" + _thisPose + "/Wave/" + "wave_fabric");
            poseDetail_3 = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/" + _thisSex + "/" + _thisPose + "/Wave/" + _thisUniform + "_wave");
            AddToTexture(poseDetail_1, Color.white);
            // Reusing the uniform tint keeps the waving sleeve the same colour as the body of the
            // uniform.
            AddToTexture(poseDetail_2, uniformBaseColor); //uniform colour
            AddToTexture(poseDetail_3, Color.white);
        }
        else if (_thisPose == Pose.POSE_LOOKDOWN)
        {
            poseDetail_1 = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/" + _thisSex + "/" + _thisPose + "/" + "hand");
            poseDetail_2 = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/" + _thisSex + "/" + _thisPose + "/" + "phone");
            Color randomColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height)); // wallpaper colour
            // The phone is painted before the hand, so the hand lies on top of it.
            AddToTexture(poseDetail_2, randomColor);
            AddToTexture(poseDetail_1, Color.white);
        }

        //flip it UpsideDown
        if (UnityEngine.Random.Range(0, 100) > 50)
        {
            // Range(0, 100) gives 0 to 99 and only 51 to 99 pass, so the flip happens on 49 of 100
            // rolls.
            newTexture = ProfilePicUtilities.flipTexture(newTexture);
        }

        //SAVE!
        byte[] bytes = newTexture.EncodeToPNG();
        // File.WriteAllBytes replaces any file already at this path, and an IO failure throws here
        // rather than becoming a false return.
        File.WriteAllBytes(npcSavePath + ".png", bytes);

        return true;
    }
}
