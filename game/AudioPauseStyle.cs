/// <summary>
/// How the audio manager treats sound while the game is paused: not at all, by ducking the volume,
/// by the slowed "hyper real" mix used for tutorial freezes, or by silencing it.
/// </summary>
public enum AudioPauseStyle
{
	NotPaused,
	DuckVolume,
	HyperReal,
	Silence,
}
