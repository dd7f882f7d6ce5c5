/*
 * Shows one buff entry: an icon sprite, the buff name, and a cooldown image whose fill amount is
 * set directly from the value passed in.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlayerInfo_Buff : MonoBehaviour {

	public Image buffIcon;
	public Image buffCooldown ;
	public Text buffNameStr ;

	public void UpdateBuffIcon( Sprite value , string name )
	{
		buffIcon.sprite = value;
		buffNameStr.text = name ;
	}

	public void UpdateCooldown( float value )
	{
		buffCooldown.fillAmount = value;
	}
}
