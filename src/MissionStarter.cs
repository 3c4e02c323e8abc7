/*
 * Drives the on-screen prompt for one mission giver and the star results after a run. SetCurrent
 * stores the giver and mission statically. Update shows the start prompt when the player's car is
 * in the giver's box, or a preview, dot and arrow when the giver is on screen. OnPress starts or
 * cancels the mission through MissionManager. OnMissionEnd queues the results, which Update opens
 * once StateManager allows and doEval reveals star by star.
 */
using UnityEngine;

public class MissionStarter : MonoBehaviour {
	public static MissionStarter self;
	public static MissionHandler currentMission;
	static CStartPlayer targetPerson;
	UISprite previewSprite;

	public GameObject floatyObject;
	public GameObject otherFloatyObject;
	public GameObject startObject;
	public GameObject previewObject;
	public GameObject evalObject;
	public GameObject cancelObject;
	public UISprite dotObject;
	public GameObject arrowObject;
	public GameObject[] sub_star_off;
	public GameObject[] sub_star_on;
	public UILabel infoLabel;
	public AnimationCurve superPosition;

	public UILabel goSprite;
	public float goTimer = -1f;
	public AnimationCurve goXCurve;
	public AnimationCurve goYCurve;
	public AnimationCurve goZCurve;

	bool miniRefresh;
	public bool evalWaiting;
	public bool doingEval;
	float evalTime;
	bool blippedStar1;
	bool blippedStar2;
	bool blippedStar3;
	bool blippedStar4;
	bool[][] recentStarVals;
	public GameObject[] starSpritesOn;
	public GameObject[] starSpritesOff;

	#region LIFECYCLE
	/// <summary>
	/// Sets self and hides the prompt pieces only when a level was selected; otherwise self stays
	/// unset.
	/// </summary>
	void Start() {
		if (GameManager.levelWasSelected) {
			self = this;

			startObject.SetActive(false);
			previewObject.SetActive(false);
			cancelObject.SetActive(false);

			previewSprite = previewObject.GetComponent<UISprite>();
		}
	}
	#endregion	

	public static void SetCurrent (CStartPlayer inPlayer, MissionHandler inMission)
	{
		targetPerson = inPlayer;
		currentMission = inMission;
	}
	#region INPUT_ETC
	public void OnClick() {
		OnPress(true);
	}
	private void showGO() {
		goSprite.transform.localScale = (Vector3.one);
		goSprite.alpha = (1);
		goTimer = 0;
		goSprite.gameObject.SetActive(true);
	}
	/// <summary>
	/// True while a mission is assigned or the results are on screen.
	/// </summary>
	public static bool isBusy {
		get {
			if (currentMission != null) return true;
			if (self != null && self.doingEval) return true;
			return false;
		}
	}
	/// <summary>
	/// Ignored while results are shown. With no mission running, it starts the assigned mission and
	/// shows GO. With one running, it ends the assigned mission, passing true, and flashes a cancel
	/// message.
	/// </summary>
	public void OnPress(bool inState) {
		if (doingEval) return;
		if (MissionManager.currentMission == null) {
			MissionManager.MissionStarted(currentMission);
			evalWaiting = false;
			doingEval = false;
			showGO();

		} else if (currentMission != null){
			MissionManager.MissionEnded(currentMission, true);
			Instructor.flash("Mission "+TT.red("cancelled!"), false, false);
		}
	}

	public void OnMissionStart() {
	}
	/// <summary>
	/// Does not open the results itself; it sets evalWaiting so that Update opens them once
	/// StateManager.evalAvailable is true.
	/// </summary>
	public void OnMissionEnd() {
		if (currentMission == null) {
			Debug.LogError("Mission starter recieved an end trigger while no mission was running");
		}
		goSprite.gameObject.SetActive(false);

		evalWaiting = true;
	}

	/// <summary>
	/// miniRefresh makes the next Update reapply the prompt visibility even when nothing changed.
	/// </summary>
	public void evalRetry() {
		if (!doingEval) Debug.LogError("Mission starter recieved a press while no menu visible");
		evalClose();
		MissionManager.MissionStarted(currentMission);
		miniRefresh = true;
		showGO();
	}
	public void evalClose() {
		if (!doingEval) Debug.LogError("Mission starter recieved a press while no menu visible");
		doingEval = false;
		evalObject.SetActive(false);
		StateManager.evalClosed();
		goTimer = -1f;
		goSprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// Reveals one star every quarter second from 1 to 1.75 seconds, each only once because of its
	/// blipped flag. Row 2 of recentStarVals holds the four results, and an earned star sets the
	/// pitch to 1.1, a missed one to 0.9.
	/// </summary>
	public void doEval() {
		evalTime += Time.deltaTime;
		if (evalTime > 1f && !blippedStar1) {
			blippedStar1 = true;
			bool b = recentStarVals[2][0];
			GetComponent<AudioSource>().Play();
			GetComponent<AudioSource>().pitch = b ? 1.1f : 0.9f;
			starSpritesOn[0].SetActive(b);
			starSpritesOff[0].SetActive(!b);
		}
		if (evalTime > 1.25f && !blippedStar2) {
			blippedStar2 = true;
			bool b = recentStarVals[2][1];
			GetComponent<AudioSource>().Play();
			GetComponent<AudioSource>().pitch = b ? 1.1f : 0.9f;
			starSpritesOn[1].SetActive(b);
			starSpritesOff[1].SetActive(!b);
		}
		if (evalTime > 1.5f && !blippedStar3) {
			blippedStar3 = true;
			bool b = recentStarVals[2][2];
			GetComponent<AudioSource>().Play();
			GetComponent<AudioSource>().pitch = b ? 1.1f : 0.9f;
			starSpritesOn[2].SetActive(b);
			starSpritesOff[2].SetActive(!b);
		}
		if (evalTime > 1.75f && !blippedStar4) {
			blippedStar4 = true;
			bool b = recentStarVals[2][3];
			GetComponent<AudioSource>().Play();
			GetComponent<AudioSource>().pitch = b ? 1.1f : 0.9f;
			starSpritesOn[3].SetActive(b);
			starSpritesOff[3].SetActive(!b);
		}
	}
	#endregion

	#region UPDATING
	bool lastInBox;
	bool lastFareVisible;
	bool lastCancelVisible;

	void Update() {
		if (currentMission == null || targetPerson == null) return;

		// Resets the timer, the flags and all eight star sprites, so every star starts hidden
		// before doEval reveals it.
		if (evalWaiting && StateManager.evalAvailable) {
			evalWaiting = false;
			doingEval = true;
			StateManager.evalOpened();
			startObject.SetActive(false);
			previewObject.SetActive(false);
			cancelObject.SetActive(false);
			dotObject.gameObject.SetActive(false);
			arrowObject.SetActive(false);

			evalTime = 0f;
			blippedStar1 = false;
			blippedStar2 = false;
			blippedStar3 = false;
			blippedStar4 = false;

			starSpritesOn[0].SetActive(false);
			starSpritesOn[1].SetActive(false);
			starSpritesOn[2].SetActive(false);
			starSpritesOn[3].SetActive(false);
			starSpritesOff[0].SetActive(false);
			starSpritesOff[1].SetActive(false);
			starSpritesOff[2].SetActive(false);
			starSpritesOff[3].SetActive(false);

			recentStarVals = currentMission.getStarStates();
			evalObject.SetActive(true);
			goTimer = -1;
			goSprite.gameObject.SetActive(false);
		}

		// A value of -1 means inactive. GO holds full size for the first second, then follows the
		// curves over 4 seconds, with alpha taken from the z curve; for example, goTimer 3 gives t
		// 0.5. It hides at 5 seconds.
		if (goTimer != -1) {
			goTimer += Time.deltaTime;
			float d = 1f;
			if (goTimer >= 4+d) {
				goTimer = -1f;
				goSprite.gameObject.SetActive(false);
			} else {
				if (goTimer > d) {
					float t = (goTimer-d)/4;
					float vx = goXCurve.Evaluate(t);
					float vy = goYCurve.Evaluate(t);
					float vz = goZCurve.Evaluate(t);
					goSprite.transform.localScale = new Vector3(vx,vy,vz);
					goSprite.alpha = vz;
				}
			}
		}

		if (doingEval) {
			doEval ();
		}
		if (doingEval) return;
		if (!StateManager.shouldThingsTick) return;

		bool inBox = targetPerson.carInside;
		bool fareVisible = targetPerson.SMRenderer.isVisible;
		bool showCancel = MissionManager.currentMission != null && !doingEval;
		// While a mission runs, the start prompt and preview are forced hidden.
		if (MissionManager.currentMission != null) {
			inBox = false;
			fareVisible = false;
		}
		if (lastCancelVisible != showCancel || miniRefresh) {
			cancelObject.SetActive(showCancel);
		}

		// The UI is rewritten only when a value changed since the last frame or when miniRefresh
		// forces it.
		if (lastFareVisible != fareVisible || inBox != lastInBox || miniRefresh) {
			if (inBox) {
				startObject.SetActive(true);
				infoLabel.text = "Completed: "+TT.blue(currentMission.numStars)+"/"+TT.blue(4);
				arrowObject.SetActive(false);
				dotObject.gameObject.SetActive(false);

			} else {
				startObject.SetActive(false);
				previewObject.SetActive(fareVisible);
				dotObject.gameObject.SetActive(fareVisible);
				arrowObject.SetActive(fareVisible);
				if (fareVisible) {
					infoLabel.text = "Pull over to begin!";
					currentMission.getMarkerSprite();

					sub_star_on[0].SetActive(currentMission.star1);
					sub_star_on[1].SetActive(currentMission.star2);
					sub_star_on[2].SetActive(currentMission.star3);
					sub_star_on[3].SetActive(currentMission.star4);
					sub_star_off[0].SetActive(!currentMission.star1);
					sub_star_off[1].SetActive(!currentMission.star2);
					sub_star_off[2].SetActive(!currentMission.star3);
					sub_star_off[3].SetActive(!currentMission.star4);
				}
			}
		}

		// The preview shrinks with distance from a point just ahead of the camera. The distance
		// times 0.01 is clamped to 0..1 (50 units gives 0.5), reshaped by superPosition and cubed,
		// and the preview scale is 1 - m.
		if (fareVisible) {
			Vector3 p = CamEffects.currentCamera.transform.position;
			p += CamEffects.currentCamera.transform.forward * 0.1f;
			Vector3 diff = targetPerson.transform.position - p;
			float dis = diff.magnitude;
			float m = Mathf.Clamp01(dis * 0.01f);
			m = Mathf.Clamp01(superPosition.Evaluate(m));
			m = Mathf.Clamp01(m*m*m);
			previewSprite.transform.localScale = (1-m)*Vector3.one;
			int maxDisFromEdge = Mathf.FloorToInt(m*1000);
			maxDisFromEdge = Mathf.Clamp(maxDisFromEdge, 5,24);
			maxDisFromEdge = 0; // max outside always
			dotObject.SetAnchor(targetPerson.gameObject,-maxDisFromEdge,-maxDisFromEdge,maxDisFromEdge,maxDisFromEdge);
			dotObject.hideIfOffScreen = true;
			arrowObject.SetActive(dotObject.isVisible);
			// Turns the arrow about z to the angle of the dot's negated world position.
			arrowObject.transform.localEulerAngles = Vector3.forward * Mathf.Atan2(-dotObject.transform.position.y,-dotObject.transform.position.x)*Mathf.Rad2Deg;
			// Multiplying by 4000 and clamping to 0.28..1 keeps the arrow full size for any m of
			// 0.00025 or more; for example, m 0.0001 gives 0.4.
			float desScale = (m*4000);
			desScale = Mathf.Clamp(desScale, 0.28f, 1);
			arrowObject.transform.localScale = Vector3.one * desScale;
		}

		miniRefresh = false;
		lastInBox = inBox;
		lastFareVisible = fareVisible;
		lastCancelVisible = showCancel;
	}
	#endregion

}
