/*
 * Each physics step sets world gravity from the device accelerometer, mapping its x and y readings
 * to world x and z, scaled by force.
 */
using UnityEngine;

public class Gravity : MonoBehaviour {

	private float angle;
	private float speed = 10;
    public float force = 9.8f;
    
    // Use this for initialization
	void Start () {
	
	}

    void FixedUpdate()
    {
        Vector3 dir = new Vector3(Input.acceleration.x, 0f, Input.acceleration.y);
        Physics.gravity = dir*force;
	}
	
    void Update1()
    {
        Physics.gravity = 9.8f * (Input.acceleration.normalized);
    }

}
