/// <summary>
/// Declares a qualifying screen class with no members.
/// </summary>
public class rcScreen_GoQualify
{
}
