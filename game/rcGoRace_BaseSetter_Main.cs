/*
 * Main-carousel setter whose texture and initialisation hooks all do nothing.
 */
using UnityEngine;

public class rcGoRace_BaseSetter_Main : rcGoRace_BaseCarouselUISetter
{
	public override void LoadTextures()
	{

	}

	public override void ReleaseTextures()
	{

	}
	
	protected override void initialise(bool zDoAwake)
	{

	}
}
