using UnityEngine;

/// <summary>
/// The engine sound model behind rcCrossFadeEngineSFX: turns the car's normalised speed and
/// throttle into an engine rpm through a set of virtual gears, and from the rpm works out the
/// volume and pitch of each recorded loop, cross-fading between the two loops whose recording rpm
/// lies either side of the current rpm. rpm runs from 0 (idle) to 1 (red line).
/// </summary>
public class rcCrossFadeEngine
{
	/// <summary>
	/// Which gearing the speed is read through: the default close gearbox of the micro games, the
	/// long top gear of the speedway, or the real-car model of the ZalneRen layout.
	/// </summary>
	public enum UpdateMode
	{
		Default,
		Speedway,
		ZalneRen,
	}

	/// <summary>
	/// Mix settings shared by every engine; the garage's audio debug menu toggles them.
	/// </summary>
	public static class CarEngine
	{
		/// <summary>
		/// Exaggerates the difference between on-load and off-load sound, and the pitch spread.
		/// </summary>
		public static bool extremeEngineMix = false;
	}

	private const float c_IdleRpm = 0.12f;
	private const float c_RedLineRpm = 0.95f;
	/// <summary>
	/// rpm the engine drops to just after an up-shift.
	/// </summary>
	private const float c_ShiftRpm = 0.45f;
	/// <summary>
	/// How fast rpm follows its target, per second.
	/// </summary>
	private const float c_RpmFollowRate = 6.0f;
	private const float c_ThrottleFollowRate = 4.0f;

	/// <summary>
	/// Top speed share at which each gear ends, for each update mode. The last gear runs to 1.
	/// </summary>
	private static readonly float[] s_GearsDefault = new float[] { 0.12f, 0.26f, 0.42f, 0.6f, 0.8f, 1.0f };
	private static readonly float[] s_GearsZalneRen = new float[] { 0.1f, 0.2f, 0.32f, 0.46f, 0.62f, 0.8f, 1.0f };

	/// <summary>
	/// Current engine rpm, 0 idle to 1 red line.
	/// </summary>
	public float m_rpm = c_IdleRpm;
	/// <summary>
	/// Smoothed engine load, 0 off throttle to 1 full throttle.
	/// </summary>
	public float m_throttle = 0.0f;
	/// <summary>
	/// Current virtual gear, 0 based.
	/// </summary>
	public int m_gear = 0;
	/// <summary>
	/// True for the update in which the gear changed up.
	/// </summary>
	public bool m_gearChangedUp = false;

	private float[] m_LoopRpms = new float[0];

	/// <summary>
	/// Sets the recording rpm of each loop, lowest first.
	/// </summary>
	public void SetLoopRpms(float[] zLoopRpms)
	{
		m_LoopRpms = zLoopRpms != null ? zLoopRpms : new float[0];
	}

	/// <summary>
	/// Back to idle in first gear, off throttle.
	/// </summary>
	public void Reset()
	{
		m_rpm = c_IdleRpm;
		m_throttle = 0.0f;
		m_gear = 0;
		m_gearChangedUp = false;
	}

	/// <summary>
	/// Moves rpm towards the value the speed gives in the current gear. zSpeed is the share of top
	/// speed (0..1), zThrottle the load (0..1) and zSkid how much the driven wheels slip (0..1),
	/// which lets the rpm run above what the road speed gives.
	/// </summary>
	public void UpdateFromSpeed(float zSpeed, float zThrottle, float zSkid, UpdateMode zMode, float zDT)
	{
		zSpeed = Mathf.Clamp01(zSpeed);
		m_throttle = Mathf.MoveTowards(m_throttle, Mathf.Clamp01(zThrottle), c_ThrottleFollowRate * zDT);

		float targetRpm;
		int gear = m_gear;
		switch (zMode)
		{
			case UpdateMode.Speedway:
				// One long gear: the engine sits high in its range and climbs with speed.
				gear = 0;
				targetRpm = Mathf.Lerp(c_ShiftRpm, c_RedLineRpm, zSpeed);
				break;
			case UpdateMode.ZalneRen:
				targetRpm = rpmInGears(s_GearsZalneRen, zSpeed, out gear);
				break;
			default:
				targetRpm = rpmInGears(s_GearsDefault, zSpeed, out gear);
				break;
		}

		// Load pulls the rpm up a little within the gear, wheel slip pulls it up further.
		targetRpm += (m_throttle - 0.5f) * 0.05f;
		targetRpm += Mathf.Clamp01(zSkid) * 0.15f;
		targetRpm = Mathf.Clamp(targetRpm, c_IdleRpm, 1.0f);

		m_gearChangedUp = gear > m_gear;
		m_gear = gear;

		if (m_gearChangedUp)
		{
			// A shift drops the revs at once rather than sliding down.
			m_rpm = Mathf.Min(m_rpm, targetRpm);
		}
		m_rpm = Mathf.Lerp(m_rpm, targetRpm, Mathf.Clamp01(c_RpmFollowRate * zDT));
	}

	/// <summary>
	/// Sets the rpm straight from the caller, as when the car revs standing still in the pit.
	/// </summary>
	public void SetRpm(float zRpm, float zThrottle)
	{
		m_rpm = Mathf.Clamp01(zRpm);
		m_throttle = Mathf.Clamp01(zThrottle);
		m_gearChangedUp = false;
	}

	/// <summary>
	/// rpm for a speed through a gearbox whose gears end at the given shares of top speed. Each
	/// gear runs from the shift rpm (idle in first) up to the red line.
	/// </summary>
	private static float rpmInGears(float[] zGearEnds, float zSpeed, out int zGear)
	{
		float gearStart = 0.0f;
		for (int i = 0; i < zGearEnds.Length; i++)
		{
			if (zSpeed <= zGearEnds[i] || i == zGearEnds.Length - 1)
			{
				zGear = i;
				float inGear = Mathf.InverseLerp(gearStart, zGearEnds[i], zSpeed);
				float lowRpm = i == 0 ? c_IdleRpm : c_ShiftRpm;
				return Mathf.Lerp(lowRpm, c_RedLineRpm, inGear);
			}
			gearStart = zGearEnds[i];
		}
		zGear = 0;
		return c_IdleRpm;
	}

	/// <summary>
	/// Cross-fade weight of a loop at the current rpm: 1 at its recording rpm, falling to 0 at the
	/// neighbouring loops' rpm, with an equal-power curve so two loops mixed half and half keep the
	/// loudness. Below the lowest loop and above the highest, that loop plays alone.
	/// </summary>
	public float GetLoopWeight(int zLoop)
	{
		int count = m_LoopRpms.Length;
		if (zLoop < 0 || zLoop >= count)
		{
			return 0.0f;
		}
		float centre = m_LoopRpms[zLoop];
		float linear;
		if (m_rpm <= centre)
		{
			if (zLoop == 0)
			{
				return 1.0f;
			}
			float below = m_LoopRpms[zLoop - 1];
			linear = Mathf.InverseLerp(below, centre, m_rpm);
		}
		else
		{
			if (zLoop == count - 1)
			{
				return 1.0f;
			}
			float above = m_LoopRpms[zLoop + 1];
			linear = 1.0f - Mathf.InverseLerp(centre, above, m_rpm);
		}
		return Mathf.Sin(linear * Mathf.PI * 0.5f);
	}

	/// <summary>
	/// The loop whose recording rpm is closest to the current rpm.
	/// </summary>
	public int GetNearestLoop()
	{
		int nearest = -1;
		float best = float.MaxValue;
		for (int i = 0; i < m_LoopRpms.Length; i++)
		{
			float d = Mathf.Abs(m_LoopRpms[i] - m_rpm);
			if (d < best)
			{
				best = d;
				nearest = i;
			}
		}
		return nearest;
	}

	/// <summary>
	/// Volume scale for the engine load: full on throttle, quieter off it, much quieter with the
	/// extreme mix.
	/// </summary>
	public float GetLoadGain()
	{
		float offLoad = CarEngine.extremeEngineMix ? 0.25f : 0.6f;
		return Mathf.Lerp(offLoad, 1.0f, m_throttle);
	}

	/// <summary>
	/// Playback pitch of a loop: the ratio of the current rpm to the loop's recording rpm, kept
	/// within half and double speed. The extreme mix stretches it further from 1.
	/// </summary>
	public float GetLoopPitch(int zLoop)
	{
		if (zLoop < 0 || zLoop >= m_LoopRpms.Length)
		{
			return 1.0f;
		}
		float ratio = (m_rpm + 0.1f) / (m_LoopRpms[zLoop] + 0.1f);
		if (CarEngine.extremeEngineMix)
		{
			ratio = 1.0f + (ratio - 1.0f) * 1.5f;
		}
		return Mathf.Clamp(ratio, 0.5f, 2.0f);
	}
}
