using UnityEngine;

public class RaceManager : MonoBehaviour {

    //car list
    public Car[] allCars;
    /// <summary>
    /// Slot is GetCarPosition minus one; positions must be unique and within 1 to allCars.Length.
    /// </summary>
    public Car[] carOrder;
	// Use this for initialization
	public void Start () {
        carOrder = new Car[allCars.Length];
        //we dont need to check all the time, 2 times per second should be enough
        InvokeRepeating("ManualUpdate", 0.5f, 0.5f);
    }
	
	public void ManualUpdate () {
        foreach (Car currentCar in allCars)
        {
            carOrder[currentCar.GetCarPosition(allCars) - 1] = currentCar;
        }
    }
}
