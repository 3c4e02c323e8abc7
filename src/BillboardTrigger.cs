/*
 * On trigger entry, makes puffs at the player, plays the clip and hides this renderer. FixedUpdate
 * shows it again 8 seconds later, and -1 means no return is pending.
 */
using UnityEngine;

public class BillboardTrigger : MonoBehaviour {
	
	public AudioSource myClip;
	
	float returnTime = -1f;
	
	void OnTriggerEnter(Collider coll) {
		returnTime = Time.time+8;
		if (Motorcycle_Controller.playerCar != null) {
			Puff.makeManyPuffs(Motorcycle_Controller.playerCar.transform.position,false);
		}
		if (myClip != null) {
			myClip.Play();
		}
		
		renderer.enabled = false;
	}
	
	void FixedUpdate () {
		if (returnTime > -1 && Time.time > returnTime) {
			returnTime = -1;
			renderer.enabled = true;
		}
	}
}
