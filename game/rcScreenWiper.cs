using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slides UI elements on and off the screen. Positions are world positions of the element's
/// transform (what the screens read from transform.position before a wipe). The screen edges come
/// from the UI camera, and pixel distances are turned into world distances with the UIRoot's
/// scale. A wipe waits its pause before, moves, then waits its pause after; AnimsInProgress stays
/// true until every wipe has finished all three. Wipes run on unscaled time, so they also play
/// while the game is paused.
/// </summary>
public class rcScreenWiper : MonoBehaviour
{
	/// <summary>
	/// Which point of the element its position stands for.
	/// </summary>
	public enum AnchorType
	{
		Left,
		Centre,
		Right
	}

	public enum ScreenSide
	{
		Left,
		Right,
		Top,
		Bottom
	}

	private class Wipe
	{
		public GameObject m_Target;
		public bool m_Vertical;
		public float m_From;
		public float m_To;
		public float m_Duration;
		public float m_PauseBefore;
		public float m_PauseAfter;
		public float m_Elapsed;
		public bool m_Started;
	}

	private Camera m_camera;
	private UIRoot m_uiRoot;
	private List<Wipe> m_wipes = new List<Wipe>();

	public bool Initialised { get; private set; }

	public bool AnimsInProgress
	{
		get { return m_wipes.Count > 0; }
	}

	public void Initialise(Camera zCamera, UIRoot zUIRoot)
	{
		m_camera = zCamera;
		m_uiRoot = zUIRoot;
		Initialised = true;
	}

	#region Immediate moves

	/// <summary>
	/// Puts the element just past the given screen edge. zOffset is how far (in UI pixels) its
	/// anchor lies beyond the edge; a negative value works it out from the widget's width so that
	/// the whole element is off screen.
	/// </summary>
	public void MoveOffScreenImmediateH(GameObject zObject, AnchorType zAnchor, ScreenSide zSide, float zOffset = -1.0f)
	{
		removeWipes(zObject, false);
		setX(zObject, getOffScreenPosition(zObject, zSide, zAnchor, zOffset));
	}

	public void MoveOnScreenImmediateH(GameObject zObject, float zPositionX)
	{
		removeWipes(zObject, false);
		setX(zObject, zPositionX);
	}

	public void MoveOnScreenImmediateV(GameObject zObject, float zPositionY)
	{
		removeWipes(zObject, true);
		setY(zObject, zPositionY);
	}

	#endregion

	#region Wipes

	public void WipeOnScreenHorizontal(GameObject zObject, float zTargetX, float zDuration, float zPauseBefore = 0.0f, float zPauseAfter = 0.0f)
	{
		addWipe(zObject, false, zTargetX, zDuration, zPauseBefore, zPauseAfter);
	}

	public void WipeOnScreenVertical(GameObject zObject, float zTargetY, float zDuration, float zPauseBefore = 0.0f, float zPauseAfter = 0.0f)
	{
		addWipe(zObject, true, zTargetY, zDuration, zPauseBefore, zPauseAfter);
	}

	public void WipeOffScreenHorizontal(GameObject zObject, float zDuration, float zPauseBefore, float zPauseAfter,
		ScreenSide zSide = ScreenSide.Left, AnchorType zAnchor = AnchorType.Centre, float zOffset = -1.0f)
	{
		addWipe(zObject, false, getOffScreenPosition(zObject, zSide, zAnchor, zOffset), zDuration, zPauseBefore, zPauseAfter);
	}

	public void WipeOffScreenVertical(GameObject zObject, float zDuration, float zPauseBefore, float zPauseAfter,
		ScreenSide zSide = ScreenSide.Top, AnchorType zAnchor = AnchorType.Centre, float zOffset = -1.0f)
	{
		addWipe(zObject, true, getOffScreenPosition(zObject, zSide, zAnchor, zOffset), zDuration, zPauseBefore, zPauseAfter);
	}

	/// <summary>
	/// Drops every wipe; the elements stay where they are now.
	/// </summary>
	public void StopAllWipes()
	{
		m_wipes.Clear();
	}

	#endregion

	/// <summary>
	/// True when the element's anchor lies inside the visible area.
	/// </summary>
	public bool IsObjectOnScreen(GameObject zObject)
	{
		Vector3 position = zObject.transform.position;
		return position.x > getEdge(ScreenSide.Left) && position.x < getEdge(ScreenSide.Right)
			&& position.y > getEdge(ScreenSide.Bottom) && position.y < getEdge(ScreenSide.Top);
	}

	private void Update()
	{
		float dt = Time.unscaledDeltaTime;
		for (int i = m_wipes.Count - 1; i >= 0; i--)
		{
			Wipe wipe = m_wipes[i];
			if (wipe.m_Target == null)
			{
				m_wipes.RemoveAt(i);
				continue;
			}

			wipe.m_Elapsed += dt;
			if (wipe.m_Elapsed < wipe.m_PauseBefore)
			{
				continue;
			}

			// The start is read when the move begins, so a wipe queued behind a pause starts from
			// wherever the element is by then.
			if (!wipe.m_Started)
			{
				wipe.m_Started = true;
				wipe.m_From = wipe.m_Vertical ? wipe.m_Target.transform.position.y : wipe.m_Target.transform.position.x;
			}

			float moveTime = wipe.m_Elapsed - wipe.m_PauseBefore;
			float factor = (wipe.m_Duration > 0.0f) ? Mathf.Clamp01(moveTime / wipe.m_Duration) : 1.0f;
			float value = Mathf.Lerp(wipe.m_From, wipe.m_To, Mathf.SmoothStep(0.0f, 1.0f, factor));
			if (wipe.m_Vertical)
			{
				setY(wipe.m_Target, value);
			}
			else
			{
				setX(wipe.m_Target, value);
			}

			if (moveTime >= wipe.m_Duration + wipe.m_PauseAfter)
			{
				m_wipes.RemoveAt(i);
			}
		}
	}

	#region Private

	private void addWipe(GameObject zObject, bool zVertical, float zTarget, float zDuration, float zPauseBefore, float zPauseAfter)
	{
		// Asking again for the wipe that is already running (screens that re-check every frame)
		// leaves it running; a wipe to another place replaces it.
		foreach (Wipe running in m_wipes)
		{
			if (running.m_Target == zObject && running.m_Vertical == zVertical && Mathf.Approximately(running.m_To, zTarget))
			{
				return;
			}
		}
		removeWipes(zObject, zVertical);

		Wipe wipe = new Wipe();
		wipe.m_Target = zObject;
		wipe.m_Vertical = zVertical;
		wipe.m_To = zTarget;
		wipe.m_Duration = Mathf.Max(0.0f, zDuration);
		// Screens pass -1 for "no pause".
		wipe.m_PauseBefore = Mathf.Max(0.0f, zPauseBefore);
		wipe.m_PauseAfter = Mathf.Max(0.0f, zPauseAfter);
		m_wipes.Add(wipe);
	}

	private void removeWipes(GameObject zObject, bool zVertical)
	{
		for (int i = m_wipes.Count - 1; i >= 0; i--)
		{
			if (m_wipes[i].m_Target == zObject && m_wipes[i].m_Vertical == zVertical)
			{
				m_wipes.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// The coordinate (x for Left/Right, y for Top/Bottom) that puts the element past the edge.
	/// </summary>
	private float getOffScreenPosition(GameObject zObject, ScreenSide zSide, AnchorType zAnchor, float zOffset)
	{
		bool outwardsPositive = (zSide == ScreenSide.Right || zSide == ScreenSide.Top);
		float distance;
		if (zOffset >= 0.0f)
		{
			distance = zOffset * getPixelScale();
		}
		else
		{
			distance = getExtentTowardsScreen(zObject, zSide, zAnchor) * getPixelScale();
		}
		return getEdge(zSide) + (outwardsPositive ? distance : -distance);
	}

	/// <summary>
	/// How far, in UI pixels, the element reaches from its anchor back towards the screen when it
	/// leaves by zSide: half its size for a centre anchor, all of it or nothing for an edge anchor.
	/// </summary>
	private float getExtentTowardsScreen(GameObject zObject, ScreenSide zSide, AnchorType zAnchor)
	{
		UIWidget widget = zObject.GetComponent<UIWidget>();
		if (widget == null)
		{
			return 0.0f;
		}

		bool vertical = (zSide == ScreenSide.Top || zSide == ScreenSide.Bottom);
		float size = vertical ? widget.height : widget.width;
		if (zAnchor == AnchorType.Centre)
		{
			return size * 0.5f;
		}

		// For a vertical wipe Left stands for the bottom edge and Right for the top edge.
		bool anchorOnLowSide = (zAnchor == AnchorType.Left);
		bool leavingLowSide = (zSide == ScreenSide.Left || zSide == ScreenSide.Bottom);
		return (anchorOnLowSide == leavingLowSide) ? size : 0.0f;
	}

	private float getEdge(ScreenSide zSide)
	{
		Vector3 viewport;
		switch (zSide)
		{
		case ScreenSide.Left:
			viewport = new Vector3(0.0f, 0.5f, 0.0f);
			break;
		case ScreenSide.Right:
			viewport = new Vector3(1.0f, 0.5f, 0.0f);
			break;
		case ScreenSide.Top:
			viewport = new Vector3(0.5f, 1.0f, 0.0f);
			break;
		default:
			viewport = new Vector3(0.5f, 0.0f, 0.0f);
			break;
		}

		Vector3 world;
		if (m_camera != null)
		{
			world = m_camera.ViewportToWorldPoint(viewport);
		}
		else
		{
			// Without a camera the visible area is taken as -1..1 on both axes.
			world = new Vector3(viewport.x * 2.0f - 1.0f, viewport.y * 2.0f - 1.0f, 0.0f);
		}

		bool vertical = (zSide == ScreenSide.Top || zSide == ScreenSide.Bottom);
		return vertical ? world.y : world.x;
	}

	/// <summary>
	/// World units per UI pixel.
	/// </summary>
	private float getPixelScale()
	{
		if (m_uiRoot != null && m_uiRoot.transform.localScale.x > 0.0f)
		{
			return m_uiRoot.transform.localScale.x;
		}
		return 1.0f;
	}

	private static void setX(GameObject zObject, float zX)
	{
		Vector3 position = zObject.transform.position;
		position.x = zX;
		zObject.transform.position = position;
	}

	private static void setY(GameObject zObject, float zY)
	{
		Vector3 position = zObject.transform.position;
		position.y = zY;
		zObject.transform.position = position;
	}

	#endregion
}
