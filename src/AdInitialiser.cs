/*
 * On Start, retains this object for the ad agent, then initialises AdmobAd with the inspector IDs
 * and then AdHandler.
 */
using UnityEngine;



public class AdInitialiser : MonoBehaviour {
	public string bannerID;
	public string interstitialID;

	void Start () {
		bool doShowAdmob = false;		
		AdmobAdAgent.RetainGameObject(ref doShowAdmob, gameObject, null);

		AdmobAd.Instance();
		AdmobAd.Instance ().Init (bannerID, interstitialID);
		AdHandler.init();

	}
}
