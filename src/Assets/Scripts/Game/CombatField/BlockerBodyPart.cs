/*
 * Replaces the bone-driven box with an axis-aligned box taken from this transform's position and
 * local scale.
 */
using UnityEngine;

public class BlockerBodyPart: BodyPart {
	public BlockerBodyPart(){
		
	}



	public override void ReCalculateBox() {
		bodyBox.Center = transform.position;
		bodyBox.Extents = transform.localScale;
		bodyBox.Axis0 = Vector3.right;
		bodyBox.Axis1 = Vector3.up;
	}

}
