/// <summary>
/// A marker interface with no members to implement.
/// </summary>
public interface IScrollPage
{
}
