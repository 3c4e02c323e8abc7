// Stand-in for the NGUI package's UISprite: holds the sprite name, colour and anchor target, and tells whether it would be drawn; no rendering.
using UnityEngine;

public class UISprite : UIWidget {
	public string spriteName = "";
	public bool hideIfOffScreen;

	private GameObject anchorTarget;

	/// <summary>
	/// Anchors the sprite to target; the edge offsets only matter to rendering, which this stand-in has not.
	/// </summary>
	public void SetAnchor (GameObject target, int left, int bottom, int right, int top) {
		anchorTarget = target;
	}

	/// <summary>
	/// Drawn while active and enabled and, when hidden off screen and anchored, while the anchor target is active.
	/// </summary>
	public bool isVisible {
		get {
			if (!gameObject.activeInHierarchy || !enabled)
				return false;
			if (hideIfOffScreen && anchorTarget != null)
				return anchorTarget.activeInHierarchy;
			return true;
		}
	}
}
