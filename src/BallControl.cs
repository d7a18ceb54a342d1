/*
 * Steers a ball through its rigidbody: Update reads tilt plus arrow keys into a force kept in acc,
 * then each physics step FixedUpdate applies that force and caps the speed at MAX_SPEED. Start
 * scatters the ball and launches it.
 */
using UnityEngine;

public class BallControl : MonoBehaviour {
	public static Material ballMaterial;

	private Vector2 acc;

	public float MAX_SPEED = 1000.0f;
	public float SCALE_SPEED_FACTOR = 30000.0f;


	// Use this for initialization
	void Start () {
		acc = Vector2.zero;
		gameObject.transform.position += (Vector3)Random.insideUnitCircle*2.0f;
		int first = Random.Range (0,101);
		// Drawing second from first upward keeps y at least x, so the push points between the
		// diagonal and straight up.
		int second = Random.Range (first,101);
		GetComponent<Rigidbody>().AddForce (new Vector2(first,second));
		GetComponent<Rigidbody>().velocity = new Vector2(first,second).normalized*MAX_SPEED;
	}
	


	// Update is called once per frame
	void Update () {
		acc = new Vector2(Input.acceleration.x, Input.acceleration.y);

		if (Input.GetKey(KeyCode.UpArrow))
			acc += new Vector2(0f,1f);

		if (Input.GetKey(KeyCode.DownArrow))
			acc += new Vector2(0f,-1f);

		if (Input.GetKey(KeyCode.LeftArrow))
			acc += new Vector2(-1f,0f);

		if (Input.GetKey(KeyCode.RightArrow))
			acc += new Vector2(1f,0f);

		// Each key adds 1, so holding Up with no tilt gives a force of 30000 in y at the default
		// factor.
		acc.Scale (Vector2.one * SCALE_SPEED_FACTOR);
	}

	void FixedUpdate() {
		UpdateAcceleration (SCALE_SPEED_FACTOR);
		CurbVelocity (MAX_SPEED);
	}


	void UpdateAcceleration (float scale_speed_factor) {
		GetComponent<Rigidbody> ().AddForce (acc);
	}
	
	void CurbVelocity(float max_speed) {
		if (GetComponent<Rigidbody>().velocity.magnitude > max_speed) {
			GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized*max_speed;
		}
	}
}
