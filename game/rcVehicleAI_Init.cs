/// <summary>
/// Base for AI init data: placeable settings and car type.
/// </summary>
public abstract class rcVehicleAI_Init
{
	public rcPlaceable_Vehicle m_Settings;
	public rtmCar.CarTypes m_CarType;
}
