/*
 * Keeps a list of inactive instances of pooledObject, parented under this object, and hands out
 * the first inactive one. When all are in use it grows by growAmount, or returns null if willGrow
 * is false. SafeDisableAll deactivates every instance at the end of the current frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPooler : MonoBehaviour 
{
	public int pooledAmount = 20;
	
	public bool willGrow = true;
	
	public GameObject pooledObject;
	
	public int growAmount = 20;
	
	private List<GameObject> pool;
	
	void Awake()
	{
		pool = new List<GameObject>();
		AddToPool(pooledAmount);	
	}
	
	public GameObject GetPooledObject() 
	{
		int i = 0;
		for(; i<pool.Count; i++) 
		{
			// Inactive means free. Callers take an object and call SetActive(true) themselves to
			// claim it.
			if(!pool[i].activeInHierarchy) 
			{
				return pool[i];
			}
		}
		
		if(willGrow) 
		{
			AddToPool(growAmount);
			// After the scan i equals the old count, so pool[i] is the first newly added instance.
			return pool[i];
		}
		
		return null;
	}
	
	void AddToPool(int amount) 
	{
		int oldCount = pool.Count;
		int endPosition = pool.Count + amount;
		for (int i = oldCount; i < endPosition; ++i) 
		{
			pool.Add((GameObject)Instantiate(pooledObject));
			pool[i].transform.parent = transform;
			pool[i].SetActive(false);
		}
	}

	public void SafeDisableAll()
	{
		// Waiting for the end of the frame lets code that still runs this frame touch the objects
		// before they are disabled.
		StartCoroutine("DisableAtEndOfFrame");
	}

	IEnumerator DisableAtEndOfFrame()
	{
		yield return new WaitForEndOfFrame();
		
		foreach(GameObject obj in pool)
		{
			obj.SetActive(false);
		}
	}
}
