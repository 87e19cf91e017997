/*
 * Tests NPC name generation. New NPCs take unused full names from the female or male seed list to
 * match their gender. Once both lists are marked as used up, names are made up instead. Special
 * crew keep a title as their first name. UnityEngine.Random is seeded in each test so the
 * generated names repeat from run to run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class NameTests
{
	static List<string> Names(string file)
	{
		return ScifiNameGenerator.LoadSeedNPCNames(Path.Combine(Application.streamingAssetsPath, file));
	}

	static void AssertMadeUp(string name)
	{
		// A made-up name is one capital consonant, then one or two vowel-consonant pairs, then an
		// optional vowel. For example, "Bak" and "Mizafe" both match.
		Assert.Matches("^[BCDFGHJKLMNPQRSTVWXZ]([aeiou][bcdfghjklmnpqrstvwxz]){1,2}[aeiou]?$", name);
	}

	[Fact]
	public void NewNpcsTakeUnusedNamesFromTheListOfTheirGender()
	{
		GameMain main = Play.Load();
		List<string> female = Names("name_generator_f.txt");
		List<string> male = Names("name_generator_m.txt");
		// Each seed file must hold exactly 20 full names.
		Assert.Equal(20, female.Count);
		Assert.Equal(20, male.Count);
		List<string> taken = main.npcs.NPCs.Select(n => n.GetFullName()).ToList();
		UnityEngine.Random.seed = 0;

		for (int i = 0; i < 30; i++)
		{
			NPC npc = new NPC();
			npc.Generate(null, false);
			string name = npc.FirstName + " " + npc.LastName;
			// Names outside both lists are made-up names and are not checked against the lists.
			if (female.Contains(name) || male.Contains(name))
			{
				// A Gender above 0.5 must draw from the female list, and any other value from the
				// male list. A listed name must also be new to the station.
				Assert.Equal(npc.Gender > 0.5f, female.Contains(name));
				Assert.DoesNotContain(name, taken);
			}
			taken.Add(name);
		}
		// Across 30 new NPCs, at least one name comes from each list.
		Assert.Contains(taken.Skip(main.npcs.NPCs.Count), name => female.Contains(name));
		Assert.Contains(taken.Skip(main.npcs.NPCs.Count), name => male.Contains(name));
	}

	[Fact]
	public void WhenTheListsAreUsedUpNamesAreMadeUp()
	{
		GameMain main = Play.Load();
		// Marks all 20 indices of both lists as used, so every new NPC has to get a made-up name.
		main.theStation.femaleNamesUsed.AddRange(Enumerable.Range(0, 20));
		main.theStation.maleNamesUsed.AddRange(Enumerable.Range(0, 20));
		UnityEngine.Random.seed = 5;

		for (int i = 0; i < 4; i++)
		{
			NPC npc = new NPC();
			npc.Generate(null, false);
			AssertMadeUp(npc.FirstName);
			AssertMadeUp(npc.LastName);
		}
	}

	[Fact]
	public void SpecialCrewNamesKeepTheirTitleAsFirstName()
	{
		GameMain main = Play.Load();
		UnityEngine.Random.seed = 2;

		NPC ambassador = main.npcUtilities.CreateAmbassadorNPC(false);
		// The ambassador's first name is the title, and the last name is made up.
		Assert.Equal("Ambassador", ambassador.FirstName);
		AssertMadeUp(ambassador.LastName);
		NPC officer = main.npcUtilities.CreateCrewNPC("Raker");
		// A given crew name follows the title Officer in the full name.
		Assert.Equal("Officer Raker", officer.GetFullName());
	}
}
