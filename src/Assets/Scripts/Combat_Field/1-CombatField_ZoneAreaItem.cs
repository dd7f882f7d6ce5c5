/*
 * Rebuilds an axis-aligned 2D box from the transform, with the position as its center and the
 * local scale as its extents; the box changes only when RecalculateBox is called.
 */
using UnityEngine;
using Dest.Math;

public class CombatField_ZoneAreaItem : MonoBehaviour 
{
	public Box2 areaBox;

	public void RecalculateBox()
	{
		this.areaBox.Center = this.transform.position;
		this.areaBox.Extents = this.transform.localScale;
		this.areaBox.Axis0 = Vector3.right;
		this.areaBox.Axis1 = Vector3.up;
	}
}
