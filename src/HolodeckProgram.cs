/// <summary>
/// A group activity that also records a program type string.
/// </summary>
public class HolodeckProgram : GroupActivity
{
    public string ProgramType;
}
