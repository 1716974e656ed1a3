// Stand-in for NGUI's UIAnchor (headless, with this game's StartManual): pins its object to a side or corner of a container or of the UI screen.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Side side = Side.Center;
	/// <summary>
	/// The widget or panel object to pin to; null: the UI root's screen.
	/// </summary>
	public GameObject container;
	/// <summary>
	/// Extra offset as a fraction of the container's size.
	/// </summary>
	public Vector2 relativeOffset = Vector2.zero;
	/// <summary>
	/// Extra offset in UI units.
	/// </summary>
	public Vector2 pixelOffset = Vector2.zero;
	public bool runOnlyOnce = true;

	bool m_started = false;
	bool m_placed = false;

	protected void Start()
	{
		if (!m_started)
		{
			StartManual();
		}
	}

	/// <summary>
	/// This game's addition: starts the anchor by hand (so it is placed before the first frame) and places it now.
	/// </summary>
	public void StartManual()
	{
		m_started = true;
		Place();
	}

	protected void Update()
	{
		if (m_started && (!runOnlyOnce || !m_placed))
		{
			Place();
		}
	}

	void Place()
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		Transform space = root != null ? root.transform : null;
		Vector3[] corners = null;

		UIRect rect = container != null ? container.GetComponent<UIRect>() : null;
		if (rect != null)
		{
			corners = rect.GetWorldCorners();
		}
		else if (root != null)
		{
			float h = root.activeHeight;
			float w = Screen.height > 0 ? Screen.width * h / Screen.height : h;
			corners = new Vector3[]
			{
				space.TransformPoint(new Vector3(-w * 0.5f, -h * 0.5f, 0f)),
				space.TransformPoint(new Vector3(-w * 0.5f, h * 0.5f, 0f)),
				space.TransformPoint(new Vector3(w * 0.5f, h * 0.5f, 0f)),
				space.TransformPoint(new Vector3(w * 0.5f, -h * 0.5f, 0f)),
			};
		}
		if (corners == null)
		{
			return;
		}

		// Work in the root's space so that the offsets are in UI units.
		Vector3 bl = space != null ? space.InverseTransformPoint(corners[0]) : corners[0];
		Vector3 tr = space != null ? space.InverseTransformPoint(corners[2]) : corners[2];

		float fx = 0.5f;
		float fy = 0.5f;
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) fx = 0f;
		if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) fx = 1f;
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) fy = 0f;
		if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) fy = 1f;

		float sizeX = tr.x - bl.x;
		float sizeY = tr.y - bl.y;
		Vector3 current = space != null ? space.InverseTransformPoint(transform.position) : transform.position;
		Vector3 local = new Vector3(
			bl.x + sizeX * fx + relativeOffset.x * sizeX + pixelOffset.x,
			bl.y + sizeY * fy + relativeOffset.y * sizeY + pixelOffset.y,
			current.z);
		transform.position = space != null ? space.TransformPoint(local) : local;
		m_placed = true;
	}
}
