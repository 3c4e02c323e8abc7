using UnityEngine;

public class TrafficDataStore
{
    /// <summary>
    /// core data for AI vehicles, spawning is based on this.
    /// </summary>
    public GameObject TrafficVehicle;
	public bool IsActive;
	
    public TrafficDataStore(GameObject inVehicle, bool inActive)
    {
        TrafficVehicle = inVehicle;
        IsActive = inActive;

        SetVehicleActive(inActive); // Just to be safe
    }

    /// <summary>
    /// switch traffic on and off
    /// </summary>
    /// <param name="SetActive">flip state</param>
    public void SetVehicleActive(bool SetActive)
    {
        IsActive = SetActive;
        TrafficVehicle.SetActive(SetActive);
    }

    /// <summary>
    /// change position and rotation
    /// </summary>
    /// <param name="Position">location to position</param>
    /// <param name="Rotation">direction to point</param>
    public void RepositionVehicle(Vector3 Position, Quaternion Rotation)
    {
        TrafficVehicle.transform.position = Position;
        TrafficVehicle.transform.rotation = Rotation;
    }

    /// <summary>
    /// Update waypoint data, used for AI logic
    /// </summary>
    /// <param name="GroupID">waypoint tag</param>
    /// <param name="WaypointIID">waypoint ID</param>
    /// <param name="AIID">AI ID, -1 to ignore</param>
    public void LastWaypointData(int GroupID, int WaypointIID, int AIID = -1)
    {
        AIHandler reg = TrafficVehicle.GetComponent<AIHandler>();

        if(AIID != -1)
        {
            reg.AIID = AIID;
        }

        reg.GroupID = GroupID;
        reg.LastWaypointID = WaypointIID;
    }

    /// <summary>
    /// vehicle position
    /// </summary>
    /// <returns></returns>
    public Vector3 GetPosition()
    {
        return TrafficVehicle.transform.position;
    }
}
