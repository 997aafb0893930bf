/*
 * When an object tagged Enemy collides and any contact involves an Enemy-tagged collider, damage
 * scaled by impact speed is reported to the MissionControl on _Main.
 */
using UnityEngine;

public class EnemyDamage : MonoBehaviour {
	
	public AudioClip Sound;
	
	void OnCollisionEnter(Collision collision) {
		
		if (gameObject.tag == "Enemy") {
            GameObject Main = GameObject.Find ("_Main");
            MissionControl mc = Main.GetComponent<MissionControl>();
			var EnemyCollision = 0;
			for (int i=0;i<collision.contacts.Length;i++){
				if (collision.contacts[i].thisCollider.tag == "Enemy" || collision.contacts[i].otherCollider.tag == "Enemy") {
					EnemyCollision = 2;
				}
			}
			if (EnemyCollision == 2 ) {
				// Damage is negative and doubles the relative speed: a speed of 3 reports -6.
				mc.HitEnemy(-collision.relativeVelocity.magnitude*2);
                Debug.Log("!!--Hit " + collision.impactForceSum + " :::: " + gameObject.name + "(" + gameObject.tag + ") to " + collision.gameObject.name+ " ("+collision.gameObject.tag+") " +collision.relativeVelocity.magnitude);
			}
        }
	}
}
