/*
 * Donation panel that starts a payment through an Android Java helper and reports the result to
 * the donate NPC. Awake creates a listener GameObject whose name is handed to the Java side, so
 * payment outcomes arrive as OnPay_* messages and return through PayFinished. Update_Donate must
 * bind the NPC each time the panel opens. While a payment is pending, canInput is false, the
 * spinner turns and both buttons are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Takes the payment result messages by method name and forwards success or failure to its owner
/// panel.
/// </summary>
public class DonateListener : MonoBehaviour
{
    public UI_Donate owner;

    void OnPay_OrderId(string orderId)
    {
        print("OrderId = " + orderId);
    }

    void OnPay_Succeed(string s)
    {
        print("Pay Succeed");
        if (owner != null)
        {
            owner.PayFinished(true);
        }
    }

    void OnPay_Fail(string reason)
    {
        print("Pay Fail, " + reason);

        if (owner != null)
        {
            owner.PayFinished(false);
        }
    }
}

public class UI_Donate : MonoBehaviour {
    public GameObject loadingRoot;

    /// <summary>
    /// Its name is passed to the Java helper as the target for result messages.
    /// </summary>
    GameObject donateListenerGO;
    public Image spin;
    public Text desText;

    ActiveObject_Donate npc;

    bool canInput;



    void Awake()
    {
        donateListenerGO = new GameObject("donateListener");
        donateListenerGO.transform.SetParent(UIManager.instance.transform);
        donateListenerGO.AddComponent<DonateListener>();
        donateListenerGO.GetComponent<DonateListener>().owner = this;

        // Initializes the Java helper once, when the panel first wakes.
        AndroidJavaClass jc = new AndroidJavaClass("cn.bmob.pay.UnityHelper");
        jc.CallStatic("init", "YOUR_BMOB_APP_ID");
    }
    /// <summary>
    /// Binds the NPC, unlocks input and hides the loading view. The description text is a format
    /// string that receives the price and reward entries as {0} and {1}.
    /// </summary>
    public void Update_Donate(ActiveObject_Donate donateNPC)
    {
        npc = donateNPC;

        canInput = true;
        loadingRoot.gameObject.SetActive(false);

        string s = StaticDataManager.languageLib.GetLanaguage("uiText_donate_des");
        string s1 = StaticDataManager.languageLib.GetLanaguage("uiText_donate_price");
        string s2 = StaticDataManager.languageLib.GetLanaguage("uiText_donate_reward");

        s = string.Format(s, s1, s2);
        desText.text = s;

    }

    
	
    void Update()
    {
        if(!canInput)
        {
            float tempF = spin.rectTransform.eulerAngles.z;
            // The spinner turns at 190 degrees per second.
            tempF += Time.deltaTime * 190;
            spin.rectTransform.eulerAngles = new Vector3(0,0, tempF);
        }
    }

    public void OnBTNCallback_Donate()
    {
        if (canInput)
        {
            AndroidJavaClass jc = new AndroidJavaClass("cn.bmob.pay.UnityHelper");
            

            if (jc != null)
            {
                string s = StaticDataManager.languageLib.GetLanaguage("uiText_donate_alipay_title");
                string s1 = StaticDataManager.languageLib.GetLanaguage("uiText_donate_alipay_des");
                string s2 = StaticDataManager.languageLib.GetLanaguage("uiText_donate_price");

                jc.CallStatic("pay", s, s1, s2, "0", donateListenerGO.name);

                // Input stays locked while the payment is pending.
                canInput = false;
                loadingRoot.gameObject.SetActive(true);
            }
            else
            {
                PayFinished(false);
            }
        }
    }

    public void OnBTNCallback_Close()
    {
        if(canInput)
        {
            PayFinished(false);
        }
    }

    /// <summary>
    /// Hides the loading view and passes the result to the bound NPC, if one is bound.
    /// </summary>
    public void PayFinished(bool suc)
    {
        loadingRoot.gameObject.SetActive(false);
        if (npc != null)
        {
            npc.OnCallback_PayFinished(suc);
        }
    }


    void OnDisable()
    {
        // Once the panel is disabled, a late result reaches no NPC.
        npc = null;
    }
}
