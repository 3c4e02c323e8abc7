// Stand-in for the NGUI package's UILabel: holds the text (and, from UIWidget, the alpha); no rendering.
using UnityEngine;

public class UILabel : UIWidget {
	public string text = "";
}
