using UnityEngine;

public class RoadDriver : MonoBehaviour {
	
	private int PosIndex;
	
	private RoadManager WorldRoadManager;
	
	// Use this for initialization
	void Start () {
		GameObject RoadObject = GameObject.Find("_Roads");
		if (RoadObject==null)
		{
			Debug.LogError("Cannot find Road object");
		}
		
		WorldRoadManager= RoadObject.GetComponent<RoadManager>();
		if (WorldRoadManager==null)
		{
			Debug.LogError("Cannot find Road component");
		}
		
		Debug.Log(WorldRoadManager.PointsFrom.Count);
		// Integer Range excludes its max, so every point can be picked; an empty list throws here.
		PosIndex=Random.Range(0,WorldRoadManager.PointsFrom.Count);
		
		transform.position=WorldRoadManager.PointsFrom[PosIndex];
		Debug.Log("Position set!!!!!");
	}
	
	// Update is called once per frame
	void Update () {
		
		// Jumps to one of the point's links per frame, so speed is tied to frame rate.
		PosIndex=WorldRoadManager.NextPointIndex[PosIndex*4+Random.Range(0,WorldRoadManager.NextPointCount[PosIndex])];
		
		transform.position=WorldRoadManager.PointsFrom[PosIndex];
	}	
}
