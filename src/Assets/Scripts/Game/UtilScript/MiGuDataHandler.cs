/*
 * Serializable containers for exchanging save data, with one string per save section. Upload sends
 * the device id and the sections, download returns a status and the same sections, and the gift
 * code reply carries a status and data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;



[Serializable]
public class MiGuSaveData_Upload
{
	public string deviceUniqueId;
	public string saveData_world;
	public string saveData_equip;
	public string saveData_pet;
	public string saveData_resource;
	public string saveData_talent;
	public string saveData_passive;
	public string saveData_achievement;
}

[Serializable]
public class MiGuSaveData_Upload_Resp
{
	public string status;
}

[Serializable]
public class MiGuSaveData_Download
{
	public string status;
	public string saveData_world;
	public string saveData_equip;
	public string saveData_pet;
	public string saveData_resource;
	public string saveData_talent;
	public string saveData_passive;
	public string saveData_achievement;
}


[Serializable]
public class MiGuGiftCodeData
{
	public string status;
	public string data;
}
