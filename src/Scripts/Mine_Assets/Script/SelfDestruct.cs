/*
 * Each enable waits selfdestruct_in seconds, then returns the object to ObjectPool when an
 * instance exists, otherwise destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelfDestruct : MonoBehaviour
{

 
	public float selfdestruct_in = 4f;

	 
	void OnEnable()
	{
		
		StartCoroutine(DestroyDelay());
	}

	 
	IEnumerator DestroyDelay()
	{
		yield return new WaitForSeconds(selfdestruct_in);
		if (ObjectPool.instance != null)
		{
			ObjectPool.instance.RecycleObject(transform);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
