// Stand-in for the Google Analytics v3 plug-in's exception hit builder (headless stand-in).
public class ExceptionHitBuilder : HitBuilder<ExceptionHitBuilder>
{
	public ExceptionHitBuilder SetExceptionDescription(string zValue)
	{
		return Set("ExceptionDescription", zValue);
	}

	public ExceptionHitBuilder SetFatal(bool zValue)
	{
		return Set("Fatal", zValue);
	}
}
