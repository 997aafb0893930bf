using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level of detail.
/// </summary>
public class LevelOfDetail : MonoBehaviour {

	public float LodDistance = 100;
    private MissionControl MainMissionControl;
	private GameObject MainObject;
	private List<Transform> MeshTransform = new List<Transform>();
	private List<Mesh> MeshList = new List<Mesh>();
	private int Frame = 0;
	private int CurrentLod = 1;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		
		// Random start frame spreads the 50-frame distance checks across objects so they do not
		// all run together.
		Frame = Random.Range(1,50);
		
		CurrentLod = 1;
		MainObject = GameObject.Find("_Main");
		if (MainObject != null) {
		   MainMissionControl = MainObject.GetComponent<MissionControl>();
		}
		Transform[] myTransforms = gameObject.GetComponentsInChildren<Transform>();
		if (myTransforms != null) {
			foreach (Transform t in myTransforms) {
		   		// Only transforms with a MeshFilter are kept, so an empty grouping parent is skipped.
		   		if (t != null && t.GetComponent(typeof(MeshFilter)) != null) {
					MeshTransform.Add(t);
					MeshList.Add((t.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh);
				}
			}
		}
	}

	// Update is called once per frame
	/// <summary>
	/// Update this instance.
	/// </summary>
	 void Update () {
		
		// Distance is checked only once every 50 frames, on the XZ plane only.
		if (Frame >= 50) {
		   Frame = 0;
		   float distance = Vector2.Distance(new Vector2(MainMissionControl.PlayerPos.x, MainMissionControl.PlayerPos.z), new Vector2(gameObject.transform.position.x, gameObject.transform.position.z));
		    
		   // If distance smaller than LOD distance show the object
		   if ((distance < LodDistance) && (CurrentLod != 1)) {
			    for (int i=0;i < MeshTransform.Count;i++) {
			  		 (MeshTransform[i].GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = MeshList[i];
		        }
				CurrentLod = 1;
		   } 
            else  if ((distance > LodDistance) && (CurrentLod != 0)) {
			   for (int i=0;i < MeshTransform.Count;i++) {
			  	   (MeshTransform[i].GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = null;
		       }
			   CurrentLod = 0;
		   }
		   
		}   
		Frame++;
	}	
}
