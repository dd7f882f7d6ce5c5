/*
 * Drives the difficulty-change dialog. Init hides the button for the current difficulty. A change
 * button stores the choice and opens a localized confirm panel, and Confirm applies that choice to
 * the world data and restarts the game. Closing the dialog re-enables player input and returns to
 * the combat field UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Difficulty : MonoBehaviour
{
    public Text confirmText;
    public GameObject btnGO_normal;
    public GameObject btnGO_hard;
    public GameObject confirmPanel;

    /// <summary>
    /// Pending choice kept between a change button and Confirm; Confirm applies whichever value was
    /// stored last.
    /// </summary>
    private EnumDefine.ENUM_Difficuty confirmDifficulty;

    public void Init_UI_Difficulty()
    {
        // Each button is shown only when it is not the current difficulty, so the player can only
        // pick a different one.
        btnGO_normal.gameObject.SetActive(!(RuntimeDataManager.worldData.curDifficuty == EnumDefine.ENUM_Difficuty.E_Normal));
        btnGO_hard.gameObject.SetActive(!(RuntimeDataManager.worldData.curDifficuty == EnumDefine.ENUM_Difficuty.E_Hard));
        confirmPanel.gameObject.SetActive(false);
    }

    public void OnBTNCallback_ChangeToNormal()
    {
        confirmDifficulty = EnumDefine.ENUM_Difficuty.E_Normal;
        ShowConfirmPanel(confirmDifficulty);

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }

    public void OnBTNCallback_ChangeToHard()
    {
        confirmDifficulty = EnumDefine.ENUM_Difficuty.E_Hard;
        ShowConfirmPanel(confirmDifficulty);

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }

    public void OnBTNCallback_Confirm()
    {
        RuntimeDataManager.worldData.ChangeDifficultyType(confirmDifficulty);
        HideConfirmPanel();
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
        GameStarter.instance.RestartGame(true, false);
    }

    public void OnBTNCallback_CloseConfirm()
    {
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
        HideConfirmPanel();
    }

    public void OnBTNCallback_Close()
    {
        PlayerInput.EnableInput();
        UIManager.instance.ShowUI_CombatField();
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }

    private void ShowConfirmPanel(EnumDefine.ENUM_Difficuty value)
    {
        string diffStr = string.Empty;
        // Only these three values get a language key; any other value leaves diffStr empty, and
        // that empty key is what gets looked up.
        switch (value)
        {
            case EnumDefine.ENUM_Difficuty.E_Normal:
                diffStr = "uiText_difficulty_normal";
                break;

            case EnumDefine.ENUM_Difficuty.E_Hard:
                diffStr = "uiText_difficulty_hard";
                break;

            case EnumDefine.ENUM_Difficuty.E_Onelife:
                diffStr = "uiText_difficulty_onelife";
                break;
        }

        // The confirm text is a format string whose {0} receives the localized difficulty name.
        confirmText.text = string.Format(StaticDataManager.languageLib.GetLanaguage("uiText_difficulty_confirm"), StaticDataManager.languageLib.GetLanaguage(diffStr));

        confirmPanel.gameObject.SetActive(true);
    }

    private void HideConfirmPanel()
    {
        confirmPanel.gameObject.SetActive(false);
    }
}
