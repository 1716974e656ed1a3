// Stand-in for the Prime31 plug-ins' error report (headless stand-in).
namespace Prime31
{
	public class P31Error
	{
		public string message;

		public P31Error(string zMessage)
		{
			message = zMessage;
		}

		public override string ToString()
		{
			return message;
		}
	}
}
