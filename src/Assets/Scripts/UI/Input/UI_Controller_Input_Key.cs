/*
 * Drives one on-screen skill button. Presses and releases are forwarded, with this button's key
 * string, to the combat input panel as key-down and key-up, but only while control is on.
 * UpdateInputKeyForAction binds the button to a role and a skill. It subscribes to the role's MP
 * and rage change events, shows one pip per MP point the skill costs, and turns a rage-cost
 * marker. DisposeInputKey drops those subscriptions and hides the pips and the rage display. The
 * MP handler keeps a shortage flag that OnUpdateCooldown uses to force the cooldown fill to empty
 * while the role lacks MP.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_Controller_Input_Key : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {

	/// <summary>
	/// Key string sent on press and release; UI_Controller_Input rewrites it on the main button to
	/// switch between ACTION_PICK and ACTION_ACTION1.
	/// </summary>
	public string keyValue = string.Empty;

	public Image cooldownImage;
	public Text cooldownValue;

	/// <summary>
	/// One pip per MP point; the first curNeedMG are shown, and the MP handler tints them by the
	/// role's current MP.
	/// </summary>
	public Image[] mgList;

	public GameObject rageGO;
	public Image rageImage;
	public Image rageCostImage;

	public void OnPointerDown(PointerEventData eventData)
	{
        if (canControl)
        {
            UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyDown(keyValue);
        }
		
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
        if (canControl)
        {
            UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyUp(keyValue);
        }		
	}


	#region logic



	private int curNeedMG;
	private int curNeedRage;

	private CombatRole ownerRole;
    /// <summary>
    /// Defaults to false, so a fresh button ignores presses until UpdateInputKeyForAction or
    /// SetCanControl turns control on.
    /// </summary>
    private bool canControl;
    /// <summary>
    /// True while the role's MP is below the skill's MP cost; OnUpdateCooldown then shows an empty
    /// fill.
    /// </summary>
    private bool isMPLeak;

    public void UpdateInputKeyForAction(CombatRole role, StaticData_SkillItem skillitem,bool updateIcon = true, bool cc = true)
	{
        canControl = cc;
		// With a null role the current binding and subscriptions stay as they are, and only the
		// skill's costs and icon are refreshed.
		if (role != null)
		{
			// Unsubscribing from the previous role first means events from only one role ever
			// reach this button; without it a rebound button would react to both.
			DisposeInputKey(updateIcon);
			ownerRole = role;


			role.roleAttr.Event_OnMPChanged += Role_roleAttr_Event_OnMPChanged;
			role.roleAttr.Event_OnRageChanged += Role_roleAttr_Event_OnRageChanged;
		}

		curNeedMG = skillitem.skillMP;
		for (int i = 0; i < curNeedMG; i++)
		{
			mgList[i].gameObject.SetActive(true);
		}
		for (int i = curNeedMG; i < mgList.Length; i++)
		{
			mgList[i].gameObject.SetActive(false);	
		}
        if (updateIcon)
        {
            //更新技能图标
            cooldownImage.sprite = UIUtils.GetSkillIconSprite(skillitem.skillIcon);

            cooldownImage.transform.parent.GetComponent<Image>().sprite = cooldownImage.sprite;
        }


		curNeedRage = skillitem.skillRage;
		rageGO.gameObject.SetActive(curNeedRage > 0);
		// Turns the marker by the rage cost as a share of a full turn, e.g. a cost of 25 gives -90
		// degrees and 50 gives -180.
		rageCostImage.rectTransform.localEulerAngles = new Vector3(0, 0, -curNeedRage * 1.0f / 100 * 360);

		if (role != null)
		{
			// Sets the shortage flag now, because the MP handler only updates it on the next MP
			// change.
			isMPLeak = role.roleAttr.curMP < curNeedMG;
		}
	}


    public void SetCanControl(bool value)
    {
        canControl = value;
    }


    public void DisposeInputKey(bool cleanIcons)
	{
		if (ownerRole != null)
		{
			ownerRole.roleAttr.Event_OnMPChanged -= Role_roleAttr_Event_OnMPChanged;
			ownerRole.roleAttr.Event_OnRageChanged -= Role_roleAttr_Event_OnRageChanged;
			ownerRole = null;
		}

		for (int i = 0; i < mgList.Length; i++)
		{
			mgList[i].gameObject.SetActive(false);
		}

        if (cleanIcons)
        {
            cooldownImage.sprite = null;

            cooldownImage.transform.parent.GetComponent<Image>().sprite = cooldownImage.sprite;
        }

        


		rageGO.gameObject.SetActive(false);
	}

	void Role_roleAttr_Event_OnMPChanged(int curMP, int maxMP)
	{
		// Lights the first curMP pips fully and dims the rest to 20% alpha, e.g. curMP 2 with 5
		// pips gives two opaque pips and three dim ones.
		for (int i = 0; i < Mathf.Min(curMP,mgList.Length); i++)
		{
			mgList[i].color =  new Color(1,1,1,1);
		}
		for (int i = curMP; i < mgList.Length; i++)
		{
			mgList[i].color =  new Color(1,1,1,0.2f);
		}

		isMPLeak = curMP < curNeedMG;
	}

	public void OnUpdateCooldown(float cooldownPer)
	{
		// Unity clamps fillAmount to 0..1, and an MP shortage overrides the value with 0.
		cooldownImage.fillAmount = cooldownPer;

		if (isMPLeak)
		{
			cooldownImage.fillAmount = 0;
		}
	}



	void Role_roleAttr_Event_OnRageChanged(int curRage, int maxRage)
	{
		if (curNeedRage > 0)
		{
			// Fill is current rage over maximum, e.g. 30 of 120 fills a quarter; it is updated
			// only for skills that cost rage.
			rageImage.fillAmount = curRage * 1.0f / maxRage;
		}
	}

	#endregion
	
}
