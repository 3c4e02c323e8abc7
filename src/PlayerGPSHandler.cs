using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// GPS handler driven by NavMesh on player. It marks out a trail along a
/// navmesh surface (generally road) so the player can clearly see their route forward.
/// 
/// The update method is capped off for performance reasons.
/// </summary>
public class PlayerGPSHandler : MonoBehaviour 
{
	public bool IsPathReady { get; private set; }
	public float DistToNextCorner { get; private set; }

    public List<float> NavLayerCosts = new List<float>();
	private NavMeshAgent NavAgent;			// unity path finder

	// Lines
	public bool DrawLines;
	public LineRenderer GPSTrail;

	// Mission
	private Vector3 StoredDestination = Vector3.zero;
	private NavMeshPath StoredPath;					// Calculated path
	private Vector3 GPSHeightAdjustment = new Vector3 (0, 20, 0);	// line up with player models
	private bool HasPathBeenDrawn;

	// Performance
	private bool IsNavAgentPaused = true;
	private bool NeedsUpdatingPerFrame;
    private bool HasUpdatedOnce;

	public static PlayerGPSHandler self;

	public GameObject dotSource;	// navigation indicator
	public int maxDots = 10;
	private List<GameObject> lineDots = new List<GameObject>();

	private void Awake () 
	{
        self = this;

        enabled = false;

        // clone the dot pool, using dotSource as a template
        for (int i = 0; i < maxDots; i++)
        {
            GameObject dot = (GameObject)Instantiate(dotSource);
            lineDots.Add(dot);
            dot.transform.parent = dotSource.transform.parent;
            dot.renderer.enabled = false;
            dot.SetActive(true);
        }

        // hide the source template
        dotSource.renderer.enabled = false;
	}
	
	public void beginMission(MissionHandler m)
	{
        NavAgent = GetComponent<NavMeshAgent>();
        NavAgent.enabled = true;
        enabled = true;

        // end objective
        SetDestination(m.endObject.transform.position, true);
	}

	public void endMission(MissionHandler m)
	{
		 NavAgent.enabled = false;
         enabled = false;
		DisableGPS();
	}

	public void SetDestination (Vector3 Destination, bool refresh = false)
	{
		if(!refresh && !HasPathBeenDrawn && StoredDestination != Vector3.zero)
		{
            return;
        }

        // Set desination
        NavAgent.SetDestination(Destination);
        StoredDestination = Destination;

        // Initialize path related variables, create a path
        HasPathBeenDrawn = false;
        GPSTrail.enabled = true;
        StoredPath = new NavMeshPath();
        
		NeedsUpdatingPerFrame = true;
        HasUpdatedOnce = false;
        IsPathReady = false;
		IsNavAgentPaused = false;
	}

	private IEnumerator SetPathDrawnState ()
	{
		yield return new WaitForEndOfFrame ();
		HasPathBeenDrawn = true;
	}

	public void DisableGPS()
	{
		GPSTrail.enabled = false;
		IsNavAgentPaused = true;
        updateDots(false);
	}

    private void updateDots(bool inVisible)
    {
        if (inVisible)
        {
            if (!StateManager.shouldThingsTick) { return; }
            if (Motorcycle_Controller.playerCar == null) { return; }

            if (StoredPath == null || StoredPath.corners.Length < 2)
            {
                return;
            }
			
			// distance between the dots
            float range = 10;

            int pathIndex = 1;

            Vector3 dotPosition = transform.position;
            Vector3 pathPosition = StoredPath.corners[1];
			
			// start the hiding flag as false
            bool hide = false;

			// iterate the pool
            for (int i = 0; i < maxDots; i++)
            {
				// get a reference to the dot's transform
                Transform thisDot = lineDots[i].transform;
				
				// flag hide
                if (hide)
                {
					thisDot.renderer.enabled = false;
					continue;
                }
				
				// get difference between next corner and where the dot is
				float dist = Vector3.Distance(dotPosition, pathPosition);

				// if the difference is too short, get the next corner
                while (dist < range && !hide)
                {
                    if (pathIndex + 2 < StoredPath.corners.Length)
                    {
                        dotPosition = StoredPath.corners[pathIndex + 1];
                        pathPosition = StoredPath.corners[pathIndex + 2];
                        dist = Vector3.Distance(dotPosition, pathPosition);

                        pathIndex += 2;
                        
                    }
                    else
                    {
                        // hide this dot and flag the rest to hide
						hide = true;
						thisDot.renderer.enabled = false;
                        continue;
                    }

                }

                // a dot flagged to hide stays hidden
                if (hide)
                {
                    continue;
                }

                // calc direction to next corner
                Vector3 dir = (pathPosition - dotPosition).normalized;
                
				// get the desired position of this dot
                Vector3 newPosition = dotPosition + (range * dir + Vector3.up);

                // move dot that way
                thisDot.position = Vector3.Lerp(thisDot.position, newPosition, Time.deltaTime * 2.8f);
                thisDot.transform.forward = dir;
                thisDot.renderer.enabled = true;

				// update dot start position for other dots
                dotPosition = thisDot.position + Vector3.down;
            }
        }
        else
        {
            for (int i = 0; i < maxDots; i++)
            {
                lineDots[i].renderer.enabled = false;
            }
        }
    }

    private void FUDGEupdateDots(bool inVisible)
    {
        if (inVisible)
        {
            if (!StateManager.shouldThingsTick) { return; }
            if (Motorcycle_Controller.playerCar == null) { return; }

            if (StoredPath == null || StoredPath.corners.Length < 2)
            {
                return;
            }

            Vector3 start = transform.position;
            Vector3 end = StoredPath.corners[1] - start;
            float cornerDist = end.magnitude;
            end.Normalize();

            float xA = 10;
            float hA = xA * 0.5f;
            
            float totalDist = cornerDist / xA;
            int cornersVible = (int)totalDist;

            for(int i = 0; i < maxDots; i++)
            {
                Transform thisDot = lineDots[i].transform;

                if(i < cornersVible)
                {
                    float dis = i * xA + hA;
                    Vector3 newPos = start + ((dis * thisDot.forward) + Vector3.up);
                    thisDot.position = Vector3.Lerp(thisDot.position, newPos, Time.deltaTime * 2.8f);
                    thisDot.LookAt(StoredPath.corners[1]);
                    thisDot.renderer.enabled = true;
                }
                else
                {
                    if(i == cornersVible && StoredPath.corners.Length > 3)
                    {
                        start = StoredPath.corners[2];
                        end = StoredPath.corners[3] - start;
                        cornerDist = end.magnitude;
                        end.Normalize();
                    }

                    if(StoredPath.corners.Length > 3)
                    {
                        int newIndex = (i - cornersVible);
                        float dis = newIndex * xA + hA;
                        Vector3 newPos = start + ((dis * thisDot.forward) + Vector3.up);
                        thisDot.position = Vector3.Lerp(thisDot.position, newPos, Time.deltaTime * 2.8f);
                        thisDot.LookAt(StoredPath.corners[3]);
                        thisDot.renderer.enabled = true;
                    }
                    else
                    {
                        thisDot.renderer.enabled = false;
                    }
                }


            }
        }
        else
        {
            for(int i = 0; i < maxDots; i++)
            {
                lineDots[i].renderer.enabled = false;
            }
        }
    }
	

	// Update NavMesh input vectors and draw gps line, this is currently capped for optimization
	private void Update()
    {
        if( !StateManager.shouldThingsTick )
        {
            return; 
        }
        if (Motorcycle_Controller.playerCar == null) { return; }
		if (!GPSTrail.enabled && DrawLines) 
		{
			return;
		}

		if (DrawLines)
		{
			GPSTrail.SetWidth(8 * MinimapManager.Instance.ZoomLevel, 8 * MinimapManager.Instance.ZoomLevel);
		}
       
		if(!NeedsUpdatingPerFrame && HasUpdatedOnce)
        {
			return;
		}
		
        // move nav point to car position
		if( NavAgent.Warp(Motorcycle_Controller.playerCar._thisTransform.position))
		{
			if(HasUpdatedOnce)
			{
                for(int i = 0; i < NavLayerCosts.Count; i++)
                {
					// update the cost per surface type
					NavAgent.SetLayerCost(i, NavLayerCosts[i]);
                }
            }

            // recalculate path
			NavAgent.ResetPath();
			NavAgent.CalculatePath(StoredDestination, StoredPath);
		}

        // if nav is paused, resume it
		if(IsNavAgentPaused)
		{
			NavAgent.Resume();
			IsNavAgentPaused = false;
		}

        // periodically check until path is ready,
        // this boolean resets when "SetDestination" is called.
        if (!IsPathReady)
		{
            // when path is ready, create it
			if(!NavAgent.pathPending && NavAgent.pathStatus == NavMeshPathStatus.PathComplete)
			{
				StoredPath = NavAgent.path;
				IsPathReady = true;
			}
			else
			{
				IsPathReady = false;
				return;
			}
		}

        updateDots(true);

        // check to see if a complete path can even be drawn
        if (StoredPath.status != NavMeshPathStatus.PathComplete )
        {
            return;
        }

        if (DrawLines) 
		{
			GPSTrail.SetVertexCount(StoredPath.corners.Length);
		}

		float Distance = 0;
		for (int i = 0; i < StoredPath.corners.Length; i++) 
		{
			if(i > 0)
			{
				// needs unadjusted position to measure distance
				Distance += Vector3.Distance(StoredPath.corners[i - 1], StoredPath.corners[i]);
			}
			if(i == 1)
			{
				DistToNextCorner = Distance;
			}

			if(DrawLines)
			{
				GPSTrail.SetPosition(i, StoredPath.corners[i] + GPSHeightAdjustment);
			}
		}

        StartCoroutine(SetPathDrawnState());
        HasUpdatedOnce = true;
    }
}
