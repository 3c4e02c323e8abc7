/*
 * Reactivates targetObject on any physics step that finds it deactivated.
 */
using UnityEngine;

public class KeepObjectAwake : MonoBehaviour {

    public GameObject targetObject;

    void FixedUpdate() {
        if(!targetObject.activeSelf) {
            targetObject.SetActive(true);
        }
    }

}
