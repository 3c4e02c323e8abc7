using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite that faces the camera in use. BillboardManager turns all of them at once through
/// StaticUpdate.
/// </summary>
public class Billboarder : MonoBehaviour {

	private static List<Billboarder> all = new List<Billboarder>();

	void OnEnable () {
		all.Add(this);
	}

	void OnDisable () {
		all.Remove(this);
	}

	public static void StaticUpdate () {
		Camera cam = CamEffects.currentCamera;
		if (cam == null) {
			return;
		}
		Vector3 camPos = cam.transform.position;
		for (int i = 0; i < all.Count; i++) {
			all[i].transform.LookAt(camPos);
		}
	}
}
