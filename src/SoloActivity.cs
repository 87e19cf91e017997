/// <summary>
/// An activity type that adds no members to its Activity base.
/// </summary>
public class SoloActivity : Activity
{
}
