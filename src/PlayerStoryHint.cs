using System;

/// <summary>
/// Serializable, so Unity can store hints in inspector fields and saved data.
/// </summary>
[Serializable]
public class PlayerStoryHint
{
	public int hintID; //Writer
	public int targetID; //The target to modify
	/// <summary>
	/// Defaults to "NPC" when no target type is given.
	/// </summary>
	public string targetType = "NPC";//Writer
}
