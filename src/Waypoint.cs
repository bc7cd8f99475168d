using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A patrol point: enemies wait WaitTime here, then walk on along WaypointConnections, or back
/// along ReverseWaypointConnections.
/// </summary>
public class Waypoint : MonoBehaviour
{
    public float WaitTime;
    public List<Waypoint> WaypointConnections = new List<Waypoint>();
    public List<Waypoint> ReverseWaypointConnections = new List<Waypoint>();
}
