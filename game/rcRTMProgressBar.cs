using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stat or experience bar made of three stacked NGUI progress bars: the main value, the value
/// after the upgrade being looked at, and the most the car can be upgraded to. Each bar also has an
/// optional marker. The main bar can animate to a new value; when it is told to fill and reset it
/// runs to the end, starts again from the other end (m_BarRefilledDelegate fires) and then runs to
/// the target, which is how a level-up is shown. Animations run on unscaled time.
/// </summary>
public class rcRTMProgressBar : MonoBehaviour
{
	public enum ProgressBarType
	{
		Main = 0,
		Upgraded,
		MaxUpgraded,
		MAX
	}

	public delegate void BarRefilledDelegate();

	/// <summary>
	/// Fires each time an animation passes the end of the bar and starts again.
	/// </summary>
	public event BarRefilledDelegate m_BarRefilledDelegate;

	public UIProgressBar m_MainBar;
	public UIProgressBar m_UpgradedBar;
	public UIProgressBar m_MaxUpgradedBar;

	/// <summary>
	/// Optional markers, one per bar type, moved along the bar between m_MarkerMinX and m_MarkerMaxX
	/// (local x). A negative marker value hides the marker.
	/// </summary>
	public Transform[] m_Markers;
	public float m_MarkerMinX = 0.0f;
	public float m_MarkerMaxX = 100.0f;

	/// <summary>
	/// Optional label showing the main value scaled by the maximum given to SetProgressBar.
	/// </summary>
	public UILabel m_ValueLabel;

	/// <summary>
	/// Seconds a level-up animation takes per level crossed.
	/// </summary>
	public float m_LevelupSecondsPerLevel = 0.66f;

	/// <summary>
	/// The main bar's value as drawn now, also while it animates.
	/// </summary>
	[HideInInspector]
	public float m_MainProgressValue;

	private class Segment
	{
		public float m_From;
		public float m_To;
		public float m_Duration;
		public Action m_OnEnd;
	}

	private float[] m_values = new float[(int)ProgressBarType.MAX];
	private float[] m_markerValues = new float[] { -1.0f, -1.0f, -1.0f };
	private float m_labelMax;

	private ProgressBarType m_animType;
	private List<Segment> m_segments = new List<Segment>();
	private float m_segmentTime;
	private float m_delay;
	private float m_pauseAfter;
	private Action m_onAnimationDone;
	private bool m_isAnimating;

	public bool IsAnimating
	{
		get { return m_isAnimating; }
	}

	#region Values

	/// <summary>
	/// Sets a bar at once (0..1), stopping any animation of it. A positive zMaxValue is what a full
	/// bar stands for: the value label then shows the main value times it.
	/// </summary>
	public void SetProgressBar(ProgressBarType zType, float zValue, float zMaxValue = 0.0f)
	{
		if (m_isAnimating && m_animType == zType)
		{
			stopAnimation();
		}
		if (zMaxValue > 0.0f)
		{
			m_labelMax = zMaxValue;
		}
		setValue(zType, zValue);
	}

	public void SetMarker(ProgressBarType zType, float zValue)
	{
		m_markerValues[(int)zType] = zValue;
		if (m_Markers == null || (int)zType >= m_Markers.Length || m_Markers[(int)zType] == null)
		{
			return;
		}

		Transform marker = m_Markers[(int)zType];
		marker.gameObject.SetActive(zValue >= 0.0f);
		if (zValue >= 0.0f)
		{
			Vector3 position = marker.localPosition;
			position.x = Mathf.Lerp(m_MarkerMinX, m_MarkerMaxX, Mathf.Clamp01(zValue));
			marker.localPosition = position;
		}
	}

	public float GetMarkerVal(ProgressBarType zType)
	{
		return m_markerValues[(int)zType];
	}

	#endregion

	#region Animation

	/// <summary>
	/// Animates a bar to zTargetPC (0..1) over zDuration seconds after zDelay, then stays busy for
	/// zPauseAfter. With zFillAndReset the bar first runs to the end in the zAnimateUp direction
	/// (to 1 going up, to 0 going down), jumps to the other end, and then runs to the target.
	/// </summary>
	public void AnimateBar(ProgressBarType zType, float zTargetPC, float zDuration, float zDelay, float zPauseAfter,
		bool zFillAndReset = false, bool zAnimateUp = true)
	{
		stopAnimation();

		float current = m_values[(int)zType];
		float target = Mathf.Clamp01(zTargetPC);
		List<Segment> segments = new List<Segment>();
		if (zFillAndReset)
		{
			float end = zAnimateUp ? 1.0f : 0.0f;
			float restart = zAnimateUp ? 0.0f : 1.0f;
			segments.Add(makeSegment(current, end, refilled(zType, restart)));
			segments.Add(makeSegment(restart, target, null));
		}
		else
		{
			segments.Add(makeSegment(current, target, null));
		}

		startAnimation(zType, segments, zDuration, zDelay, zPauseAfter, null);
	}

	/// <summary>
	/// Shows the main bar moving from level zStartLevel to zEndLevel (a level plus its fraction,
	/// e.g. 3.25). The labels show the level the bar is in and the next one, and move on each time
	/// the bar wraps. zOnComplete runs when the bar arrives.
	/// </summary>
	public void AnimateLevelup(UILabel zLeftLabel, UILabel zRightLabel, float zStartLevel, float zEndLevel, Action zOnComplete, string zDebugInfo = "")
	{
		stopAnimation();

		int startLevel = Mathf.FloorToInt(zStartLevel);
		int endLevel = Mathf.FloorToInt(zEndLevel);
		setLevelLabels(zLeftLabel, zRightLabel, startLevel);
		setValue(ProgressBarType.Main, zStartLevel - startLevel);

		List<Segment> segments = new List<Segment>();
		float from = zStartLevel - startLevel;
		int step = (endLevel >= startLevel) ? 1 : -1;
		for (int level = startLevel; level != endLevel; level += step)
		{
			float end = (step > 0) ? 1.0f : 0.0f;
			float restart = (step > 0) ? 0.0f : 1.0f;
			int newLevel = level + step;
			Action onWrap = refilled(ProgressBarType.Main, restart);
			segments.Add(makeSegment(from, end, delegate()
			{
				setLevelLabels(zLeftLabel, zRightLabel, newLevel);
				onWrap();
			}));
			from = restart;
		}
		segments.Add(makeSegment(from, zEndLevel - endLevel, null));

		float duration = m_LevelupSecondsPerLevel * Mathf.Max(1, Mathf.Abs(endLevel - startLevel));
		startAnimation(ProgressBarType.Main, segments, duration, 0.0f, 0.0f, zOnComplete);
	}

	/// <summary>
	/// Jumps a running animation to its end, firing the refills it had still to pass.
	/// </summary>
	public void CompleteAnimationsEarly()
	{
		if (!m_isAnimating)
		{
			return;
		}
		while (m_segments.Count > 0)
		{
			finishSegment();
		}
		finishAnimation();
	}

	private void Update()
	{
		if (!m_isAnimating)
		{
			return;
		}

		float dt = Time.unscaledDeltaTime;
		if (m_delay > 0.0f)
		{
			m_delay -= dt;
			if (m_delay > 0.0f)
			{
				return;
			}
			dt = -m_delay;
			m_delay = 0.0f;
		}

		while (m_segments.Count > 0 && dt >= 0.0f)
		{
			Segment segment = m_segments[0];
			m_segmentTime += dt;
			if (m_segmentTime < segment.m_Duration)
			{
				setValue(m_animType, Mathf.Lerp(segment.m_From, segment.m_To, m_segmentTime / segment.m_Duration));
				return;
			}
			// The time left over carries into the next segment.
			dt = m_segmentTime - segment.m_Duration;
			finishSegment();
		}

		if (m_segments.Count == 0)
		{
			m_pauseAfter -= dt;
			if (m_pauseAfter <= 0.0f)
			{
				finishAnimation();
			}
		}
	}

	private void startAnimation(ProgressBarType zType, List<Segment> zSegments, float zDuration, float zDelay, float zPauseAfter, Action zOnDone)
	{
		// The time is shared out by the distance each segment covers.
		float distance = 0.0f;
		foreach (Segment segment in zSegments)
		{
			distance += Mathf.Abs(segment.m_To - segment.m_From);
		}
		foreach (Segment segment in zSegments)
		{
			segment.m_Duration = (distance > 0.0f) ? zDuration * Mathf.Abs(segment.m_To - segment.m_From) / distance : 0.0f;
		}

		m_animType = zType;
		m_segments = zSegments;
		m_segmentTime = 0.0f;
		m_delay = Mathf.Max(0.0f, zDelay);
		m_pauseAfter = Mathf.Max(0.0f, zPauseAfter);
		m_onAnimationDone = zOnDone;
		m_isAnimating = true;
	}

	private void finishSegment()
	{
		Segment segment = m_segments[0];
		m_segments.RemoveAt(0);
		m_segmentTime = 0.0f;
		setValue(m_animType, segment.m_To);
		if (segment.m_OnEnd != null)
		{
			segment.m_OnEnd();
		}
	}

	private void finishAnimation()
	{
		m_isAnimating = false;
		m_segments.Clear();
		Action onDone = m_onAnimationDone;
		m_onAnimationDone = null;
		if (onDone != null)
		{
			onDone();
		}
	}

	private void stopAnimation()
	{
		m_isAnimating = false;
		m_segments.Clear();
		m_onAnimationDone = null;
	}

	private Segment makeSegment(float zFrom, float zTo, Action zOnEnd)
	{
		Segment segment = new Segment();
		segment.m_From = zFrom;
		segment.m_To = zTo;
		segment.m_OnEnd = zOnEnd;
		return segment;
	}

	private Action refilled(ProgressBarType zType, float zRestartValue)
	{
		return delegate()
		{
			setValue(zType, zRestartValue);
			if (m_BarRefilledDelegate != null)
			{
				m_BarRefilledDelegate();
			}
		};
	}

	private static void setLevelLabels(UILabel zLeftLabel, UILabel zRightLabel, int zLevel)
	{
		if (zLeftLabel != null)
		{
			zLeftLabel.text = zLevel.ToString();
		}
		if (zRightLabel != null)
		{
			zRightLabel.text = (zLevel + 1).ToString();
		}
	}

	#endregion

	private void setValue(ProgressBarType zType, float zValue)
	{
		float value = Mathf.Clamp01(zValue);
		m_values[(int)zType] = value;

		UIProgressBar bar = getBar(zType);
		if (bar != null)
		{
			bar.value = value;
		}

		if (zType == ProgressBarType.Main)
		{
			m_MainProgressValue = value;
			if (m_ValueLabel != null && m_labelMax > 0.0f)
			{
				m_ValueLabel.text = Mathf.RoundToInt(value * m_labelMax).ToString();
			}
		}
	}

	private UIProgressBar getBar(ProgressBarType zType)
	{
		switch (zType)
		{
		case ProgressBarType.Main:
			return m_MainBar;
		case ProgressBarType.Upgraded:
			return m_UpgradedBar;
		default:
			return m_MaxUpgradedBar;
		}
	}
}
