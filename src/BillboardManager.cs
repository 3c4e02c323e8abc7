using UnityEngine;

public class BillboardManager : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Runs every Billboarder update from this one component each frame.
		Billboarder.StaticUpdate();	
	}
}
