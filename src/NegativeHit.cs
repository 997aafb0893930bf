/*
 * Counts one hit in MissionControl the first time a Player-tagged object collides with this
 * object; IsHitted then latches, so later collisions add nothing.
 */
using UnityEngine;

public class NegativeHit : MonoBehaviour
 {	
	public AudioClip Sound;
	public static GUISkin skin;
	private int IsHitted=0;
	
	void OnCollisionEnter (Collision collision) 
	{
		if (collision.gameObject.tag =="Player")
		{
		      GameObject MainObject= GameObject.Find("_Main");
			 
			  MissionControl MainMissionControl =MainObject.GetComponent<MissionControl>();
		
			  if (IsHitted==0)
			  {
		        IsHitted=1;
				MainMissionControl.AddHit(1);
				Debug.Log("Add hit");
			  }
           
		}
	}
}
