/*
 * Builds an oriented attack box from a Spine bone's world transform. It mirrors position and angle
 * when the skeleton's world x scale is negative. ResetBodyBox sets the frame stamp to -1.
 */
using UnityEngine;
using Dest.Math;
using Spine;
using Spine.Unity;

public class AttackBox : MonoBehaviour {
	public string boneName = "AttackBox";
	public SkeletonAnimation animController;
	private Bone bone;
	public Vector2 size;
	public Box2 bodyBox;
	public int lastCalculateFrameId; 
	public void ReCalculateBox() {
		if(animController==null || animController.skeleton==null){
			return;
		}
		// Returns early when lastCalculateFrameId equals the current frame count.
		if (Time.frameCount == lastCalculateFrameId) {
			return;
		}

		Vector3 scale = MathLibUtils.GetTransformWorldScale (animController.transform);
		if (bone == null) {
			bone = animController.skeleton.FindBone (boneName);
		}
		if (bone == null) {
			return;
		}
		bodyBox.Center = transform.position + new Vector3 (bone.WorldX*(scale.x<0? -1:1)*Mathf.Abs(scale.x), bone.WorldY*Mathf.Abs(scale.y), 0);
		// Half-extents are the bone scale divided by 200 times the absolute world scale.
		bodyBox.Extents = new Vector2 (bone.ScaleX/200* Mathf.Abs(scale.x), bone.ScaleY/200* Mathf.Abs(scale.y));
		// When flipped, a bone rotation of 30 degrees becomes 180 - 30 = 150, mirroring the box
		// across the vertical axis.
		float angle = (scale.x<0? 180:0)+ bone.WorldRotationX*(scale.x<0? -1:1);
		bodyBox.Axis0 = new Vector2 (Mathf.Cos (angle * Mathf.Deg2Rad), Mathf.Sin (angle * Mathf.Deg2Rad));
		bodyBox.Axis1 = new Vector2 (Mathf.Cos ((angle+90) * Mathf.Deg2Rad), Mathf.Sin ((angle+90) * Mathf.Deg2Rad));


	}

	public void ResetBodyBox() {
		lastCalculateFrameId = -1;
	}

}
