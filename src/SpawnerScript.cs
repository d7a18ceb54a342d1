/*
 * Spawns decorative effects in an endless loop. Each round places one Sparkles and one Explosions
 * object at random points inside the GameSetup bounds, inset by 0.5 on every side, at z -1. It
 * tints the explosion with a random default colour when any exist and sets ImminentDeath time to 5
 * and 20. It then waits a random 0.75 to 2.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class SpawnerScript : MonoBehaviour {
	public GameObject Sparkles;
	public GameObject Explosions;
    public GameSetup GameSetupScript;

	// Use this for initialization
	void Start () {
		StartCoroutine ("RandomizeSpawn");
	}

    //particle thread that creates new particles every [0.75, 2.5] seconds
    //it takes two random, render and changes its color if specified
	private IEnumerator RandomizeSpawn(){
		while (true) {
			
			UnityEngine.Vector3 random_1 = new Vector3(
				UnityEngine.Random.Range(GameSetupScript.bounds.xMin + 0.5f, GameSetupScript.bounds.xMax - 0.5f),
				UnityEngine.Random.Range(GameSetupScript.bounds.yMin + 0.5f, GameSetupScript.bounds.yMax - 0.5f),
				-1.0f);
			
			UnityEngine.Vector3 random_2 = new Vector3(UnityEngine.Random.Range(
				GameSetupScript.bounds.xMin + 0.5f,
				GameSetupScript.bounds.xMax - 0.5f),
				UnityEngine.Random.Range(GameSetupScript.bounds.yMin + 0.5f, GameSetupScript.bounds.yMax - 0.5f),
				-1.0f);
			
			GameObject g = Instantiate(Sparkles, random_1, UnityEngine.Quaternion.identity) as GameObject;
			GameObject gg = Instantiate(Explosions, random_2, UnityEngine.Quaternion.identity) as GameObject;
			
			if (GameSetupScript.DefaultColors.Count > 0) {
				// The integer Random.Range excludes its upper bound, so any index from 0 to Count
				// - 1 can be picked.
				gg.GetComponent<ParticleSystem>().startColor = GameSetupScript.DefaultColors[UnityEngine.Random.Range(0, GameSetupScript.DefaultColors.Count)];
			}
			
			g.GetComponent<ImminentDeath>().time = 5.0f;
			gg.GetComponent<ImminentDeath>().time = 20.0f;

			yield return new WaitForSeconds (UnityEngine.Random.Range (0.75f, 2.5f));
		}

	}
}
