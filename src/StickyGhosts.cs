/*
 * While the parent's Properties report Alive, entering a trigger cuts velocity to a third and sets
 * MAX_SPEED to that reduced speed; leaving resets MAX_SPEED to 9.
 */
using UnityEngine;

public class StickyGhosts : MonoBehaviour {

	private void OnTriggerEnter2D(Collider2D coll) {
		if (GetComponentInParent<Properties>().State == State.Alive) {
			GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity / 3;
			GetComponent<BallControl>().MAX_SPEED = GetComponent<Rigidbody2D>().velocity.magnitude;
		}
	}

	private void OnTriggerExit2D(Collider2D coll) {
		if (GetComponentInParent<Properties>().State == State.Alive) {
			GetComponent<BallControl>().MAX_SPEED = 9;
		}
	}
}
