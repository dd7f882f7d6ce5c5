/*
 * Builds an axis-aligned body box from a Spine bone's world position and scale. It caches the bone
 * lookup and falls back to this transform as the root. It recomputes at most once per frame,
 * unless ResetBodyBox clears the frame stamp.
 */
using UnityEngine;
using Dest.Math;
using Spine;
using Spine.Unity;

public class BodyPart : MonoBehaviour {
	public string boneName = "BodyBox";
	public SkeletonAnimation animController;
	private Bone bone;
	public Box2 bodyBox;
	public Transform rootTrans; 
	public int lastCalculateFrameId;
	public virtual void ReCalculateBox() {
		if(animController==null || animController.skeleton==null){
			return;
		}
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
		if (rootTrans==null) {
			rootTrans = transform;
		}
		// bone.WorldRotationX*(scale.x<0? -1:1) 角度无法准确计算，需要编辑器下连接端口
		bodyBox.Center = rootTrans.position + new Vector3 (bone.WorldX*(scale.x<0? -1:1)*Mathf.Abs(scale.x), bone.WorldY*Mathf.Abs(scale.y), 0);
		// Bone ScaleX 100 with a world scale of 2 gives a half-extent of 100/200*2 = 1.
		bodyBox.Extents = new Vector2 (bone.ScaleX/200* Mathf.Abs(scale.x), bone.ScaleY/200* Mathf.Abs(scale.y));
		bodyBox.Axis0 = Vector3.right;
		bodyBox.Axis1 = Vector3.up;
		// Stamping the frame makes repeat calls in the same frame return at the frame check.
		lastCalculateFrameId = Time.frameCount;

	}

	public void ResetBodyBox() {
		lastCalculateFrameId = -1;
	}

}
