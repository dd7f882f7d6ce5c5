using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Used to control the difference LanguageInitUtil 
/// that has the same languageKey
/// here we just hide the language related 
/// and show one that has the same language
/// as local
/// </summary>
public class Language_GameObject : MonoBehaviour
{
	public List<Language_GameObject_Group> languageGoList;
	/// <summary>
	/// Each enable shows only the groups whose language equals Config.USERLANGUAGE and hides the
	/// rest. Null groups or objects are skipped.
	/// </summary>
	void OnEnable()
	{
		for(int i = 0;i < languageGoList.Count;i++)
		{
			if(languageGoList[i] != null && languageGoList[i].go != null)
			{
				languageGoList[i].go.SetActive(languageGoList[i].language == Config.USERLANGUAGE);
			}
		}
	}
}

[Serializable]
public class Language_GameObject_Group
{
	//The enum of ENUM_Lanaguage
	public EnumDefine.ENUM_Lanaguage language;
	//The game object shown only for this language
	public GameObject go;
}
