/*
 * Button handler that parses the language name, applies it, saves it to language.bytes so
 * UIUtils.Awake reloads it at startup, then returns to the combat UI.
 */
using UnityEngine;
using System;

public class UI_Language : MonoBehaviour
{
    public void BTNCallback_ChangeLanguage(string value)
    {
        EnumDefine.ENUM_Lanaguage lanaguage = (EnumDefine.ENUM_Lanaguage)Enum.Parse(typeof(EnumDefine.ENUM_Lanaguage), value);
        Config.USERLANGUAGE = lanaguage;
        DataUtils.SaveStringToPath(lanaguage.ToString(), Config.PersistentPath + "/language.bytes");
        UIManager.instance.ShowUI_CombatField();
		PlayerInput.EnableInput();
    }
}
