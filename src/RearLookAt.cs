/*
 * Each frame turns this object, in local space, to look along its offset from target plus
 * position.
 */
using UnityEngine;

public class RearLookAt : MonoBehaviour {
	
	public Transform target;
	public Vector3 position;
	
	void Update () {
		
		Vector3 relativePos = transform.localPosition - target.localPosition;
		Quaternion rotation = Quaternion.LookRotation(relativePos + position);
		transform.localRotation = rotation;
		
	}
}
