// Stand-in for NGUI's UIGrid and UITable (NGUI is not on this machine): Reposition lays the active children
// out in sibling order, the grid by cell size, the table by its widgets' sizes, columns and padding.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unlike NGUI's UIGrid, this one has no per-line limit: every active child goes in one row or one
/// column.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	void Start()
	{
		Reposition();
	}

	public void Reposition()
	{
		int n = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * n, 0f, z) : new Vector3(0f, -cellHeight * n, z);
			n++;
		}
	}
}

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool repositionNow;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).gameObject.activeSelf) list.Add(transform.GetChild(i));
		}
		if (list.Count == 0) return;
		int cols = columns > 0 ? columns : list.Count;
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[(list.Count + cols - 1) / cols];
		for (int i = 0; i < list.Count; i++)
		{
			UIWidget w = list[i].GetComponent<UIWidget>();
			if (w == null) continue;
			if (w.width > colWidth[i % cols]) colWidth[i % cols] = w.width;
			if (w.height > rowHeight[i / cols]) rowHeight[i / cols] = w.height;
		}
		for (int i = 0; i < list.Count; i++)
		{
			float x = padding.x, y = padding.y;
			for (int c = 0; c < i % cols; c++) x += colWidth[c] + padding.x * 2f;
			for (int r = 0; r < i / cols; r++) y += rowHeight[r] + padding.y * 2f;
			list[i].localPosition = new Vector3(x, -y, list[i].localPosition.z);
		}
	}
}
