/*
 * Loads a StartApp ad at start and, on Escape, lets the ad SDK handle back first, quitting only
 * when it does not.
 */
using UnityEngine;

using StartApp;

public class StartAppBackPlugin : MonoBehaviour {
    void Start () {
        StartAppWrapper.loadAd();
    }

    void Update() {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (!StartAppWrapper.onBackPressed(gameObject.name)) {
                exit();
            }
        }
    }

    private void exit () {
        Application.Quit();
    }
}
