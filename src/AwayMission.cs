/*
 * Builds two four-member away teams for a mission. SetupAwayTeams makes three temporary human NPCs
 * that share the player's job, gives each an avatar from CreateProfilePicAndAvatar and records
 * them in newNPCs. team1 is the player plus those three. team2 is filled from the player's
 * relationships, with generic same-job NPCs filling any gaps. Both lists and the dictionary only
 * grow, so each call appends to what earlier calls left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AwayMission
{
	/// <summary>
	/// Maps each temporary NPC made for team1 to its generated avatar; team2's generic NPCs are not
	/// recorded here.
	/// </summary>
	public Dictionary<NPC,PlayerAvatar> newNPCs = new Dictionary<NPC,PlayerAvatar>();
	public List<Character> team1 = new List<Character>();
	public List<Character> team2 = new List<Character>();

	public AwayMission()
	{
	}
	
	public void SetupAwayTeams()
	{
		Debug.Log("DEBUG: About to set up away teams. " + GameMain.Instance.theStation.TurnsTaken);
		// IDs restart at 1 on every call, so the three NPCs get IDs 1, 2 and 3, which also name
		// their profile pic files.
		int newNPCID = 1;
		
		NPC team1npc = new NPC();
		team1npc.ID = newNPCID;
		team1npc.isTmp = true;
		team1npc.Generate(null, false);
		team1npc.AddUpdatePersonalJobRecord(GameMain.Instance.thePlayer.myJob.JobID, true);
		// Set after Generate, so the species is Human whatever Generate chose.
		team1npc.SpeciesID = (int)Character.SpeciesType.Human;
		newNPCID++;
		PlayerAvatar team1Avatar = this.CreateProfilePicAndAvatar(team1npc);
		
		newNPCs.Add(team1npc, team1Avatar);
		
		NPC team1npc2 = new NPC();
		team1npc2.ID = newNPCID;
		team1npc2.isTmp = true;
		team1npc2.Generate(null, false);
		team1npc2.AddUpdatePersonalJobRecord(GameMain.Instance.thePlayer.myJob.JobID, true);
		team1npc2.SpeciesID = (int)Character.SpeciesType.Human;
		newNPCID++;
		PlayerAvatar team1Avatar2 = this.CreateProfilePicAndAvatar(team1npc2);
		newNPCs.Add(team1npc2, team1Avatar2);
		
		NPC team1npc3 = new NPC();
		team1npc3.ID = newNPCID;
		team1npc3.isTmp = true;
		team1npc3.Generate(null, false);
		team1npc3.AddUpdatePersonalJobRecord(GameMain.Instance.thePlayer.myJob.JobID, true);
		team1npc3.SpeciesID = (int)Character.SpeciesType.Human;
		newNPCID++;
		PlayerAvatar team1Avatar3 = this.CreateProfilePicAndAvatar(team1npc3);
		newNPCs.Add(team1npc3, team1Avatar3);
		
		team1.Add(GameMain.Instance.thePlayer);
		team1.Add(team1npc);
		team1.Add(team1npc2);
		team1.Add(team1npc3);
		
		Debug.Log("... Finished team 1 setup, now for team 2...");
		
		// Partner or best friend if one exists, otherwise a generic NPC with the same job takes
		// the slot.
		Character team2pal = GameMain.Instance.relationships.GetPartnerOrBestFriendFor(0, true);
		if (team2pal != null)
		{
			team2.Add(team2pal);
		}
		else
		{
			NPC team2npc = GameMain.Instance.npcUtilities.CreateGenericSameJobNPC();
			team2.Add(team2npc);
		}

		Character team2pal2 = GameMain.Instance.relationships.GetRandomSpacebookFriendFor(0, true);
		// A friend is used only if one is found and differs from the first pick; otherwise a
		// generic NPC fills the slot, so team2 ends with four members.
		if (team2pal2 != null && team2pal2 != team2pal)
		{
			team2.Add(team2pal2);
		}
		else
		{
			NPC team2npc2 = GameMain.Instance.npcUtilities.CreateGenericSameJobNPC();
			team2.Add(team2npc2);
		}
		
		Character team2pal3 = GameMain.Instance.relationships.GetRandomNonSpacebookFriendFor(0, true);
		if (team2pal3 != null && team2pal3 != team2pal)
		{
			team2.Add(team2pal3);
		}
		else
		{
			NPC team2npc3 = GameMain.Instance.npcUtilities.CreateGenericSameJobNPC();
			team2.Add(team2npc3);
		}
		
		NPC team2npc4 = GameMain.Instance.npcUtilities.CreateGenericSameJobNPC();
		team2.Add(team2npc4);
		
		Debug.Log("Got to end of setting up away teams.");
	}
	
	private PlayerAvatar CreateProfilePicAndAvatar(NPC npc)
	{
		// Example: with ID 2 the picture is written under the save folder as ProfilePics/2_tmp.
		string savePicPath = System.IO.Path.Combine(GameMain.Instance.savefullpath, "ProfilePics/"+ npc.ID +"_tmp");
		
		// Profile picture stuff.
		// Pic generation is outside the realms of PlayerAvatar - which is being used for NPC already in creation anyway.
		ProfilePicParts.Sex genSex;
		// Gender below 0.5 gives male, 0.5 and above gives female; e.g. 0.3 gives SEX_MALE and 0.5
		// gives SEX_FEMALE.
		if (npc.Gender < 0.5f)
		{
			genSex = ProfilePicParts.Sex.SEX_MALE;
		}
		else
		{
			genSex = ProfilePicParts.Sex.SEX_FEMALE;
		}
		ProfilePicHuman propicStuff = new ProfilePicHuman();
		propicStuff.Generate(savePicPath,genSex);
		
		PlayerAvatar npcAvatar = new PlayerAvatar();
		
		// The avatar copies the generated picture's choices by casting between enums, which relies
		// on their numeric values lining up.
		npcAvatar.mySex = (AvatarParts.Sex)genSex;
		npcAvatar.myBody = (AvatarParts.Body)propicStuff._thisUniform;
		npcAvatar.myClothingDetailColor = Color.white;
		npcAvatar.myClothingMainColor = propicStuff.uniformColor;
		npcAvatar.myFace = (AvatarParts.Face)propicStuff._thisFace;
		npcAvatar.myHair = (AvatarParts.Hair)propicStuff._thisHair;
		npcAvatar.myLipColor = propicStuff.skinColor;
		npcAvatar.mySkinColor = propicStuff.skinColor;
		npcAvatar.myHairColor = propicStuff.hairColor;
		npcAvatar.myFacialTech = AvatarParts.FacialTech.TECH_NONE;
		// The int Range excludes its upper bound, so the held object is one of the values 0 to 4.
		npcAvatar.myHeldObject = (AvatarParts.HeldObject)UnityEngine.Random.Range(0, 5);
		
		return npcAvatar;
	}
}
