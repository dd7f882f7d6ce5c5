/*
 * Turns (loot id, amount) pairs into loot at this object's position, either all at once through
 * StartSpawnLoot or one entry per frame from the public list in Update. Weapons and armour get a
 * random enchant and go through AddLootEquipment, and other items are added with their amount.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnLootHelper : MonoBehaviour {

 
	private float nextSpawn = 0;
	public List<Vector2> loots = new List<Vector2>();

	// Update is called once per frame
	void Update () {

		// nextSpawn starts at 0, so Update drains the list, while StartSpawnLoot sets it to -1,
		// which shuts this branch off.
		if( nextSpawn>=0 ) {
			nextSpawn -= TimeManager.deltaTime;
			if( nextSpawn<=0 && loots.Count>0 ) {
				
				int lootid = Fun.GetInt( loots[0].x );
				int val = Fun.GetInt( loots[0].y );
				
				StaticData_LootItem item = StaticDataManager.lootItemLib.GetLootItemById( lootid );
				if( item.itemType==EnumDefine.ENUM_ItemType.E_EquipWPN
				   || item.itemType==EnumDefine.ENUM_ItemType.E_EquipArmor ) {
					string enchant = StaticDataManager.equipmentEnchantLib.GetRandomEnchant();
					CombatFieldInfo.instance.AddLootEquipment( item, transform.position, enchant, 0 );
				} else {
					CombatFieldInfo.instance.AddLoot( item, val, transform.position );
				}
				
				
				loots.RemoveAt( 0 );
				// With a delay of 0 the next entry spawns on the next frame, and once the list is
				// empty the helper destroys itself.
				if( loots.Count>0 ) {
					nextSpawn = 0;
				} else {
					Destroy( gameObject );
				}
			}
		}
	}

	public void StartSpawnLoot( List<Vector2> newLoots ) {

		loots.Clear();
		for( int i=0; i<newLoots.Count; i++ ) {
			int lootid = Fun.GetInt( newLoots[i].x );
			int val = Fun.GetInt( newLoots[i].y );
			StaticData_LootItem item = StaticDataManager.lootItemLib.GetLootItemById( lootid );
			if( item.itemType==EnumDefine.ENUM_ItemType.E_EquipWPN
			   || item.itemType==EnumDefine.ENUM_ItemType.E_EquipArmor ) {
				string enchant = StaticDataManager.equipmentEnchantLib.GetRandomEnchant();
				CombatFieldInfo.instance.AddLootEquipment( item, transform.position, enchant, 0 );
			} else {
				CombatFieldInfo.instance.AddLoot( item, val, transform.position );
			}
		}
		
		nextSpawn = -1;
	}
	  
}
