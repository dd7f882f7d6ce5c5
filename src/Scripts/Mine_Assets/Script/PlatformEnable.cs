/*
 * On enable, moves the object far away unless isShowOnAndroid is set.
 */
using UnityEngine;

public class PlatformEnable : MonoBehaviour
{

	public bool isShowOnIOS;
	public bool isShowOnAndroid;

	void OnEnable() {
		if( !isShowOnAndroid ) {
			transform.position = Vector3.one*10000;
		}
	}
}
