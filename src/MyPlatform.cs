using UnityEngine;

public class MyPlatform : MonoBehaviour 
{
	public static int PlayerIsAlive=1;
	public AudioClip Sound;
	
	// Use this for initialization
	void Start () {
		Debug.Log("Start my platform-------------------------");
		// Static field, so it keeps its value across scene loads; this resets it per platform
		// start.
		PlayerIsAlive=1;
	}
	
	// Update is called once per frame
	void Update () {
		// Moves a fixed amount per frame, so speed depends on frame rate.
		transform.position+=new Vector3(-0.02f,0,0);
	}
}
