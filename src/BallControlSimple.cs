/*
 * Keeps a ball moving between a speed floor of 5 and the MAX_SPEED of its BallControl. While the
 * parent's Properties report zero_surface as the smallest of the three surfaces, it also adds a
 * random push against the ball's motion.
 */
using UnityEngine;

public class BallControlSimple : MonoBehaviour {

	Rigidbody rigid;
	Properties props;

	// Use this for initialization
	void Start () {
		rigid = GetComponent<Rigidbody> ();
		props = gameObject.transform.parent.gameObject.GetComponent<Properties> ();
		gameObject.transform.position += (Vector3)Random.insideUnitCircle*2.0f;
		int first = Random.Range (0,101);
		int second = Random.Range (first,101);
		GetComponent<Rigidbody>().AddForce (new Vector2(first,second));
		GetComponent<Rigidbody>().velocity = new Vector2(first,second).normalized*8.0f;
	}
	
	void FixedUpdate () {
		if (props.zero_surface < props.one_surface && props.zero_surface < props.two_surface) {
			rigid.AddForce (-rigid.velocity.normalized + (Vector3)Random.insideUnitCircle.normalized);
		}
		if (rigid.velocity.magnitude > GetComponent<BallControl>().MAX_SPEED) {
			rigid.velocity = rigid.velocity.normalized*GetComponent<BallControl>().MAX_SPEED;
		}
		// A velocity of exactly zero normalizes to zero, so a stopped ball stays stopped.
		if (rigid.velocity.magnitude < 5.0f) {
			rigid.velocity = rigid.velocity.normalized*5.0f;
		}
	}
}
