/*
 * Static helpers for 2D oriented boxes from Dest.Math and for gizmo drawing.
 */
using UnityEngine;
using Dest.Math;

public class MathLibUtils
{
	/// <summary>
	/// Builds the box in the XY plane from the transform's position, right and up axes and
	/// localScale; every z component is dropped.
	/// </summary>
	public static Box2 CreateBox2(Transform box) 
	{
		return new Box2(
			new Vector2(box.position.x, box.position.y),
			new Vector2(box.right.x, box.right.y),
			new Vector2(box.up.x, box.up.y),
			new Vector2(box.localScale.x, box.localScale.y)
		);
	}

	public static void DrawBox(ref Box2 box)
	{
		Vector2 topLeft, topRight, bottomLeft, bottomRight;
		box.CalcVertices(out topLeft, out topRight, out bottomLeft, out bottomRight);
		Gizmos.DrawLine(topLeft, topRight);
		Gizmos.DrawLine(topRight, bottomLeft);
		Gizmos.DrawLine(bottomLeft, bottomRight);
		Gizmos.DrawLine(bottomRight, topLeft);
	}
	/// <summary>
	/// Gizmos.color is shared state and keeps this color for later gizmo calls.
	/// </summary>
	public static void DrawBox(ref Box2 box,Color c)
	{
		Gizmos.color = c;
		Vector2 topLeft, topRight, bottomLeft, bottomRight;
		box.CalcVertices(out topLeft, out topRight, out bottomLeft, out bottomRight);
		Gizmos.DrawLine(topLeft, topRight);
		Gizmos.DrawLine(topRight, bottomLeft);
		Gizmos.DrawLine(bottomLeft, bottomRight);
		Gizmos.DrawLine(bottomRight, topLeft);
	}

	/// <summary>
	/// Multiplies local scales component-wise up the parent chain, ignoring rotation: local (2,1,1)
	/// under a parent of (3,3,1) gives (6,3,1).
	/// </summary>
	public static Vector3 GetTransformWorldScale(Transform tran)
	{
		Transform par = tran;
		Vector3 finalScale = tran.localScale;
		while(par.parent != null)
		{
			finalScale = new Vector3(finalScale.x*par.parent.localScale.x,finalScale.y*par.parent.localScale.y,finalScale.z*par.parent.localScale.z);
			par = par.parent;
		}
		return finalScale;
	}

}
