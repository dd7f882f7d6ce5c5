/*
 * Shows one floating text by setting its label and restarting one of three pop animations from the
 * first frame; OnAniCallback_RecycleSelf returns it to the combat panel's pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_DamageTxt : MonoBehaviour {

    public Text dmgStr;
    public Animator aniController;

    public void Update_DamageTxt(string str, int animIdx)
    {
        dmgStr.text = str;
        // Any index other than 0, 1 or 2 changes only the label.
        switch(animIdx)
        {
            case 0:
                aniController.Play("UI_DamageTxt_Pop_Normal", 0, 0);
                break;
            case 1:
                aniController.Play("UI_DamageTxt_Pop_Element_Left", 0, 0);
                break;
            case 2:
                aniController.Play("UI_DamageTxt_Pop_Element_Right", 0, 0);
                break;
        }
    }
    #region AnimationCallback
    public void OnAniCallback_RecycleSelf()
    {
        UIManager.instance.combatfieldPanel.OnRecycleDamageTxt(this);
    }
    #endregion
}
