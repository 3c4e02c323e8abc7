/*
 * Runs one timed delivery mission. It finds its start, end, passenger and car-passenger children,
 * then registers itself with MissionManager, which shows its marker at the passenger. While a run
 * is active, the manager calls begin and then end, and flips, timeouts and the finish trigger feed
 * flags in between. Stars earned are merged into the saved completion in PlayerPrefs, and the star
 * flags and marker sprite are recomputed from that save.
 */
using UnityEngine;


public class MissionHandler : MonoBehaviour
{
	/// <summary>
	/// Stored as an int under "mission_" plus myName. Star 1 is finishing, star 2 is being on time,
	/// star 3 is not flipping, and star 4 needs both. OtherTwoStar means stars 1 and 3 without 2,
	/// while TwoStar means stars 1 and 2.
	/// </summary>
	public enum CompletionTypes
	{
		NoStars = 0,
		OneStar = 1,
		TwoStar = 2,
		OtherTwoStar = 3,
		ThreeStar = 4,
		FourStar = 5
	}
	public enum MissionState
	{
		state_idle,
		state_nearby,
		state_running
	}
	public MissionState currentState;
	public string myName = "unset";
	public int myGroup = 0;
	/// <summary>
	/// Seconds allowed, counted from the Time.time saved by begin.
	/// </summary>
	public float allotedTime = 100;
	float _startTime;
    private int lastMarkerId = -1;
	[HideInInspector]
	public bool registered = false;
	public GameObject endObject;
	public GameObject playerStartObject;
	public CStartPlayer person;

	public GameObject carPerson;
	public SkinnedMeshRenderer[] skinnedMeshRenderers;
	/// <summary>
	/// Returns the time left and caches it for preFinishTime. For example, with 100 allowed, begin
	/// at t=20 and a call at t=50 gives 70. A negative result is clamped to 0 and calls
	/// notifyTimeless, whose own flag keeps the penalty to once per run.
	/// </summary>
	public float getTimeLeft()
	{
		float timePassed = Time.time-_startTime;
		float tl = allotedTime-timePassed;
		if(tl < 0)
		{
			tl = 0;
			notifyTimeless();
		}
		
		_preFinishTime = tl;
		return tl;
	}
	float _preFinishTime;
	/// <summary>
	/// Returns the last value getTimeLeft computed, or 0 if it has never been called.
	/// </summary>
	public float preFinishTime()
	{
		return _preFinishTime;
	}
	// Use this for initialization
	void Start () 
	{
		// Matches children by name: exact names for the end and start points, and substring
		// matches for the passenger and car passenger, where a later match overwrites an earlier
		// one. Fields not found keep their inspector values, and the lines after the loop need
		// them all to be set.
		foreach(Transform child in transform)
		{
			if(child.name == "endpoint")
			{
				endObject = child.gameObject;
			}
			if(child.name == "startpoint")
			{
				playerStartObject = child.gameObject;
			}
			if(child.name.IndexOf("personpoint")>-1)
			{
				person = child.gameObject.GetComponent<CStartPlayer>();
			}
			if(child.name.IndexOf("carperson")>-1)
			{
				carPerson = child.gameObject;
			}
		}
		person.myMission = this;
		// These points stay hidden until begin.
		playerStartObject.SetActive(false);
		carPerson.gameObject.SetActive(false);
		endObject.SetActive(false);
		
		// The int Random.Range excludes its maximum, so with 5 materials the index is 0 to 2.
		int mat = Random.Range(0,person.materialList.Length-2);
		foreach(SkinnedMeshRenderer _smr in skinnedMeshRenderers)
		{
			_smr.sharedMaterial = person.materialList[mat];
		}
	}
	
	// Attemt to register every frame
	void LateUpdate()
	{
		// Registers only once the manager exists and the game is ticking.
		if (!registered && StateManager.shouldThingsTick)
		{
			if (MissionManager.self != null)
			{
				registered = true;
				MissionManager.RegisterMission(this);
				// Disabling stops this LateUpdate. Unity still delivers trigger callbacks to
				// disabled scripts, so OnTriggerEnter keeps working.
				this.enabled = false;
			}
			
		}
	}
	public void init()
	{
		addMarker();
	}
    /// <summary>
    /// Places the mission-start marker at the passenger. Its sprite comes from getMarkerSprite,
    /// which shows the stars saved so far.
    /// </summary>
    public void addMarker()
    {
        MinimapManager.MarkerType markerType = MinimapManager.MarkerType.ng_tex_4star_fourstar;
        MinimapManager.MarkerSprites markerSprite = getMarkerSprite();
        lastMarkerId = MinimapManager.Instance.CreateMarker(markerType, person.transform.position);
        MinimapManager.Instance.SetMarkerAlwaysVisible(markerType, lastMarkerId, true);
		MinimapManager.Instance.SetMarkerRotateAwayOffScreen(markerType, lastMarkerId, true);

        MinimapManager.Instance.SetMarkerSprite(markerType, lastMarkerId, markerSprite);
		MinimapManager.Instance.SetMarkerOffScreenSprite(markerType, lastMarkerId, markerSprite);
    }
	/// <summary>
	/// Marks the end point with a blue flag and overwrites lastMarkerId.
	/// </summary>
	public void addOtherMarker(bool justUpdate = false)
	{
		MinimapManager.MarkerType markerType = MinimapManager.MarkerType.ng_tex_4star_fourstar;
		MinimapManager.MarkerSprites markerSprite = MinimapManager.MarkerSprites.icon_garage_flag_PSD;
		lastMarkerId = MinimapManager.Instance.CreateMarker (markerType, endObject.transform.position);
		MinimapManager.Instance.SetMarkerAlwaysVisible (markerType, lastMarkerId, true);
		MinimapManager.Instance.SetMarkerSprite (markerType, lastMarkerId, markerSprite);
		MinimapManager.Instance.SetMarkerOffScreenSprite (markerType, lastMarkerId, markerSprite);
		MinimapManager.Instance.SetMarkerColor (markerType, lastMarkerId, Color.blue);
	}
	bool _numStarsDirty = true;
	int _numStars = 0;
	/// <summary>
	/// Reading this calls getMarkerSprite, whose setter call marks it dirty again. The getter then
	/// clears the flag, so the count comes from the saved completion.
	/// </summary>
	public int numStars
	{
		get
		{
			if (_numStarsDirty)
			{
				//values arent set yet
				getMarkerSprite();
				_numStarsDirty = false;
			}
			
			return _numStars;
		}
		set
		{
			_numStarsDirty = true;
			_numStars = value;
		}
	}
	/// <summary>
	/// Sets the four star flags from the saved completion, counts them into numStars, and picks the
	/// matching marker sprite.
	/// </summary>
	public MinimapManager.MarkerSprites getMarkerSprite()
	{
		switch(currentCompletion)
		{
		case CompletionTypes.NoStars:
			star1 = false;
			star2 = false;
			star3 = false;
			star4 = false;
			break;
		case CompletionTypes.OneStar:
			star1 = true;
			star2 = false;
			star3 = false;
			star4 = false;
			break;
		case CompletionTypes.TwoStar:
			star1 = true;
			star2 = true;
			star3 = false;
			star4 = false;
			break;
		case CompletionTypes.OtherTwoStar:
			star1 = true;
			star2 = false;
			star3 = true;
			star4 = false;
			break;
		case CompletionTypes.ThreeStar:
			star1 = true;
			star2 = true;
			star3 = true;
			star4 = false;
			break;
		case CompletionTypes.FourStar:
			star1 = true;
			star2 = true;
			star3 = true;
			star4 = true;
			break;
		}
		// Each true flag counts 1, so ThreeStar (stars 1, 2 and 3) gives 3.
		numStars = System.Convert.ToInt32(star1) + System.Convert.ToInt32(star2) + System.Convert.ToInt32(star3) + System.Convert.ToInt32(star4);
		MinimapManager.MarkerSprites spr = MinimapManager.MarkerSprites.ng_tex_4star_nostar;
			// Uses the same star-to-type branching as end, mapped to sprites.
			if(star1)
			{
				if(star4)
				{
					spr = MinimapManager.MarkerSprites.ng_tex_4star_fourstar;
				}
				else
				{
					if(star2 && !star3)
					{
						spr = MinimapManager.MarkerSprites.ng_tex_4star_twostar;
					} 
					else if( star3 && !star2 )
					{
						spr = MinimapManager.MarkerSprites.ng_tex_4star_twostar_other;
					}
					else if(star2 && star3)
					{
						spr = MinimapManager.MarkerSprites.ng_tex_4star_threestar;
					}
					else
					{
						spr = MinimapManager.MarkerSprites.ng_tex_4star_onestar;
					}
				}
			}
			else
			{
				spr = MinimapManager.MarkerSprites.ng_tex_4star_nostar;
			}
		return spr;
	}
	CompletionTypes completionCache;
	bool completionDirty = true;
	/// <summary>
	/// Missions that share a myName also share one saved entry.
	/// </summary>
	public CompletionTypes currentCompletion
	{
		get
		{
			if (completionDirty)
			{
				completionDirty = false;
				int cType = PlayerPrefs.GetInt ("mission_" + myName, 0);
				completionCache = (CompletionTypes)cType;
			}
			return completionCache;
		}
		set
		{
			// The next get reads PlayerPrefs again, which returns the value just written.
			completionDirty = true;
			completionCache = value;
			int completionAsInt = (int)completionCache;
			PlayerPrefs.SetInt ("mission_" + myName, completionAsInt);
			PlayerPrefs.Save();
		}

	}
	/// <summary>
	/// Returns three rows of four flags: the current stars, the stars at begin, and the stars
	/// earned at end.
	/// </summary>
	public bool[][] getStarStates()
	{
		bool[] settings = new bool[]{star1,star2,star3,star4};
		bool[] startState = new bool[]{star1StartState,star2StartState,star3StartState,star4StartState};
		bool[] endState = new bool[]{star1EndState,star2EndState,star3EndState,star4EndState};
		bool[][] ret = new bool[][]{settings,startState,endState};
		return ret;
	}
	[HideInInspector]
	public bool star1;
	[HideInInspector]
	public bool star2;
	[HideInInspector]
	public bool star3;
	[HideInInspector]
	public bool star4;
	bool star1StartState;
	bool star2StartState;
	bool star3StartState;
	bool star4StartState;

	bool star1EndState;
	bool star2EndState;
	bool star3EndState;
	bool star4EndState;

	/// <summary>
	/// Star count saved when the run began.
	/// </summary>
	int numStarsStartState = 0;

	/// <summary>
	/// Snapshots the stars, resets the run flags and the clock, and moves into the driving phase.
	/// MissionStarted calls this after placing the player car.
	/// </summary>
	public void begin()
	{
		// Refreshes the star flags from the save before they are copied.
		getMarkerSprite();
		star1StartState = star1;
		star2StartState = star2;
		star3StartState = star3;
		star4StartState = star4;
		star1EndState = false;
		star2EndState = false;
		star3EndState = false;
		star4EndState = false;
		numStarsStartState = numStars;

		carGotFlipped = false;
		carArrivedLate = false;
		carEnteredFinish = false;
		_startTime = Time.time;
		// Only convertibles seat the car passenger in seat 0, parented so it moves with the car.
		if (Motorcycle_Controller.playerCar.isConvertible) {
			carPerson.transform.position = Motorcycle_Controller.playerCar.seats [0].position;
			carPerson.transform.parent = Motorcycle_Controller.playerCar.seats [0];
			carPerson.transform.localEulerAngles = Vector3.zero;
		}
		 else {
		}
		// Shows the end point and hides the start. The blue end marker follows.
		endObject.SetActive (true);
		playerStartObject.SetActive(false);
		carPerson.SetActive(true);
		addOtherMarker(false);
	}
	bool carArrivedLate = false;
	bool carGotFlipped = false;
	bool carEnteredFinish = false;


	/// <summary>
	/// Hides the run objects and unparents the car passenger. It then merges the stars earned into
	/// the saved completion.
	/// </summary>
	public void end(bool wasCanceled = false)
	{
		endObject.SetActive(false);
		playerStartObject.SetActive(true);
		carPerson.gameObject.SetActive(false);
		carPerson.transform.parent = null;

		// A cancel earns no stars, and saved stars are kept.
		if(wasCanceled)
		{
			star1EndState = false;
			star2EndState = false;
			star3EndState = false;
			star4EndState = false;
		}
		else
		{
			star1EndState = true;
			// Late or flipped only withholds these stars. Star 4 needs both 2 and 3 earned in this
			// same run.
			star2EndState = !carArrivedLate;
			star3EndState = !carGotFlipped;
			star4EndState = star2EndState && star3EndState;
		}
		
		// Stars are only ever added. For example, a saved TwoStar followed by a late, flipped
		// finish stays TwoStar.
		if(star1EndState) star1 = star1EndState;
		if(star2EndState) star2 = star2EndState;
		if(star3EndState) star3 = star3EndState;
		if(star4EndState) star4 = star4EndState;
		// A saved OneStar plus a clean finish gives all four flags, so the result is FourStar.
		CompletionTypes newType = CompletionTypes.NoStars;
		if(star1)
		{
			
			if(star4)
			{
				newType = CompletionTypes.FourStar;
			}
			else
			{
				if(star2 && !star3)
				{
					newType = CompletionTypes.TwoStar;
				} 
				else if(star3 && !star2)
				{
					newType = CompletionTypes.OtherTwoStar;
				}
				else if(star2 && star3)
				{
					newType = CompletionTypes.ThreeStar;
				}
				else
				{
					newType = CompletionTypes.OneStar;
				}
				
			}
			
		}
		else
		{
			newType = CompletionTypes.NoStars;
		}
		
		
		// Writes the result to PlayerPrefs and saves.
		currentCompletion = newType;
		
		// Forces numStars to recount from the new save.
		_numStarsDirty = true;
		CollectyCoin.dirtyCache();

	}
    /// <summary>
    /// Plays a random sound and flashes the time-bonus loss only the first time in a run. begin
    /// resets the flag.
    /// </summary>
    public void notifyTimeless()
    {
        if (!carArrivedLate)
        {
            carArrivedLate = true;
            if (Random.value > 0.5f)
            {
                MissionManager.playClip(MissionManager.MissionSounds.ouch);
            }
            else
            {
                MissionManager.playClip(MissionManager.MissionSounds.toobad);
            }
			Instructor.flash(TT.blue("Too slow!"),false,false);
			Instructor.flash("Time Bonus " + TT.red("lost!"),false,false);
        }
    }
    /// <summary>
    /// Sound and message appear only on the first flip of a run. The flag is set on every call.
    /// </summary>
    public void notifyFlip()
    {
        if (!carGotFlipped)
        {
            if (Random.value > 0.5f)
            {
                MissionManager.playClip(MissionManager.MissionSounds.ouch);
            }
            else
            {
                MissionManager.playClip(MissionManager.MissionSounds.toobad);
            }
			Instructor.flash(TT.blue("Wrecked it!"),false,false);
			Instructor.flash("Safety Bonus " + TT.red("lost!"),false,false);
        }
        carGotFlipped = true;
    }
	/// <summary>
	/// Any collider entering ends the mission, but only while this is the current mission. The
	/// flag, reset in begin, keeps a second entry from ending it twice.
	/// </summary>
	public void OnTriggerEnter(Collider coll)
	{
		if (!carEnteredFinish)
		{
			if (MissionManager.currentMission == this)
			{
				carEnteredFinish = true;
				MissionManager.MissionEnded(this);
			}
		}
	}
}
