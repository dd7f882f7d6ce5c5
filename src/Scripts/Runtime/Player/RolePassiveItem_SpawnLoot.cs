/*
 * Passive that drops loot at its owner's position when triggered, in one of two modes. Mode 0
 * draws a chance-gated batch from the loot library by type and value. Mode 1 repeats a weighted
 * random pick until a gold budget is spent. Init reads chance, value, mode and the mode's data
 * from the current level's brace groups. Any other spawnType drops nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RolePassiveItem_SpawnLoot : RolePassiveItem
{
    public int chance;
    public int lootValue;
    public int spawnType; //0 - spawn by type; 1 - spawn by list
    public string spawnByTypeString; //used for spawn by type
    public List<Vec2> spawnItemList; //used for spawn by list
    public RolePassiveItem_SpawnLoot() : base()
    {

    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);
        int level = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);
        string[] paramList = DataUtils.SplitStringToStringListBrace(data.paramList[level]);

        chance = Fun.GetInt(paramList[0]);
        lootValue = Fun.GetInt(paramList[1]);
        spawnType = Fun.GetInt(paramList[2]);

        if (spawnType == 0)
        {
            spawnByTypeString = paramList[3];
        }
        else
        {
            spawnItemList = new List<Vec2>();
            // In list mode each entry parses to a Vec2 whose x is a loot item id and whose y is
            // its weight.
            string[] items = DataUtils.SplitStringToStringList(paramList[3]);
            for (int i = 0; i < items.Length; i++)
            {
                spawnItemList.Add(Fun.GetVec2(items[i]));
            }
        }
    }

    public override void OnPassiveTriggered()
    {
        base.OnPassiveTriggered();
        if (spawnType == 0)
        {
            //spawn by type and value
            if (Random.Range(0, 100) < chance)
            {
                // chance is a percentage compared against a roll of 0 to 99, so 30 gives a 30%
                // drop. lootValue is handed to the library as the value for the batch.
                List<Vector2> rewardList = StaticDataManager.lootItemLib.GetRandomItems("", spawnByTypeString, lootValue);
                CombatFieldUtils.SpawnLootsAtPos(rewardList, roleOwner.position);
            }
        }
        else if (spawnType == 1)
        {
            //spawn by rate and value
            int totalValue = 0;
            // Weights are summed once per trigger. An empty list gives a total of 0,
            // Random.Range(0, 0) returns 0, no entry matches, id stays 0 and the loop ends.
            for (int i = 0; i < spawnItemList.Count; i++)
            {
                totalValue += spawnItemList[i].y;
            }
            int remainingValue = lootValue;
            while (remainingValue > 0)
            {
                // Weighted pick: with entries (101, weight 3) and (102, weight 1) the total is 4.
                // A roll of 3 fails 3 < 3, drops to 0 and selects 102, so 102 comes up one time in
                // four.
                int rand = Random.Range(0, totalValue);
                int id = 0;
                for (int i = 0; i < spawnItemList.Count; i++)
                {
                    if (rand < spawnItemList[i].y)
                    {
                        id = spawnItemList[i].x;
                        break;
                    }
                    rand -= spawnItemList[i].y;
                }
                if (id > 0)
                {
                    StaticData_LootItem data = StaticDataManager.lootItemLib.GetLootItemById(id);
                    // Each drop subtracts its goldPrice from the budget; lootValue 100 with items
                    // priced 40 gives three drops, with 100, 60 and 20 remaining before each. A
                    // price of zero or less ends the loop after that drop, because it would never
                    // shrink the budget.
                    remainingValue -= data.goldPrice;
                    if (data.goldPrice <= 0)
                    {
                        remainingValue = 0;
                    }
                    CombatFieldUtils.SpawnLoot(data, roleOwner.positionV2);
                }
                else
                {
                    break;
                }
            }
        }
        

    }
}
