// Stand-in for NGUI's UIGrid (outside code not available here): lays its active children out in cells.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Places the active children in a grid of cellWidth x cellHeight cells, starting at the grid's origin,
/// going right (or down) and wrapping after maxPerLine cells (0 = one line). With Alphabetic sorting the
/// children are placed in the order of their names.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		Transform trans = transform;
		for (int i = 0; i < trans.childCount; i++)
		{
			Transform child = trans.GetChild(i);
			if (child != null && child.gameObject.activeSelf)
				children.Add(child);
		}

		if (sorting == Sorting.Alphabetic)
			children = children.OrderBy(c => c.name, System.StringComparer.Ordinal).ToList();

		for (int i = 0; i < children.Count; i++)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int slot = maxPerLine > 0 ? i % maxPerLine : i;
			float z = children[i].localPosition.z;
			if (arrangement == Arrangement.Horizontal)
				children[i].localPosition = new Vector3(slot * cellWidth, -line * cellHeight, z);
			else
				children[i].localPosition = new Vector3(line * cellWidth, -slot * cellHeight, z);
		}
	}
}
