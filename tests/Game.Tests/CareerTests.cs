/*
 * Covers promotions through ApplyForPromotion, which returns an outcome code. The tests expect
 * codes 1 and 3 to move the applicant into the job, and 0, 2 and 4 to leave them where they were.
 * The outcome depends on the platonic strength between the applicant and the hiring manager, on
 * whether the current job is mastered, and on the boss's bias. Helpers give the applicant and the
 * boss the same fixed attribute, and one test swaps the boss's for Bigotry.
 */
using System.Linq;
using Xunit;

public class CareerTests
{
	/// <summary>
	/// These are job IDs as used by the job records.
	/// </summary>
	const int Junior = 1, Senior = 2, ShiftLead = 5, CulturalAttache = 35;

	/// <summary>Sets how the applicant and the manager who hires for Senior and ShiftLead get on.</summary>
	static void Regard(GameMain main, Character applicant, double strength)
	{
		NPC boss = main.npcs.GetNPC(main.stationJobRecords.GetBossofJob(Senior));
		boss.fixedAttribute.Attrib = Character.FixedAttribIndex.Quirkiness;
		Relationship r = main.relationships.GetRelationship(applicant.ID, boss.ID);
		r.isSpacebookFriends = true;
		// Both records get the same value, so the regard reads the same from either side.
		r.Character1Record.PlatonicStrength = strength;
		r.Character2Record.PlatonicStrength = strength;
	}

	static NPC Applicant(GameMain main)
	{
		// The applicant is the first NPC recorded in the Junior job.
		NPC npc = main.npcs.GetNPC(main.stationJobRecords.GetWorkersJob(Junior).First());
		npc.fixedAttribute.Attrib = Character.FixedAttribIndex.Quirkiness;
		// Happiness starts at 0, so rejection costs show directly: -15, then -45.
		npc.Happiness = 0;
		return npc;
	}

	[Fact]
	public void APromotionGivesThePlayerTheNewJobAndRank()
	{
		GameMain main = Play.Load();
		Player player = main.thePlayer;
		Regard(main, player, 50);
		player.myJob.isMaster = true;
		int happiness = player.Happiness;

		Play.InFrame(() => player.ApplyForPromotion(Senior));

		Assert.Equal(Senior, player.myJob.JobID);
		Assert.Equal(main.jobs.getJob(Senior).Rank, player.CareerRank);
		Assert.Equal(happiness + 10, player.Happiness);
		Assert.False(player.getMyJobRecord(Junior).IsCurrentJob);
	}

	[Theory]
	[InlineData(-40, true, 0)]
	[InlineData(50, false, 2)]
	[InlineData(50, true, 3)]
	[InlineData(95, false, 1)]
	public void TheHiringManagersRegardAndTheRequirementsDecideTheOutcome(double strength, bool mastered, int outcome)
	{
		GameMain main = Play.Load();
		NPC applicant = Applicant(main);
		Regard(main, applicant, strength);
		applicant.myJob.isMaster = mastered;

		Assert.Equal(outcome, applicant.ApplyForPromotion(Senior));
		Assert.Equal(outcome == 1 || outcome == 3 ? Senior : Junior, applicant.myJob.JobID);
	}

	[Fact]
	public void ABossBiasedAgainstTheApplicantsSpeciesTurnsThemDown()
	{
		GameMain main = Play.Load();
		NPC applicant = Applicant(main);
		Regard(main, applicant, 95);
		NPC boss = main.npcs.GetNPC(main.stationJobRecords.GetBossofJob(Senior));
		boss.fixedAttribute.Attrib = Character.FixedAttribIndex.Bigotry;
		// spareID names the species the Bigotry attribute is aimed at, here the applicant's own.
		boss.fixedAttribute.spareID = applicant.SpeciesID;

		Assert.Equal(4, applicant.ApplyForPromotion(Senior));
		Assert.Equal(Junior, applicant.myJob.JobID);
	}

	[Fact]
	public void EachRejectionForAJobCostsMoreThanTheLast()
	{
		GameMain main = Play.Load();
		NPC applicant = Applicant(main);
		Regard(main, applicant, -40);
		Relationship withBoss = main.relationships.GetRelationship(applicant.ID, main.stationJobRecords.GetBossofJob(Senior));

		applicant.ApplyForPromotion(Senior);
		// The first rejection takes strength from -40 to -50 and happiness from 0 to -15. The
		// second takes 20 more (-70) and 30 more (-45), twice the first cost.
		Assert.Equal(-50, withBoss.Strength);
		Assert.Equal(-15, applicant.Happiness);

		applicant.ApplyForPromotion(Senior);
		Assert.Equal(-70, withBoss.Strength);
		Assert.Equal(-45, applicant.Happiness);
		Assert.Equal(2, applicant.getMyJobRecord(Senior).TimesRejected);
	}

	[Fact]
	public void ARejectionNeverMovesTheApplicantIntoTheJobTheyWereRefused()
	{
		GameMain main = Play.Load();
		NPC applicant = Applicant(main);
		Regard(main, applicant, -40);
		Assert.Equal(0, applicant.ApplyForPromotion(ShiftLead));
		Regard(main, applicant, 95);
		Assert.Equal(1, applicant.ApplyForPromotion(Senior));
		Regard(main, applicant, -40);

		// A rejection after a promotion leaves the applicant in Senior and does not put them back
		// in Junior.
		Assert.Equal(0, applicant.ApplyForPromotion(ShiftLead));

		Assert.Equal(Senior, applicant.myJob.JobID);
	}

	[Fact]
	public void TheBossOfAJobIsTheManagerOfItsBossJobNotAnyoneElseInIt()
	{
		GameMain main = Play.Load();
		int manager = main.stationJobRecords.GetBossofJob(Senior);
		// This puts the applicant at the front of the records as a ShiftLead holder who is not the
		// boss; the lookup must still return the flagged manager.
		main.stationJobRecords.stationJobRecords.Insert(0, new NPCStationJobRecord { JobID = ShiftLead, NPCID = Applicant(main).ID });

		Assert.Equal(manager, main.stationJobRecords.GetBossofJob(Senior));
		Assert.Contains(main.stationJobRecords.stationJobRecords, r => r.NPCID == manager && r.JobID == ShiftLead && r.isBoss);
		// A job with no boss job gives -1.
		Assert.Equal(-1, main.stationJobRecords.GetBossofJob(CulturalAttache));
	}

	[Fact]
	public void ReachingTheJobsXPGoalMakesThePlayerItsMaster()
	{
		GameMain main = Play.Load();
		Player player = main.thePlayer;
		// The first reward leaves the player one XP short of the goal, and the later reward of 1
		// reaches it exactly (for example 99 and then 1 when XPNeeded is 100).
		Reward work = new Reward { Type = "Job", ID = -1, Value = player.myJob.XPNeeded - 1 };

		player.DoRewards(new[] { work }.ToList(), "Work");
		player.CheckJobsProgress();
		Assert.False(player.myJob.isMaster);

		work.Value = 1;
		player.DoRewards(new[] { work }.ToList(), "Work");
		Play.InFrame(player.CheckJobsProgress);
		Assert.True(player.myJob.isMaster);
		Assert.True(player.MasterOfRankJob(0));
	}
}
