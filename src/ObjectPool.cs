/*
 * Recycles GameObjects per prefab. GetGameObject reactivates an inactive copy of that prefab, or
 * creates a new one under the pool's transform. Release only deactivates a copy, so a later
 * GetGameObject can hand it out again. Callers reach the pool through a single instance that is
 * found or created on first access.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {

	Dictionary<int, List<GameObject>> poolList = new Dictionary<int, List<GameObject>>();
	private static ObjectPool _instance;

	public static ObjectPool instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType<ObjectPool>();
				if(_instance == null) {
					_instance = new GameObject("ObjectPool").AddComponent<ObjectPool>();
				}
			}
			return _instance;
		}
	}

	public GameObject GetGameObject(GameObject prefab, Vector3 pos) {
		
		// The prefab's instance ID keys its list, so copies of different prefabs never mix.
		int key = prefab.GetInstanceID();

		if(!poolList.ContainsKey(key)) {
			poolList.Add(key, new List<GameObject>());
		}
		
		List<GameObject> objList = poolList[key];
		GameObject goRet = null;
		for(int i = 0; i < objList.Count; ++i) {
			goRet = objList[i];
			if(!goRet.activeInHierarchy) {
				goRet.SetActive(true);
				goRet.transform.position = pos;
				return goRet;
			}
		}
		goRet = Instantiate(prefab) as GameObject;
		goRet.transform.position = pos;
		goRet.transform.parent = this.transform;
		objList.Add(goRet);
		return goRet;
	}

	public void Release(GameObject go) {
		go.SetActive(false);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
