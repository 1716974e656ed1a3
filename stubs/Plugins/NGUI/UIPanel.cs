// Stand-in for NGUI's UIPanel (headless): a group of widgets with its own alpha, depth and clip region; nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
	float m_alpha = 1f;
	int m_depth = 0;
	Vector4 m_clipRange = Vector4.zero;
	Vector2 m_clipSoftness = new Vector2(4f, 4f);
	Vector2 m_clipOffset = Vector2.zero;

	public override float alpha
	{
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return m_depth; }
		set { m_depth = value; }
	}

	/// <summary>
	/// The clip rectangle as centre x, centre y, width, height in the panel's space; a zero size means no clipping.
	/// </summary>
	public Vector4 baseClipRegion
	{
		get { return m_clipRange; }
		set { m_clipRange = value; }
	}

	public Vector2 clipSoftness
	{
		get { return m_clipSoftness; }
		set { m_clipSoftness = value; }
	}

	/// <summary>
	/// How far the contents have been scrolled (moved opposite to the panel by a scroll view).
	/// </summary>
	internal Vector2 clipOffset
	{
		get { return m_clipOffset; }
		set { m_clipOffset = value; }
	}

	internal bool isClipped
	{
		get { return m_clipRange.z > 0f && m_clipRange.w > 0f; }
	}

	/// <summary>
	/// The visible area after scrolling: centre x, centre y, width, height.
	/// </summary>
	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			return new Vector4(m_clipRange.x + m_clipOffset.x, m_clipRange.y + m_clipOffset.y, size.x, size.y);
		}
	}

	public float width
	{
		get { return GetViewSize().x; }
	}

	public float height
	{
		get { return GetViewSize().y; }
	}

	/// <summary>
	/// The clip size, or without clipping the screen in the UI root's units.
	/// </summary>
	Vector2 GetViewSize()
	{
		if (isClipped)
		{
			return new Vector2(m_clipRange.z, m_clipRange.w);
		}
		float w = Screen.width;
		float h = Screen.height;
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		if (root != null)
		{
			float adjust = h > 0f ? root.activeHeight / h : 1f;
			w *= adjust;
			h = root.activeHeight;
		}
		return new Vector2(w, h);
	}

	/// <summary>
	/// A widget is visible when it is on, not transparent and (with clipping) overlaps the clip region.
	/// </summary>
	public bool IsVisible(UIWidget zWidget)
	{
		if (zWidget == null || !zWidget.enabled || !zWidget.gameObject.activeInHierarchy || zWidget.alpha < 0.001f)
		{
			return false;
		}
		if (!isClipped)
		{
			return true;
		}
		Vector4 clip = finalClipRegion;
		float left = clip.x - clip.z * 0.5f;
		float right = clip.x + clip.z * 0.5f;
		float bottom = clip.y - clip.w * 0.5f;
		float top = clip.y + clip.w * 0.5f;
		Vector3[] corners = zWidget.GetWorldCorners();
		float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
		for (int i = 0; i < 4; i++)
		{
			Vector3 p = transform.InverseTransformPoint(corners[i]);
			minX = Mathf.Min(minX, p.x);
			maxX = Mathf.Max(maxX, p.x);
			minY = Mathf.Min(minY, p.y);
			maxY = Mathf.Max(maxY, p.y);
		}
		return maxX >= left && minX <= right && maxY >= bottom && minY <= top;
	}

	/// <summary>
	/// NGUI rebuilds its draw calls here; headless there is nothing to rebuild.
	/// </summary>
	public void Refresh()
	{
	}

	internal override Vector3[] GetWorldCorners()
	{
		Vector4 clip = finalClipRegion;
		float x0 = clip.x - clip.z * 0.5f;
		float x1 = clip.x + clip.z * 0.5f;
		float y0 = clip.y - clip.w * 0.5f;
		float y1 = clip.y + clip.w * 0.5f;
		Transform t = transform;
		return new Vector3[]
		{
			t.TransformPoint(new Vector3(x0, y0, 0f)),
			t.TransformPoint(new Vector3(x0, y1, 0f)),
			t.TransformPoint(new Vector3(x1, y1, 0f)),
			t.TransformPoint(new Vector3(x1, y0, 0f)),
		};
	}
}
