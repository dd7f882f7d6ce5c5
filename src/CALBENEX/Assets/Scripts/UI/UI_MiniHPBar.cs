/*
 * Holds an HP bar image and count text; UpdateHpBar has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MiniHPBar : MonoBehaviour {
    public Image hpBar;
    public Text hpBarCount;

    public void UpdateHpBar()
    {
    }
}
