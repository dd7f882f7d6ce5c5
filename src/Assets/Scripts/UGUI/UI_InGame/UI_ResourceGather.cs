/*
 * Plays the pickup flight for one loot item. It picks a dot prefab and a HUD target by item type,
 * spawns up to ten pooled dots at its own position, and runs a coroutine that steers them to the
 * target. Gold flies to the matching player's gold root, souls to the soul root, and food to the
 * HP bottle text. Each dot that arrives is recycled, optionally leaving an end effect, and once no
 * dots remain the component recycles itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI ;
using System.Collections.Generic ;

public class UI_ResourceGather : MonoBehaviour {

	public Image icon ;
	public Animator aniController ;

	public string goldDotPrefabPath ;
	public string soulDotPrefabPath ;
	public string hpDotPrefabPath ;
	string prefabPath ;

	int dotCount ;
	Transform targetPos ;

	List<UI_ResourceGather_MovingDot> movingDots = new List<UI_ResourceGather_MovingDot>();

	public void Update_ResourceGather( StaticData_LootItem lootData , CombatRole role)
	{
		// Food pickups are shown only for the main player; food collected by any other role is
		// ignored.
		if( lootData.itemType == EnumDefine.ENUM_ItemType.E_FoodUnpick || lootData.itemType == EnumDefine.ENUM_ItemType.E_BottleFood )
		{
			if( !role.Equals( CombatFieldInfo.instance.mainPlayer ) )
			{
				return ;
			}
		}

		UIUtils.SetImageLootIcon( this.icon , lootData , 100f , 0.5f ) ;

		prefabPath = goldDotPrefabPath ;
		if( lootData.itemType == EnumDefine.ENUM_ItemType.E_Soul )
		{
			prefabPath = soulDotPrefabPath ;
		}
		if( lootData.itemType == EnumDefine.ENUM_ItemType.E_FoodUnpick || lootData.itemType == EnumDefine.ENUM_ItemType.E_BottleFood )
		{
			prefabPath = hpDotPrefabPath ;
		}

		// The dot count comes from param1, so a param1 of 25 gives 25 dots before the cap of 10
		// below; food always uses one dot.
		dotCount = Fun.GetInt( lootData.param1 ) ;
		if( lootData.itemType == EnumDefine.ENUM_ItemType.E_FoodUnpick || lootData.itemType == EnumDefine.ENUM_ItemType.E_BottleFood )
		{
			dotCount = 1 ;
		}

		// Finds the HUD block bound to the collecting role; the first match wins.
		for (int i = 0; i < UIManager.instance.combatfieldPanel.playerInfoList.Count ; i++)
		{
			if( UIManager.instance.combatfieldPanel.playerInfoList[i].ownerPlayer == role )
			{
				targetPos = UIManager.instance.combatfieldPanel.playerInfoList[i].goldRoot ;
				if( lootData.itemType == EnumDefine.ENUM_ItemType.E_Soul )
				{
					targetPos = UIManager.instance.combatfieldPanel.playerInfoList[i].soulRoot ;
				}
				if( lootData.itemType == EnumDefine.ENUM_ItemType.E_FoodUnpick || lootData.itemType == EnumDefine.ENUM_ItemType.E_BottleFood )
				{
					targetPos = UIManager.instance.combatfieldPanel.inputPanel.hpbottleText.transform ;
				}
				break ;
			}
		}

		// The icon sprite is cleared and its alpha set to zero before the dots are spawned.
		this.icon.sprite = null ;
		this.icon.color = new Color( 1f , 1f , 1f , 0f ) ;

		if( dotCount > 10 )
			dotCount = 10 ;

		for (int i = 0; i < dotCount; i++)
		{
			Transform obj = ObjectPool.instance.GetObjectByResPath( prefabPath , true );
			obj.transform.SetParent( UIManager.instance.combatfieldPanel.transform );
			obj.transform.position = this.transform.position ;
			obj.transform.localScale = Vector3.one ;

			UI_ResourceGather_MovingDot movedot = obj.GetComponent<UI_ResourceGather_MovingDot>() ;

			movedot.curVelocity = 3f ;

			// The unnormalized start direction is kept for the arrival test, which only compares
			// signs.
			Vector3 dir = targetPos.transform.position - obj.transform.position ;
			movedot.startTargetDir = dir ;
			dir.Normalize();

			// the offset for start
			dir.y = Random.Range( -1f , 1f ) ;
			// The horizontal heading is mirrored away from the target with a little jitter and the
			// vertical heading is random, so dots burst outward before curving back; a target
			// straight to the right starts the dot heading left.
			dir.x = -dir.x + Random.Range( -0.3f , 0.3f ) ;
			movedot.curMovingDir = dir.normalized ;

			movingDots.Add( movedot ) ;
		}

		// Each call starts its own coroutine over the shared dot list.
		this.StartCoroutine( MoveDotsToPlayerInfoGroup() ) ;
	}

	public void OnAniCallback_RecycleSelf()
	{
	}

	IEnumerator MoveDotsToPlayerInfoGroup()
	{
		// Runs once per frame until every dot has arrived or the target is cleared.
		while( movingDots.Count > 0 && targetPos != null )
		{
			for (int i = movingDots.Count - 1 ; i >= 0; i--)
			{
				// steer the curMovingDir towards the target
				Vector2 targetDir = new Vector2(targetPos.position.x , targetPos.position.y) - new Vector2( movingDots[i].transform.position.x , movingDots[i].transform.position.y) ;
				targetDir.Normalize();

				// Each component of the heading moves toward the normalized target direction by at
				// most 1 per second and is clamped so it does not pass the target direction within
				// a frame.
				if( targetDir.x > movingDots[i].curMovingDir.x )
				{
					movingDots[i].curMovingDir.x += 1f * TimeManager.deltaTime ;
					if( movingDots[i].curMovingDir.x > targetDir.x )
					{
						movingDots[i].curMovingDir.x = targetDir.x ;
					}
				}
				else if( targetDir.x < movingDots[i].curMovingDir.x )
				{
					movingDots[i].curMovingDir.x -= 1f * TimeManager.deltaTime ;
					if( movingDots[i].curMovingDir.x < targetDir.x )
					{
						movingDots[i].curMovingDir.x = targetDir.x ;
					}
				}

				if( targetDir.y > movingDots[i].curMovingDir.y )
				{
					movingDots[i].curMovingDir.y += 1f * TimeManager.deltaTime ;
					if( movingDots[i].curMovingDir.y > targetDir.y )
					{
						movingDots[i].curMovingDir.y = targetDir.y ;
					}
				}
				else if( targetDir.y < movingDots[i].curMovingDir.y )
				{
					movingDots[i].curMovingDir.y -= 1f * TimeManager.deltaTime ;
					if( movingDots[i].curMovingDir.y < targetDir.y )
					{
						movingDots[i].curMovingDir.y = targetDir.y ;
					}
				}

				// Speed starts at 3 and grows by 20 per second, so after one second a dot moves at
				// 23 units per second along its heading.
				movingDots[i].curVelocity += TimeManager.deltaTime * 20f ;

				// move all the dot to dir
				Vector2 pos = new Vector2( movingDots[i].transform.position.x , movingDots[i].transform.position.y) ;
				pos += new Vector2( movingDots[i].curMovingDir.x , movingDots[i].curMovingDir.y ) * TimeManager.deltaTime * movingDots[i].curVelocity ;
				movingDots[i].transform.position = pos;

				// check if dot reach the dest
				targetDir = new Vector2( targetPos.position.x , targetPos.position.y ) - new Vector2( movingDots[i].transform.position.x , movingDots[i].transform.position.y ) ;
				targetDir.Normalize();
				// A ratio turns negative once the dot has passed the target on that axis and is
				// zero when the dot is exactly level with it. The dot counts as arrived when the
				// vertical ratio is negative, when the horizontal ratio is zero, or when the
				// horizontal ratio is negative while the vertical one is zero.
				float chk1 = targetDir.x / movingDots[i].startTargetDir.x;
				float chk2 = targetDir.y / movingDots[i].startTargetDir.y;
				if( chk1 < 0 && chk2 < 0 || chk1 < 0 && chk2 == 0 || chk1 == 0 || chk2 < 0 )
				{
					if( !string.IsNullOrEmpty( movingDots[i].endEffectPrefab ) )
					{
						// The optional end effect is parented to the target so it plays at the HUD
						// element.
						Transform obj = ObjectPool.instance.GetObjectByResPath( movingDots[i].endEffectPrefab , false);
						obj.transform.SetParent( targetPos ) ;
						obj.transform.position = targetPos.position ;
					}

					ObjectPool.instance.RecycleObject( movingDots[i].transform ) ;
					movingDots.RemoveAt( i ) ;
				}
			}

			yield return null;
		}

		// Clears the state and returns this object to the pool once the flight ends.
		targetPos = null ;
		movingDots.Clear() ;
		ObjectPool.instance.RecycleObject( this.transform ) ;
	}
}
