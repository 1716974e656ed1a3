// Stand-in for the Google Analytics v3 plug-in's event hit builder (headless stand-in).
public class EventHitBuilder : HitBuilder<EventHitBuilder>
{
	public EventHitBuilder SetEventCategory(string zValue)
	{
		return Set("EventCategory", zValue);
	}

	public EventHitBuilder SetEventAction(string zValue)
	{
		return Set("EventAction", zValue);
	}

	public EventHitBuilder SetEventLabel(string zValue)
	{
		return Set("EventLabel", zValue);
	}

	public EventHitBuilder SetEventValue(long zValue)
	{
		return Set("EventValue", zValue);
	}
}
