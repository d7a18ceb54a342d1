/*
 * Tracks a player's share of the surface using the score delegate taken from the parent GameSetup.
 * While more than one player is alive, each physics step rounds the percentage up and shifts it
 * into a three-step history. The displayed percentage refreshes three times a second, and only for
 * the object named Player 0. Entering danger plays the attached sound and blinks Color between
 * black and white. Leaving danger stops both and restores DefaultColor.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// This class computes the surface of a player.
/// </summary>
public class Properties : MonoBehaviour {
	public delegate float Score(Mesh mesh);

	public int score;

	public int SurfacePercentage;
	public UnityEngine.Color Color = UnityEngine.Color.white;
	public UnityEngine.Color DefaultColor;

	public State State;
	public UnityEngine.GameObject Ball;
	public UnityEngine.GameObject MeshObject;
	
	public UnityEngine.Mesh Mesh;
	public int Index = -1;
	
	public int two_surface;
	public int one_surface;
	public int zero_surface;

	public UnityEngine.UI.Text SurfacePercentageText;
	public UnityEngine.UI.Text ScoreText;

	private Score computeScore;
	private bool in_danger = false;

	/// <summary>
	/// Setting the same value again does nothing, so the sound and blinking start once per danger
	/// period.
	/// </summary>
	public bool InDanger {
		get {
			return in_danger;
		}
		set {
			if (value != in_danger) { 
				in_danger = value;

				if (in_danger) {
					GetComponent<AudioSource> ().Play ();
					StartCoroutine ("Blink");
				} else {
					GetComponent<AudioSource> ().Stop ();
					Color = DefaultColor;
					StopCoroutine("Blink");
                }

			} 
		}
	}

	// Use this for initialization
	void Start () {
		computeScore = GetComponentInParent<GameSetup>().CalculateScore;

		SurfacePercentageText = GameObject.Find("SurfacePercentageText").GetComponent<Text>();

		//Optimization, UI doesn't need to know the score on each frame
        InvokeRepeating("UpdateScore", 0.00f, 0.333f);

		two_surface = one_surface = zero_surface = 0;

    }

    void FixedUpdate() {
        if (GameSetup.number_of_players_alive > 1)
        {
            SurfacePercentage = Mathf.CeilToInt(computeScore(Mesh));
            // zero_surface holds the newest value and two_surface the oldest of the last three
            // steps.
            two_surface = one_surface;
            one_surface = zero_surface;
            zero_surface = SurfacePercentage;
        }
    }
	
	void UpdateScore() {
		if (this.name == "Player 0") {
			SurfacePercentageText.text = "SurfacePercentage: " + SurfacePercentage;
        }
	}

	/// <summary>
	/// Runs until InDanger turns false, showing black for 0.04 s and white for 0.02 s.
	/// </summary>
	private IEnumerator Blink(){
		while (true) {
			Color = UnityEngine.Color.black;
			yield return new WaitForSeconds (0.04f);
			Color = UnityEngine.Color.white;
			yield return new WaitForSeconds (0.02f); 
		}
	}
}
