using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class NewGameTests
{
	[Fact]
	public void FinishCreatesTheStationCrewAndSaveThatLoadBack()
	{
		GameMain main = Play.Load();
		Assert.Equal("ALEX", main.thePlayer.FirstName);
		Assert.Equal(1, main.thePlayer.myJob.JobID);
		Assert.True(main.npcs.NPCs.Count >= 2);
		Assert.NotEmpty(main.relationships.GetSpacebookFriendIDsFor(0));
		Assert.True(File.Exists(Play.SaveFile("ProfilePics/0.png")));
		Assert.All(main.npcs.NPCs, npc => Assert.True(File.Exists(Play.SaveFile("ProfilePics/" + npc.ID + ".png"))));
	}
}
