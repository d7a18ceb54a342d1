/*
 * Keeps an object hovering near Ball on a wandering offset and tints two child particle trails
 * with Ball's sprite color. Two repeating timers with random periods choose new offset targets,
 * flip the particle directions and vary the trail length.
 */
using UnityEngine;

public class ColorTrailDecoy : MonoBehaviour
{
	public GameObject Ball;

	private ParticleSystem trail_1, trail_2;
	private TrailRenderer trail_0;

	private Vector3 random_1, random_2;
	private Rigidbody rigid;

	private float time;

	void Start()
	{
		time = 0;

		rigid = gameObject.GetComponent<Rigidbody> ();

		trail_0 = GetComponent<TrailRenderer> ();
	
        // Needs at least two child ParticleSystems, taken in the order GetComponentsInChildren
        // returns them.
        trail_1 = GetComponentsInChildren<ParticleSystem>()[0];
		trail_2 = GetComponentsInChildren<ParticleSystem>()[1];

		trail_1.startColor = Ball.GetComponent<SpriteRenderer>().color;
		trail_2.startColor = Ball.GetComponent<SpriteRenderer>().color;

		random_1 = Random.insideUnitCircle;
		random_2 = Random.insideUnitCircle;

		InvokeRepeating ("UpdateRandom", 1, Random.Range(0.5f, 1.5f));
		InvokeRepeating ("UpdateRandom_0", 1, Random.Range(0.5f, 1.5f));
	}

	void Update()
	{
		// Lerp clamps time to 0–1, so after one second the offset rests at random_2 until
		// UpdateRandom resets time. The distance from Ball stays at most 0.45.
		gameObject.transform.position = Ball.transform.position + Vector3.Lerp(random_1, random_2, time) * 0.45f;

		time += Time.deltaTime;

		rigid.velocity = Vector3.Lerp (random_1, random_2, time) * 100;

		trail_2.startSpeed = trail_1.startSpeed;

	}

	void UpdateRandom() {
		// Negating startSpeed reverses the direction of emission.
		trail_1.startSpeed *= -1;
		trail_2.startSpeed *= -1;

		trail_1.transform.localRotation = Quaternion.AngleAxis (Random.Range (0, 360), Vector3.forward);
		trail_2.transform.localRotation = Quaternion.AngleAxis (Random.Range (0, 360), Vector3.forward);

		random_1 = random_2;
		random_2 = Random.insideUnitCircle;

		time = 0;
	}

	void UpdateRandom_0() {
		trail_0.time = Random.Range (0.1f, 0.4f);
	}
}
