// Small working replacement for the RCC car-physics asset: no physics, the AI car drives straight
// at the waypoints of the active route at the speed the scene sets, and counts those it reaches.
using System.Collections.Generic;
using UnityEngine;

public class RCCAIWaypointsContainer : MonoBehaviour
{
    public List<Transform> waypoints = new List<Transform>();
}

public class RCCCarControllerV2 : MonoBehaviour
{
    public bool canControl = true;
    public WheelCollider FrontLeftWheelCollider;
}

public class RCCAICarController : MonoBehaviour
{
    /// <summary>Units a second.</summary>
    public float speed;
    public int currentWaypoint;
    public int totalWaypointPassed;
    RCCAIWaypointsContainer waypointsContainer;

    void FixedUpdate()
    {
        if (waypointsContainer == null)
            waypointsContainer = FindObjectOfType(typeof(RCCAIWaypointsContainer)) as RCCAIWaypointsContainer;
        if (waypointsContainer == null || waypointsContainer.waypoints.Count == 0)
            return;
        Vector3 toWaypoint = waypointsContainer.waypoints[currentWaypoint].position - transform.position;
        float step = speed * Time.deltaTime;
        if (toWaypoint.magnitude > step)
        {
            transform.position += toWaypoint.normalized * step;
            return;
        }
        transform.position += toWaypoint;
        totalWaypointPassed++;
        currentWaypoint = (currentWaypoint + 1) % waypointsContainer.waypoints.Count;
    }
}
