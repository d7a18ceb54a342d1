using UnityEngine;
using System.Collections;

public class ImminentDeath : MonoBehaviour {

	//Simple class to delete the explosions after some amount of time
	public float time;
	// Use this for initialization
	void Start () 
	{
		// Passes the time field, which the spawner must set before Start runs.
		StartCoroutine("Boom", time);
	}
	
	IEnumerator Boom (float time) 
	{
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}
}
