/*
 * Moves a vehicle along its local x at 15 units per second, recycling it 150 units ahead of the
 * player once it falls 50 behind.
 */
using UnityEngine;

public class MoveVehicle : MonoBehaviour {
	
public float distanceTraveled;
private MissionControl myMS;
	
private static int LastLane=0;
	
void Start () {
		GameObject PlayerMain=GameObject.Find("_Main");
	Debug.Log("Got player:"+PlayerMain.name);
	myMS=PlayerMain.GetComponent<MissionControl>();
}

void Update () 
{
	transform.Translate(15*Time.deltaTime,0,0);
	float PlayerX=myMS.PlayerPos.x;

	if (transform.position.x<PlayerX-50)
	{
		float Lane=253;
		// The static counter is shared by every vehicle and alternates lanes across respawns: an
		// even count gives z 247, an odd count 253.
		if (LastLane%2==0)
			Lane=247;
		transform.position=new Vector3(PlayerX+150,transform.position.y,Lane);
		
		GetComponent<Rigidbody>().rotation=Quaternion.Euler(new Vector3(0,180,0));
		LastLane++;
	}
}
}
