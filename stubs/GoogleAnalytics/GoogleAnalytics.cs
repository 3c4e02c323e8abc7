// Stand-in for the Google Analytics plugin: a component whose Awake sets Instance; LogEvent prints the event, nothing is sent.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour {
	public static GoogleAnalytics Instance;

	void Awake () {
		Instance = this;
	}

	public void LogEvent (string category, string action) {
		Debug.Log("[Analytics] " + category + " / " + action);
	}
}
