/*
 * Shows speech bubbles on the UI that follow a point on a world object, each for a set time and
 * then faded out over one second. UI_Conversation_BubbleManager keeps a pool of bubble items:
 * GetABubbleItem reuses an inactive one or creates a new one, and AddBubbleForRole fills it and
 * pushes older bubbles on the same anchor upward by the new bubble's height. Each frame, every
 * bubble projects its anchor from the combat camera into UI space and eases its stacking offset
 * toward its target. When the fade ends or the anchor is gone, Dispose calls back into the
 * manager, which hides the item and drops it from the active list so it can be reused.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
public class UI_Conversation_BubbleItem : MonoBehaviour
{
    public bool isActive;
    public Text contentStr;
    public Image bubbleBG;
    public Transform followPos;
    public float height;
    public float offsetY;
    /// <summary>
    /// The offset actually drawn; it trails offsetY so stacked bubbles slide rather than jump.
    /// </summary>
    float curOffsetY; 

    int state;  //state = 0 display, state = 1 fading
    /// <summary>
    /// In state 0 this holds the display seconds left; in state 1 it holds the fade seconds left
    /// and also serves as the alpha.
    /// </summary>
    float tempFloat;

    /// <summary>
    /// Resets the item for reuse, with full alpha, no stacking offset and the display state. length
    /// is the text width, and the background adds 150 to each side: length 500 with a text height
    /// of 60 gives a 650x210 background and height 210.
    /// </summary>
    public void UpdateBubbleConversation(Transform pos, string str, int length, float delay)
    {
        isActive = true;

        followPos = pos;

        offsetY = 0;
        curOffsetY = 0;

        Color col = contentStr.color;
        col.a = 1;
        contentStr.color = col;

        col = bubbleBG.color;
        col.a = 1;
        bubbleBG.color = col;

        // The width is set with zero height first, so preferredHeight is measured with the text
        // wrapping at that width.
        contentStr.rectTransform.sizeDelta = new Vector2(length, 0);
        contentStr.text = str;
        contentStr.rectTransform.sizeDelta = new Vector2(length, contentStr.preferredHeight);

        bubbleBG.rectTransform.sizeDelta = new Vector2(length + 150, contentStr.preferredHeight + 150);

        height = contentStr.preferredHeight + 150;

        state = 0;
        tempFloat = delay;
    }

    public void Update()
    {
        if(followPos == null)
        {
            Dispose();
        }
        else
        {
            if (isActive)
            {
                // Maps the anchor from world to screen through the combat camera, then from screen
                // back to world through the UI camera, so the bubble sits over the target on the
                // UI.
                Vector3 pos = CameraManager.instance.combatCamera.WorldToScreenPoint(followPos.position);
                pos = UIManager.instance.uiCamera.ScreenToWorldPoint(pos);

                // Snaps when the gap is below one frame's 50-units-per-second step; otherwise it
                // closes 10 times the gap per second. For example, a gap of 210 at a deltaTime of
                // 0.02 moves 42 this frame.
                if (Mathf.Abs(offsetY - curOffsetY) < TimeManager.deltaTime * 50f)
                {
                    curOffsetY = offsetY;
                }
                else if (offsetY > curOffsetY)
                {
                    curOffsetY += TimeManager.deltaTime * Mathf.Abs(offsetY - curOffsetY) * 10f;
                }
                else
                {
                    curOffsetY -= TimeManager.deltaTime * Mathf.Abs(offsetY - curOffsetY) * 10f;
                }

                pos.y += curOffsetY * 0.01f;
                transform.position = pos;



                if (state == 0)
                {
                    // A negative delay never counts down, so such a bubble stays until its anchor
                    // is gone.
                    if (tempFloat >= 0)
                    {
                        tempFloat -= TimeManager.deltaTime;
                        if (tempFloat <= 0)
                        {
                            state = 1;
                            // The fade always lasts one second.
                            tempFloat = 1;
                        }
                    }
                }
                else if (state == 1)
                {
                    if (tempFloat > 0)
                    {
                        tempFloat -= TimeManager.deltaTime;
                        if (tempFloat < 0)
                        {
                            // Clamped so the alpha written below never drops under zero.
                            tempFloat = 0;
                        }

                        {
                            Color col = contentStr.color;
                            col.a = tempFloat;
                            contentStr.color = col;

                            col = bubbleBG.color;
                            col.a = tempFloat;
                            bubbleBG.color = col;
                        }

                        if (tempFloat <= 0)
                        {
                            Dispose();
                        }
                    }
                }
            }
        }
        
    }

    void Dispose()
    {
        isActive = false;
        followPos = null;
        UIManager.instance.combatfieldPanel.bubbleConversationManager.DisposeBubbleItem(this);
    }
}

public class UI_Conversation_BubbleManager : MonoBehaviour
{
    public Transform bubbleItemRoot;
    public UI_Conversation_BubbleItem bubblePrefab;

    /// <summary>
    /// bubbleList holds every item ever created, which forms the pool; activeBubbleList holds only
    /// the items now shown.
    /// </summary>
    public List<UI_Conversation_BubbleItem> bubbleList = new List<UI_Conversation_BubbleItem>();
    public List<UI_Conversation_BubbleItem> activeBubbleList = new List<UI_Conversation_BubbleItem>();


    /// <summary>
    /// Older bubbles on the same anchor grow their offsetY by the new bubble's height. With two
    /// bubbles of height 210 already shown, the oldest ends at 420 and the next at 210.
    /// </summary>
    public void AddBubbleForRole(CombatRole role, string str, int length = 500, float delay = 2)
    {
        UI_Conversation_BubbleItem item = GetABubbleItem();
        item.UpdateBubbleConversation(role.modelManager.topPoint, str, length, delay);

        // This runs before the new item is added, so it is not pushed up by its own height.
        for (int i = 0; i < activeBubbleList.Count; i++)
        {
            if(activeBubbleList[i].followPos == role.modelManager.topPoint)
            {
                activeBubbleList[i].offsetY += item.height;
            }
        }

        activeBubbleList.Add(item);
    }

    public void AddBubbleForRole(ActiveObject_Base activeObj, string str, int length = 500, float delay = 2)
    {
        UI_Conversation_BubbleItem item = GetABubbleItem();
        item.UpdateBubbleConversation(activeObj.modelManager.topPoint, str, length, delay);

        for (int i = 0; i < activeBubbleList.Count; i++)
        {
            if (activeBubbleList[i].followPos == activeObj.modelManager.topPoint)
            {
                activeBubbleList[i].offsetY += item.height;
            }
        }

        activeBubbleList.Add(item);
    }

    /// <summary>
    /// An item counts as free when its GameObject is inactive, and it is reactivated before it is
    /// returned.
    /// </summary>
    UI_Conversation_BubbleItem GetABubbleItem()
    {
        for (int i = 0; i < bubbleList.Count; i++)
        {
            if(!bubbleList[i].gameObject.activeSelf)
            {
                bubbleList[i].gameObject.SetActive(true);
                return bubbleList[i];
            }
        }

        {
            UI_Conversation_BubbleItem item = Instantiate(bubblePrefab);
            item.gameObject.name = "test" + Random.Range(0, 99999);
            item.transform.SetParent(bubbleItemRoot);
            // Sets the scale back to one after parenting, because SetParent keeps the world
            // transform and can change the local scale.
            item.transform.localScale = Vector3.one;
            bubbleList.Add(item);

            return item;
        }
    }
    /// <summary>
    /// Hides the item so GetABubbleItem can reuse it. Only the first match, searching from the end,
    /// is removed.
    /// </summary>
    public void DisposeBubbleItem(UI_Conversation_BubbleItem item)
    {
        for (int i = activeBubbleList.Count - 1; i >= 0; i--)
        {
            if (activeBubbleList[i] == item)
            {
                activeBubbleList[i].gameObject.SetActive(false);
                activeBubbleList.RemoveAt(i);
                break;
            }
        }
    }
}
