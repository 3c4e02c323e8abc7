using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is the brain for a traffic data pool, each route is driven by
/// a waypoint system, which is a collection of hand-crafted paths.
/// </summary>
public class TrafficManager : MonoBehaviour 
{
	public static TrafficManager Instance;

	// Configure traffic spawn rates
	public int MaxActiveTraffic = 10;

	// Save a reference the pool of objects of different traffic vehicle types
	public List<GameObject> TrafficTemplates = new List<GameObject> ();

	// Store the benchmarks where traffic should stop respawning
	private float MinSpawnDistance = 200;
	private float MaxSpawnDistance = 300;
	private float DespawnDistance = 400;

	// Traffic data
	private List<TrafficDataStore> TrafficData = new List<TrafficDataStore>();
	
	// Spawn data
	private List<float> SpawnCooldown = new List<float>();

	// Waypoint data
	private List<WaypointHandler> TrafficSpawnPoints = new List<WaypointHandler> ();

	public bool forceSpawnAll = false;
	private bool spawnedEverything = false;

	private int _CurActiveTraffic;
	public int CurActiveTraffic {
		get {
			return this._CurActiveTraffic;
		}
		set {
			this._CurActiveTraffic = value;
		}
	}
	public LayerMask RoadLayerMask;


	private void Awake()
	{
		if( GameManager.Instance == null || !GameManager.Instance.playerInGame )
		{
			return;
		}

		if( TrafficTemplates.Count <= 0 )
		{
			Debug.LogError("No traffic templates have been set! Destroying script..");
			Destroy( gameObject );
			return;
		}
		Instance = this;
		
		for( int i = 0; i < transform.childCount; i++ )
		{
			TrafficSpawnPoints.Add( transform.GetChild(i).GetComponent<WaypointHandler>() );
			SpawnCooldown.Add( 0 );
		}
		
		for( int i = 0; i < MaxActiveTraffic; i++ )
		{
			TrafficData.Add( new TrafficDataStore( Instantiate( TrafficTemplates[ i % TrafficTemplates.Count ], Vector3.zero, Quaternion.identity ) as GameObject, false ) );
		}
	}

    void Update()
    {
        if (!StateManager.shouldThingsTick) { return; }
		if(forceSpawnAll)
		{
			if(!spawnedEverything)
			{
				spawnedEverything = true;
				SpawnAttempt();
			}
		}
		else
		{
			SpawnAttempt();
			DespawnAttempt();
		}	
	}

	/// <summary>
	/// A simple shuffle to allow for variety in the map.
	/// </summary>
	private void ShuffleSpawnPoints()
	{
		for( int i = 0; i < TrafficSpawnPoints.Count; i++ )
		{
			WaypointHandler temp = TrafficSpawnPoints[i];
			int randomIndex = Random.Range( i, TrafficSpawnPoints.Count );
			TrafficSpawnPoints[i] = TrafficSpawnPoints[ randomIndex ];
			TrafficSpawnPoints[ randomIndex ] = temp;
		}
	}

    /// <summary>
    /// Traffic cars near the max distance will despawn, marking those places
    /// for random cars to spawn.
    /// </summary>
	private void DespawnAttempt()
	{
		for( int i = 0; i < TrafficData.Count; i++ )
		{
			if( TrafficData[i].IsActive && Vector3.Distance( Motorcycle_Controller.playerCar._thisTransform.position, TrafficData[i].GetPosition() ) >= DespawnDistance )
			{
				TrafficData[i].SetVehicleActive(false);
				CurActiveTraffic--;
			}
		}
	}

    /// <summary>
    /// This method iterates through the waypoint system, looking for spawn points
    /// within the spawning boundaries. For each one, it rolls the chance of a car
    /// spawning there, and puts the whole waypoint group on cooldown so that
    /// multiple cars don't end up in the same spot.
    /// </summary>
	private void SpawnAttempt()
	{
		Vector3 PlayerPosition = Motorcycle_Controller.playerCar._thisTransform.position;
		int MaxSpawnSites = TrafficSpawnPoints.Count;
		float dt = Time.deltaTime;

		for( int i = 0; i < MaxSpawnSites; i++ )
		{
			// retieve the group the waypiont belongs to
			int waypointGroup = TrafficSpawnPoints[i].GroupID;

			float PlayerDistance = 0;
			if(!forceSpawnAll)
			{
				PlayerDistance = Vector3.Distance( PlayerPosition, TrafficSpawnPoints[i].SelfCachedPosition );
			}

			// If inside of bounds, try to spawn
			if( forceSpawnAll || (PlayerDistance <= MaxSpawnDistance && PlayerDistance >= MinSpawnDistance) )
			{
				SpawnCooldown[ i ] -= dt;
				if( SpawnCooldown[i] <= 0 )
				{
					float LowestWaitTime = 0.8f;
					float HighestWaitTime = 3f;
					
					if( CurActiveTraffic < MaxActiveTraffic )
					{
						float Probability = ((MaxActiveTraffic - CurActiveTraffic) / (float)MaxActiveTraffic) * LowestWaitTime;
						float RandomValue = Random.Range( 0.0f, 1.0f );
						
						if( RandomValue <= Probability )
						{
							SpawnVehicle ( i );
							SetGroupCooldown( waypointGroup, (RandomValue + 1) * HighestWaitTime );
							
						}
						else
						{
							// When no spawn happens, set the cooldown much shorter then intended
							SetGroupCooldown( waypointGroup,  (RandomValue) * (HighestWaitTime / 2.0f) );
						}
					}
				}
			}
		}
	}
	
	private void SetGroupCooldown( int GroupID, float CDTime )
	{
		for( int i = 0; i < TrafficSpawnPoints.Count; i++ )
		{
			int IterGroupID = TrafficSpawnPoints[i].GroupID;
			if( IterGroupID == GroupID )
			{
				SpawnCooldown[i] = CDTime;
			}
		}
	}

    /// <summary>
    /// Based on a data structure of traffic objects, this method picks the first one that
    /// is off. Then it is placed at the waypoint location, its waypoint data is
    /// assigned, and the object is activated.
    /// </summary>
	private void SpawnVehicle( int TrafficSpawnID )
	{
		for( int i = 0; i < TrafficData.Count; i++ )
		{
			if(!TrafficData[i].IsActive)
			{
				TrafficData[i].RepositionVehicle(TrafficSpawnPoints[ TrafficSpawnID ].SelfCachedPosition, Quaternion.Euler(TrafficSpawnPoints[ TrafficSpawnID ].transform.rotation.eulerAngles + new Vector3( 0, 90, 0 )));
				TrafficData[i].LastWaypointData( TrafficSpawnPoints[ TrafficSpawnID ].GroupID, TrafficSpawnPoints[ TrafficSpawnID ].GetInstanceID(), i );
				TrafficData[i].TrafficVehicle.GetComponent<AIHandler>().currentWaypoint = TrafficSpawnPoints[ TrafficSpawnID ].PosID;
				TrafficData[i].TrafficVehicle.GetComponent<AIHandler>().forceUpdatePath = true;
				TrafficData[i].SetVehicleActive(true);
				CurActiveTraffic++;
				break;
			}
		}
	}

    /// <summary>
    /// Called by AI car handler, this method looks for a random match in the waypoint
    /// structure (based on the waypoint group), asking for a random position that isn't the
    /// excluded waypoint, and returns that position as a Vector3.
    /// </summary>
    /// <param name="GroupID">waypoint group</param>
    /// <param name="ExcludedIID">waypoint excluded position</param>
    /// <param name="AIID">AI vehicle index</param>
    /// <returns>Random waypoint spot as a Vector3</returns>
	public Vector3 GetRandomWaypoint( int GroupID, int ExcludedIID, int AIID )
	{
		List<Vector3> ValidPositions = new List<Vector3>();
		List<WaypointHandler> ValidPoints = new List<WaypointHandler>();
		for( int i = 0; i < TrafficSpawnPoints.Count; i++ )
		{
			if( TrafficSpawnPoints[i].GroupID == GroupID && TrafficSpawnPoints[i].GetInstanceID() != ExcludedIID )
			{
				ValidPositions.Add( TrafficSpawnPoints[i].SelfCachedPosition );
				ValidPoints.Add( TrafficSpawnPoints[i] );
			}
		}
		if( ValidPositions.Count > 0 )
		{
			int index = Random.Range( 0, ValidPositions.Count );
			TrafficData[AIID].LastWaypointData( ValidPoints[ index ].GroupID, ValidPoints[ index ].GetInstanceID() );
			return ValidPositions[index];
		}		
		Debug.Log("||| returning a zero");
		return Vector3.zero;
	}
	
    /// <summary>
    /// Called by AI car handler, this method picks any random waypoint position.
    /// </summary>
    /// <returns>Random waypoint spot as a Vector3</returns>
	public Vector3 GetRandomWaypoint()
	{
		return TrafficSpawnPoints[ Random.Range(0, TrafficSpawnPoints.Count) ].SelfCachedPosition;
	}

    /// <summary>
    /// Called by AI car handler: the position of the waypoint with this group and position ID,
    /// or Vector3.zero when there is none.
    /// </summary>
	public Vector3 posForWaypoint( int group, int posID )
	{
		for( int i = 0; i < TrafficSpawnPoints.Count; i++ )
		{
			if( TrafficSpawnPoints[i].GroupID == group && TrafficSpawnPoints[i].PosID == posID )
			{
				return TrafficSpawnPoints[i].SelfCachedPosition;
			}
		}
		return Vector3.zero;
	}
}
