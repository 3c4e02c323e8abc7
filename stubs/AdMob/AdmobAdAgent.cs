// Stand-in for the AdMob plugin's AdmobAdAgent: the plugin's events, raised by its Update on a later frame, as a network's reply would come; no network.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdmobAdAgent : MonoBehaviour {
	public static event Action<string> OnFailedToReceiveAd;
	public static event Action<string> OnFailedToReceiveAdInterstitial;
	public static event Action OnDismissScreenInterstitial;
	public static event Action OnReceiveAdInterstitial;
	public static event Action OnPresentScreenInterstitial;
	public static event Action OnLeaveApplicationInterstitial;
	public static event Action OnAdShown;
	public static event Action OnReceiveAd;

	private static AdmobAdAgent agent;
	private List<int> dueFrames = new List<int>();
	private List<Action> replies = new List<Action>();

	/// <summary>
	/// The agent lives on go, kept across level loads, which raises the plugin's replies from then on; retained tells whether it took go.
	/// </summary>
	public static void RetainGameObject (ref bool retained, GameObject go, GameObject[] others) {
		retained = false;
		if (agent == null) {
			agent = go.AddComponent<AdmobAdAgent>();
			DontDestroyOnLoad(go);
			retained = true;
		}
	}

	/// <summary>
	/// Queues a reply for the frame that comes frames after this one, on an agent object of its own if none was retained.
	/// </summary>
	internal static void Later (int frames, Action reply) {
		if (agent == null) {
			agent = new GameObject("AdmobAdAgent").AddComponent<AdmobAdAgent>();
			DontDestroyOnLoad(agent.gameObject);
		}
		agent.dueFrames.Add(Time.frameCount + frames);
		agent.replies.Add(reply);
	}

	void Update () {
		List<Action> due = new List<Action>();
		for (int i = 0; i < replies.Count; i++) {
			if (dueFrames[i] <= Time.frameCount) {
				due.Add(replies[i]);
				replies.RemoveAt(i);
				dueFrames.RemoveAt(i);
				i--;
			}
		}
		foreach (Action reply in due)
			reply();
	}

	internal static void FailedToReceiveAd (string err) { if (OnFailedToReceiveAd != null) OnFailedToReceiveAd(err); }
	internal static void FailedToReceiveAdInterstitial (string err) { if (OnFailedToReceiveAdInterstitial != null) OnFailedToReceiveAdInterstitial(err); }
	internal static void DismissScreenInterstitial () { if (OnDismissScreenInterstitial != null) OnDismissScreenInterstitial(); }
	internal static void ReceiveAdInterstitial () { if (OnReceiveAdInterstitial != null) OnReceiveAdInterstitial(); }
	internal static void PresentScreenInterstitial () { if (OnPresentScreenInterstitial != null) OnPresentScreenInterstitial(); }
	internal static void AdShown () { if (OnAdShown != null) OnAdShown(); }
	internal static void ReceiveAd () { if (OnReceiveAd != null) OnReceiveAd(); }
}
