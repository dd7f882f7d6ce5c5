/*
 * Shows one enchant row of an equipment card: UpdateEnchantItem turns a combat attribute type into
 * a short label in attrTitle and writes the number into attrValue.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_EquipmentItem_Enchant : MonoBehaviour {

	public Text attrTitle;

	public Text attrValue;

	public void UpdateEnchantItem(EnumDefine.ENUM_CombatFieldAttrType type, int value){
		// A type outside these six cases leaves attrTitle with whatever text it already held, such
		// as text from an earlier use of a pooled row.
		switch(type){
		case EnumDefine.ENUM_CombatFieldAttrType.E_MoveSpeed:
			attrTitle.text = "SPD";
			break;
		case EnumDefine.ENUM_CombatFieldAttrType.E_MaxHPValue:
			attrTitle.text = "HP";
			break;
		case EnumDefine.ENUM_CombatFieldAttrType.E_BaseATK:
			attrTitle.text = "ATK";
			break;
		case EnumDefine.ENUM_CombatFieldAttrType.E_BaseDEF:
			attrTitle.text = "DEF";
			break;
		case EnumDefine.ENUM_CombatFieldAttrType.E_Crit:
			attrTitle.text = "CRT";
			break;
		case EnumDefine.ENUM_CombatFieldAttrType.E_Cooldown:
			attrTitle.text = "CD";
			break;
		}

		attrValue.text = value.ToString();
	}
}
