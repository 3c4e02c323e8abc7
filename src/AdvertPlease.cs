/*
 * Requests the default top banner through AdHandler when this object starts.
 */
using UnityEngine;

public class AdvertPlease : MonoBehaviour {
	
	void Start () {
		
		AdHandler.showAdvert();		
		
	}
}
