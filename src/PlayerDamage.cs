/*
 * When this Player-tagged object collides, the contact tags pick a case: a Player contact lowers
 * MissionControl health by the impact speed and may vibrate, and an Enemy contact passes HitEnemy
 * six times that speed, negated.
 */
using UnityEngine;

public class PlayerDamage : MonoBehaviour
 {	
	public AudioClip Sound;
	
	private bool OptionVibrate;
	
	//DEFINITIONS------------------------------------------
	    private static bool GetBool(string name) {
        // Only a stored 1 reads as true; a missing key returns 0, hence false.
        int result= PlayerPrefs.GetInt(name);
        return result == 1 ? true : false;
    }
    /// <summary>
    /// The default applies only when the key was never stored.
    /// </summary>
    private static bool GetBool(string name, bool defaultValue)
    {
        if (PlayerPrefs.HasKey(name)) {
            return GetBool(name);
        } else {
            return defaultValue;
        }
    }
	
	void Start () 
	{
		OptionVibrate=GetBool("OptionVibrate",false);
		
		Debug.Log ("Player damage - Option vibrate: "+OptionVibrate);
	}
	
	void OnCollisionEnter (Collision collision) 
	{
		if (gameObject.tag =="Player")
		{
		      GameObject MainObject= GameObject.Find("_Main");
			if (MainObject==null){return;}
			  MissionControl MainMissionControl =MainObject.GetComponent<MissionControl>();
			  
			  int Code=0;
			  // Later contacts that match a tag overwrite earlier ones, and within one contact
			  // Respawn beats Enemy, which beats Player; Code 0 means no damage.
			  foreach(ContactPoint contact in collision.contacts) 
			  {
			  if (contact.thisCollider.tag =="Player" || contact.otherCollider.tag =="Player")
			  {
				  Code=1;
			  }
			   if (contact.thisCollider.tag =="Enemy" || contact.otherCollider.tag =="Enemy")
			  {
				  Code=2;
			  }
			    if (contact.thisCollider.tag =="Respawn" || contact.otherCollider.tag =="Respawn")
			  {
				  Code=0;
			  }
			  }
			  
			  if (Code==1)
			  {
			  MainMissionControl.AddHealth(-collision.relativeVelocity.magnitude);
				  if (OptionVibrate){Handheld.Vibrate();}
			  }
		 
			  if (Code==2)
			  {
			   MainMissionControl.HitEnemy(-collision.relativeVelocity.magnitude*6);
			  }
		}
	}
}
