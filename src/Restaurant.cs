/// <summary>
/// A group activity that adds a Style string to its base.
/// </summary>
public class Restaurant : GroupActivity
{
    public string Style;
}
