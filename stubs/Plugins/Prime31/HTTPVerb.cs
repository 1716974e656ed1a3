// Stand-in for the Prime31 social plug-in's request method (headless stand-in).
namespace Prime31
{
	public enum HTTPVerb
	{
		GET,
		POST,
		DELETE
	}
}
