/*
 * Sets up the race scene from the saved "Car" and "Level" PlayerPrefs, then handles its UI
 * buttons. Awake picks the car, music and camera. The other methods pause and resume play, reload
 * scenes, switch camera views and drive the steering wheel animation. They share Time.timeScale,
 * so each replay and resume sets it back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class StartGame : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public GameObject pausePanel,camLevel1,camLevel7;
	public GameObject Car1,Car2,Car3,Car4;
	public GameObject GameStartPanel,positionText1,positionText2,rank,lap,CockPitImage,SteerImage;
	public AudioClip audi1, audi2, audi3;
	public Button tiltbtn;
	public Sprite tilt, touch;
	bool IsTiltOn;
	void Awake()
	{
		// Time.timeScale persists across scene loads, so a scene reached while paused would
		// otherwise start frozen.
		Time.timeScale=1;
		if (PlayerPrefs.GetInt("Car")==1)
		{
			Car1.SetActive(true);
		}
		else if (PlayerPrefs.GetInt("Car")==2)
		{
			Car2.SetActive(true);
		}
		else if (PlayerPrefs.GetInt("Car")==3)
		{
			Car3.SetActive(true);
		}
		else if (PlayerPrefs.GetInt("Car")==4)
		{
			Car4.SetActive(true);
		}
		// Levels 1-4 get audi1 with camLevel1, 5-6 get audi2 with camLevel1, 7-8 get audi2 with
		// camLevel7, and 9-10 get audi3 with camLevel7; other levels except 11 get no music or
		// camera.
		if (PlayerPrefs.GetInt ("Level") == 1 || PlayerPrefs.GetInt ("Level") == 2 || PlayerPrefs.GetInt ("Level") == 3 || PlayerPrefs.GetInt ("Level") == 4) {
			GetComponent<AudioSource> ().clip = audi1;
			GetComponent<AudioSource> ().Play ();
			camLevel1.SetActive (true);
			
		} else if (PlayerPrefs.GetInt ("Level") == 5 || PlayerPrefs.GetInt ("Level") == 6) {
			GetComponent<AudioSource> ().clip = audi2;
			GetComponent<AudioSource> ().Play ();
			camLevel1.SetActive (true);
			
		} else if (PlayerPrefs.GetInt ("Level") == 7 || PlayerPrefs.GetInt ("Level") == 8) {
			GetComponent<AudioSource> ().clip = audi2;
			GetComponent<AudioSource> ().Play ();
			camLevel7.SetActive (true);
			
		} else if (PlayerPrefs.GetInt ("Level") == 9 || PlayerPrefs.GetInt ("Level") == 10) {
			GetComponent<AudioSource> ().clip = audi3;
			GetComponent<AudioSource> ().Play ();
			camLevel7.SetActive (true);
			
		} else if (PlayerPrefs.GetInt ("Level") == 11) {
			GetComponent<AudioSource> ().clip = audi1;
			GetComponent<AudioSource> ().Play ();
			Destroy (AICars [0].gameObject);
			Destroy (AICars [1].gameObject);
			Destroy (AICars [2].gameObject);
			Destroy (AICars [3].gameObject);
			Destroy (AICars [4].gameObject);
			Destroy (AICars [5].gameObject);
			Instantiate (Resources.Load ("Terrain"));
			GameStartPanel.SetActive (false);
			positionText1.SetActive (false);
			positionText2.SetActive (false);
			rank.SetActive (false);
			lap.SetActive (false);
			Car1.GetComponent<GamePlay> ().enabled = false;
			Car1.GetComponent<PlayerPosition> ().enabled = false;
			Car1.SetActive (true);
		}
	}
	public void OnPointerDown (PointerEventData data)
	{
			
	}
			
	public void OnPointerUp (PointerEventData data)
	{
	}
	/// <summary>
	/// The opposite flag is cleared first so both steer bools are never true together.
	/// </summary>
	public void OnRightClick()
	{
		SteerImage.GetComponent<Animator> ().SetBool ("SteerLeft", false);
		SteerImage.GetComponent<Animator> ().SetBool ("SteerRight", true);
	}
	public void OnRightDeClick()
	{
		SteerImage.GetComponent<Animator> ().SetBool ("SteerRight", false);
	}
	public void OnLeftClick()
	{
		SteerImage.GetComponent<Animator> ().SetBool ("SteerRight", false);
		SteerImage.GetComponent<Animator> ().SetBool ("SteerLeft", true);
	}
	public void OnLeftDeClick()
	{
		SteerImage.GetComponent<Animator> ().SetBool ("SteerLeft", false);
	}
	public void onPauseClick()
	{
		AdsManager.Instance.ShowUnityAdd();
		pausePanel.SetActive(true);
		Time.timeScale = 0;
	}
	public void onMainMenuClick()
	{
		Application.LoadLevel("Loading");
	}
	public void onResumeClick()
	{
		pausePanel.SetActive(false);
		Time.timeScale = 1;
	}
	public void OnNextLevelBtnClick()
	{
		AdsManager.IsNextLevelBtnClick=true;
		Application.LoadLevel("MainMenu");
	}
	public GameObject[] AICars;
	int i;
	/// <summary>
	/// Taps cycle i through 0, 1, 2 and back to 0; the cockpit and wheel images appear on the
	/// second tap and hide on the third.
	/// </summary>
	public void OnChangeCamClick(){
		if (i == 0) {
			i++;
		} else if (i == 1) {
			CockPitImage.SetActive (true);
			SteerImage.SetActive (true);
			i++;
		} else if (i == 2) {
			CockPitImage.SetActive (false);
			SteerImage.SetActive (false);
			i = 0;
		}
	}
	/// <summary>
	/// Each check only lowers the value and later checks test higher levels, so one step applies: a
	/// stored level from 2 to 10 drops by one, e.g. 5 becomes 4. Levels 1 and 11 stay unchanged.
	/// </summary>
	public void onReplayClick(){
		if (PlayerPrefs.GetInt("Level")==2)
		{
			PlayerPrefs.SetInt("Level",1);
		}
		else if (PlayerPrefs.GetInt("Level")==3)
		{
			PlayerPrefs.SetInt("Level",2);
		}
		if (PlayerPrefs.GetInt("Level")==4)
		{
			PlayerPrefs.SetInt("Level",3);
		}
		if (PlayerPrefs.GetInt("Level")==5)
		{
			PlayerPrefs.SetInt("Level",4);
		}
		if (PlayerPrefs.GetInt("Level")==6)
		{
			PlayerPrefs.SetInt("Level",5);
		}
		if (PlayerPrefs.GetInt("Level")==7)
		{
			PlayerPrefs.SetInt("Level",6);
		}
		if (PlayerPrefs.GetInt("Level")==8)
		{
			PlayerPrefs.SetInt("Level",7);
		}
		if (PlayerPrefs.GetInt("Level")==9)
		{
			PlayerPrefs.SetInt("Level",8);
		}
		if (PlayerPrefs.GetInt("Level")==10)
		{
			PlayerPrefs.SetInt("Level",9);
		}
		Time.timeScale = 1;
		Application.LoadLevel("GamePlay");
	}
	public void OnGameOverReplay(){
		Time.timeScale = 1;
		Application.LoadLevel("GamePlay");
	}
	public void OnTiltTouchClick()
	{
		// IsTiltOn starts false, so the first click shows the touch sprite.
		if (!IsTiltOn) {
			tiltbtn.image.sprite = touch;
			IsTiltOn = true;
		} else {
			tiltbtn.image.sprite = tilt;
			IsTiltOn = false;
		}
	}
}
