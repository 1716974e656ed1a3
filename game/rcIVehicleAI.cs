/// <summary>
/// A driver for one rcVehicle_HModel: the vehicle calls UpdateFixed every fixed step and
/// UpdateManual every frame. GetCurDrivingLineTimeM is the distance, in metres, the car has come
/// along its driving line.
/// </summary>
public interface rcIVehicleAI
{
	rcVehicle_HModel.AIType	GetAIType();

	void					Initialise(rcVehicleAI_Init zInit);

	void					UpdateManual(float zRealDT, float zDT);

	void					UpdateFixed(float zDT);

	float					GetCurDrivingLineTimeM();
}
