/*
 * Holds per-language text tables keyed by text id and serves localised strings to the rest of the
 * game. InitGameData fills the English, Chinese and Japanese dictionaries from the built-in
 * InitLanguage resource or, when it exists, from Language.bytes in the persistent data folder.
 * UpdateLanguage then adds or overwrites single entries, and GetLanaguage and GetLanguage read the
 * tables, returning the key itself when no entry is found.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
/// <summary>
/// 多语言库
/// </summary>
public class StaticData_Language : GameData
{
    /// <summary>
    /// The dictionaries are filled from the same rows with the id in column 0; the Japanese one
    /// only gets ids whose row has a fourth column.
    /// </summary>
    public Dictionary<string, string> zhCNTextDic = new Dictionary<string, string>();       //中文字典
    public Dictionary<string, string> enTextDic = new Dictionary<string, string>();         //英语字典
    public Dictionary<string, string> jpnTextDic = new Dictionary<string, string>();        //日语字典

    public StaticData_Language()
    {
        dataName = "StaticData_LanguageLib";    
    }

    public override void InitGameData()
    {
        base.InitGameData();
        // Clearing first lets InitGameData run again, because Dictionary.Add throws on a key that
        // is already present.
        zhCNTextDic.Clear();
        enTextDic.Clear();
        jpnTextDic.Clear();

        // The built-in resource is always loaded, and its text is replaced wholesale when the
        // persistent file exists, so the two sources are never merged.
        TextAsset _initLanguage = Resources.Load("InitLanguage", typeof(TextAsset)) as TextAsset;
        string _dataStr = DataUtils.GetString(_initLanguage.bytes);
        if (File.Exists(Config.PersistentPath + "/StaticDataTXT/Language.bytes"))
        {
            byte[] data = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/Language.bytes");
            _dataStr = DataUtils.GetString(data);
        }
        string[] _dataGroup = _dataStr.Split('\n');
        // Unlike the other tables, no header rows are skipped: every line from the first is an
        // entry with English in column 1 and Chinese in column 2. Each line therefore needs at
        // least three columns, and a repeated id throws from Dictionary.Add.
        for (int i = 0; i < _dataGroup.Length; i++)
        {
            string[] _data = _dataGroup[i].Split('\t');
            string _id = _data[0];

            string _dataString = _data[1];
            // A cell that contains "][" is treated as a list: the pieces from
            // SplitStringToStringList are joined with newlines, so two pieces A and B become
            // "A\nB".
            if (_dataString.Contains("]["))
            {
                string[] _array = DataUtils.SplitStringToStringList(_dataString);
                _dataString = string.Empty;
                for (int j = 0; j < _array.Length; j++)
                {
                    if (j > 0)
                        _dataString += "\n";
                    _dataString += _array[j];
                }
            }
            enTextDic.Add(_id, _dataString);

            _dataString = _data[2];
            if (_dataString.Contains("]["))
            {
                string[] _array = DataUtils.SplitStringToStringList(_dataString);
                _dataString = string.Empty;
                for (int j = 0; j < _array.Length; j++)
                {
                    if (j > 0)
                        _dataString += "\n";
                    _dataString += _array[j];
                }
            }
            zhCNTextDic.Add(_id, _dataString);

            // The Japanese column is optional; when a row lacks it, lookups for that id in
            // Japanese fall back to the id itself.
            if (_data.Length > 3)
            {
                _dataString = _data[3];
                if (_dataString.Contains("]["))
                {
                    string[] _array = DataUtils.SplitStringToStringList(_dataString);
                    _dataString = string.Empty;
                    for (int j = 0; j < _array.Length; j++)
                    {
                        if (j > 0)
                            _dataString += "\n";
                        _dataString += _array[j];
                    }
                }
                jpnTextDic.Add(_id, _dataString);
            }
        }
    }
    /// <summary>
    /// Inserts or overwrites the key in each dictionary named by the map, ignoring language values
    /// other than the three handled. These changes exist only in memory, and the next InitGameData
    /// clears them.
    /// </summary>
    public void UpdateLanguage(string key, Dictionary<EnumDefine.ENUM_Lanaguage, string> dic)
    {
        foreach(KeyValuePair<EnumDefine.ENUM_Lanaguage, string> pair in dic)
        {
            switch(pair.Key)
            {
                case EnumDefine.ENUM_Lanaguage.E_EN:
                    if (enTextDic.ContainsKey(key))
                        enTextDic[key] = pair.Value;
                    else
                        enTextDic.Add(key, pair.Value);
                    break;
                case EnumDefine.ENUM_Lanaguage.E_ZHCN:
                    if (zhCNTextDic.ContainsKey(key))
                        zhCNTextDic[key] = pair.Value;
                    else
                        zhCNTextDic.Add(key, pair.Value);
                    break;
                case EnumDefine.ENUM_Lanaguage.E_JPN:
                    if (jpnTextDic.ContainsKey(key))
                        jpnTextDic[key] = pair.Value;
                    else
                        jpnTextDic.Add(key, pair.Value);
                    break;
            }
        }
    }
    //默认为用户语言
    public string GetLanaguage(string key)
    {
        // Uses the language held in Config.USERLANGUAGE at the time of the call.
        return GetLanguage(key, Config.USERLANGUAGE);
    }
    public string GetLanguage(string key, EnumDefine.ENUM_Lanaguage lanType)
    {
        // Each case returns the stored text or, when the key is absent, the key itself; an
        // unhandled language value also returns the key, so a missing entry never yields null.
        switch (lanType)
        {
            case EnumDefine.ENUM_Lanaguage.E_EN:
                if (enTextDic.ContainsKey(key))
                    return enTextDic[key];
                
                return key;
            case EnumDefine.ENUM_Lanaguage.E_ZHCN:
                if (zhCNTextDic.ContainsKey(key))
                    return zhCNTextDic[key];

                return key;
            case EnumDefine.ENUM_Lanaguage.E_JPN:
                if (jpnTextDic.ContainsKey(key))
                    return jpnTextDic[key];

                return key;
        }
        return key;
    }
}
