// Stand-in for the NGUI package's UIButtonMessage: a click on its object sends the function name to the target.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;

	void OnClick () {
		if (target != null) target.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
	}
}
