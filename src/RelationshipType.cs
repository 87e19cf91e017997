/// <summary>
/// Values of Character.RelationshipStatus: 0 single and looking, 1 single and not looking, 2 in a
/// relationship.
/// </summary>
public enum RelationshipType
{
    seeking = 0,
    notSeeking = 1,
    dating = 2
}
