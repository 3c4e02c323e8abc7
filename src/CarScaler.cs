using UnityEngine;

/// <summary>
/// Gives a traffic car's low-quality objects the car's own scale when they are switched in.
/// </summary>
public class CarScaler : MonoBehaviour {

	public void scaleObjects (GameObject[] objs) {
		foreach (GameObject obj in objs) {
			obj.transform.localScale = transform.localScale;
		}
	}
}
