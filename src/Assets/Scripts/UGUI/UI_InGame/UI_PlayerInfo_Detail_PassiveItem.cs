/*
 * Fills one passive entry with a name and a description string.
 */
using UnityEngine;
using UnityEngine.UI ;

public class UI_PlayerInfo_Detail_PassiveItem : MonoBehaviour {

	public Text passiveName ;
	public Text passiveDes ;

	public void UpdatePassiveItem( string name , string des )
	{
		passiveName.text = name ;
		passiveDes.text = des ;
	}
}
