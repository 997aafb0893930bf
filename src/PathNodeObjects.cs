/*
 * Holds one path point as a position and a width, in public fields with no behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PathNodeObjects {
	public Vector3 position;
	public float width;
}
