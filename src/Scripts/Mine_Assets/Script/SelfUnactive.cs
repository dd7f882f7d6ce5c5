/*
 * Each enable starts a timer that deactivates the object after selfdestruct_in seconds, so every
 * re-enable restarts the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelfUnactive : MonoBehaviour
{

 
	public float selfdestruct_in = 4f;

	 
	void OnEnable()
	{

		StartCoroutine(DeactivateDelay());
	}

	 
	IEnumerator DeactivateDelay()
	{
		yield return new WaitForSeconds(selfdestruct_in);

		gameObject.SetActive(false);
	}
}
