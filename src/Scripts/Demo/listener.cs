using UnityEngine;

public class listener : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Each handler only prints; none changes any state.
	/// </summary>
	void OnPay_OrderId(string orderId){
		print ("OrderId = " + orderId);
	}

	void OnPay_Succeed(string s){
		print ("Pay Succeed");
	}
	
	void OnPay_Fail(string reason){
		print ("Pay Fail, " + reason);
	}
}
