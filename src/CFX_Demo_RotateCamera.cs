/*
 * Orbits around rotationCenter about the world up axis at speed degrees per second while rotating
 * is set.
 */
using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour {
	public float speed = 30;
	public Transform rotationCenter;
	public static bool rotating = true;
	
	void Update () {
		if (rotating)
		{
			transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime);
		}
	}
}
