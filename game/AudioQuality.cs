/// <summary>
/// Engine sound quality picked by rcQualityController for the device: low, standard and high
/// definition. The audio manager keys its engine loading settings on it.
/// </summary>
public enum AudioQuality
{
	AudioQualityLow,
	AudioQualitySD,
	AudioQualityHD,
}
