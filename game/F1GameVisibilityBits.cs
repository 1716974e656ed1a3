using System;

/// <summary>
/// Surface flags of a sector map sector, one bit each, in the layout rcSectorMapSector.viewBits
/// packs them: track 1, grass 2, gravel 4, sand 8, rumble strip 16, pavement 32.
/// </summary>
[Flags]
public enum F1GameVisibilityBits
{
	Track		= 1 << 0,
	Grass		= 1 << 1,
	Gravel		= 1 << 2,
	Sand		= 1 << 3,
	RumbleStrip	= 1 << 4,
	Pavement	= 1 << 5,
}
