/*
 * Holds the static list of missions and the one active mission, and plays mission voice clips. The
 * first instance becomes self, clears leftover missions, and each instance adds its own audio
 * source. MissionStarted places the player and camera, then begins the mission. MissionEnded ends
 * it, rebuilds the start markers and clears currentMission, and flips are forwarded only while a
 * mission runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour
{
	
	public enum MissionSounds
	{
		hey,
		letsgo,
		ouch,
		thanks,
		toobad,
		woo
	}
	
	public AudioClip[] clip_hey;
	public AudioClip[] clip_letsgo;
	public AudioClip[] clip_ouch;
	public AudioClip[] clip_thanks;
	public AudioClip[] clip_toobad;
	public AudioClip[] clip_woo;
	[HideInInspector]
	public AudioSource mySource;
	public static MissionManager self;
	/// <summary>
	/// Does nothing without self. Otherwise it plays a random clip from the array for that sound on
	/// self's source at volume 0.44.
	/// </summary>
	public static void playClip(MissionSounds inSound)
	{
		if (self == null)
		{
			return;
		}
		AudioClip[] clipList = new AudioClip[0];
		switch (inSound)
		{
		case MissionSounds.hey:
			clipList = self.clip_hey;
			break;
		case MissionSounds.letsgo:
			clipList = self.clip_letsgo;
			break;
		case MissionSounds.ouch:
			clipList = self.clip_ouch;
			break;
		case MissionSounds.thanks:
			clipList = self.clip_thanks;
			break;
		case MissionSounds.toobad:
			clipList = self.clip_toobad;
			break;
		case MissionSounds.woo:
			clipList = self.clip_woo;
			break;
		}
		// The int Random.Range excludes Length, so the pick stays among the array's indices.
		int randomPick = UnityEngine.Random.Range(0, clipList.Length);
        self.mySource.volume = 0.44f;
		self.mySource.clip = clipList[randomPick];
		self.mySource.Play();
	}
	void Awake()
	{
		// Only the first instance claims self and clears the static list, which outlives the
		// instances.
		if (self == null)
		{
			self = this;
			ClearMissions();
		}
		mySource = gameObject.AddComponent<AudioSource>();
		mySource.playOnAwake = false;
		mySource.loop = false;
	}
	/// <summary>
	/// Missions are in registration order, and duplicates are rejected.
	/// </summary>
	static List<MissionHandler> missionList = new List<MissionHandler>();
	public static MissionHandler currentMission = null;

	/// <summary>
	/// Adds the mission and calls its init, which shows its start marker. A repeat registration
	/// only logs an error.
	/// </summary>
	public static void RegisterMission(MissionHandler inMission)
	{
		if(!missionList.Contains(inMission))
		{
		
			missionList.Add(inMission);
			inMission.init();
		}
		else
		{
			Debug.LogError("MissionManager::RegisterMission- Duplicate Mission " + inMission.gameObject.name);
		}
	}
    /// <summary>
    /// Starting a run removes every marker, leaving only the end flag that begin adds. Ending a run
    /// removes them all, then redraws each mission's start marker with its updated stars.
    /// </summary>
    public static void UpdateMissions(bool missionStarted, bool missionEnded = false)
    {
        if (missionStarted)
        {
            MinimapManager.Instance.ClearAllMarkers();
        }
        if (missionEnded)
        {
            MinimapManager.Instance.ClearAllMarkers();
            foreach (MissionHandler key in missionList)
            {
                key.addMarker();
            }
        }
    }
    /// <summary>
    /// Destroys every registered mission's GameObject and resets the list and currentMission.
    /// Markers are cleared only if MinimapManager exists.
    /// </summary>
    public static void ClearMissions()
    {
        if (MinimapManager.Instance != null)
        {
            MinimapManager.Instance.ClearAllMarkers();
        }
        for(int i = missionList.Count-1;i >= 0; i--)
		{
		Destroy(missionList[i].gameObject);
		}
		missionList = new List<MissionHandler>();
		currentMission = null;
	}
	/// <summary>
	/// The car is placed before begin runs, because begin seats the passenger in the car. The car
	/// goes 1.64 above the start point with a forward speed of 5. The camera goes 10 units behind
	/// and 4 up, looking at the car.
	/// </summary>
	public static void MissionStarted(MissionHandler inMission)
	{
		CObjectManager.ResetTraffic();
		currentMission = inMission;
		UpdateMissions(true);
		
		PlayerGPSHandler.self.beginMission(inMission);
		Motorcycle_Controller.playerCar.transform.position = inMission.playerStartObject.transform.position + Vector3.up*1.64f;
		Motorcycle_Controller.playerCar.transform.rotation = inMission.playerStartObject.transform.rotation;
		CamSmoothFollow.self.transform.position = Motorcycle_Controller.playerCar.transform.position-Motorcycle_Controller.playerCar.transform.forward*10 +Vector3.up*4;
		CamSmoothFollow.self.transform.LookAt(Motorcycle_Controller.playerCar.transform);
		Motorcycle_Controller.playerCar.body.velocity = Motorcycle_Controller.playerCar.transform.forward *5;
		Motorcycle_Controller.playerCar.body.angularVelocity = Vector3.zero;
		if (MissionStarter.self != null)
		{
			MissionStarter.self.OnMissionStart();

		}
		currentMission.begin();
		
		if(UnityEngine.Random.value>0.5f)
		{
			playClip(MissionSounds.letsgo);
		}
		else
		{
			playClip(MissionSounds.letsgo);
		}
	}
	/// <summary>
	/// Calls end on currentMission before the markers are rebuilt, so addMarker reads the newly
	/// saved stars. Clearing currentMission afterward makes the finish trigger and notifyFlip
	/// ignore further events.
	/// </summary>
	public static void MissionEnded(MissionHandler inMission, bool wasCancelled = false)
	{
		currentMission.end(wasCancelled);
		if (MissionStarter.self != null)
		{
			MissionStarter.self.OnMissionEnd();
		}
		PlayerGPSHandler.self.endMission(inMission);

		
		UpdateMissions(false,true);

		currentMission = null;
		if (!wasCancelled)
		{
			if(UnityEngine.Random.value>0.5f)
			{
				playClip(MissionSounds.thanks);
			}
			else
			{
				playClip(MissionSounds.thanks);
			}
		}

		else
		{
			playClip(MissionSounds.toobad);
		}
	}
	/// <summary>
	/// Forwards a flip only while a mission is running.
	/// </summary>
	public static void notifyFlip()
	{
		if (currentMission != null)
		{
			currentMission.notifyFlip();
		}
	}
}
