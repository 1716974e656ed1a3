/// <summary>
/// Strength of the reverb zone the audio manager places around the listener, from off to high.
/// </summary>
public enum ReverbLevel
{
	Reverb_Off,
	Reverb_Low,
	Reverb_Medium,
	Reverb_High,
}
