/*
 * Keeps a count per item id: adding to an id already held sums the counts, so adding 2 then 3 of
 * item 7 stores 5.
 */
using System.Collections.Generic;

public class PlayerInventoryManager
{
    public Dictionary<int, int> inventoryDic = new Dictionary<int, int>();
    public void ResetInventory()
    {
        inventoryDic.Clear();
    }

    public void AddItem(int itemId, int itemCount = 1)
    {
        if (inventoryDic.ContainsKey(itemId))
        {
            inventoryDic[itemId] = inventoryDic[itemId] + itemCount;
        }
        else
        {
            inventoryDic.Add(itemId, itemCount);
        }
    }
}
