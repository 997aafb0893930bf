/*
 * Each frame sends this object's position and heading to MissionControl on "_Main", doing nothing
 * if either was not found at Start.
 */
using UnityEngine;

public class ObjectToMissionControl : MonoBehaviour {
	
	private	GameObject MainObject; 
	private MissionControl MainMissionControl;
	
	void Start () {
	    MainObject= GameObject.Find("_Main");
		if (MainObject!=null)
		{
			MainMissionControl=MainObject.GetComponent<MissionControl>();
		}
	}
	
	void Update () {
		if (MainMissionControl!=null)
		{
	     MainMissionControl.UpdatePlayerPos(gameObject.transform.position.x,gameObject.transform.position.y,gameObject.transform.position.z);
	
		// Heading in degrees of the reversed forward vector, wrapped to 0..360: facing -x gives
		// 90, facing +x gives -90, which becomes 270.
		float angle= Mathf.Atan2(-gameObject.transform.forward.x, -gameObject.transform.forward.z ) * 180 / Mathf.PI;
		if (angle<0){angle+=360;};
		MainMissionControl.UpdatePlayerAngle(angle);
		}
	}
}
