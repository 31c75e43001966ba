using UnityEngine;

public class Rotofoil : MonoBehaviour {
	// Static Values:
	private Transform ball; //reference to the Ball object

	// Prefab Values:
	[SerializeField] private Transform rotHelper; //used to get true rotation information

	// Component References:
	private Rigidbody rb;
	[SerializeField] private ParticleSystem electroBound;

	// Local Variables:
	private Vector3 dir; //fowrard direction
	private Vector3 goalDir;
	private Vector3 startPos;
	private Vector3 startRot;
	private float rotFactor = 7f;

	// Sound:
	[SerializeField] private AudioSource src;
	[SerializeField] private AudioClip turn;
	[SerializeField] private AudioClip sizzle;
	[SerializeField] private AudioClip bump;

	// Supplemental Values:
	[SerializeField] private int player; //which player is this: 1 or 2
	private int rotDir; //whether the rotofoil is turning clockwise, contra-clockwise, or not at all
	private Vector3 bounds;
	private Vector3 boundsRecoil;


	// Awake is called when the script is being loaded.
	private void Awake() {
		ball = GameObject.Find("Ball").transform;
		rb = GetComponent<Rigidbody>();
		goalDir = transform.forward;
		startPos = transform.position;
		startRot = transform.rotation.eulerAngles;
	}


	// Update is called once per frame.
	private void Update() {
		//handles restarting the match
		if (GameController.restart > 0) {
			rb.velocity = Vector3.zero;
			transform.position = startPos;
			transform.rotation = Quaternion.Euler(startRot);
		}

		// True Rotation:
		rotHelper.rotation = transform.rotation;
		rotHelper.rotation = Quaternion.Euler(0, rotHelper.rotation.eulerAngles.y, 0);

		//setting direction between two objects: target position - the current position
		if (GameController.holdsBall[player] != GameController.flag[player] && GameController.distanceToBall[player].magnitude > 3) {
			GameController.WTarget[player] = (ball.position - transform.position).normalized;
		}
		else {
			GameController.WTarget[player] = goalDir;
		}
		GameController.dotVW[player] = Vector3.Dot(rotHelper.forward, GameController.WTarget[player]); //compares rotofoil's forward (front) vector with the direction vector between the two objects
		GameController.dotNW[player] = Vector3.Dot(-rotHelper.right, GameController.WTarget[player]); //"N" references the negative of the right vector (-x) because the very front of the rotofoil is offset from its position

		//rotates the rotofoil
		if (GameController.state != GameController.GOAL && GameController.state != GameController.END) {
			if (rotDir == 0) {
				if (GameController.grounded[player])
					dir = SetRotationDirection(GameController.dotVW[player], GameController.dotNW[player]);
			}
			else {
				rotDir = Rotate(dir, rotDir);
			}
		}
		StayInBounds();
	}


	private Vector3 SetRotationDirection(float dotVW, float dotNW) {
		//using dot products to determine the rotation direction
		// Vector 1: Pointing slightly to the right:
		if (dotVW < .7071068f && dotVW > -.7071068f) {
			// Vector 2: Perpendicular Left
			if (dotNW > 0) {
				rotDir = -1;
				if (GameController.sound) {
					src.clip = turn;
					src.Play();
				}
			}
			// Vector 2: Perpendicular Right
			else if (dotNW < 0) {
				rotDir = 1;
				if (GameController.sound) {
					src.clip = turn;
					src.Play();
				}
			}
		}
		else if (dotVW < -.7071068f) {
			// Vector 2: Perpendicular Left
			if (dotNW > 0) {
				rotDir = -1;
				if (GameController.sound) {
					src.clip = turn;
					src.Play();
				}
			}
			// Vector 2: Perpendicular Right
			else if (dotNW < 0) {
				rotDir = 1;
				if (GameController.sound) {
					src.clip = turn;
					src.Play();
				}
			}
		}
		return (dir = rotHelper.forward);
	}


	private int Rotate(Vector3 dir, int rotDir) {
		//difference between the two, rotates toward each other
		if (Vector3.Angle(rotHelper.forward, dir) <= 90f)
			transform.Rotate(0f, rotDir * Mathf.Clamp(90f - Vector3.Angle(rotHelper.forward, dir), 1f, 90f) * rotFactor * Time.deltaTime, 0f);
		else
			rotDir = 0;
		return rotDir;
	}


	private void StayInBounds() {
		float f = 1f;
		if (transform.position.z > GameController.arenaHh) {
			Instantiate(electroBound, transform.position, Quaternion.identity);
			if (GameController.sound) {
				src.clip = sizzle;
				src.Play();
			}
			transform.position = bounds;
			boundsRecoil.x = rb.velocity.x;
			boundsRecoil.y = rb.velocity.y;
			boundsRecoil.z = -rb.velocity.z * f;
			rb.velocity = boundsRecoil;
		}
		else if (transform.position.z <= -GameController.arenaHh) {
			Instantiate(electroBound, transform.position, Quaternion.identity);
			if (GameController.sound) {
				src.clip = sizzle;
				src.Play();
			}
			transform.position = bounds;
			boundsRecoil.x = rb.velocity.x;
			boundsRecoil.y = rb.velocity.y;
			boundsRecoil.z = -rb.velocity.z * f;
			rb.velocity = boundsRecoil;
		}
		else if (transform.position.x > GameController.arenaWh) {
			Instantiate(electroBound, transform.position, Quaternion.identity);
			if (GameController.sound) {
				src.clip = sizzle;
				src.Play();
			}
			transform.position = bounds;
			boundsRecoil.x = -rb.velocity.x * f;
			boundsRecoil.y = rb.velocity.y;
			boundsRecoil.z = rb.velocity.z;
			rb.velocity = boundsRecoil;
		}
		else if (transform.position.x <= -GameController.arenaWh) {
			Instantiate(electroBound, transform.position, Quaternion.identity);
			if (GameController.sound) {
				src.clip = sizzle;
				src.Play();
			}
			transform.position = bounds;
			boundsRecoil.x = -rb.velocity.x * f;
			boundsRecoil.y = rb.velocity.y;
			boundsRecoil.z = rb.velocity.z;
			rb.velocity = boundsRecoil;
		}
		else
			bounds = transform.position;
	}


	// Oncollisionenter is called whenever this rigibody collides with another.
	private void OnCollisionEnter(Collision collision) {
		if (collision.collider.tag.Equals("Player")) {
			if (GameController.sound) {
				src.clip = bump;
				src.Play();
			}
		}
	}
}
