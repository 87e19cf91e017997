/*
 * Picks a profile picture generator for an NPC from a species number and a gender value, and
 * returns that generator's result. The gender value is first reduced to a sex, which only the
 * human, emoid and krongian generators receive; the others get just the save path. Each call
 * builds a new generator, so no layer state carries over between pictures.
 */
using UnityEngine;

public class CreateProfilePic
{
    private ProfilePicParts.Sex _CurrentSex;
    private ProfilePicParts.Species _CurrentSpecies;

    public bool Generate(string npcSavePath, float gender, int speciesID)
    {

        // The split is at 0.5: a gender of 0.3 gives SEX_MALE, while 0.5 or 0.9 gives SEX_FEMALE.
        if (gender < 0.5) { _CurrentSex = ProfilePicParts.Sex.SEX_MALE; }
        else { _CurrentSex = ProfilePicParts.Sex.SEX_FEMALE; }

        switch (speciesID)
        {
            case 0:
                ProfilePicHuman proPicHuman = new ProfilePicHuman();
                return proPicHuman.Generate(npcSavePath, _CurrentSex);
            case 1:
                ProfilePicRigellian proPicRigellian = new ProfilePicRigellian();
                return proPicRigellian.Generate(npcSavePath);
            case 2:
                ProfilePicGeldar proPicGeldar = new ProfilePicGeldar();
                return proPicGeldar.Generate(npcSavePath);
            case 3:
                ProfilePicXxthxx proPicXxthxx = new ProfilePicXxthxx();
                return proPicXxthxx.Generate(npcSavePath);
            case 4:
                //emoid
                ProfilePicEmoid proPicEmoid = new ProfilePicEmoid();
                return proPicEmoid.Generate(npcSavePath, _CurrentSex);
            case 5:
                ProfilePicGelatinoid proPicGelatinoid = new ProfilePicGelatinoid();
                return proPicGelatinoid.Generate(npcSavePath);
            case 6:
                ProfilePicPesces proPicPesces = new ProfilePicPesces();
                return proPicPesces.Generate(npcSavePath);
            case 7:
                //krongian
                ProfilePicKrongian proPicKrongian = new ProfilePicKrongian();
                return proPicKrongian.Generate(npcSavePath, _CurrentSex);
            // Any number outside 0 to 7, negative ones included, falls back to a human picture.
            default:
                ProfilePicHuman proPicHumanDefault = new ProfilePicHuman();
                return proPicHumanDefault.Generate(npcSavePath, _CurrentSex);
        }
    }
}
