/// <summary>
/// A group activity type that adds nothing to its Activity base.
/// </summary>
public class GroupActivity : Activity
{
}
