/*
 * Tracks the player car's progress around a waypoint loop, ranks it against six AI cars, and ends
 * the race with a medal or fail screen. Start reads the stored level to set the lap count and adds
 * a child NavMeshAgent that is given the current waypoint as its destination. FixedUpdate drives
 * Navigation, which advances the current waypoint as the car comes near it, counts laps and, on
 * the final lap, shows the result and freezes time. Update compares the player's waypoint counter
 * with each AI car's counter to keep the displayed place. A first-place finish also writes the
 * next level and its unlocks into PlayerPrefs.
 */
using UnityEngine;

public class PlayerPosition : MonoBehaviour
{


    public GameObject LevelComplete;
    public GameObject LevelFail;
    public GameObject GoldMedalText;
    public GameObject SilverMedalText;
    public GameObject BronzeMedalText;
    public UnityEngine.UI.Image MedalImage;
    public UnityEngine.UI.Button NextLevelButton;
    public Sprite Gold;
    public Sprite Silver;
    public Sprite Bronze;
    /// <summary>
    /// Guards UnlockLevels so the stored level advances only once per race.
    /// </summary>
    bool Unlocklevel;
    GameObject[] AICars;
    int[] AI2;
    public UnityEngine.UI.Text Lapp;
    public UnityEngine.UI.Text rank;
    public UnityEngine.UI.Text pos;
    bool ShowFinishLine = true;
	/// <summary>
	/// Displayed place, 1 being first; raised by one for each AI car with a higher waypoint count
	/// and lowered when the player gets ahead of it again.
	/// </summary>
	int posi=1;
	private RCCCarControllerV2 carController;
	private Rigidbody rigid;
	private RCCAIWaypointsContainer waypointsContainer;
	public int currentWaypoint = 0;
	private Vector3 tempWaypoint;
	/// <summary>
	/// Laps needed to finish, chosen in Start from the stored level.
	/// </summary>
	int lap =0;
	/// <summary>
	/// Completed laps, raised each time currentWaypoint wraps back to 0.
	/// </summary>
	int i =0;
	/// <summary>
	/// Never reset on a lap wrap, so it measures total progress and can be compared directly with
	/// each AI car's totalWaypointPassed.
	/// </summary>
	public int totalWaypointPassed;
	/// <summary>
	/// Distance, in the car's local space, within which the current waypoint counts as reached.
	/// </summary>
	public int nextWaypointPassRadius = 40;
	private NavMeshAgent navigator;
	private GameObject navigatorObject;
	private float resultMag;
	/// <summary>
	/// One flag per AI slot 0 to 5, true while that car is counted as ahead in posi, so each car
	/// adds at most one place.
	/// </summary>
	bool increAded = false;
	bool increAded1 = false;
	bool increAded2 = false;
	bool increAded3 = false;
	bool increAded4 = false;
	bool increAded5 = false;
	private bool wrongShown;
	bool Ads;
	void Start () {
        Unlocklevel = false;
        // Laps per level: 1 for level 1, 2 for levels 2 and 3, 4 for levels 4 to 7, 6 for levels 8
        // to 10; any other stored value leaves lap at 0.
        if (PlayerPrefs.GetInt("Level") == 1) {
            lap = 1;
        } else if(PlayerPrefs.GetInt("Level") == 2){
            lap = 2;
        } else if(PlayerPrefs.GetInt("Level") == 3){
            lap = 2;
        } else if(PlayerPrefs.GetInt("Level") == 4){
            lap = 4;
        } else if(PlayerPrefs.GetInt("Level") == 5){
            lap = 4;
        } else if(PlayerPrefs.GetInt("Level") == 6){
            lap = 4;
        } else if(PlayerPrefs.GetInt("Level") == 7){
            lap = 4;
        } else if(PlayerPrefs.GetInt("Level") == 8){
            lap = 6;
        } else if(PlayerPrefs.GetInt("Level") == 9){
            lap = 6;
        }else if(PlayerPrefs.GetInt("Level") == 10){
            lap = 6;
        }

		LevelFail.SetActive (false);
		LevelComplete.SetActive (false);
        carController = GetComponent<RCCCarControllerV2>();
        rigid = GetComponent<Rigidbody>();
        waypointsContainer = FindObjectOfType(typeof(RCCAIWaypointsContainer)) as RCCAIWaypointsContainer;
        // The agent lives on a child object so Update can pin it back to the car each frame; 99 is
        // the least important priority in Unity's 0 to 99 avoidance range.
        navigatorObject = new GameObject("Navigator");
        navigatorObject.transform.parent = transform;
        navigatorObject.transform.localPosition = Vector3.zero;
        navigatorObject.AddComponent<NavMeshAgent>();
        navigatorObject.GetComponent<NavMeshAgent>().radius = 1f;
        navigatorObject.GetComponent<NavMeshAgent>().speed = 1f;
        navigatorObject.GetComponent<NavMeshAgent>().height = 1f;
        navigatorObject.GetComponent<NavMeshAgent>().avoidancePriority = 99;
        navigator = navigatorObject.GetComponent<NavMeshAgent>();
    }


    private void Update() {

        // Puts the agent at the front wheel's height and forward offset, centred on x, undoing
        // whatever it moved on its own since the last frame.
        navigator.transform.localPosition = new Vector3(0f, carController.FrontLeftWheelCollider.transform.localPosition.y, carController.FrontLeftWheelCollider.transform.localPosition.z);

		// Needs at least six objects tagged Vehicl, each with an RCCAICarController, or the slot
		// lookups below throw IndexOutOfRangeException.
		AICars =  GameObject.FindGameObjectsWithTag("Vehicl");
		// Example: with the player at 10 passes and AI slot 0 at 12, posi goes from 1 to 2 and
		// increAded is set; once the player reaches 13 the else branch brings it back to 1. Equal
		// counts change nothing.
		if (totalWaypointPassed < AICars [0].GetComponent<RCCAICarController> ().totalWaypointPassed && increAded == false) {
			posi++;	
			increAded = true;
		} else if (totalWaypointPassed > AICars [0].GetComponent<RCCAICarController> ().totalWaypointPassed && increAded) {
				increAded = false;
				posi--;
		}

		if (totalWaypointPassed < AICars [1].GetComponent<RCCAICarController> ().totalWaypointPassed && increAded1 == false) {
			posi++;	
			increAded1 = true;
		} else if (totalWaypointPassed > AICars [1].GetComponent<RCCAICarController> ().totalWaypointPassed && increAded1) {
			increAded1 = false;
			posi--;
		}


		if (totalWaypointPassed < AICars [2].GetComponent<RCCAICarController> ().totalWaypointPassed && increAded2 == false) {
			posi++;	
			increAded2 = true;
		} else if (totalWaypointPassed > AICars [2].GetComponent<RCCAICarController> ().totalWaypointPassed && increAded2) {
			increAded2 = false;
			posi--;
		}

		if (totalWaypointPassed < AICars [3].GetComponent<RCCAICarController> ().totalWaypointPassed && increAded3 == false) {
			posi++;	
			increAded3 = true;
		} else if (totalWaypointPassed > AICars [3].GetComponent<RCCAICarController> ().totalWaypointPassed && increAded3) {
			increAded3 = false;
			posi--;
		}

		if (totalWaypointPassed < AICars [4].GetComponent<RCCAICarController> ().totalWaypointPassed && increAded4 == false) {
			posi++;	
			increAded4 = true;
		} else if (totalWaypointPassed > AICars [4].GetComponent<RCCAICarController> ().totalWaypointPassed && increAded4) {
			increAded4 = false;
			posi--;
		}

		if (totalWaypointPassed < AICars [5].GetComponent<RCCAICarController> ().totalWaypointPassed && increAded5 == false) {
			posi++;	
			increAded5 = true;
		} else if (totalWaypointPassed > AICars [5].GetComponent<RCCAICarController> ().totalWaypointPassed && increAded5) {
			increAded5 = false;
			posi--;
		}
		if (pos != null) {
            // The 7 is the player plus the six AI slots checked above.
            pos.text = posi.ToString()+" / 7";
		}
    }


	private void FixedUpdate () {
		// Unity skips FixedUpdate while timeScale is 0, so once a result freezes time Navigation
		// stops running.
		if (!carController.canControl)
			return;

		// Navigation.
		Navigation();
	}


	private void Navigation(){

		if (this.waypointsContainer == null) {
			Debug.LogError ("Waypoints Container Couldn't Found!");
			return;
		}

		if (waypointsContainer != null && this.waypointsContainer.waypoints.Count < 1) {
			Debug.LogError ("Waypoints Container Doesn't Have Any Waypoints!");
			return;
		}

		// Controlling target distance magnitude according to current waypoint. If magnitude is lower than next waypoint's radius, it means we succesfully passed current waypoint and set targetted waypoint as next waypoint. It should be incremental!
		Vector3 waypointPos = this.transform.InverseTransformPoint(new Vector3(this.waypointsContainer.waypoints[this.currentWaypoint].position.x, this.transform.position.y, this.waypointsContainer.waypoints[this.currentWaypoint].position.z));
		float steer = Mathf.Clamp(( this.transform.InverseTransformDirection (navigator.desiredVelocity).x) * 1.5f, -1f, 1f);

		navigator.SetDestination (waypointsContainer.waypoints[currentWaypoint].position);




		if (waypointPos.magnitude < this.nextWaypointPassRadius) {
			this.currentWaypoint++;
			totalWaypointPassed++;
			wrongShown = false;
            // Example: with 20 waypoints, reaching index 19 makes currentWaypoint 20, which resets
            // it to 0 and makes i 1.
            if (this.currentWaypoint >= this.waypointsContainer.waypoints.Count) {
				this.currentWaypoint = 0;
				i++;
				print ("Lap"+ i);
			}
		}

         // Results are checked only once i equals lap, and posi picks the outcome; only first
         // place unlocks the next level, while second and third disable the next-level button.
         if (i == lap && posi ==1 ) {
            if (Unlocklevel == false) {
                UnlockLevels();
                Unlocklevel = true;
            }
            ShowUnityAd();
            GoldMedalText.SetActive(true);
            MedalImage.sprite = Gold;
            LevelComplete.SetActive(true);
			Time.timeScale = 0f;
		} else if (i == lap && posi == 2) {
            SilverMedalText.SetActive(true);
            MedalImage.sprite = Silver;
            NextLevelButton.interactable = false;
            LevelComplete.SetActive(true);
            ShowUnityAd();
            Time.timeScale = 0f;
        } else if (i == lap && posi == 3) {
            BronzeMedalText.SetActive(true);
            MedalImage.sprite = Bronze;
            NextLevelButton.interactable = false;
            LevelComplete.SetActive(true);
            ShowUnityAd();
            Time.timeScale = 0f;
        } else if (i == lap && posi > 3 ) {
			// Fourth place or worse shows the fail panel with the numeric place and tries the
			// Heyzap ad instead of the Unity one.
			ShowHeyzapAd ();
			rank.text = posi.ToString ();
            LevelFail.SetActive(true);
			Time.timeScale = 0f;
		} else if (i == lap - 1 && ShowFinishLine) {
            ShowFinishPoint();
            ShowFinishLine = false;
		}
		// Shows completed laps against the total, e.g. "1 / 4".
		Lapp.text = i.ToString ()+" / "+lap.ToString();
    }
    void ShowFinishPoint() {
        // Levels share finish prefabs loaded from Resources in groups: 1 to 4, 5 and 6, 7 and 8, 9
        // and 10; any other value spawns nothing.
        if (PlayerPrefs.GetInt("Level") == 1 || PlayerPrefs.GetInt("Level") == 2 || PlayerPrefs.GetInt("Level") == 3 || PlayerPrefs.GetInt("Level") == 4) {
            Instantiate(Resources.Load("LevelOneFinishPoint"));
            
        } else if (PlayerPrefs.GetInt("Level") == 5 || PlayerPrefs.GetInt("Level") == 6) {
            Instantiate(Resources.Load("LevelFiveFinishPoint"));

        } else if (PlayerPrefs.GetInt("Level") == 7 || PlayerPrefs.GetInt("Level") == 8) {
            Instantiate(Resources.Load("LevelSevenFinishPoint"));

        } else if (PlayerPrefs.GetInt("Level") == 9 || PlayerPrefs.GetInt("Level") == 10) {
            Instantiate(Resources.Load("LevelNineFinishPoint"));

        }
    }


    void ShowUnityAd() {
        // Ads is shared with ShowHeyzapAd, so one race shows at most one ad.
        if (Ads == false) {
            AdsManager.Instance.ShowUnityAdd();
            Ads = true;
        }
        
    }
    /// <summary>
    /// Called only from the fail branch; the shared Ads flag blocks it if an ad was already shown
    /// this race.
    /// </summary>
    void ShowHeyzapAd() {
        if (Ads == false) {
            AdsManager.Instance.ShowHeyzappadd();
            Ads = true;
        }
	}
    /// <summary>
    /// Moves the stored Level up by one and marks the new level unlocked with "T"; clearing levels
    /// 3, 6 and 9 also sets a car unlock. Level 10 has no branch, so winning it changes nothing.
    /// </summary>
    void UnlockLevels() {
        if (PlayerPrefs.GetInt("Level") == 1) {
            PlayerPrefs.SetInt("Level", 2);
            PlayerPrefs.SetString("LevelTwo", "T");
        }
        else if (PlayerPrefs.GetInt("Level") == 2) {
            PlayerPrefs.SetInt("Level", 3);
            PlayerPrefs.SetString("LevelThree", "T");
        } else if (PlayerPrefs.GetInt("Level") == 3) {
            PlayerPrefs.SetInt("Level", 4);
            PlayerPrefs.SetString("LevelFour", "T");
            PlayerPrefs.SetString("SilverCarUnlock", "T");
        } else if (PlayerPrefs.GetInt("Level") == 4) {
            PlayerPrefs.SetInt("Level", 5);
            PlayerPrefs.SetString("LevelFive", "T");
        } else if (PlayerPrefs.GetInt("Level") == 5) {
            PlayerPrefs.SetInt("Level", 6);
            PlayerPrefs.SetString("LevelSix", "T");
        } else if (PlayerPrefs.GetInt("Level") == 6) {
            PlayerPrefs.SetInt("Level", 7);
            PlayerPrefs.SetString("LevelSeven", "T");
            PlayerPrefs.SetString("MustangCarUnlock", "T");
        } else if (PlayerPrefs.GetInt("Level") == 7) {
            PlayerPrefs.SetInt("Level", 8);
            PlayerPrefs.SetString("LevelEight", "T");
        } else if (PlayerPrefs.GetInt("Level") == 8) {
            PlayerPrefs.SetInt("Level", 9);
            PlayerPrefs.SetString("LevelNine", "T");
        } else if (PlayerPrefs.GetInt("Level") == 9) {
            PlayerPrefs.SetInt("Level", 10);
            PlayerPrefs.SetString("LevelTen", "T");
            PlayerPrefs.SetString("WhiteCarUnlock", "T");
        }
    }
}
