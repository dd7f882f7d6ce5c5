/*
 * Fills the purchase history view. It reads the stored payment-order file and lists each order's
 * id, product name and localized state. It then lists the product names of purchases still pending
 * in the world data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PurchaseRecordList : MonoBehaviour 
{
    public Text recodeText;
    public Text restoreText;

    public void ShowPurchasedRecord()
    {
        // With no file, the list shows a "no record" text; an existing but empty file leaves
        // recodeText as it was.
        if (System.IO.File.Exists(Config.PersistentPath + "/wxpaymentorder.bytes"))
        {
            byte[] bytesStaticData = System.IO.File.ReadAllBytes(Config.PersistentPath + "/wxpaymentorder.bytes");
            string data = DataUtils.GetString(bytesStaticData);

            string text = string.Empty;

            string orderIdStr = StaticDataManager.languageLib.GetLanaguage("uiText_orderId");
            string orderPNameStr = StaticDataManager.languageLib.GetLanaguage("uiText_orderProductName");
            string orderPStateStr = StaticDataManager.languageLib.GetLanaguage("uiText_orderState");

            if (!string.IsNullOrEmpty(data))
            {
                string[] cur3rdPartyPayment = data.Split('\n');
                // The loop stops one short of the last piece, so text after the final newline is
                // never read; each record line is expected to end with a newline.
                for (int i = 0; i < cur3rdPartyPayment.Length - 1; i++)
                {
                    // Fields are 0 order id, 1 product id and 2 CALLBACK member name; lines with
                    // fewer than three fields are skipped.
                    string[] payments = DataUtils.SplitStringToStringList(cur3rdPartyPayment[i]);
                    if (payments.Length >= 3)
                    {
                        StaticData_ProductItem p = StaticDataManager.storeProductLib.GetStoreProductById(Fun.GetInt(payments[1]));
                        
                        // Unknown product ids display as "NULL : " followed by the id.
                        string pName = (p == null) ? ("NULL : " + payments[1]) : p.productName;

                        // Enum.Parse throws if the third field is not a CALLBACK member name.
                        CALLBACK pState = (CALLBACK)System.Enum.Parse(typeof(CALLBACK), payments[2]);
                        // States outside the four cases keep the localized "None" text; Init is
                        // shown as the literal word.
                        string pStateName = StaticDataManager.languageLib.GetLanaguage("uiText_orderState_None");

                        switch (pState)
                        {
                            case CALLBACK.Init:
                                pStateName = "Init";
                                break;
                            case CALLBACK.Pay:
                                pStateName = StaticDataManager.languageLib.GetLanaguage("uiText_orderState_Pay"); 
                                break;
                            case CALLBACK.PaySucess:
                                pStateName = StaticDataManager.languageLib.GetLanaguage("uiText_orderState_Paid"); 
                                break;
                            case CALLBACK.QuerySuccess:
                                pStateName = StaticDataManager.languageLib.GetLanaguage("uiText_orderState_Suc"); 
                                break;
                        }

                        // Each record starts on a new line, so the text begins with a newline.
                        text += "\n[" + orderIdStr + payments[0] + "]  [" + orderPNameStr + pName + "]  [" + orderPStateStr + pStateName + "]";
                    }
                }

                recodeText.text = text;
            }
        }
        else
        {
            recodeText.text = StaticDataManager.languageLib.GetLanaguage("uiText_noPurchaseRecord");
        }

        if(RuntimeDataManager.worldData.purchasedIdList.Count > 0)
        {
            // The header is followed by bracketed names on a single line, such as "[A][B]".
            string purchasedStr = StaticDataManager.languageLib.GetLanaguage("uiText_purchasedProduct") + "\n";

            for (int i = 0; i < RuntimeDataManager.worldData.purchasedIdList.Count; i++)
            {
                string purchasedId = RuntimeDataManager.worldData.purchasedIdList[i];

                // Pending ids are matched by netProductId; an id with no matching product adds
                // nothing.
                for (int j = 0; j < StaticDataManager.storeProductLib.productList.Length; j++)
                {
                    if (StaticDataManager.storeProductLib.productList[j].netProductId == purchasedId)
                    {
                        purchasedStr += "[" + StaticDataManager.storeProductLib.productList[j].productName + "]";
                        break;
                    }
                }
            }

            restoreText.text = purchasedStr;
        }
        else
        {
            restoreText.text = StaticDataManager.languageLib.GetLanaguage("uiText_noPurchasedProduct");
        }
    }

    public void OnBTNCallback_OnClose()
    {
        this.gameObject.SetActive(false);

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }
}
