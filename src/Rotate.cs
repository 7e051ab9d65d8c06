using UnityEngine;

public class Rotate : MonoBehaviour
{
    float rotateSpeed = 30.0f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Spins about its own vertical axis, 30 degrees per second regardless of frame rate.
        transform.RotateAround(transform.position, -Vector3.up, Time.deltaTime * rotateSpeed);
    }
}
