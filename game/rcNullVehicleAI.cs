/// <summary>
/// An AI that does nothing: it reports the Null type, ignores every call and returns zero line
/// time.
/// </summary>
public class rcNullVehicleAI : rcIVehicleAI
{
	public	rcVehicle_HModel.AIType	GetAIType()
	{
		return rcVehicle_HModel.AIType.Null;
	}

	public	void					Initialise(rcVehicleAI_Init zInit)
	{}

	public	void					UpdateManual(float zRealDT, float deltaTime)
	{}

	public	void					UpdateFixed(float zDT)
	{}

	public	float					GetCurDrivingLineTimeM()
	{
		return 0.0f;
	}
}
