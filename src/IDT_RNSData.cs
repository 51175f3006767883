/*
 * Plain class, not a Unity component, holding four public fields with no logic.
 */
using UnityEngine;

public class IDT_RNSData { 

	public Vector3 position;
	public Vector3 velocity;
	public float distance;
	public Matrix4x4 matrix;			//the transform matrix.
}
