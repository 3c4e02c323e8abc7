/*
 * A pooled hidden mine. Its first trigger entry after a reset reports a hit to the field, reveals
 * the mine and spawns puffs; resetPoolable rearms it and hides it again.
 */
using UnityEngine;

public class Mine : Poolable {

    public bool asploded;

    public override void resetPoolable() {
        asploded = false;
        collider.enabled = true;
        renderer.enabled = false;
        base.resetPoolable();
    }

    void OnTriggerEnter(Collider coll) {
        if (!asploded) {
            asploded = true;
            MineField.self.playerHit(gameObject);
            renderer.enabled = true;
            Puff.makeManyPuffs(transform.position + Vector3.up, false);
        }
    }

}
