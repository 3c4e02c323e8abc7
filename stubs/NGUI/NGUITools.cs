// Stand-in for the NGUI package's NGUITools: AddChild, a copy of a prefab under a parent.
using UnityEngine;

public static class NGUITools {

	/// <summary>
	/// Copies prefab under parent with the prefab's name and local position, rotation and scale, and returns it active.
	/// </summary>
	public static GameObject AddChild (GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.name = prefab.name;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = prefab.transform.localPosition;
		t.localRotation = prefab.transform.localRotation;
		t.localScale = prefab.transform.localScale;
		go.SetActive(true);
		return go;
	}
}
