/*
 * Holds references to the text fields that show a player's detailed attribute values.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlayerDetailInfo_DetailAttrTextGroup : MonoBehaviour {

	public Text spdText ;
	public Text hpText ;
	public Text atkText ;
	public Text defText ;
	public Text critText ;
	public Text critBonusText ;
	public Text cdText ;

}
