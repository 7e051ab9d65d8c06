using UnityEngine;

/// <summary>
/// On each of the seven cars, so that RaceManager can order them by waypoints passed.
/// </summary>
public class Car : MonoBehaviour {

    /// <summary>
    /// 1 for the leader up to allCars.Length: one more than the cars that have passed more
    /// waypoints; cars with equal counts keep their order in allCars, so places are unique.
    /// </summary>
    public int GetCarPosition (Car[] allCars) {
        int position = 1, passed = WaypointsPassed();
        bool before = true;
        foreach (Car other in allCars) {
            if (other == this) {
                before = false;
            } else if (other.WaypointsPassed() > passed || (before && other.WaypointsPassed() == passed)) {
                position++;
            }
        }
        return position;
    }

    int WaypointsPassed () {
        PlayerPosition player = GetComponent<PlayerPosition>();
        return player != null ? player.totalWaypointPassed : GetComponent<RCCAICarController>().totalWaypointPassed;
    }
}
