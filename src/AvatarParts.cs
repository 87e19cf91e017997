using UnityEngine;

/// <summary>
/// Each enum's COUNT member equals the number of real values before it and is used as a loop or
/// wrap bound.
/// </summary>
public class AvatarParts {

    public enum Sex
    {
        SEX_FEMALE = 0,
        SEX_MALE = 1,
        SEX_COUNT = 2	// this is the total number of sexes
    }

    public enum Body
    {
        BODY_0				// black/white/pink suit
            = 0,
        BODY_1				// black/white/teal jumper
            = 1,
        BODY_2				// black/white/blue jumper
            = 2,
        BODY_3				// black/white/yellow jumper
            = 3,
        BODY_4				// black/white/orange jumper
            = 4,
        /// <summary>
        /// Implicitly 5, the member after BODY_4.
        /// </summary>
        BODY_COUNT			// total nnumber of bodies

    }

    public enum Face
    {
        FACE_0				// blank no-mouth
            = 0,
        FACE_1				// standard
            = 1,
        FACE_2				// angry
            = 2,
        FACE_3				// crazy
            = 3,
        FACE_4				// happy
            = 4,
        FACE_COUNT			// total nunmber of faces
    }

    public enum Hair
    {
        HAIR_0				// combed down (male) & straight medium length (female)
            = 0,
        HAIR_1				// messy slightly long (male) & straight short (female)
            = 1,
        HAIR_2				// spiked flat (male) & straight long (female)
            = 2,
        HAIR_3				// spiked vertical (male) & 2 low ponytails (female)
            = 3,
        HAIR_4				// combed down medium-length bangs down (male & female)
            = 4,
        HAIR_COUNT			// total number of hair mentioned
    }

    public enum FacialTech
    {
        TECH_NONE			// none
            = 0,
        TECH_GOGGLES1		// navy blue googles
            = 1,
        TECH_GOGGLES2		// cyan googles
            = 2,
        TECH_MIC1			// blue down
            = 3,
        TECH_MIC2			// blue up
            = 4,
        TECH_NODE			// focus node
            = 5,
        TECH_COUNT			// total nunber of facial tephs
    }

    public enum HeldObject
    {
        OBJ_COMM1			// dark triangle
            = 0,
        OBJ_COMM2			// light triangle
            = 1,
        OBJ_PADD			// padd
            = 2,
        OBJ_PHONE1			// black phone
            = 3,
        OBJ_PHONE2			// white phone
            = 4,
        /// <summary>
        /// Implicitly 5; the held-object cycling wraps when it reaches this value.
        /// </summary>
        OBJ_COUNT			// total # of held objects
    }

    public enum Mood
    {
        MOOD_NEUTRAL		// simple image
            = 0,
        MOOD_HAPPY			// smiling image
            = 1,
        MOOD_SAD			// frowning image with distinctly skin-coloured image on it
            = 2,
        MOOD_COUNT			// total # of moods
    }

    public enum Spots
    {
        SPOTS_0             // Spot prototype 1
            = 0,
        SPOTS_1             // Spot prototype 2
            = 1,
        /// <summary>
        /// Implicitly 2, which makes SPOTS_COUNT equal 3.
        /// </summary>
        SPOTS_2,
        SPOTS_COUNT         // The number of total spots
    }

}
