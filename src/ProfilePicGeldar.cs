/*
 * Rolls a geldar's face, pose, uniform, background and facial tech, and loads the matching layers
 * from Resources. It paints them bottom to top onto a 128 by 128 texture through AddToTexture, may
 * flip the result, and saves it as a PNG. Face layers come from the GELDAR folders, while neck,
 * uniform, facial tech and pose parts come from the SEX_MALE folders. One skin colour tints the
 * neck, face, lips and any arm or hand, and one main colour tints the uniform.
 */
using UnityEngine;
using System.IO;

public class ProfilePicGeldar : ProfilePicBase
{
    public enum Face
    {
        FACE_0,
        FACE_1,
        FACE_2,
        FACE_3,
        FACE_COUNT
    }

    public enum Pose
    {
        POSE_DEFAULT,
        POSE_LOOKDOWN,
        POSE_LOOKRIGHT,
        POSE_COUNT
    }

    public enum Uniform
    {
        UNIFORM_0,
        UNIFORM_1,
        UNIFORM_2,
        UNIFORM_3,
        UNIFORM_COUNT
    }

    public enum FacialTech
    {
        TECH_NONE,
        TECH_GOGGLES1,
        TECH_GOGGLES2,
        TECH_MIC1,
        TECH_MIC2,
        TECH_NODE,
        TECH_COUNT
    }

    private Face _thisFace;
    private Pose _thisPose;
    private Uniform _thisUniform;
    private FacialTech _thisFacialTech;

    private Texture2D faceBase;
    private Texture2D ebt;
    private Texture2D lips;
    private Texture2D neck;
    private Texture2D hairFront;
    private Texture2D hairBack;
    private Texture2D uniformBase;
    private Texture2D uniformDetail;
    private Texture2D facialTech;
    private Texture2D poseDetail_1;
    private Texture2D poseDetail_2;
    private Texture2D poseDetail_3;

    private Texture2D skinPalette;
    private Texture2D mainPalette;

    public bool Generate(string npcSavePath)
    {
        skinPalette = Resources.Load("Avatars/AvatarColors/skincolours") as Texture2D;
        mainPalette = Resources.Load("Avatars/AvatarColors/maincolourstemp") as Texture2D;

        // Each roll uses Range with an exclusive top: 0 to 4 covers FACE_0 to FACE_3, 0 to 3 the
        // three poses, and 0 to 6 every FacialTech value, so none reaches a COUNT member.
        _thisFace = (Face)UnityEngine.Random.Range(0, 4);
        _thisPose = (Pose)UnityEngine.Random.Range(0, 3);
        _thisUniform = (Uniform)UnityEngine.Random.Range(0, 4);
        _thisBG = (BG)UnityEngine.Random.Range(0, 5);
        _thisFacialTech = (FacialTech)UnityEngine.Random.Range(0, 6);

        bgTexture = (Texture2D)Resources.Load("ProfilePictures/BACKGROUNDS/" + _thisBG);
        faceBase = (Texture2D)Resources.Load("ProfilePictures/GELDAR/" + _thisPose + "/" + _thisFace + "/base");
        ebt = (Texture2D)Resources.Load("ProfilePictures/GELDAR/" + _thisPose + "/" + _thisFace + "/ebt");
        lips = (Texture2D)Resources.Load("ProfilePictures/GELDAR/" + _thisPose + "/" + _thisFace + "/lips");
        neck = (Texture2D)Resources.Load("ProfilePictures/" + "SEX_MALE" + "/" + _thisPose + "/neck");
        uniformBase = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/" + "SEX_MALE" + "/" + _thisPose + "/Base/" + _thisUniform + "_base");
        uniformDetail = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/" + "SEX_MALE" + "/" + _thisPose + "/Detail/" + _thisUniform + "_detail");
        // AddToTexture skips a null texture, so a part that fails to load is simply left out of
        // the picture.
        facialTech = (Texture2D)Resources.Load("ProfilePictures/FACIAL_TECH/" + "SEX_MALE" + "/" + _thisPose + "/" + _thisFacialTech);

        //TWO COLOURS
        Color faceBaseColor = skinPalette.GetPixel(UnityEngine.Random.Range(0, skinPalette.width), UnityEngine.Random.Range(0, skinPalette.height));
        // Both colours are sampled once and reused, so the skin on face, neck, lips and arm
        // matches across layers.
        Color uniformBaseColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height));

        // The paint order below matters: the uniform covers the neck and the face covers the
        // uniform where they overlap.
        newTexture = new Texture2D(128, 128);

        //ADD TEXTURE TEXTURES TO MAIN
        AddToTexture(bgTexture, Color.white);
        AddToTexture(neck, faceBaseColor);
        AddToTexture(uniformBase, uniformBaseColor);
        AddToTexture(uniformDetail, Color.white);
        AddToTexture(faceBase, faceBaseColor);
        AddToTexture(ebt, Color.white);
        // The tint multiplies, so a lip pixel (1, 0.5, 0.5, 1) under skin (0.9, 0.7, 0.6, 1)
        // becomes (0.9, 0.35, 0.3, 1).
        AddToTexture(lips, faceBaseColor);
        AddToTexture(facialTech, Color.white);

        //POSE
        if (_thisPose == Pose.POSE_DEFAULT)
        {
            // The default pose adds a skin-tinted waving arm, a sleeve in the uniform colour and
            // an untinted overlay chosen by uniform. POSE_LOOKRIGHT matches neither branch and
            // adds no pose layers.
            poseDetail_1 = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/" + "SEX_MALE" + "/" + _thisPose + "/" + "wave_arm");
            poseDetail_2 = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/" + "SEX_MALE" + "/" + _thisPose + "/Wave/" + "wave_fabric");
            poseDetail_3 = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/" + "SEX_MALE" + "/" + _thisPose + "/Wave/" + _thisUniform + "_wave");
            AddToTexture(poseDetail_1, faceBaseColor); //face colour
            AddToTexture(poseDetail_2, uniformBaseColor); //uniform colour
            AddToTexture(poseDetail_3, Color.white);
        }
        else if (_thisPose == Pose.POSE_LOOKDOWN)
        {
            poseDetail_1 = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/" + "SEX_MALE" + "/" + _thisPose + "/" + "hand");
            poseDetail_2 = (Texture2D)Resources.Load("ProfilePictures/UNIFORMS/" + "SEX_MALE" + "/" + _thisPose + "/" + "phone");
            // The phone gets its own palette roll, so it can differ from the uniform colour.
            Color randomColor = mainPalette.GetPixel(UnityEngine.Random.Range(0, mainPalette.width), UnityEngine.Random.Range(0, mainPalette.height)); // wallpaper colour
            AddToTexture(poseDetail_2, randomColor);
            AddToTexture(poseDetail_1, faceBaseColor);
        }

        //flip it UpsideDown
        if (UnityEngine.Random.Range(0, 100) > 50)
        {
            // Range(0, 100) > 50 passes for 51 to 99, so this runs on 49% of pictures.
            newTexture = ProfilePicUtilities.flipTexture(newTexture);
        }

        //SAVE!
        byte[] bytes = newTexture.EncodeToPNG();
        File.WriteAllBytes(npcSavePath + ".png", bytes);

        return true;
    }
}
