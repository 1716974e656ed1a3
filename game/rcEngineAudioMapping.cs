using System;
using System.Collections.Generic;

/// <summary>
/// Maps each engine sound set to the resource path of its prefab (the object that carries
/// rcCrossFadeEngineSFX and its loops), and steps through the real engines for the garage's audio
/// debug menu. The audio manager holds one as an inspector field.
/// </summary>
[Serializable]
public class rcEngineAudioMapping
{
	/// <summary>
	/// Resources folder holding one prefab per engine, named after the EngineAudio value.
	/// </summary>
	public string m_EnginePrefabFolder = "Audio/Engines";

	/// <summary>
	/// The engines that have a sound set of their own; the Unset cache slots are left out.
	/// </summary>
	private static readonly EngineAudio[] s_RealEngines = buildRealEngines();

	private static EngineAudio[] buildRealEngines()
	{
		Array all = Enum.GetValues(typeof(EngineAudio));
		List<EngineAudio> engines = new List<EngineAudio>();
		foreach (EngineAudio engine in all)
		{
			if (!isUnset(engine))
			{
				engines.Add(engine);
			}
		}
		return engines.ToArray();
	}

	private static bool isUnset(EngineAudio zEngine)
	{
		return zEngine == EngineAudio.UnsetPlayer || zEngine == EngineAudio.UnsetCpu1 || zEngine == EngineAudio.UnsetCpu2;
	}

	/// <summary>
	/// Resource path of the engine's prefab, e.g. "Audio/Engines/Maserati". The Unset slots have no
	/// prefab of their own and give null.
	/// </summary>
	public string GetFilePath(EngineAudio zEngine)
	{
		if (isUnset(zEngine))
		{
			return null;
		}
		return m_EnginePrefabFolder + "/" + zEngine.ToString();
	}

	/// <summary>
	/// The next real engine, wrapping from the last back to the first. An Unset slot gives the
	/// first engine.
	/// </summary>
	public EngineAudio DebugGetNextEngine(EngineAudio zEngine)
	{
		int index = Array.IndexOf(s_RealEngines, zEngine);
		if (index < 0)
		{
			return s_RealEngines[0];
		}
		return s_RealEngines[(index + 1) % s_RealEngines.Length];
	}

	/// <summary>
	/// The previous real engine, wrapping from the first to the last. An Unset slot gives the last
	/// engine.
	/// </summary>
	public EngineAudio DebugGetPreviousEngine(EngineAudio zEngine)
	{
		int index = Array.IndexOf(s_RealEngines, zEngine);
		if (index < 0)
		{
			return s_RealEngines[s_RealEngines.Length - 1];
		}
		return s_RealEngines[(index + s_RealEngines.Length - 1) % s_RealEngines.Length];
	}
}
