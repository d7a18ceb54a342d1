/*
 * Spawns collision effects for an object whose parent is named Player 0, varying them by scene.
 * There are none in Voronoi_simple, they appear half the time in Voronoi_bizarre, and always
 * elsewhere. A wall hit spawns particles driven by the velocity and starts a camera shake, while a
 * ball hit spawns sparks. The shake flag is static and shared by every Sparks instance, so one
 * shake drives the camera at a time and a new shake cuts off the previous one's return.
 */
using UnityEngine;
using System.Collections;

public class Sparks : MonoBehaviour
{

	public GameObject go;
	public GameObject sparks;
	private GameObject g;

	private static bool shakeRunning;
	/// <summary>
	/// The camera's rest position, captured at Start. Each shake eases back to it.
	/// </summary>
	private Vector3 camPos;

	void Start()
	{
		camPos = Camera.main.transform.position;
		shakeRunning = false;
	}

    //Particle explosions of the walls when a player bounces against it.
	void OnCollisionEnter(Collision coll)
	{
        // Particle events on owned Player
		if (transform.parent.name == "Player 0")
		{
			if (coll.transform.tag == "Wall")
			{
				Vector3 point = coll.contacts[0].point;
				
				if (Application.loadedLevelName != "Voronoi_simple")
				{
					if (Application.loadedLevelName != "Voronoi_bizarre" || UnityEngine.Random.Range(0f, 1f) <= 0.5f)
					{
						g = Instantiate(go, point, Quaternion.identity) as GameObject;
						
						// Check if its bizarro set
						
						Vector2 v = gameObject.GetComponent<Rigidbody>().velocity;
						
						// With velocity (4, 0) and c = 1, worldVelocity is (-2, 0) and force is
						// (-8, 0). In Voronoi_bizarre, c can be -1, which reverses both.
						int c = 1;
						if (Application.loadedLevelName == "Voronoi_bizarre")
						{
							c = UnityEngine.Random.value < 0.5 ? -1 : 1;
						}
						g.GetComponent<ParticleEmitter>().worldVelocity = (-c) * v / 2.0f;
						g.GetComponent<ParticleAnimator>().force = (-c) * v * 2.0f;
						g.GetComponent<ImminentDeath>().time = 5.0f;
						StartCoroutine("Shake", v);
					}
				}
			}
			
			if (coll.transform.name == "Ball")
			{
				if (Application.loadedLevelName != "Voronoi_simple")
				{
					if (Application.loadedLevelName != "Voronoi_bizarre" || UnityEngine.Random.Range(0f, 1f) <= 0.5f)
					{
                        Vector3 point= coll.contacts[0].point;

						if (Application.loadedLevelName != "Voronoi_bizarre")
						{
							g = Instantiate(sparks, point + new Vector3(0, 0, 1), Quaternion.identity) as GameObject;
						}
						else {
                            // In Voronoi_bizarre, sparks also get a random offset within a unit
                            // circle and a random rotation about the z axis.
                            g = Instantiate(sparks, point + new Vector3(0, 0, 1) + (Vector3)UnityEngine.Random.insideUnitCircle, Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), Vector3.forward)) as GameObject;
						}
						g.GetComponent<ImminentDeath>().time = 6.0f;
					}
				}
			}
		}
	}
	
	private IEnumerator Boom()
	{
		GameObject temp = g;
		yield return new WaitForSeconds(5.0f);
		Destroy(temp);
		yield return null;
	}

    //small thead that shakes the camera
	private IEnumerator Shake(Vector2 direction)
	{
		// A call made while a shake is running returns at once.
		if (!shakeRunning)
		{
			shakeRunning = true;
			// Twenty fixed steps of 0.02 move the camera 0.4 units along the hit direction, or
			// along a random direction in Voronoi_bizarre.
			int numberOfShakes = 20;
			direction = direction.normalized * 0.02f;
			if (Application.loadedLevelName == "Voronoi_bizarre")
			{
				direction = UnityEngine.Random.insideUnitCircle.normalized * 0.02f;
			}
			for (int i = 0; i < numberOfShakes; i++)
			{
				Camera.main.transform.position += (Vector3)direction;
				yield return new WaitForFixedUpdate();
			}
			shakeRunning = false;
			yield return new WaitForFixedUpdate();
			// A shake begun meanwhile takes over the camera: this one ends here.
			if (shakeRunning) {
				yield break;
			}
			// The camera then moves 15% of the remaining way back each step until it is within
			// 0.02, and finally snaps to the rest position.
			while (Vector3.Distance(Camera.main.transform.position, camPos) > 0.02f)
			{
				if (shakeRunning) {
					yield break;
				}
				Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, camPos, 0.15f);
				yield return new WaitForFixedUpdate();
			}
			if (shakeRunning) {
				yield break;
			}
			Camera.main.transform.position = camPos;
			yield return null;
		}
	}
}
