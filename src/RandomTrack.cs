/*
 * Holds inspector settings for a track's mode, seed, element counts, heights and start and end
 * placement; Start does nothing, so nothing here reads them.
 */
using UnityEngine;

public class RandomTrack : MonoBehaviour
{
	
	public int Mode;
	public int RandomSeed=1;
	public int ElementsNum=50;
	public bool UseTerrainHeight=false;
	
	
	public bool UseEndMode=true;
	public float HeightStart=50;
	public float HeightDeviation=5;
	public int FirstElement=0;
	public int StartMode=5;
	public int HomePos=0;
	public int HomeElement=0;	
	public int EndMode=5;
	public int EndPos=47;
	public int EndElement=2401;

	public int FinalElement=2312;
	public int MaxElementsInMode=4;

	void Start () {
	
		
	}
}
