/*
 * Toggles a looping siren sound, together with child renderers whose names start with Rotation,
 * when the _SireneButton touch pad is newly pressed; the H key toggles the sound alone. If the
 * button is missing at Start, one retry runs 0.1 seconds later.
 */
using UnityEngine;
using System;
using System.Collections;

public class SireneSound : MonoBehaviour
 {
	public AudioSource sirenesound;
	private bool LastFirePress;
	private GameObject fireTouchPad;
	
	// Use this for initialization
	void Start () {
	   
   fireTouchPad = GameObject.Find("_SireneButton");
		
	
	if (fireTouchPad==null)
	 {
	   if (fireTouchPad==null)
	   {
	   Debug.Log ("SireneSound: Cannot find sirene button 1st time!");
	   }
	 StartCoroutine(FindSireneButton());
	 }
	
		
	 Debug.LogError("USING OF SIRENE SCRIPT");
	
    }
	
	IEnumerator FindSireneButton()
		{
		    Debug.Log ("WaitFindSireneButton");
		    yield return new WaitForSeconds(0.1f);
		   fireTouchPad = GameObject.Find("_SireneButton");
		}
	
	void TurnRotationLights(bool Status)
	{
		Transform[] myTransforms = GetComponentsInChildren<Transform>();
		if (myTransforms !=null)
		{
		 foreach (Transform tr in myTransforms)
         {
		  if (tr !=null)
		  {
			  // IndexOf equal to 0 means the name starts with Rotation; GetComponentsInChildren
			  // also returns this object's own transform.
			  if (tr.name.IndexOf("Rotation")==0)
			  {
				  tr.GetComponent<Renderer>().enabled=Status;
			  }
		  }
         }
		}
	}
	
	// Update is called once per frame
	void Update () {
	if (fireTouchPad !=null)
	{
	// Acts only on the frame the finger goes down, by comparing with last frame's state, so
	// holding the pad toggles once.
	if (LastFirePress==false)
		if (fireTouchPad.GetComponent<Joystick>().IsFingerDown)
	 {
		if (!sirenesound.isPlaying)
		{
			sirenesound.loop=true;
			sirenesound.Play();
			TurnRotationLights(true);
		}
		else
		{
			sirenesound.Stop();
			TurnRotationLights(false);
		}
	 }
		
		LastFirePress=fireTouchPad.GetComponent<Joystick>().IsFingerDown;
	}
		
		if (Input.GetKeyDown(KeyCode.H))
		{
		if (!sirenesound.isPlaying)
		{
		sirenesound.loop=true;
		sirenesound.Play();
		}
		else
		{
		sirenesound.Stop();
		}
		}
	}
}
