/*
 * Pulses the object's uniform scale between minsize and maxsize while its renderer is enabled,
 * reversing direction at each bound.
 */
using System;
using UnityEngine;

public class RotationLight : MonoBehaviour {

	private float sc=0.1f;
	private float step=0.1f;
	public float onoffspeed=0.02f;
	public float maxsize=1.0f;
	public float minsize;
	public float startsize=1.0f;
	
	public Boolean OnOffSwitch=true;
	
	// Use this for initialization
	void Start () {
		step=onoffspeed;
		sc=startsize;
	}
	
	// Update is called once per frame
	void Update () {
	if (GetComponent<Renderer>().enabled==true)
	    {
		// Scaled per hundredth of a second: onoffspeed 0.02 adds 2 per second, so going from 0 to
		// 1 takes half a second.
		sc+=step*Time.deltaTime*100;
		if (sc>=maxsize)
		{
			step=-onoffspeed;
		}
		if (sc<=minsize)
		{
		step=onoffspeed;
		}
		
		transform.localScale=new Vector3(sc,sc,sc);
	    }
	}
}
