using UnityEngine;

/// <summary>
/// The engine sound of one car: sits on the root of an engine prefab whose child AudioSources are
/// the recorded engine loops, lowest rpm first. Each update feeds the car's speed and throttle
/// (or a revving rpm) to an rcCrossFadeEngine and sets every loop's volume and pitch from it;
/// up-shifts fire the gear shift sound event.
/// </summary>
public class rcCrossFadeEngineSFX : MonoBehaviour
{
	/// <summary>
	/// Per-car choices a vehicle applies after loading its engine.
	/// </summary>
	public class CarSettings
	{
		/// <summary>
		/// Sound event fired on each up-shift; null or empty for none.
		/// </summary>
		public string gearShiftSFXName = null;
		/// <summary>
		/// Volume of the idle loop relative to the others.
		/// </summary>
		public float idleVolume = 0.6f;
	}

	/// <summary>
	/// Recording rpm (0 idle .. 1 red line) of each child loop, in child order. When it does not
	/// match the number of loops, the loops are spread evenly from idle to the red line.
	/// </summary>
	public float[] m_LoopRpms;

	private rcCrossFadeEngine m_Engine = new rcCrossFadeEngine();
	private CarSettings m_Settings = new CarSettings();
	private AudioSource[] m_AllLoops = new AudioSource[0];
	private AudioSource[] m_Loops = new AudioSource[0];
	private bool m_HighDef = true;
	private bool m_MixDownEngine = false;
	private bool m_Initialised = false;

	/// <summary>
	/// Gathers the loops and starts them silent. zHighDef false plays every other loop only, for
	/// fewer voices; zMixDownEngine plays just the loop nearest the rpm, pitched, instead of
	/// cross-fading two.
	/// </summary>
	public void InitializeEngine(bool zHighDef, bool zMixDownEngine)
	{
		m_HighDef = zHighDef;
		m_MixDownEngine = zMixDownEngine;
		// A fresh model for this instance, never one shared with the prefab it was copied from.
		m_Engine = new rcCrossFadeEngine();

		m_AllLoops = GetComponentsInChildren<AudioSource>(true);
		int used = m_HighDef ? m_AllLoops.Length : (m_AllLoops.Length + 1) / 2;
		m_Loops = new AudioSource[used];
		float[] rpms = new float[used];
		bool haveRpms = m_LoopRpms != null && m_LoopRpms.Length == m_AllLoops.Length;
		for (int i = 0; i < used; i++)
		{
			int source = m_HighDef ? i : i * 2;
			m_Loops[i] = m_AllLoops[source];
			if (haveRpms)
			{
				rpms[i] = m_LoopRpms[source];
			}
			else
			{
				rpms[i] = m_AllLoops.Length > 1 ? Mathf.Lerp(0.12f, 0.95f, source / (float)(m_AllLoops.Length - 1)) : 0.5f;
			}
		}
		m_Engine.SetLoopRpms(rpms);

		// Loops that are not used stay stopped.
		for (int i = 0; i < m_AllLoops.Length; i++)
		{
			m_AllLoops[i].Stop();
			m_AllLoops[i].playOnAwake = false;
			m_AllLoops[i].loop = true;
			m_AllLoops[i].volume = 0.0f;
		}

		m_Initialised = true;
		ReInitializeEngine();
	}

	/// <summary>
	/// Restarts a cached engine for a new car: back to idle, every used loop playing silent.
	/// </summary>
	public void ReInitializeEngine()
	{
		m_Engine.Reset();
		for (int i = 0; i < m_Loops.Length; i++)
		{
			m_Loops[i].volume = 0.0f;
			m_Loops[i].pitch = 1.0f;
			if (!m_Loops[i].isPlaying)
			{
				m_Loops[i].Play();
			}
		}
	}

	public void ApplySettings(CarSettings zSettings)
	{
		m_Settings = zSettings != null ? zSettings : new CarSettings();
	}

	/// <summary>
	/// The engine model, whose m_rpm is the current rpm.
	/// </summary>
	public rcCrossFadeEngine GetState()
	{
		return m_Engine;
	}

	/// <summary>
	/// Garage preview: speed and load only, full volume, default gearing.
	/// </summary>
	public void UpdateManual(float zSpeed, float zLoad)
	{
		UpdateManual(zSpeed, zLoad, 0.0f, 1.0f, rcCrossFadeEngine.UpdateMode.Default);
	}

	/// <summary>
	/// zSpeed is the share of top speed (0..1), zThrottle and zSkid 0..1, zVolume the vehicle's
	/// overall engine volume.
	/// </summary>
	public void UpdateManual(float zSpeed, float zThrottle, float zSkid, float zVolume, rcCrossFadeEngine.UpdateMode zMode)
	{
		if (!m_Initialised)
		{
			return;
		}
		m_Engine.UpdateFromSpeed(zSpeed, zThrottle, zSkid, zMode, Time.unscaledDeltaTime);
		if (m_Engine.m_gearChangedUp && !string.IsNullOrEmpty(m_Settings.gearShiftSFXName))
		{
			rcObjectMgr.eventMgr.Fire(m_Settings.gearShiftSFXName, gameObject, zVolume);
		}
		applyMix(zVolume);
	}

	/// <summary>
	/// Standing revs: the rpm comes from the caller instead of the road speed.
	/// </summary>
	public void UpdateRevving(float zRpm, float zThrottle, float zVolume)
	{
		if (!m_Initialised)
		{
			return;
		}
		m_Engine.SetRpm(zRpm, zThrottle);
		applyMix(zVolume);
	}

	private void applyMix(float zVolume)
	{
		float load = m_Engine.GetLoadGain();
		int nearest = m_MixDownEngine ? m_Engine.GetNearestLoop() : -1;
		for (int i = 0; i < m_Loops.Length; i++)
		{
			float weight = m_MixDownEngine ? (i == nearest ? 1.0f : 0.0f) : m_Engine.GetLoopWeight(i);
			float volume = weight * load * zVolume;
			if (i == 0)
			{
				volume *= m_Settings.idleVolume;
			}
			m_Loops[i].volume = Mathf.Clamp01(volume);
			m_Loops[i].pitch = m_Engine.GetLoopPitch(i);
		}
	}

	/// <summary>
	/// Silences the engine; a later ReInitializeEngine starts it again.
	/// </summary>
	public void StopAudio()
	{
		for (int i = 0; i < m_AllLoops.Length; i++)
		{
			m_AllLoops[i].volume = 0.0f;
			m_AllLoops[i].Stop();
		}
	}

	/// <summary>
	/// Stops every loop and lets go of the clips before the engine is destroyed, so their memory
	/// can be unloaded.
	/// </summary>
	public void ReleaseAudio()
	{
		StopAudio();
		for (int i = 0; i < m_AllLoops.Length; i++)
		{
			m_AllLoops[i].clip = null;
		}
		m_Loops = new AudioSource[0];
		m_Engine.SetLoopRpms(null);
		m_Initialised = false;
	}
}
