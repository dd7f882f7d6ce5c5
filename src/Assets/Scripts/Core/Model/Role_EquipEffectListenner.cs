/*
 * When a weapon is equipped, re-targets the weapon effect particles under this object. Armor is
 * ignored. The existing BoneFollowerFix is destroyed, but its skeleton renderer is kept. Each
 * particle system shaped by a mesh renderer gets the weapon's mesh, or a general mesh for its
 * weapon type, plus a local transform from the weapon animation table, and its particles are
 * cleared. A new follower bound to the table's bone is then added while the object is inactive,
 * and the object is reactivated.
 */
using UnityEngine;
using Spine.Unity;

public class Role_EquipEffectListener : MonoBehaviour {
	public void Event_OnEquipitem(StaticData_EquipItem equipData)
	{
		if (equipData.equipType == EnumDefine.ENUM_EquipType.E_Armor) {
			return;
		}

		BoneFollowerFix oriFollower = gameObject.GetComponent<BoneFollowerFix>();
		// The renderer is read before the component is destroyed so the new follower can reuse it.
		SkeletonRenderer oriSkeletonRender = oriFollower.skeletonRenderer;
		GameObject.Destroy (oriFollower);

		ParticleSystem[] pSyList = gameObject.GetComponentsInChildren<ParticleSystem> ();
		StaticData_WeaponAnimItem wpnAnim = StaticDataManager.weaponAnimLib.GetWeaponAnimById (equipData.equipType);
		for (int j = 0; j < pSyList.Length; j++) {
			ParticleSystem.ShapeModule shape = pSyList [j].shape;
			// Only systems emitting from a mesh-renderer shape follow the weapon mesh. Other
			// particle systems keep their shape.
			if (shape.shapeType == ParticleSystemShapeType.MeshRenderer) {
				Mesh useMesh = equipData.weaponMesh;
				// When the item has no mesh of its own, swords, two-handed weapons and bows fall
				// back to a general mesh. Any other type leaves the mesh null.
				if (useMesh == null) {
					switch(equipData.equipType)
					{
					case EnumDefine.ENUM_EquipType.E_Weapon_Sword:
						useMesh = StaticDataManager.equipmentLib.generalMesh_Sword;
						break;
					case EnumDefine.ENUM_EquipType.E_Weapon_TwoHand:
						useMesh = StaticDataManager.equipmentLib.generalMesh_Twohand;
						break;
					case EnumDefine.ENUM_EquipType.E_Weapon_Bow:
						useMesh = StaticDataManager.equipmentLib.generalMesh_Bow;
						break;
					}
				}
				shape.mesh = useMesh;

				pSyList[j].transform.localPosition = wpnAnim.wpnEffectLocalPos;
				pSyList [j].transform.localScale = wpnAnim.wpnEffectLocalScale;
				pSyList [j].transform.localEulerAngles = new Vector3 (0, 0, wpnAnim.wpnEffectLocalEularAngle);

				pSyList [j].Clear ();
			}
		}

		// The object is inactive while the new follower is added and configured. Its startup
		// therefore runs on reactivation, with the renderer, bone name and z offset already set.
		gameObject.SetActive (false);

		BoneFollowerFix boneFollower = gameObject.AddComponent<BoneFollowerFix>();
		boneFollower.skeletonRenderer = oriSkeletonRender;
		boneFollower.boneName = wpnAnim.wpnEffectFollowBoneSlot;
		boneFollower.zPos = 0.001f;

		gameObject.SetActive (true);
	}
}
