// Stand-in for the NGUI package's UIProgressBar: holds its value; no rendering.
using UnityEngine;

public class UIProgressBar : MonoBehaviour {
	public float value;
}
