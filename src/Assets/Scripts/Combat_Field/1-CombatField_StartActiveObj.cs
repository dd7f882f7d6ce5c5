/*
 * On the master client only, spawns networked objects at the listed scene markers, as many as a
 * main-player counter chosen by conditionType allows. Each marker is told which object was spawned
 * for it, and InitObject is then sent by RPC to all clients. Nothing here runs by itself;
 * Init_StartManager has to be called from outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CombatField_Zone_StartActiveObj : MonoBehaviour 
{
	public EnumDefine.ENUM_WorldParamType conditionType;

	public List<SceneEdit_ActiveObject> activeObjList = new List<SceneEdit_ActiveObject>();

	public void Init_StartManager()
	{
		if( PhotonNetwork.isMasterClient )
		{
			int amount = 0;

			switch( this.conditionType )
			{
				case EnumDefine.ENUM_WorldParamType.E_StartWPN:
					amount = CombatFieldInfo.instance.mainPlayer.startWPN;
					break;
				case EnumDefine.ENUM_WorldParamType.E_StartChest:
					amount = CombatFieldInfo.instance.mainPlayer.startChest;
					break;
				case EnumDefine.ENUM_WorldParamType.E_ExtraShopChest:
					amount = CombatFieldInfo.instance.mainPlayer.extrashopChest;
					break;
				case EnumDefine.ENUM_WorldParamType.E_ShopItem:
                    // E_ShopItem treats extrashopItem as a percent chance for a single object: a
                    // value of 30 spawns one object when the 0 to 99 roll is below 30.
                    amount = UnityEngine.Random.Range( 0, 100 ) < CombatFieldInfo.instance.mainPlayer.extrashopItem ? 1 : 0;
					break;
				case EnumDefine.ENUM_WorldParamType.E_StartKey:
					amount = CombatFieldInfo.instance.mainPlayer.startKey;
					break;
				case EnumDefine.ENUM_WorldParamType.E_StartHeart:
					amount = CombatFieldInfo.instance.mainPlayer.startHeart;
					break;
				case EnumDefine.ENUM_WorldParamType.E_StartItem:
					amount = CombatFieldInfo.instance.mainPlayer.startItem;
					break;
			}

			// Caps the count at the number of markers, so extra counter value is dropped; an
			// unmatched conditionType leaves the count at 0 and nothing spawns.
			amount = Mathf.Min( amount, this.activeObjList.Count );
			for( int i=0; i<amount; i++ )
			{
				if( i >= this.activeObjList.Count )
					continue;

				Vector3 spawnPos = this.activeObjList[ i ].transform.position;
				spawnPos.z = spawnPos.y;

				GameObject spawnedGO = PhotonNetwork.Instantiate( this.activeObjList[ i ].resPath, spawnPos, Quaternion.identity, 0 );
				ActiveObject_Base activeObjScript = spawnedGO.GetComponent<ActiveObject_Base>();

				this.activeObjList[ i ].SetSpawnedActiveObject( activeObjScript );

				activeObjScript.photonView.RPC( "InitObject", PhotonTargets.All );
			}
		}
	}
}
