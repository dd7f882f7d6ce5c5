/*
 * Swaps the sprite on one renderer to show either a treasure mark or one of four direction arrows,
 * using sprites assigned in the inspector.
 */
using UnityEngine;

public class CombatField_LeaveHintItem : MonoBehaviour 
{
	public SpriteRenderer icon;

	public Sprite treasureIcon;
	public Sprite dirRightIcon;
	public Sprite dirLeftIcon;
	public Sprite dirTopIcon;
	public Sprite dirDownIcon;

	public void ShowTreasureIcon()
	{
		icon.sprite = treasureIcon;
	}

	/// <summary>
	/// A direction outside the four handled cases leaves the current sprite unchanged.
	/// </summary>
	public void ShowDirectionIcon( EnumDefine.ENUM_Dir dir )
	{
		switch( dir )
		{
			case EnumDefine.ENUM_Dir.E_Right:
				icon.sprite = dirRightIcon;
				break;
			case EnumDefine.ENUM_Dir.E_Left:
				icon.sprite = dirLeftIcon;
				break;
			case EnumDefine.ENUM_Dir.E_Top:
				icon.sprite = dirTopIcon;
				break;
			case EnumDefine.ENUM_Dir.E_Down:
				icon.sprite = dirDownIcon;
				break;
		}
	}
}
