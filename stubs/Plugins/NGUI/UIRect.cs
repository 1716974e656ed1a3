// Stand-in for NGUI's UIRect (headless): the anchoring of a UI rectangle (widget or panel) to the sides of other objects.
using UnityEngine;

public class UIRect : MonoBehaviour
{
	/// <summary>
	/// One side's anchor: a point between the target's two opposite sides (relative 0..1) plus an offset in UI units.
	/// </summary>
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint()
		{
		}

		public AnchorPoint(float zRelative)
		{
			relative = zRelative;
		}

		public void Set(float zRelative, float zAbsolute)
		{
			relative = zRelative;
			absolute = Mathf.FloorToInt(zAbsolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	bool m_anchorsDone = false;

	/// <summary>
	/// The nearest UIRect above this one in the hierarchy, or null.
	/// </summary>
	public UIRect parent
	{
		get
		{
			Transform p = transform.parent;
			return p != null ? NGUITools.FindInParents<UIRect>(p) : null;
		}
	}

	/// <summary>
	/// Opacity; widgets and panels keep their own.
	/// </summary>
	public virtual float alpha
	{
		get { return 1f; }
		set { }
	}

	internal bool isAnchored
	{
		get
		{
			return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null;
		}
	}

	/// <summary>
	/// Anchors are worked out on the first update and on every update while any side has a target.
	/// </summary>
	public void Update()
	{
		if (!m_anchorsDone || isAnchored)
		{
			UpdateAnchors();
		}
		OnUpdate();
	}

	/// <summary>
	/// Works the anchored sides out again now.
	/// </summary>
	public void ResetAndUpdateAnchors()
	{
		UpdateAnchors();
	}

	/// <summary>
	/// Stretches all four sides over the object (relative 0 and 1, no offsets).
	/// </summary>
	public void SetAnchor(GameObject zTarget)
	{
		Transform t = zTarget != null ? zTarget.transform : null;
		leftAnchor.target = t;
		rightAnchor.target = t;
		bottomAnchor.target = t;
		topAnchor.target = t;
		leftAnchor.Set(0f, 0f);
		rightAnchor.Set(1f, 0f);
		bottomAnchor.Set(0f, 0f);
		topAnchor.Set(1f, 0f);
		ResetAndUpdateAnchors();
	}

	void UpdateAnchors()
	{
		m_anchorsDone = true;
		OnAnchor();
	}

	protected virtual void OnAnchor()
	{
	}

	protected virtual void OnUpdate()
	{
	}

	/// <summary>
	/// World-space corners: bottom-left, top-left, top-right, bottom-right. A plain rect is a point.
	/// </summary>
	internal virtual Vector3[] GetWorldCorners()
	{
		Vector3 p = transform.position;
		return new Vector3[] { p, p, p, p };
	}

	/// <summary>
	/// Where the anchor puts its side, in the space of zRelativeTo (world space when null).
	/// </summary>
	internal static float GetAnchorValue(AnchorPoint zAnchor, bool zHorizontal, Transform zRelativeTo)
	{
		Vector3[] corners;
		UIRect rect = zAnchor.target.GetComponent<UIRect>();
		if (rect != null)
		{
			corners = rect.GetWorldCorners();
		}
		else
		{
			Vector3 p = zAnchor.target.position;
			corners = new Vector3[] { p, p, p, p };
		}
		if (zRelativeTo != null)
		{
			for (int i = 0; i < 4; i++)
			{
				corners[i] = zRelativeTo.InverseTransformPoint(corners[i]);
			}
		}
		float lo = zHorizontal ? corners[0].x : corners[0].y;
		float hi = zHorizontal ? corners[2].x : corners[2].y;
		return Mathf.Lerp(lo, hi, zAnchor.relative) + zAnchor.absolute;
	}
}
