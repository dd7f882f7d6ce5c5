/*
 * Holds per-dot flight state that the resource gather coroutine reads and updates.
 */
using UnityEngine;

public class UI_ResourceGather_MovingDot : MonoBehaviour {

	public float curVelocity ;
	public Vector3 curMovingDir ;
	public Vector2 startTargetDir;
	public string endEffectPrefab ;
}
