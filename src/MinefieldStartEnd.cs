/*
 * Start or end trigger of the minefield. It passes isStart to the field when a
 * motorcycle-controlled object enters.
 */
using UnityEngine;

public class MinefieldStartEnd : MonoBehaviour {

    public bool isStart;

    void OnTriggerEnter(Collider coll) {

        if ((MineField.self != null) && (Motorcycle_Controller.getMCFromParent(coll.transform) != null)) {
            MineField.self.collided(isStart);
        }

    }

}
