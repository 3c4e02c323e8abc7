// Stand-in for the store's cross-promotion (IAS_Manager): a component whose Awake sets Instance; it prints that it reset its banners.
using UnityEngine;

public class IAS_Manager : MonoBehaviour {
	public static IAS_Manager Instance;

	void Awake () {
		Instance = this;
	}

	public void ResetBackscreenBanners () {
		Debug.Log("[IAS] backscreen banners reset");
	}
}
