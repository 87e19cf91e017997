// Stand-in for the store SDK's wrapper type ManagedSteam.Steam: not the SDK. There is no store
// here; it keeps the achievements unlocked in this process.
using System.Collections.Generic;

namespace ManagedSteam
{
	public class Steam
	{
		readonly HashSet<string> unlocked = new HashSet<string>();

		public static Steam Initialize() { return new Steam(); }

		public bool UnlockAchievement(string name) { return unlocked.Add(name); }

		public bool IsAchievementUnlocked(string name) { return unlocked.Contains(name); }
	}
}
