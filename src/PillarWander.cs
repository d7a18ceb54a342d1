using UnityEngine;

public class PillarWander : MonoBehaviour {
    private Rigidbody rigid;
	// Use this for initialization
	void Start () {
        this.rigid = this.gameObject.GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update () {
        // Adds a random push of at most unit size every frame, so the pillar drifts in a way that
        // depends on frame rate.
        this.rigid.AddForce(Random.insideUnitCircle);
	}

}
