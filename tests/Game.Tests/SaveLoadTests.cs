/*
 * Tests saving and loading. A save must write every container, and the next load must read the
 * values back. Seven of the files must be stored encrypted, and their loaders must reject plain
 * XML. Save-as must copy the game and its profile pictures and then become the current game. A
 * save into a missing folder must return false. Reload rebuilds the main scene and steps the
 * engine once, so GameMain's start loads whichever save CurrentGame names.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
	/// <summary>
	/// The save files that must be stored encrypted.
	/// </summary>
	static readonly string[] Encrypted = { "station.xml", "player.xml", "spacebook.xml", "spacebook_messages.xml", "relationships.xml", "events.xml", "careerscape.xml" };

	static GameMain Reload()
	{
		GameMain main = Stage.MainScene();
		Engine.Step();
		return main;
	}

	[Fact]
	public void SaveGameWritesEveryContainerAndTheNextLoadReadsThemBack()
	{
		GameMain main = Play.Load();
		main.theStation.TurnsTaken = 42;
		main.thePlayer.WealthKarmaCreds = 4321;
		// Uses the shorter overloads of the post and message calls, so only the values checked
		// after reload are set.
		main.spacebook.AddStatusOrWallPost(0, 0, -1, Spacebook.statusCategories.none, "Job", 1);
		main.spacebookMessages.SendMessage(0, 1, new[] { 1 });
		main.npcs.GetNPC(1).WealthKarmaCreds = 777;
		main.relationships.GetRelationship(0, 1).timesDated = 3;
		main.events.Events.Add(new SocialEvent { ID = 9, HostedBy = 2 });
		main.stationJobRecords.GetJobNPC(5).JobID = 3;
		main.playerTutorialProgress.preTutorialStep = 4;
		// Adds a skill at level 3 with 30 XP. After reload it must not report a level-up, so the
		// saved XP and level have to be read back consistently.
		main.thePlayer.mySkills.Add(new CharacterSkill { SkillID = 12, SkillLevel = 3, SkillXP = 30 });

		Assert.True(main.SaveGame());
		GameMain loaded = Reload();

		Assert.Equal(42, loaded.theStation.TurnsTaken);
		Assert.Equal(4321, loaded.thePlayer.WealthKarmaCreds);
		Assert.Equal("Job", loaded.spacebook.StatusesAndWallPosts.Single().TargetType);
		Assert.Equal(1, loaded.spacebookMessages.Messages.Single().ReceiverID);
		Assert.Equal(777, loaded.npcs.GetNPC(1).WealthKarmaCreds);
		Assert.Equal(3, loaded.relationships.GetRelationship(0, 1).timesDated);
		Assert.Equal(2, loaded.events.Events.Single().HostedBy);
		Assert.Equal(3, loaded.stationJobRecords.GetJobNPC(5).JobID);
		Assert.Equal(4, loaded.playerTutorialProgress.preTutorialStep);
		Assert.False(loaded.thePlayer.mySkills.Single(s => s.SkillID == 12).HasLevelledUp());
	}

	[Fact]
	public void SavesAreEncryptedAndDecryptBackToTheExactXml()
	{
		GameMain main = Play.Load();
		// A name with an accented letter and an emoji, so the round trip must keep multi-byte
		// characters, including one encoded as a UTF-16 surrogate pair.
		main.thePlayer.FirstName = "ZOË 🚀";
		main.SaveGame();

		foreach (string file in Encrypted)
		{
			string stored = File.ReadAllText(Play.SaveFile(file));
			// The stored text must not begin with "<", so it cannot be plain XML.
			Assert.False(stored.StartsWith("<"), file);
			Assert.StartsWith("<?xml", Utility.DecryptXML(stored));
			// Re-encrypting the decrypted text must give the stored text back exactly, so the same
			// XML always encrypts to the same string.
			Assert.Equal(stored, Utility.EncryptXML(Utility.DecryptXML(stored)));
		}
		Assert.Equal("ZOË 🚀", main.thePlayer.Load(Play.SaveFile("player.xml")).FirstName);
	}

	[Fact]
	public void LoadersRejectPlainXml()
	{
		GameMain main = Play.Load();
		foreach (string file in Encrypted)
			File.WriteAllText(Play.SaveFile(file), Utility.DecryptXML(File.ReadAllText(Play.SaveFile(file))));

		// Each loader must throw InvalidOperationException on plain XML rather than read it.
		Assert.Throws<InvalidOperationException>(() => main.theStation.Load(Play.SaveFile("station.xml")));
		Assert.Throws<InvalidOperationException>(() => main.thePlayer.Load(Play.SaveFile("player.xml")));
		Assert.Throws<InvalidOperationException>(() => main.spacebook.Load(Play.SaveFile("spacebook.xml")));
		Assert.Throws<InvalidOperationException>(() => main.spacebookMessages.Load(Play.SaveFile("spacebook_messages.xml")));
		Assert.Throws<InvalidOperationException>(() => main.relationships.Load(Play.SaveFile("relationships.xml")));
		Assert.Throws<InvalidOperationException>(() => main.events.Load(Play.SaveFile("events.xml")));
		Assert.Throws<InvalidOperationException>(() => main.stationJobRecords.Load(Play.SaveFile("careerscape.xml")));
	}

	[Fact]
	public void SaveAsCopiesTheGameAndItsProfilePicturesAndLaterSavesGoThere()
	{
		GameMain main = Play.Load();
		string oldFolder = Path.GetDirectoryName(Play.SaveFile("player.xml"));
		string name = PlayerPrefs.GetString("CurrentGame") + "-as";

		// Save-as switches CurrentGame to the new name, so the plain SaveGame call that follows
		// writes into the new folder.
		Assert.True(main.SaveGame(name));
		main.thePlayer.WealthKarmaCreds = 999;
		main.SaveGame();

		string folder = Path.Combine(Play.SaveRoot, name);
		Assert.Equal(name, PlayerPrefs.GetString("CurrentGame"));
		// The new folder must hold the same file names as the old one, and the same holds for the
		// ProfilePics folders.
		Assert.Equal(Directory.GetFiles(oldFolder).Select(Path.GetFileName).OrderBy(f => f), Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
		Assert.Equal(Directory.GetFiles(Path.Combine(oldFolder, "ProfilePics")).Select(Path.GetFileName).OrderBy(f => f),
			Directory.GetFiles(Path.Combine(folder, "ProfilePics")).Select(Path.GetFileName).OrderBy(f => f));
		Assert.Equal(999, main.thePlayer.Load(Path.Combine(folder, "player.xml")).WealthKarmaCreds);
		// The old save keeps its earlier wealth, because the later save went only to the new
		// folder.
		Assert.NotEqual(999, main.thePlayer.Load(Path.Combine(oldFolder, "player.xml")).WealthKarmaCreds);
	}

	[Fact]
	public void ASaveThatCannotBeWrittenReturnsFalse()
	{
		GameMain main = Play.Load();
		// Deletes the whole current save folder, so SaveGame must report failure with false.
		Directory.Delete(Path.GetDirectoryName(Play.SaveFile("player.xml")), true);

		Assert.False(main.SaveGame());
	}
}
