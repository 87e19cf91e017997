using System.Collections.Generic;
using System.IO;

/// <summary>
/// Seed names for NPCs, and the letter sets NPCUtilities builds random names from.
/// </summary>
public static class ScifiNameGenerator
{
	public static readonly string _upperConsonants = "BCDFGHJKLMNPQRSTVWXZ";
	public static readonly string _lowerVowels = "aeiou";
	public static readonly string _lowerConsonants = "bcdfghjklmnpqrstvwxz";

	/// <summary>
	/// Reads one name per line, "First [Last...]". Carriage returns and blank lines are dropped.
	/// Every call returns a new list, so callers may remove from it freely.
	/// </summary>
	public static List<string> LoadSeedNPCNames(string path)
	{
		List<string> names = new List<string>();
		foreach (string line in File.ReadAllLines(path))
		{
			string name = line.Replace("\r", "").Trim();
			if (name.Length > 0)
				names.Add(name);
		}
		return names;
	}
}
