/*
 * Virtual movement joystick. OnPointerDown stores the pointer event and, unless Config marks the
 * pad static, moves the pad and its handle under the finger. Each LateUpdate reads the stored
 * event, keeps the handle within 60 units of the pad centre and publishes a direction through
 * Event_OnUpdateMovement. Releasing or disabling clears the event, snaps the pad back to its rest
 * position and publishes zero movement.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;

 
public class UI_Controller_Input_MovePad : MonoBehaviour ,IPointerUpHandler ,IPointerDownHandler{

	public delegate void Delegate_UIController_MovePad_OnUpdateMovement(Vector2 moveDir);
	public Delegate_UIController_MovePad_OnUpdateMovement Event_OnUpdateMovement;
	
	public RectTransform rectTrans;

	public Image movementBG;
	public GameObject movementHandlerGO;
	public Image movementHandler;
	
	/// <summary>
	/// Non-null while a touch is held; LateUpdate reads its position every frame.
	/// </summary>
	PointerEventData eData;
	
	// Use this for initialization
	void Awake ()
	{
		rectTrans = GetComponent<RectTransform>();
	}
	

	void LateUpdate ()
	{
		if (eData != null)
		{
			Vector2 targetPos = UIUtils.InputPosToScreenPosLeftBottom(eData.position);
			Vector2 delta = targetPos - rectTrans.anchoredPosition;
			// Beyond 60 units the handle is pinned to the circle edge, e.g. a finger 120 units
			// right of centre puts the handle 60 units right.
			if (delta.magnitude > 60)
			{
				targetPos = rectTrans.anchoredPosition + delta.normalized * 60;
			}

			movementHandlerGO.GetComponent<RectTransform>().anchoredPosition = targetPos;


            if (Event_OnUpdateMovement != null)
            {
                // Dividing by the 60-unit radius gives length at most 1, e.g. (1,0) at the edge or
                // (0.5,0) halfway.
                Vector2 moveDir = (targetPos - rectTrans.anchoredPosition) / 60;
                Event_OnUpdateMovement(moveDir);
            }
			

		}


	}



	public void OnPointerDown(PointerEventData eventData)
	{
		eData = eventData;


		if (!Config.IsStaticMovePad)
		{
			rectTrans.anchoredPosition = UIUtils.InputPosToScreenPosLeftBottom(eventData.position);
			movementHandlerGO.GetComponent<RectTransform>().anchoredPosition = UIUtils.InputPosToScreenPosLeftBottom(eventData.position);
		}
		

	}


	void OnDisable()
	{
		// Ends any held direction when the pad goes away; passing null works because OnPointerUp
		// ignores its argument.
		OnPointerUp(null);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		eData = null;
		// Same rest position as ResetMovePad, with the handle centred on it.
		rectTrans.anchoredPosition = new Vector2(320,280);
		movementHandlerGO.GetComponent<RectTransform>().anchoredPosition = rectTrans.anchoredPosition;

        if (Event_OnUpdateMovement != null)
        {
            Event_OnUpdateMovement(Vector2.zero);
        }
	}

	public void HideMovepad()
	{
		rectTrans.gameObject.SetActive(false);
		movementHandlerGO.gameObject.SetActive(false);
	}


	public void ResetMovePad()
	{
		rectTrans.gameObject.SetActive(true);
		movementHandlerGO.gameObject.SetActive(true);

		rectTrans.anchoredPosition = new Vector2(320,280);
		movementHandlerGO.GetComponent<RectTransform>().anchoredPosition = rectTrans.anchoredPosition;
	}


}
