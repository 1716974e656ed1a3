// Stand-in for NGUI's UIWidget (headless): a UI rectangle's state (colour, alpha, depth, size, pivot) and its anchoring; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	/// <summary>
	/// Width over height; kept for the caller, the size is not forced to it.
	/// </summary>
	public float aspectRatio = 1f;

	Color m_color = Color.white;
	Pivot m_pivot = Pivot.Center;
	int m_width = 100;
	int m_height = 100;
	int m_depth = 0;
	bool m_changed = true;

	public Color color
	{
		get { return m_color; }
		set
		{
			m_color = value;
			MarkAsChanged();
		}
	}

	public override float alpha
	{
		get { return m_color.a; }
		set
		{
			Color c = m_color;
			c.a = value;
			color = c;
		}
	}

	public int depth
	{
		get { return m_depth; }
		set
		{
			m_depth = value;
			MarkAsChanged();
		}
	}

	protected virtual int minWidth
	{
		get { return 2; }
	}

	protected virtual int minHeight
	{
		get { return 2; }
	}

	public int width
	{
		get { return m_width; }
		set { SetDimensions(value, m_height); }
	}

	public int height
	{
		get { return m_height; }
		set { SetDimensions(m_width, value); }
	}

	/// <summary>
	/// Changing the pivot keeps the rectangle where it is (the position moves to the new pivot point).
	/// </summary>
	public Pivot pivot
	{
		get { return m_pivot; }
		set
		{
			if (m_pivot == value)
			{
				return;
			}
			Vector2 before = GetPivotOffset(m_pivot);
			Vector2 after = GetPivotOffset(value);
			m_pivot = value;
			Vector3 scale = transform.localScale;
			Vector3 pos = transform.localPosition;
			pos.x += (after.x - before.x) * m_width * scale.x;
			pos.y += (after.y - before.y) * m_height * scale.y;
			transform.localPosition = pos;
			MarkAsChanged();
		}
	}

	/// <summary>
	/// The rectangle in the widget's own space relative to its pivot: (left, bottom, right, top).
	/// </summary>
	public Vector4 drawingDimensions
	{
		get
		{
			Vector2 pv = GetPivotOffset(m_pivot);
			float x0 = -pv.x * m_width;
			float y0 = -pv.y * m_height;
			return new Vector4(x0, y0, x0 + m_width, y0 + m_height);
		}
	}

	public Vector2 localSize
	{
		get { return new Vector2(m_width, m_height); }
	}

	/// <summary>
	/// True from a change until the next update (the point where NGUI would redraw).
	/// </summary>
	internal bool hasChanged
	{
		get { return m_changed; }
	}

	public void MarkAsChanged()
	{
		m_changed = true;
	}

	/// <summary>
	/// Sets both sizes at once (each no less than the widget's minimum).
	/// </summary>
	public void SetDimensions(int zWidth, int zHeight)
	{
		zWidth = Mathf.Max(zWidth, minWidth);
		zHeight = Mathf.Max(zHeight, minHeight);
		if (zWidth != m_width || zHeight != m_height)
		{
			m_width = zWidth;
			m_height = zHeight;
			MarkAsChanged();
		}
	}

	protected override void OnUpdate()
	{
		m_changed = false;
	}

	/// <summary>
	/// Moves and sizes the widget so that each anchored side sits where its anchor says (in the parent's space).
	/// </summary>
	protected override void OnAnchor()
	{
		if (!isAnchored)
		{
			return;
		}
		Transform parentT = transform.parent;
		Vector3 pos = transform.localPosition;
		Vector2 pv = GetPivotOffset(m_pivot);
		float lt = pos.x - pv.x * m_width;
		float rt = lt + m_width;
		float bt = pos.y - pv.y * m_height;
		float tp = bt + m_height;

		if (leftAnchor.target != null) lt = GetAnchorValue(leftAnchor, true, parentT);
		if (rightAnchor.target != null) rt = GetAnchorValue(rightAnchor, true, parentT);
		if (bottomAnchor.target != null) bt = GetAnchorValue(bottomAnchor, false, parentT);
		if (topAnchor.target != null) tp = GetAnchorValue(topAnchor, false, parentT);

		int w = Mathf.Max(Mathf.FloorToInt(rt - lt + 0.5f), minWidth);
		int h = Mathf.Max(Mathf.FloorToInt(tp - bt + 0.5f), minHeight);
		pos.x = Mathf.Lerp(lt, rt, pv.x);
		pos.y = Mathf.Lerp(bt, tp, pv.y);
		transform.localPosition = pos;
		if (w != m_width || h != m_height)
		{
			m_width = w;
			m_height = h;
			MarkAsChanged();
		}
	}

	internal override Vector3[] GetWorldCorners()
	{
		Vector4 d = drawingDimensions;
		Transform t = transform;
		return new Vector3[]
		{
			t.TransformPoint(new Vector3(d.x, d.y, 0f)),
			t.TransformPoint(new Vector3(d.x, d.w, 0f)),
			t.TransformPoint(new Vector3(d.z, d.w, 0f)),
			t.TransformPoint(new Vector3(d.z, d.y, 0f)),
		};
	}

	/// <summary>
	/// Where the pivot sits in the rectangle: (0,0) bottom-left … (1,1) top-right.
	/// </summary>
	internal static Vector2 GetPivotOffset(Pivot zPivot)
	{
		float x = 0.5f;
		float y = 0.5f;
		switch (zPivot)
		{
			case Pivot.TopLeft: case Pivot.Left: case Pivot.BottomLeft: x = 0f; break;
			case Pivot.TopRight: case Pivot.Right: case Pivot.BottomRight: x = 1f; break;
		}
		switch (zPivot)
		{
			case Pivot.TopLeft: case Pivot.Top: case Pivot.TopRight: y = 1f; break;
			case Pivot.BottomLeft: case Pivot.Bottom: case Pivot.BottomRight: y = 0f; break;
		}
		return new Vector2(x, y);
	}
}
