/*
 * Loads a road graph of numbered points, each with a link count, four link slots and a position.
 * Links go into NextPointIndex with NextPointCount giving how many are used, and positions go into
 * PointsFrom, which RoadDriver indexes with the same point numbers to hop from point to point.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class RoadManager : MonoBehaviour {

	public int Mode;
	
    public int[] NextPoint;
	public int[] NextPointIndex;
	public int[] NextPointCount;
	
	public List<Vector3> PointsFrom=new List<Vector3>(1000);
	public List<Vector3> PointsTo=new List<Vector3>(1000);
	public List<int> PointsType=new List<int>(1000);
	public int MakeRoadCollider;
	
	public List<Vector3> CenterFrom=new List<Vector3>(1000);
	public List<Vector3> CenterTo=new List<Vector3>(1000);
	
	public List<Vector3> SortedCenterFrom=new List<Vector3>(1000);
	public List<Vector3> SortedCenterTo=new List<Vector3>(1000);
	
	public Vector3 InitialTrackPos=Vector3.zero;
	public List<Vector3> CenterNodes=new List<Vector3>(1000);
	public List<Vector3> LeftNodes=new List<Vector3>(1000);
	public List<Vector3> RightNodes=new List<Vector3>(1000);
		
	// Use this for initialization
	public void Start () {
		
        // Start empties the lists, then loads the road with StartManager.
        PointsFrom.Clear();
	    PointsTo.Clear();
	    PointsType.Clear();
		
		CenterFrom.Clear();
		CenterTo.Clear();
		
		SortedCenterFrom.Clear();
		SortedCenterTo.Clear();
		
		CenterNodes.Clear();
		LeftNodes.Clear();
	    RightNodes.Clear();
		StartManager();
	}
	
	/// <summary>
	/// Expects PointsFrom to be empty: it appends positions but replaces the link arrays, so
	/// calling it without Start's clearing puts positions out of step with link indices.
	/// </summary>
	public void StartManager () {
	
	
		int Points=0;
		string FileName="rp";
		Debug.Log("->> Start World Roads: "+PointsFrom.Count+" FN='"+FileName+"'");
		// A null result means no TextAsset named rp exists in Resources, so the file is read from
		// disk instead.
		Object stm= Resources.Load(FileName, typeof(TextAsset));
		if (stm==null)
	    {
		StreamReader inp;
	    inp = new StreamReader(Application.dataPath+"/Resources/"+FileName);
		// File format: point count, then per point a link count followed by exactly four link
		// indices, then per point its x, y and z, one number per line.
		Points=int.Parse(inp.ReadLine());
		Debug.Log("Loading points from file="+FileName+" Points="+Points);
		// Point i's links sit in slots i*4 to i*4+3; for example, point 2 uses slots 8 to 11.
		NextPointIndex=new int[Points*4];
		NextPointCount=new int[Points];
		
		for (int i=0;i<Points;i++)
        {
		NextPointCount[i]=int.Parse(inp.ReadLine());
		NextPointIndex[i*4+0]=int.Parse(inp.ReadLine());
		NextPointIndex[i*4+1]=int.Parse(inp.ReadLine());
		NextPointIndex[i*4+2]=int.Parse(inp.ReadLine());
		NextPointIndex[i*4+3]=int.Parse(inp.ReadLine());
		};
		for (int i=0;i<Points;i++)
        {
		// Arguments are evaluated left to right, so lines are read as x, y, z; float.Parse uses
		// the current culture's decimal separator.
		PointsFrom.Add(new Vector3(float.Parse(inp.ReadLine()),float.Parse(inp.ReadLine()),float.Parse(inp.ReadLine())));
		};
		
		inp.Close();
	    return;
	    } else
		{
        // Same parse as the file branch, but read from the asset text in memory.
        TextAsset textAsset = (TextAsset)stm;
        StringReader inp  = new StringReader(textAsset.text);
		Points=int.Parse(inp.ReadLine());
		Debug.Log("Loading points from resources="+FileName+" Points="+Points);
		NextPointIndex=new int[Points*4];
		NextPointCount=new int[Points];
		
		for (int i=0;i<Points;i++)
        {
		NextPointCount[i]=int.Parse(inp.ReadLine());
		NextPointIndex[i*4+0]=int.Parse(inp.ReadLine());
		NextPointIndex[i*4+1]=int.Parse(inp.ReadLine());
		NextPointIndex[i*4+2]=int.Parse(inp.ReadLine());
		NextPointIndex[i*4+3]=int.Parse(inp.ReadLine());
		};
		for (int i=0;i<Points;i++)
        {
		PointsFrom.Add(new Vector3(float.Parse(inp.ReadLine()),float.Parse(inp.ReadLine()),float.Parse(inp.ReadLine())));
		};
		
		inp.Close();
	    return;
		};
	}
	
}
