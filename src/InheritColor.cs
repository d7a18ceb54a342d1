using UnityEngine;

public class InheritColor : MonoBehaviour {

	// This script is needed to pass the color of the parent to the unity particle component
	void Start () {
		this.GetComponent<ParticleSystem>().startColor= transform.parent.gameObject.GetComponent<ParticleSystem>().startColor;
	}
}
