// Stand-in for NGUI's UIGrid (outside code not available here): lays its active children out in cells.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Places the active children in one line of cells, cellWidth apart, going right from the grid's origin. With Alphabetic
/// sorting the children are placed in the order of their names.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Sorting
	{
		None,
		Alphabetic,
	}

	const float cellWidth = 200f;

	public Sorting sorting = Sorting.None;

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
			children[i].localPosition = new Vector3(i * cellWidth, 0f, children[i].localPosition.z);
	}
}
