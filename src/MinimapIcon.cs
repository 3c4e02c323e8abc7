/*
 * Puts one minimap marker on this object's position the first time LateUpdate runs while
 * StateManager.shouldThingsTick is true and MinimapManager.Instance exists, then sets it always
 * visible, rotating away, with its sprite, and shown.
 */
using UnityEngine;

public class MinimapIcon : MonoBehaviour
{
    private bool registered = false; // Whether the marker has been created
    private int myID = -1; //ID assigned on creation of marker

    void LateUpdate()
    {
        // The registered flag makes this run only once; until the manager exists, each frame
        // retries.
        if (!registered && StateManager.shouldThingsTick)
        {
            if (MinimapManager.Instance != null)
            {
                // The flag is set before the calls, so a failure among them is not retried.
                registered = true;
                myID = MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.ng_tex_4star_fourstar, transform.position);
                Debug.Log("Created marker with id " + myID + " for gameObject " + gameObject);

                //Set things like this to make sure the icon looks proper
                MinimapManager.Instance.SetMarkerAlwaysVisible(MinimapManager.MarkerType.ng_tex_4star_fourstar, myID, true);
                MinimapManager.Instance.SetMarkerRotateAway(MinimapManager.MarkerType.ng_tex_4star_fourstar, myID, true);
                MinimapManager.Instance.SetMarkerSprite(MinimapManager.MarkerType.ng_tex_4star_fourstar, myID, MinimapManager.MarkerSprites.ng_tex_4star_fourstar);
                MinimapManager.Instance.SetMarkerState(MinimapManager.MarkerType.ng_tex_4star_fourstar, MinimapManager.MarkerStates.Visible, myID);
            }
        }
    }
}
