/*
 * Animates one pooled loot notification. It pops in while shrinking from full to half scale and
 * fading in, holds for two seconds, fades out, and then asks its owning UI_PlayerInfo to remove
 * and recycle it. Separately from the fade, it slides down toward a target height that MoveDown
 * lowers as newer hints arrive.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlayerInfo_LootHint : MonoBehaviour {

	public Image icon ;
	public Text lootHintText ;

	MaskableGraphic[] uiList ;

	float targetY ;
	UI_PlayerInfo ownerInfoGroup ;

	void Awake()
	{
		// Caches every child graphic once so the fades can rewrite their alpha each frame.
		uiList = this.GetComponentsInChildren<MaskableGraphic>();
	}

	int fadeStep = -1 ;
	bool isActive = false ;
	float tempValue = 0f ;
	void Update()
	{
		if( !isActive ) return ;

		// Phase 0 runs tempValue from 1 down to 0.5 over half a second, scaling to tempValue with
		// alpha (1 - t) * 2, so alpha rises from 0 to 1. Phase 1 waits 2 seconds. Phase 2 fades
		// alpha from 1 to 0 at double speed, which takes half a second.
		if( fadeStep >= 0 )
		{
			if( fadeStep == 0 )
			{
				if( tempValue > 0.5f )
				{
					this.transform.localScale = new Vector3( tempValue , tempValue , 1f ) ;
					float alpha = (1f - tempValue) * 2f ;
					for (int i = 0; i < uiList.Length; i++)
					{
						uiList[i].color = new Color( uiList[i].color.r , uiList[i].color.g , uiList[i].color.b , alpha );
					}
					tempValue -= TimeManager.deltaTime ;
				}
				else
				{
					for (int i = 0; i < uiList.Length; i++)
					{
						uiList[i].color = new Color( uiList[i].color.r , uiList[i].color.g , uiList[i].color.b , 1f );
					}
					fadeStep ++ ;
					tempValue = 2f ;
				}
			}
			else if( fadeStep == 1 )
			{
				tempValue -= TimeManager.deltaTime ;

				if( tempValue < 0 )
				{
					fadeStep ++ ;
					tempValue = 1f ;
				}
			}
			else if( fadeStep == 2 )
			{
				if( tempValue > 0.0f )
				{
					for (int i = 0; i < uiList.Length; i++)
					{
						uiList[i].color = new Color( uiList[i].color.r , uiList[i].color.g , uiList[i].color.b , tempValue );
					}
					tempValue -= TimeManager.deltaTime * 2f ;
				}
				else
				{
					for (int i = 0; i < uiList.Length; i++)
					{
						uiList[i].color = new Color( uiList[i].color.r , uiList[i].color.g , uiList[i].color.b , 0f );
					}
					ownerInfoGroup.DisposeLootHint( this ) ;
				}
			}
		}

		// Slides down at 150 units per second until it is at or below targetY; with two newer
		// hints the target is -100.
		float curY = this.transform.GetComponent<RectTransform>().anchoredPosition.y ;
		if( curY > targetY  )
		{
			curY -= TimeManager.deltaTime * 50f * 3f  ;
			this.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2( 0f , curY );
		}
	}

	public void UpdateLootHint( StaticData_LootItem lootData , UI_PlayerInfo o)
	{
		ownerInfoGroup = o ;
		UIUtils.SetImageLootIcon( this.icon , lootData , 72f , 2f ) ;
		lootHintText.text = lootData.itemLootHint ;

		// Resets position, phase and timer so a recycled object restarts its animation from the
		// top slot.
		targetY = 0 ;
		this.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2( 0f , 0f );

		isActive = true ;
		fadeStep = 0 ;
		tempValue = 1f ;
	}

	public void MoveDown()
	{
		targetY -= 50f ;
	}

	public void DisposeLootHint()
	{
		ownerInfoGroup = null ;
		isActive = false ;
		fadeStep = -1 ;
		ObjectPool.instance.RecycleObject( this.transform );
	}
}
