// Stand-in for the NGUI package's UISlider: a UIProgressBar (its value) that a user could drag; no rendering.
using UnityEngine;

public class UISlider : UIProgressBar {
}
