/*
 * Keeps a table of open payment orders, keyed by order id, with each order's product id and last
 * CALLBACK state, and writes every change to a file under Config.PersistentPath. Awake subscribes
 * OnWXPayCallback to SDKManager. That handler moves orders through their states, reports purchases
 * or failures to IAPUtils, and removes failed orders. CheckRestorePayment reloads the file, then
 * CheckIfNeedQueryOrder queries one unresolved order; each query result calls it again to move on
 * to the next.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class WXUtils : MonoBehaviour {

    public static WXUtils instance;
    private Dictionary<string,WXOrderState> orderStateDic = new Dictionary<string,WXOrderState>();

    /// <summary>
    /// OnWXPayCallback reaches this object through instance, so instance is set before the handler
    /// is subscribed.
    /// </summary>
    void Awake() {
        instance = this;
        gameObject.AddComponent<SDKManager>();
        SDKManager.StartService();
        SDKManager.Instance.CleanDelegate();
        Debug.Log("WXUtils init");
        SDKManager.Instance.Event_OnWXCallback += OnWXPayCallback;
    }

    private class WXOrderState {
        public int productId;
        public CALLBACK state;
    
        public WXOrderState(int pId,CALLBACK s) {
            productId = pId;
            state = s;
        }
    }
    
    
    public void CheckRestorePayment() {
      // Clearing first stops Add from throwing on duplicate keys when the file is loaded a second
      // time.
      orderStateDic.Clear();
      if (File.Exists(Config.PersistentPath + "/wxpaymentorder.bytes")) {
        byte[] buffer = File.ReadAllBytes(Config.PersistentPath + "/wxpaymentorder.bytes");
        string str = DataUtils.GetString(buffer);
        if (!string.IsNullOrEmpty(str)) {
          // SavePayment ends every order line with '\n', so the split leaves an empty last
          // element, which the loop skips through Length - 1.
          string[] strArray = str.Split(new char[] { '\n' });
          for (int i = 0; i < strArray.Length -1; i++) {
            string[] strArray2 = DataUtils.SplitStringToStringList(strArray[i]);
            if (strArray2.Length >= 3) {
              CALLBACK payState = (CALLBACK)Enum.Parse(typeof(CALLBACK), strArray2[2]);
              // Failed orders are not reloaded, so the next save drops them from the file.
              if (payState != CALLBACK.PayFail && payState != CALLBACK.QueryFail) {
                orderStateDic.Add(strArray2[0],new WXOrderState(Fun.GetInt(strArray2[1]),payState));
              }
            }
          }
        }
      }
      CheckIfNeedQueryOrder();
    }
    
    private void CheckIfNeedQueryOrder() {
      if (orderStateDic.Count > 0) {
        foreach (KeyValuePair<string,WXOrderState> item in orderStateDic) {
          // Init, Pay and PaySucess mean the outcome is still unknown. Only the first such order
          // is queried; its query callback calls this method again to reach the next one.
          if (item.Value.state == CALLBACK.Init
          || item.Value.state == CALLBACK.Pay || item.Value.state == CALLBACK.PaySucess) {
            SDKManager.QueryOrder(item.Key);
            break;
          }
        }
      }
    }
    
    /// <summary>
    /// Adds the order or updates it in place (product id and state), then saves the whole table.
    /// </summary>
    public void RecordPaymentState(string orderId,int productId,CALLBACK state) {
      if (orderStateDic.ContainsKey(orderId)) {
        orderStateDic[orderId].productId = productId;
        orderStateDic[orderId].state = state;
      } else {
        WXOrderState order = new WXOrderState(productId,state);
        orderStateDic.Add(orderId,order);
      }
      SavePayment();
    }
    
    /// <summary>
    /// An unknown order id is ignored, and nothing is saved.
    /// </summary>
    public void ChangeState(string orderId,CALLBACK state) {
      if (orderStateDic.ContainsKey(orderId)) {
        orderStateDic[orderId].state = state;
        SavePayment();
      }
    }
    
    public void RemoveOrderId(string orderId) {
      if (orderStateDic.ContainsKey(orderId)) {
        orderStateDic.Remove(orderId);
        SavePayment();
      }
    }
    
    /// <summary>
    /// Returns -1 for an unknown order id; the callback handler passes that value to
    /// GetStoreProductById.
    /// </summary>
    public int GetProductId(string orderId) {
      if (orderStateDic.ContainsKey(orderId)) {
        return orderStateDic[orderId].productId;
      }
      return -1;
    }
    
    /// <summary>
    /// Rewrites the whole file from the table on every call; an empty table deletes the file
    /// instead. Example: order "A" for product 5 in state Pay becomes the line [A][5][Pay] followed
    /// by '\n'.
    /// </summary>
    public void SavePayment() {
      if (orderStateDic.Count > 0) {
        string str = string.Empty;
        foreach (KeyValuePair<string,WXOrderState> item in orderStateDic) {
          str += "[" + item.Key + "][" + item.Value.productId + "][" + item.Value.state.ToString() + "]" + "\n";
        }
        DataUtils.SaveStringToPath(str,Config.PersistentPath + "/wxpaymentorder.bytes");
      } else {
        File.Delete(Config.PersistentPath + "/wxpaymentorder.bytes");
      }
    }
    
    private void OnWXPayCallback(CALLBACK payState,string orderId) {
      switch(payState){
        case CALLBACK.Pay:
          WXUtils.instance.ChangeState(orderId,CALLBACK.Pay);
          break;
        case CALLBACK.PaySucess:
          WXUtils.instance.ChangeState(orderId,CALLBACK.PaySucess);
          // A reported success is checked by a query first; IAPUtils is told of the purchase only
          // on QuerySuccess.
          SDKManager.QueryOrder(orderId);
          break;
        case CALLBACK.PayFail:
          int productId = WXUtils.instance.GetProductId(orderId);
          StaticData_ProductItem productItem = StaticDataManager.storeProductLib.GetStoreProductById(productId);
          IAPUtils.instance.TransactionFailed(productItem.netProductId,"User Cancelled");
          WXUtils.instance.RemoveOrderId(orderId);
          break;
        case CALLBACK.QuerySuccess:
          int productId1 = WXUtils.instance.GetProductId(orderId);
          StaticData_ProductItem productItem1 = StaticDataManager.storeProductLib.GetStoreProductById(productId1);
          IAPUtils.instance.TransactionPurchased(productItem1.netProductId);
          // The order is kept, not removed, but the QuerySuccess state stops CheckIfNeedQueryOrder
          // from picking it again.
          WXUtils.instance.ChangeState(orderId,CALLBACK.QuerySuccess);
          CheckIfNeedQueryOrder();
          break;
        case CALLBACK.QueryFail:
          int productId2 = WXUtils.instance.GetProductId(orderId);
          StaticData_ProductItem productItem2 = StaticDataManager.storeProductLib.GetStoreProductById(productId2);
          IAPUtils.instance.TransactionFailed(productItem2.netProductId,"Payment failed");
          WXUtils.instance.RemoveOrderId(orderId);
          CheckIfNeedQueryOrder();
          break;
      }
    }
}
