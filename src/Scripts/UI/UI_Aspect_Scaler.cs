using UnityEngine;

/// <summary>
/// Scales the object down when the UI canvas is narrower than 1920 units.
/// </summary>

public class UI_Aspect_Scaler : MonoBehaviour
{
	public float minScale = 1f;

    void OnEnable()
    {
        if (UIManager.instance)
        {
            // A canvas 1440 units wide gives scale 0.75; wider canvases stay at 1.
            transform.localScale = Vector3.one * Mathf.Min(1f, UIManager.instance.transform.FindChild("Canvas").GetComponent<RectTransform>().sizeDelta.x / 1920f);
        }
    }
}
