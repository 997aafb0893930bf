/*
 * Component holding only settings: a prefab, three per-axis rotation values, and a count
 * defaulting to 1000.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TerrainRand : MonoBehaviour {
	public GameObject prefab;
	public float randomRotationX;
	public float randomRotationY;
	public float randomRotationZ;
	public int count = 1000;
}
