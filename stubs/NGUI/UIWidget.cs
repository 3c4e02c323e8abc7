// Stand-in for the NGUI package's UIWidget: the shared base of UILabel and UISprite, holding colour and alpha; no rendering.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}
}
