/// <summary>
/// The engine sound sets the audio manager can load, one per recorded car. The three Unset values
/// name the cached slots (player, first and second rival) that PreCacheEngineAudio fills before a
/// micro game, so a vehicle asks for its slot rather than for a particular engine.
/// </summary>
public enum EngineAudio
{
	AudiR8,
	CorvetteC6,
	CorvetteOP,
	CorvetteStingray,
	Ferrari,
	Focus,
	GtMustang,
	Maserati,
	Monaro,
	MonaroCharged,
	MR2,
	Mustang,
	R32,
	Skyline,
	Subaru,
	TVR,
	Vantage,

	UnsetPlayer,
	UnsetCpu1,
	UnsetCpu2,
}
