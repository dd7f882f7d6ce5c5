/*
 * Swaps one hint image between exit, treasure and chest sprites according to the hint type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LocalHintItem : MonoBehaviour {
    public enum ENUM_LocalHintType
    {
        E_Exit = 0,
        E_Treasure = 1,
        E_Chest = 2,
    }

    public Sprite exitIcon;
    public Sprite treasureIcon;
    public Sprite chestIcon;

    public Image hintIcon;

    public void UpdateIcon(ENUM_LocalHintType type)
    {
        switch(type)
        {
            case ENUM_LocalHintType.E_Exit:
                hintIcon.sprite = exitIcon;
                break;
            case ENUM_LocalHintType.E_Treasure:
                hintIcon.sprite = treasureIcon;
                break;
            case ENUM_LocalHintType.E_Chest:
                hintIcon.sprite = chestIcon;
                break;
        }

        // Resizes the image to the chosen sprite's own pixel size. A value outside the three cases
        // keeps the current sprite.
        hintIcon.SetNativeSize();
    }
}
