/// <summary>
/// A group activity kind stored in its own XML collection.
/// </summary>
public class RareActivity : GroupActivity
{
}
