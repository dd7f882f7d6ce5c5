/*
 * Demo screen with two buttons, each starting a 0.02 payment through a Java helper class; Start
 * first initialises that class with an app key.
 */
using UnityEngine;

public class pay : MonoBehaviour {

	// Use this for initialization
	void Start () {
		AndroidJavaClass jc = new AndroidJavaClass("cn.bmob.pay.UnityHelper"); 
		jc.CallStatic("init", "YOUR_BMOB_APP_KEY");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnGUI(){
		//支付宝
		if (GUI.Button(new Rect(100,100,120,40),"支付宝支付0.02元")) {
			print("zhifubao");
			AndroidJavaClass jc = new AndroidJavaClass("cn.bmob.pay.UnityHelper");
			// The two pay calls differ only in product name, description and the fourth argument.
			jc.CallStatic("pay", "商品名1","描述1","0.02","0","unityObj");
		}
		//微信支付
		if (GUI.Button(new Rect(300,100,120,40),"微信支付0.02元")) {
			print("weixin");
			AndroidJavaClass jc = new AndroidJavaClass("cn.bmob.pay.UnityHelper");
			jc.CallStatic("pay", "商品名2","描述2","0.02","1","unityObj");
		}
	}
}
