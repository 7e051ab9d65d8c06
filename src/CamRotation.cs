/*
 * Runs a pre-race intro: this camera orbits the target while the six AI cars sit with their
 * controllers off, and after ten seconds the race camera is switched on and a countdown plays at
 * one sprite per second. When the countdown ends, the start panel is hidden, the AI controllers
 * are enabled and this object destroys itself, which also stops the orbit in Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class CamRotation : MonoBehaviour {
    GameObject RccCam;
    GameObject player;
    public GameObject target;
    public GameObject[] AICars;
    public GameObject startGamePanel;//Panel
    public Image img;//"2,1,GO"
    public Sprite img1;//2
    public Sprite img2;//1
    public Sprite img3;//Go
    public GameObject StartImage;//Image
	// Use this for initialization
	void Start () {
        StartImage.SetActive(false);
        player = GameObject.FindGameObjectWithTag("Player");
        RccCam = GameObject.Find("RCCMainCamera");
        // Indexes 0 to 5 are read directly, so AICars needs at least six entries, each with an
        // RCCAICarController.
        AICars[0].GetComponent<RCCAICarController>().enabled = false;
        AICars[1].GetComponent<RCCAICarController>().enabled = false;
        AICars[2].GetComponent<RCCAICarController>().enabled = false;
        AICars[3].GetComponent<RCCAICarController>().enabled = false;
        AICars[4].GetComponent<RCCAICarController>().enabled = false;
        AICars[5].GetComponent<RCCAICarController>().enabled = false;
        
        // The race camera is looked up before it is deactivated because GameObject.Find only
        // returns active objects.
        RccCam.SetActive(false);
        StartCoroutine("RccActive");
    }
	
	// Update is called once per frame
	void Update () {
        // The orbit runs at 20 degrees per second, so one full circle takes 18 seconds.
        transform.RotateAround(target.transform.position, -Vector3.up, 20 * Time.deltaTime);
	}
    IEnumerator RccActive()
    {
        yield return new WaitForSeconds(10);
        RccCam.SetActive(true);
        StartCoroutine("StartingGame");
    }
    IEnumerator StartingGame()
    {
        StartImage.SetActive(true);
        yield return new WaitForSeconds(1);
        img.sprite = img1;
        yield return new WaitForSeconds(1);
        img.sprite = img2;
        yield return new WaitForSeconds(1);
        img.sprite = img3;
        yield return new WaitForSeconds(1);
        startGamePanel.SetActive(false);
        AICars[0].GetComponent<RCCAICarController>().enabled = true;
        AICars[1].GetComponent<RCCAICarController>().enabled = true;
        AICars[2].GetComponent<RCCAICarController>().enabled = true;
        AICars[3].GetComponent<RCCAICarController>().enabled = true;
        AICars[4].GetComponent<RCCAICarController>().enabled = true;
        AICars[5].GetComponent<RCCAICarController>().enabled = true;
        // Destroying the object ends both the orbit and this coroutine.
        Destroy(this.gameObject);
    }
}
