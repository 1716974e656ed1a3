// Stand-in for NGUI's UIGrid (headless): lays its active children out in cells, row by row (or column by column).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>
	/// Cells per row (horizontal) or per column (vertical); 0 means one unbroken line.
	/// </summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	protected void Start()
	{
		Reposition();
	}

	/// <summary>
	/// Places the active children, in hierarchy order, on the grid: x grows right, y grows down, z is kept.
	/// </summary>
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (c.gameObject.activeSelf)
			{
				children.Add(c);
			}
		}
		int x = 0;
		int y = 0;
		for (int i = 0; i < children.Count; i++)
		{
			Transform c = children[i];
			float z = c.localPosition.z;
			if (arrangement == Arrangement.Horizontal)
			{
				c.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
			}
			else
			{
				c.localPosition = new Vector3(cellWidth * y, -cellHeight * x, z);
			}
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
