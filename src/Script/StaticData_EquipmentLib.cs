/*
 * Builds the equipment table from a tab-separated text file in the persistent data folder. Each
 * row becomes a StaticData_EquipItem whose stats, attribute and passive strings, skills and
 * upgrade costs are expanded into one entry per upgrade level. InitGameData drives the load and
 * calls the private Set* helpers for each per-level column, and GetEquipmentById then searches the
 * resulting array. Skills are looked up in StaticDataManager.skillLib during the load, while item
 * texts are resolved through StaticDataManager.languageLib each time they are read. Three general
 * weapon meshes are loaded from Resources after the table is built.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
/// <summary>
/// 装备配置表
/// </summary>
public class StaticData_EquipmentLib : GameData
{
    /// <summary>
    /// Assigned only at the end of InitGameData, so it stays null until a load has completed.
    /// </summary>
    public StaticData_EquipItem[] equipList;

    /// <summary>
    /// General meshes for the sword, two-hand and bow types, loaded from fixed resource paths at
    /// the end of InitGameData; each is null if its asset is missing or is not a Mesh.
    /// </summary>
    public Mesh generalMesh_Sword;
    public Mesh generalMesh_Twohand;
    public Mesh generalMesh_Bow;


	public StaticData_EquipmentLib(){
		dataName = "StaticData_EquipmentLib";
	}


    public override void InitGameData()
    {
        base.InitGameData();
        List<StaticData_EquipItem> _list = new List<StaticData_EquipItem>();
        // A missing file throws here before equipList is assigned, so any earlier table is left as
        // it was.
        byte[] data = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/EquipmentLib.bytes");
        string _dataStr = DataUtils.GetString(data);
        string[] _dataGroup = _dataStr.Split('\n');
        // Starts at the third line because the first two are header rows; every later line, split
        // on tabs, must have at least 25 columns since indices 0 to 24 are read.
        for (int i = 2; i < _dataGroup.Length; i++)
        {
            string[] _data = _dataGroup[i].Split('\t');
            StaticData_EquipItem _item = new StaticData_EquipItem();
            _item.equipId = Fun.GetInt(_data[0]);
            _item._equipName = _data[1];
            _item._equipDes = _data[2];
            _item._lockDes = _data[3];
			// Spawn levels keep exactly as many entries as the cell lists, unlike the stat columns
			// below, which are padded to the upgrade cap.
			string[] _spawnLevelList = DataUtils.SplitStringToStringList (_data [4]);
			_item.equipSpawnLevel = new int[_spawnLevelList.Length];
			for (int j = 0; j < _spawnLevelList.Length; j++) {
				_item.equipSpawnLevel [j] = Fun.GetInt (_spawnLevelList [j]);
			}
            _item.itemId = Fun.GetInt(_data[5]);
            _item.itemPieceId = Fun.GetInt(_data[6]);
            _item.equipRare = Fun.GetInt(_data[7]);
            _item.equipType = (EnumDefine.ENUM_EquipType)Fun.GetInt(_data[8]);
            _item.skin = _data[9];
            // Resources.Load gives null for a missing asset and the as-cast gives null for a
            // non-Mesh asset, so weaponMesh can be null.
            _item.weaponMesh = Resources.Load("WeaponMesh/" + _data[10]) as Mesh;
            // Each stat column becomes an array of Config.EQUIPMENT_UPGRADELEVEL_CAP values, one
            // per upgrade level, padded as described on SetAttrInt.
            _item.baseSpeed = SetAttrInt(_data[11]);
            _item.baseHP = SetAttrInt(_data[12]);
            _item.baseAtk = SetAttrInt(_data[13]);
            _item.baseDef = SetAttrInt(_data[14]);
            _item.baseDamageRes = SetAttrFloat(_data[15]);
            _item.baseCrit = SetAttrInt(_data[16]);
            _item.baseCooldown = SetAttrInt(_data[17]);

            _item.attrStr = SetAttrString(_data[18]);
            _item.passiveStr = SetAttrString(_data[19]);

            _item.skillDataList = SetSkillItem(_data[20]);

            // Upgrade costs: column 21 lists the material types, and column 22 holds one
            // brace-split group of amounts per level, matched to the types by position.
            _item.upgradeMaterialList = new string[Config.EQUIPMENT_UPGRADELEVEL_CAP];

            string[] _materialTypeList = DataUtils.SplitStringToStringList(_data[21]);
            string[] _materialValueGroup = DataUtils.SplitStringToStringListBrace(_data[22]);
            string _beforeMaterialValueStr = _materialValueGroup[0];
            for (int j = 0; j < Config.EQUIPMENT_UPGRADELEVEL_CAP; j++)
            {
                string _newMaterialListStr = string.Empty;
                // Levels past the last group reuse the previous level's amounts, so a single group
                // covers every level.
                string _materialValueStr = j < _materialValueGroup.Length ? _materialValueGroup[j] : _beforeMaterialValueStr;
                _beforeMaterialValueStr = _materialValueStr;
                string[] _materialValueList = DataUtils.SplitStringToStringList(_materialValueStr);
                // Each level's amount list needs at least as many entries as there are types.
                // Amounts of zero or less are dropped, so types A and B with amounts 3 and 0 give
                // "[A:3]", and a level with no positive amount gets an empty string.
                for (int w = 0; w < _materialTypeList.Length; w++)
                {
                    int _needValue = Fun.GetInt(_materialValueList[w]);
                    if (_needValue > 0)
                        _newMaterialListStr += "[" + _materialTypeList[w] + ":" + _needValue + "]";
                }
                _item.upgradeMaterialList[j] = _newMaterialListStr;
            }
            _item.param1 = _data[23];
            _item.param2 = _data[24];

            _list.Add(_item);
        }
        equipList = _list.ToArray();
	
        generalMesh_Sword = Resources.Load("WeaponMesh/wpn_sword_01001") as Mesh;
        generalMesh_Twohand = Resources.Load("WeaponMesh/wpn_twohand_02001") as Mesh;
        generalMesh_Bow = Resources.Load("WeaponMesh/wpn_bow_03002") as Mesh;
    }

    /// <summary>
    /// Linear scan that returns the first item with a matching equipId, or null when none matches.
    /// </summary>
    public StaticData_EquipItem GetEquipmentById(int id)
    {
        for (int i = 0; i < equipList.Length; i++)
        {
            if (equipList[i].equipId == id)
                return equipList[i];
        }
        return null;
    }
    
    /// <summary>
    /// Expands a per-level list to exactly the upgrade cap: missing levels repeat the last value
    /// given, and values beyond the cap are ignored. With a cap of 5 and values 10 and 20, the
    /// result is 10,20,20,20,20. The list must yield at least one element, because element 0 is
    /// read first.
    /// </summary>
    private int[] SetAttrInt(string value)
    {
        int[] _intList = new int[Config.EQUIPMENT_UPGRADELEVEL_CAP];
        string[] _valueArray = DataUtils.SplitStringToStringList(value);
        int _now = Fun.GetInt(_valueArray[0]);
        for (int i = 0; i < Config.EQUIPMENT_UPGRADELEVEL_CAP; i++)
        {
            _intList[i] = i < _valueArray.Length ? Fun.GetInt(_valueArray[i]) : _now;
            _now = _intList[i];
        }
        return _intList;
    }
    /// <summary>
    /// Uses the same padding rule as SetAttrInt for the damage-resistance column; values present in
    /// the list are parsed with Fun.GetFloat.
    /// </summary>
    private float[] SetAttrFloat(string value)
    {
        float[] _floatList = new float[Config.EQUIPMENT_UPGRADELEVEL_CAP];
        string[] _valueArray = DataUtils.SplitStringToStringList(value);
        float _now = Fun.GetInt(_valueArray[0]);
        for (int i = 0; i < Config.EQUIPMENT_UPGRADELEVEL_CAP; i++)
        {
            _floatList[i] = i < _valueArray.Length ? Fun.GetFloat(_valueArray[i]) : _now;
            _now = _floatList[i];
        }
        return _floatList;
    }
    /// <summary>
    /// Uses the same padding rule for string columns, so every upgrade level gets an attribute or
    /// passive string.
    /// </summary>
    private string[] SetAttrString(string value)
    {
        string[] _skillTypeList = new string[Config.EQUIPMENT_UPGRADELEVEL_CAP];
        string[] _typeArray = DataUtils.SplitStringToStringList(value);
        string _now = _typeArray[0];
        for (int i = 0; i < Config.EQUIPMENT_UPGRADELEVEL_CAP; i++)
        {
            _skillTypeList[i] = i < _typeArray.Length ? _typeArray[i] : _now;
            _now = _skillTypeList[i];
        }
        return _skillTypeList;
    }

    //设置技能数据
    private StaticData_SkillItem[] SetSkillItem(string value)
    {
        // Pads the skill ids to the upgrade cap like SetAttrInt, then stores for each level
        // whatever StaticDataManager.skillLib.GetSkillById returns for that id at load time.
        StaticData_SkillItem[] _skillItemList = new StaticData_SkillItem[Config.EQUIPMENT_UPGRADELEVEL_CAP];
        string[] _skillIdGroup = DataUtils.SplitStringToStringList(value);
        int _now = Fun.GetInt(_skillIdGroup[0]);
        for (int i = 0; i < Config.EQUIPMENT_UPGRADELEVEL_CAP; i++)
        {
            int _nowId = i < _skillIdGroup.Length ? Fun.GetInt(_skillIdGroup[i]) : _now;
            _skillItemList[i] = StaticDataManager.skillLib.GetSkillById(_nowId);
            _now = _nowId;
        }
        return _skillItemList;
    }
}


/// <summary>
/// 装备数据
/// </summary>
[System.Serializable]
public class StaticData_EquipItem
{
    public int equipId;             //ID
    public string _equipName;       //名称

    /// <summary>
    /// Resolved through the language library on every read; an id with no translation for the user
    /// language comes back unchanged.
    /// </summary>
    public string equipName
    {
        get { return StaticDataManager.languageLib.GetLanaguage(_equipName); }
    }
    public string _equipDes;        //介绍
    public string equipDes
    {
        get { return StaticDataManager.languageLib.GetLanaguage(_equipDes); }
    }

    public string _lockDes;        //解锁条件
    public string lockDes
    {
        get { return StaticDataManager.languageLib.GetLanaguage(_lockDes); }
    }

	/// <summary>
	/// Unpadded list parsed from column 4.
	/// </summary>
	public int[] equipSpawnLevel;

    public int itemId;
    public int itemPieceId;
    public int equipRare;
    
    public EnumDefine.ENUM_EquipType equipType;
    
    public string skin;
    public Mesh weaponMesh;

    /// <summary>
    /// Each stat array is indexed by upgrade level and has length
    /// Config.EQUIPMENT_UPGRADELEVEL_CAP.
    /// </summary>
    public int[] baseSpeed;   //移动速度
    public int[] baseHP;   //生命
    public int[] baseAtk;   //攻击
    public int[] baseDef;   //防御
    public float[] baseDamageRes;   //允许受的最大伤害占比
    public int[] baseCrit;   //暴击
    public int[] baseCooldown;   //CD减少

    public string[] attrStr;
    public string[] passiveStr;
    public StaticData_SkillItem[] skillDataList;    //技能列表
    /// <summary>
    /// One concatenation of "[type:amount]" entries per upgrade level, built in InitGameData.
    /// </summary>
    public string[] upgradeMaterialList;    //材料列表

    //扩展字段
    public string param1;
    public string param2;
}
