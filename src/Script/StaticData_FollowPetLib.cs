/*
 * Loads the follow-pet table from FollowPetLib.bytes in the persistent data folder into an array
 * of StaticData_FollowPetItem, one per row after two header lines, and looks pets up by id.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;


/// <summary>
/// 跟随宠物配置表
/// </summary>
public class StaticData_FollowPetLib : GameData
{
    /// <summary>
    /// Assigned only once InitGameData has read the whole file, so it stays null until a load has
    /// completed.
    /// </summary>
    public StaticData_FollowPetItem[] petList;


    public StaticData_FollowPetLib()
    {
        dataName = "StaticData_FollowPetLib";
    }


    public override void InitGameData()
    {
        base.InitGameData();
        List<StaticData_FollowPetItem> _list = new List<StaticData_FollowPetItem>();
        byte[] data = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/FollowPetLib.bytes");
        string _dataStr = DataUtils.GetString(data);
        string[] _dataGroup = _dataStr.Split('\n');
        // The first two lines are headers; every later line needs at least 8 tab-separated
        // columns, read as indices 0 to 7.
        for (int i = 2; i < _dataGroup.Length; i++)
        {
            string[] _data = _dataGroup[i].Split('\t');
            StaticData_FollowPetItem _item = new StaticData_FollowPetItem();
            _item.petId = Fun.GetInt(_data[0]);
            _item._petName = _data[1];
            _item._petDes = _data[2];
            _item.roleId = Fun.GetInt(_data[3]);
            _item.aiId = Fun.GetInt(_data[4]);
            _item.attrId = Fun.GetInt(_data[5]);
            // The flag comes from column 6 and the price from column 7; both are read as separate
            // cells.
            _item.isSoulPrice = Fun.GetBool(_data[6]);
            _item.price = Fun.GetInt(_data[7]);
            _list.Add(_item);
        }
        petList = _list.ToArray();
    }

    /// <summary>
    /// Linear scan that returns the first pet with a matching petId, or null when none matches.
    /// </summary>
    public StaticData_FollowPetItem GetFollowPetDataById(int id)
    {
        for (int i = 0; i < petList.Length; i++)
        {
            if (petList[i].petId == id)
                return petList[i];
        }
        return null;
    }
}

/// <summary>
/// 跟随宠物数据
/// </summary>
public class StaticData_FollowPetItem
{
    public int petId;             //ID
    public string _petName;       //名称
    /// <summary>
    /// Resolved through the language library on every read, so an untranslated id is returned as
    /// is.
    /// </summary>
    public string petName
    {
        get { return StaticDataManager.languageLib.GetLanaguage(_petName); }
    }
    public string _petDes;        //介绍
    public string petDes
    {
        get { return StaticDataManager.languageLib.GetLanaguage(_petDes); }
    }
    public int roleId;
    public int aiId;
    public int attrId;
    
    public int price;
    public bool isSoulPrice;
}
