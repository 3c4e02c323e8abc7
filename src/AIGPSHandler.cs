/*
 * Tracks the path a NavMeshAgent computes toward a destination, draws its corners as a
 * LineRenderer trail and reports the length of the first path segment. AIHandler calls the agent's
 * own SetDestination and then SetDestination here, which resets the ready and drawn flags and
 * applies per-layer costs. Update waits for the agent's complete path, stores it and draws it. At
 * the end of that frame it marks the path drawn, and only then will a later SetDestination be
 * accepted. DisableGPS hides the trail and pauses the agent until Update next gets past its early
 * exits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

 public class AIGPSHandler : MonoBehaviour 
{
	public NavMeshAgent NavAgent;
	public AIHandler SelfAI;
	public bool DrawLines;
	public LineRenderer GPSTrail;
	private bool _ValidDestination;
	public bool ValidDestination
	{
		get
		{
			return _ValidDestination;
		}
		private set
		{
			_ValidDestination = value;
		}
	}
	public List<float> NavLayerCosts = new List<float>();
	
	private Vector3 StoredDestination = Vector3.zero;
	private Vector3 GPSHeightAdjustment = new Vector3(0, 10, 0);
	private bool IsNavAgentPaused = true;
	private NavMeshPath StoredPath;
	public bool IsPathReady
	{
		get;
		private set;
	}
	private bool HasPathBeenDrawn = false;
	private bool NeedsUpdatingPerFrame = false;
	private bool HasUpdatedOnce = false;
	public float DistToNextCorner
	{
		get;
		private set;
	}
	public void SetDestination(Vector3 Destination)
	{
        // A new destination is ignored while an earlier one is stored but not yet drawn; a zero
        // StoredDestination counts as none, so the first call is never blocked.
        if (!HasPathBeenDrawn && StoredDestination != Vector3.zero)
        {
            return;
        }
        StoredDestination = Destination;
		HasPathBeenDrawn = false;
		GPSTrail.enabled = true;
		StoredPath = new NavMeshPath();
		NeedsUpdatingPerFrame = true;
		HasUpdatedOnce = false;
		IsPathReady = false;
		
		// Entry i sets the cost of nav layer i; layers past the end of the list keep whatever cost
		// the agent already has.
		for (int i=0; i < NavLayerCosts.Count; i++)
		{
			NavAgent.SetLayerCost(i, NavLayerCosts[i]);
		}
	}
	IEnumerator SetPathDrawnState()
	{
		yield return new WaitForEndOfFrame();
		HasPathBeenDrawn = true;
	}
	public void DisableGPS()
	{
		GPSTrail.enabled = false;
		NavAgent.Stop();
		IsNavAgentPaused = true;
	}
	void Update()
	{

		if (!StateManager.shouldThingsTick)
		{
			return;
		}
		// With DrawLines on, a trail disabled by DisableGPS stops all further work here, including
		// resuming the agent.
		if (!GPSTrail.enabled && DrawLines)
		{
			return;
		}
		if (DrawLines)
		{
			// The width follows the minimap zoom, so zoom 2 gives a trail 2 units wide.
			GPSTrail.SetWidth(1f * MinimapManager.Instance.ZoomLevel, 1f * MinimapManager.Instance.ZoomLevel);
		}
		if (!NeedsUpdatingPerFrame && HasUpdatedOnce)
		{
			return;
		}
		if (HasUpdatedOnce)
		{
			for (int i=0; i < NavLayerCosts.Count; i++)
			{
				NavAgent.SetLayerCost(i, NavLayerCosts[i]);
			}
		}
		
		if (IsNavAgentPaused)
		{
			NavAgent.Resume();
			IsNavAgentPaused = false;
		}
		// The path is copied once per destination: until the agent finishes a complete path
		// nothing below runs, and afterwards IsPathReady stays true until the next SetDestination.
		if (!IsPathReady)
		{
			if ((!NavAgent.pathPending) && (NavAgent.pathStatus == NavMeshPathStatus.PathComplete))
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
		if (StoredPath.status != NavMeshPathStatus.PathComplete)
		{
			return;
		}
		if (DrawLines)
		{
			GPSTrail.SetVertexCount(StoredPath.corners.Length);
		}
		// This is a running sum of segment lengths, captured at i == 1, so corners (0,0,0) then
		// (3,0,4) give 5; with fewer than two corners the previous value stays.
		float CalcDistToNextCorner = 0;
	    for (int i=0; i < StoredPath.corners.Length; i++)
	    {
	        if (i > 0)
	        {
	            CalcDistToNextCorner += Vector3.Distance(StoredPath.corners[i-1], StoredPath.corners[i]);
	        }
	        if (i == 1)
	        {
	            DistToNextCorner = CalcDistToNextCorner;
	        }
			if (DrawLines)
			{
		        GPSTrail.SetPosition(i, StoredPath.corners[i] + GPSHeightAdjustment);
			}
	    }
		// HasPathBeenDrawn flips only after this frame ends, which re-opens SetDestination for a
		// new target.
		StartCoroutine(SetPathDrawnState());
		HasUpdatedOnce = true;
	}
}
