using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour {
	public float speed = 30;
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;
	public bool gravity = false;

	private Vector3 dir;

	void Start () {
		// Each component is drawn around zero, so the normalised direction can point either way on
		// each axis before axis masks it.
		dir = new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),Random.Range(-1f,1f)).normalized;
		dir.Scale(axis);
		dir += baseDir;
	}

	void Update () {
		transform.Translate(dir * speed * Time.deltaTime);
		if (gravity)
		{
			// Gravity here is a fixed per-second drift, not an acceleration.
			transform.Translate(Physics.gravity * Time.deltaTime);
		}
	}
}
