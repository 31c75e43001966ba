/*
 * Flies the object named XRRig with the right stick and debug buttons, moving and turning it every
 * frame.
 */
using UnityEngine;

public class VRControl : MonoBehaviour
{
	private Transform VRRig;
	private TextMesh VRScore;
	private int oldScore;

    void Start()
    {
		VRRig = GameObject.Find("XRRig").transform;
	}

    private void Update() {
		float hor = Input.GetAxis("Horizontal Right");
		float vert = Input.GetAxis("Vertical Right");

		float up = 0;
		if (Input.GetButton("Debug Previous")) {
			up = -1;
		}
		else if (Input.GetButton("Debug Next")) {
			up = 1;
		}
		// Stick axes are negated, so the rig moves against the push, along its own local axes.
		if (Mathf.Abs(hor) + Mathf.Abs(up) + Mathf.Abs(vert) != 0 && VRRig != null)
			VRRig.Translate(-hor * Time.deltaTime, up * Time.deltaTime, -vert * Time.deltaTime);

		if (VRRig != null)
			VRRig.Rotate(0, Input.GetAxis("Debug Horizontal"), 0);
	}
	

}
