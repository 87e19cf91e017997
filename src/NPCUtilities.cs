/*
 * Builds new NPCs while the game runs and registers each one with the shared state reached through
 * GameMain.Instance: the NPC list, station job records, relationships and the spacebook read
 * marker. The creators share one pattern. Each takes the next ID from the list count, generates
 * the character, records its job, adds it to the list and adds a station job record. It then links
 * the NPC to the job's workers and boss, places it under the NPCParent object and usually starts a
 * coroutine that loads its profile picture. Starting that coroutine is why the class is a
 * MonoBehaviour. RandomString supplies the invented names used for ambassadors and crew.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class NPCUtilities : MonoBehaviour {

	/// <summary>
	/// Shortcut that always loads the profile picture.
	/// </summary>
	public NPC CreateSpecificNPC(string name, float gender, int species, int jobID)
	{
		return CreateSpecificNPC(name, gender, species, jobID, true);
	}

	public NPC CreateSpecificNPC(string name, float gender, int species, int jobID, bool pic)
	{
		NPC n = new NPC();
		// The ID is the list count plus one, so it stays unique only while IDs run 1..Count
		// without gaps. Each NPC must be in the list before the next one is created.
		n.ID = GameMain.Instance.npcs.NPCs.Count+1;

		// A species of -1 rolls x from 0..99: 0-39 Human (40%); 40-69 Tigerfolk when gender is at
		// least .5, Horsefolk otherwise (30%, both bands map the same way); 70-79 Mouseman; 80-84
		// Snow; 85-89 Cat; 90-94 Mimic; 95-99 Succubus. Example: x = 60 with gender 0.7 gives
		// Tigerfolk.
		if(species == -1)
		{
			int x = Random.Range(0,100);
			if(x < 40)
				species = (int)(Character.SpeciesType.Human);
			else if(x >= 40 && x < 55)
			{
				if(gender >= .5f)
					species = (int)(Character.SpeciesType.Tigerfolk);
				else
					species = (int)(Character.SpeciesType.Horsefolk);
			}
			else if(x >= 55 && x < 70)
			{
				if(gender < .5f)
					species = (int)(Character.SpeciesType.Horsefolk);
				else
					species = (int)(Character.SpeciesType.Tigerfolk);
			}
			else if(x >= 70 && x < 80)
				species = (int)(Character.SpeciesType.Mouseman);
			else if(x >= 80 && x < 85)
				species = (int)(Character.SpeciesType.Snow);
			else if (x >= 85 && x < 90)
				species = (int)(Character.SpeciesType.Cat);
			else if (x >= 90 && x < 95)
				species = (int)(Character.SpeciesType.Mimic);
			else if (x >= 95 && x < 100)
				species = (int)(Character.SpeciesType.Succubus);
		}

		n.Generate(name,gender, species, pic);
		n.SpecialCharacter = true;

		//set latest wallpost in spacebook
		n.mySpacebook.LastStatusRead = GameMain.Instance.spacebook.StatusesAndWallPosts.Count-1;

		// Every NPC made here ends up with Chattiness as its fixed attribute kind, whatever it
		// held after Generate.
		n.fixedAttribute.Attrib = Character.FixedAttribIndex.Chattiness;

		n.AddUpdatePersonalJobRecord(jobID, true);

		GameMain.Instance.npcs.NPCs.Add(n);

		//adding to current job record

		Job j = GameMain.Instance.jobs.getJob(jobID);

		NPCStationJobRecord njr = new NPCStationJobRecord();
		njr.JobID = jobID;
		njr.NPCID = n.ID;

		// An NPC in a top-level job is recorded as a boss and as its own boss. Otherwise its boss
		// is looked up from the existing records for that job.
		njr.isBoss = j.isCategoryTopLevel;
		
		if(j.isCategoryTopLevel)
			njr.MyBossID = n.ID;
		else
			njr.MyBossID = GameMain.Instance.stationJobRecords.GetBossofJob(jobID);
		
		GameMain.Instance.stationJobRecords.stationJobRecords.Add(njr);

		//relationship will be only for between this npc and all the workers inside the job
		System.Collections.Generic.List<int> workersAndBossID = GameMain.Instance.stationJobRecords.GetWorkersJob(jobID);
		workersAndBossID.Add(GameMain.Instance.stationJobRecords.GetBossofJob(jobID));

		// Entries of 0 are skipped, and so is the new NPC's own ID, so it is never related to
		// itself.
		for(int i = 0; i < workersAndBossID.Count; i++)
		{
			if(workersAndBossID[i] == 0)
				continue;

			if(workersAndBossID[i] != n.ID)
			{
				GameMain.Instance.relationships.AddRelationship(n.ID, workersAndBossID[i],true ,true);
			}
		}


		n.BringMeToLife(GameObject.Find("NPCParent"));

		// With pic false, no profile texture is loaded.
		if(pic)
			StartCoroutine(n.LoadProfileTextureIntoMemory(GameMain.Instance.savefullpath));

		return n;
	}

	public NPC CreateGenericJobNPC(int jobID)
	{
		NPC n = new NPC();
		n.ID = GameMain.Instance.npcs.NPCs.Count+1;

		// Generic NPCs get a generated name and species and, unlike the other creators, are not
		// flagged as special characters.
		n.Generate(null, true);

		//set latest entry to read in spacebook
		n.mySpacebook.LastStatusRead = GameMain.Instance.spacebook.StatusesAndWallPosts.Count-1;

		n.AddUpdatePersonalJobRecord(jobID, true);

		GameMain.Instance.npcs.NPCs.Add(n);

		//adding to current job record

		Job j = GameMain.Instance.jobs.getJob(jobID);

		NPCStationJobRecord njr = new NPCStationJobRecord();
		njr.JobID = jobID;
		njr.NPCID = n.ID;

		njr.isBoss = j.isCategoryTopLevel;

		if(j.isCategoryTopLevel)
			njr.MyBossID = n.ID;
		else
			njr.MyBossID = GameMain.Instance.stationJobRecords.GetBossofJob(jobID);

		GameMain.Instance.stationJobRecords.stationJobRecords.Add(njr);

		//relationship will be only for between this npc and all the workers inside the job
		System.Collections.Generic.List<int> workersAndBossID = GameMain.Instance.stationJobRecords.GetWorkersJob(jobID);
		workersAndBossID.Add(GameMain.Instance.stationJobRecords.GetBossofJob(jobID));

		for(int i = 0; i < workersAndBossID.Count; i++)
		{
			//skip
			if(workersAndBossID[i] == 0)
				continue;

			if(workersAndBossID[i] != n.ID)
			{
				GameMain.Instance.relationships.AddRelationship(n.ID, workersAndBossID[i],true ,true);

			}
		}

		n.BringMeToLife(GameObject.Find("NPCParent"));
		StartCoroutine(n.LoadProfileTextureIntoMemory(GameMain.Instance.savefullpath));

		return n;

	}

	public NPC CreateGenericSameJobNPC()
	{
		// Creates a generic NPC in the player's current job.
		int jobID = GameMain.Instance.thePlayer.myJob.JobID;
		return CreateGenericJobNPC(jobID);
	}

	public NPC CreateAmbassadorNPC(bool omega)
	{
		//create an ambassador
		NPC npc = new NPC ();
		
		// Ambassadors always take this job and are recorded as their own boss, without checking
		// the job's category.
		int jobID = 37;
		
		

		npc.ID = GameMain.Instance.npcs.NPCs.Count + 1;
		
		// The name is "Ambassador " plus a 3- to 5-letter invented name, since Range(3,6) excludes
		// 6.
		npc.Generate ("Ambassador " + GenerateAName(UnityEngine.Random.Range(3,6)), true);
		npc.SpecialCharacter = true;
		npc.AllowedOmegaBar = omega;
		npc.isAmbassador = true;
		

		npc.CurrentLocation = ((int)NPC.Locations.Douglas);
		
		npc.AddUpdatePersonalJobRecord (jobID, true);
		
		//set latest entry to read in spacebook
		npc.mySpacebook.LastStatusRead = GameMain.Instance.spacebook.StatusesAndWallPosts.Count-1;

		GameMain.Instance.npcs.NPCs.Add (npc);
		
		NPCStationJobRecord njr = new NPCStationJobRecord ();
		njr.JobID = jobID;
		njr.MyBossID = npc.ID;
		njr.NPCID = npc.ID;
		njr.isBoss = true;
		
		GameMain.Instance.stationJobRecords.stationJobRecords.Add (njr);
		
		//relationship will be only for between this npc and all the workers inside the job
		List<int> workersAndBossID = GameMain.Instance.stationJobRecords.GetWorkersJob (jobID);
		workersAndBossID.Add (GameMain.Instance.stationJobRecords.GetBossofJob (jobID));
		
		for (int i = 0; i < workersAndBossID.Count; i++) {
			if (workersAndBossID [i] == 0)
				continue;
			
			if (workersAndBossID [i] != npc.ID) {
				GameMain.Instance.relationships.AddRelationship (npc.ID, workersAndBossID [i], true, true);
			}
		}
		
		npc.BringMeToLife (GameObject.Find ("NPCParent"));

		StartCoroutine(npc.LoadProfileTextureIntoMemory(GameMain.Instance.savefullpath));
		
		return npc;
	}

	public NPC CreateCrewNPC()
	{
		return CreateCrewNPC(GenerateAName(Random.Range(3,6)));
	}

	public NPC CreateCrewNPC(string name)
	{
		NPC npc = new NPC();
		
		int jobID = 38;

		npc.ID = GameMain.Instance.npcs.NPCs.Count+1;
		// Random.Range(0,2) with ints yields 0 or 1, so crew gender is always one of the two
		// extremes; species is always Human.
		npc.Generate("Officer "+name, Random.Range(0,2), (int)(Character.SpeciesType.Human), true);
		npc.SpecialCharacter = true;
		npc.isAmbassador = false;
		npc.AllowedOmegaBar = true;
		npc.CurrentLocation = (int)(NPC.Locations.MainStreet);
		
		
		npc.AddUpdatePersonalJobRecord(jobID, true);
		
		//set latest entry to read in spacebook

		npc.mySpacebook.LastStatusRead = GameMain.Instance.spacebook.StatusesAndWallPosts.Count-1;


		GameMain.Instance.npcs.NPCs.Add(npc);
		
		NPCStationJobRecord njr = new NPCStationJobRecord();
		njr.JobID = jobID;
		njr.MyBossID = npc.ID;
		njr.NPCID = npc.ID;
		njr.isBoss = true;
		
		GameMain.Instance.stationJobRecords.stationJobRecords.Add(njr);
		
		//relationship will be only for between this npc and all the workers inside the job
		List<int> workersAndBossID = GameMain.Instance.stationJobRecords.GetWorkersJob(jobID);
		workersAndBossID.Add(GameMain.Instance.stationJobRecords.GetBossofJob(jobID));
		
		for(int i = 0; i < workersAndBossID.Count; i++)
		{
			if(workersAndBossID[i] == 0)
				continue;
			
			if(workersAndBossID[i] != npc.ID)
			{
				GameMain.Instance.relationships.AddRelationship(npc.ID, workersAndBossID[i],true ,true);
			}
		}
		
		StartCoroutine(npc.LoadProfileTextureIntoMemory(GameMain.Instance.savefullpath));
		npc.BringMeToLife(GameObject.Find("NPCParent"));
		npc.BuyItem(36);
		
		return npc;
	}

	public NPC CreateCommanderNPC()
	{
		NPC npc = new NPC();
		
		int jobID = 39;
		

		npc.ID = GameMain.Instance.npcs.NPCs.Count+1;
		// Same setup as a crew officer but with a fixed name and job, so every call creates
		// another NPC with that same name.
		npc.Generate("Commander Jickarko", Random.Range(0,2), (int)(Character.SpeciesType.Human), true);
		npc.SpecialCharacter = true;
		npc.AllowedOmegaBar = true;
		npc.isAmbassador = false;

		npc.CurrentLocation = (int)(NPC.Locations.MainStreet);

		// Points at the last post's index so that all existing statuses and wall posts count as
		// read; with no posts this is -1.
		npc.mySpacebook.LastStatusRead = GameMain.Instance.spacebook.StatusesAndWallPosts.Count-1;
		
		
		npc.AddUpdatePersonalJobRecord(jobID, true);
		

		
		GameMain.Instance.npcs.NPCs.Add(npc);
		
		NPCStationJobRecord njr = new NPCStationJobRecord();
		njr.JobID = jobID;
		njr.MyBossID = npc.ID;
		njr.NPCID = npc.ID;
		njr.isBoss = true;
		
		GameMain.Instance.stationJobRecords.stationJobRecords.Add(njr);
		
		//relationship will be only for between this npc and all the workers inside the job
		List<int> workersAndBossID = GameMain.Instance.stationJobRecords.GetWorkersJob(jobID);
		workersAndBossID.Add(GameMain.Instance.stationJobRecords.GetBossofJob(jobID));
		
		for(int i = 0; i < workersAndBossID.Count; i++)
		{
			if(workersAndBossID[i] == 0)
				continue;
			
			if(workersAndBossID[i] != npc.ID)
			{
				GameMain.Instance.relationships.AddRelationship(npc.ID, workersAndBossID[i],true ,true);
			}
		}
		
		StartCoroutine(npc.LoadProfileTextureIntoMemory(GameMain.Instance.savefullpath));
		npc.BringMeToLife(GameObject.Find("NPCParent"));
		npc.BuyItem(36);
		
		return npc;
	}

	/// <summary>
	/// Builds a name of the given length: an uppercase consonant first, then lowercase vowels at
	/// odd positions and lowercase consonants at even ones. Size 4 gives consonant, vowel,
	/// consonant, vowel; size 0 gives an empty string.
	/// </summary>
	static string RandomString(int size)
	{
		StringBuilder builder = new StringBuilder();

		for (int i = 0; i<size; i++)
		{
			if(i == 0)
			{
				int rand = Random.Range(0, ScifiNameGenerator._upperConsonants.Length);
				builder.Append(ScifiNameGenerator._upperConsonants[rand]);
				continue;
			}
			if(i%2==1)
			{
				int rand = Random.Range(0, ScifiNameGenerator._lowerVowels.Length);
				builder.Append(ScifiNameGenerator._lowerVowels[rand]);
			}
			else
			{
				int rand = Random.Range(0, ScifiNameGenerator._lowerConsonants.Length);
				builder.Append(ScifiNameGenerator._lowerConsonants[rand]);
			}



		}
		return builder.ToString();
	}
	/// <summary>
	/// Four-letter name.
	/// </summary>
	public static string GenerateAName()
	{
		return RandomString (4);
	}

	public static string GenerateAName(int chars)
	{
		return RandomString(chars);
	}
}
