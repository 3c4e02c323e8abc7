using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools copies of scene objects by name. The source of a pool is the scene object of that name,
/// found at first use and hidden from then on; copies are made from it when the pool holds none.
/// The pools are static; sources and copies destroyed with an old level compare equal to null and are dropped.
/// </summary>
public class PoolManager : MonoBehaviour {

	private static Dictionary<string, GameObject> sources = new Dictionary<string, GameObject>();
	private static Dictionary<string, List<GameObject>> pooled = new Dictionary<string, List<GameObject>>();
	private static Dictionary<int, string> poolOf = new Dictionary<int, string>();

	public static GameObject make (string name) {
		GameObject source;
		if (!sources.TryGetValue(name, out source) || source == null) {
			source = GameObject.Find(name);
			source.SetActive(false);
			sources[name] = source;
			pooled[name] = new List<GameObject>();
		}

		// Copies destroyed with an old level compare equal to null and are dropped.
		List<GameObject> list = pooled[name];
		GameObject obj = null;
		while (obj == null && list.Count > 0) {
			obj = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
		}

		if (obj == null) {
			obj = (GameObject)Instantiate(source);
			poolOf[obj.GetInstanceID()] = name;
		}

		obj.SetActive(true);
		foreach (Poolable p in obj.GetComponents<Poolable>()) {
			p.resetPoolable();
		}
		return obj;
	}

	public static void unMake (GameObject obj) {
		obj.SetActive(false);
		string name;
		if (poolOf.TryGetValue(obj.GetInstanceID(), out name)) {
			pooled[name].Add(obj);
		}
	}
}
