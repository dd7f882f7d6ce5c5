/*
 * Item slot button: on press, itemIdx 1 or 2 calls the matching use-item callback on the combat
 * input panel, while other indices and all releases do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_Controller_Input_KeyItem : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {

	public int itemIdx;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (itemIdx == 1)
		{
			UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnUseItem01();
		}
		else if (itemIdx == 2)
		{
			UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnUseItem02();
		}
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		
	}
}
