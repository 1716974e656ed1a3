/// <summary>
/// Shared part of SaveProfileUtil and LoadProfileUtil: both write and read every profile value
/// under a name prefixed by m_completePath, so the same value name stays apart in different
/// sections. The path starts empty, which puts every value at the top level.
/// </summary>
public class BaseSerialiseProfileUtil
{
	protected string m_completePath = string.Empty;
}
