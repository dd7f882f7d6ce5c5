/*
 * Loads the hair-style table from HairStyleLib.bytes in the persistent data folder into
 * StaticData_HairStyleItem entries, one per row after two header lines, and finds a style by id.
 * Part names and mouth and ear settings are stored as read. The style name is localised only when
 * it is read.
 */
using System.Collections.Generic;
using System.IO;


/// <summary>
/// 发型配置表
/// </summary>
public class StaticData_HairStyleLib : GameData
{
    public StaticData_HairStyleItem[] hairStyleList;


    public StaticData_HairStyleLib()
    {
        dataName = "StaticData_HairStyleLib";
    }
    

    public override void InitGameData()
    {
        base.InitGameData();
        List<StaticData_HairStyleItem> _list = new List<StaticData_HairStyleItem>();
        byte[] data = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/HairStyleLib.bytes");
        string _dataStr = DataUtils.GetString(data);
        string[] _dataGroup = _dataStr.Split('\n');
        // Every row after the two headers must have at least 9 tab-separated columns, read as
        // indices 0 to 8.
        for (int i = 2; i < _dataGroup.Length; i++)
        {
            string[] _data = _dataGroup[i].Split('\t');
            StaticData_HairStyleItem _item = new StaticData_HairStyleItem();
            // Trim removes spaces and the carriage return that stays on a line when CRLF text is
            // split only on '\n'; column 8 is passed to Fun.GetBool without Trim.
            _item.hairStyleId = Fun.GetInt(_data[0].Trim());
            _item._hairStyleName = _data[1].Trim();
            _item.hairBackName = _data[2].Trim();
            _item.hairTopName = _data[3].Trim();
            _item.hairMainName = _data[4].Trim();
            _item.isShowMouth = Fun.GetBool(_data[5].Trim());
            _item.isShowEar = Fun.GetBool(_data[6].Trim());
            _item.earName = _data[7].Trim();
            _item.isUnlock = Fun.GetBool(_data[8]);
            _list.Add(_item);
        }
        hairStyleList = _list.ToArray();
    }

    /// <summary>
    /// Returns the first style whose hairStyleId matches, or null when none matches.
    /// </summary>
    public StaticData_HairStyleItem GetHairStyleDataById(int id)
    {
        for (int i = 0; i < hairStyleList.Length; i++)
        {
            if (hairStyleList[i].hairStyleId == id)
                return hairStyleList[i];
        }
        return null;
    }
}

/// <summary>
/// 发型数据
/// </summary>
public class StaticData_HairStyleItem
{
    public int hairStyleId;             //ID
    public string _hairStyleName;       //名称
    /// <summary>
    /// Looked up in the language library on each access, returning the stored name itself when no
    /// translation exists.
    /// </summary>
    public string hairStyleName 
    {
        get { return StaticDataManager.languageLib.GetLanaguage(_hairStyleName); }
    }
    public string hairBackName;
    public string hairTopName;
    public string hairMainName;
    public bool isShowMouth;
    public bool isShowEar;
    public string earName;
    public bool isUnlock;
}
