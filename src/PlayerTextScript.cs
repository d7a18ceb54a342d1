/*
 * Keeps a Player label above this object and an elimination countdown below it, reading the timer
 * each frame from the GameSetup on the object named GameMaster. The countdown panel is shown only
 * while the timer is under the flashing threshold. During that time, a coroutine pulses the
 * panel's colour and size until the timer reaches the threshold again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// This class positions the player label and shows the elimination countdown below the player.
/// </summary>
public class PlayerTextScript : MonoBehaviour {
    public Text playerText;
    public Text eliminationText;

    private GameSetup GameMasterSetup;

    private GameObject parentPlayer;
    private GameObject parentElimination;

    private float flashingTime;
    private bool running;
	
	// Use this for initialization
	void Start () {
        running = false;
        playerText.text = "Player";
        this.GameMasterSetup = GameObject.Find("GameMaster").GetComponent<GameSetup>();
        flashingTime = GameMasterSetup.flashing_time;
        parentPlayer = playerText.transform.parent.gameObject;
        parentElimination = eliminationText.transform.parent.gameObject;
        
	}

    void Update() {
        float current_time = GameMasterSetup.current_time;

        parentPlayer.transform.position = transform.position + (Vector3.up * 0.3f);
        // The fraction of a second is scaled by 9 and shown as one digit, so 3.25 becomes "3" and
        // 0.25 * 9 = 2.25, which displays as 3.2.
        eliminationText.text = "Elimination in: " + ((int)current_time).ToString() + "." + ((current_time - (int)current_time) * 9.0f).ToString("0");

        if (current_time < flashingTime)
        {
            parentElimination.SetActive(true);
            parentElimination.transform.position = transform.position + (Vector3.down * 2.2f);

            // The running flag keeps a second CountFade from starting on every frame.
            if(!running)
                StartCoroutine("CountFade");
        }
        else {
            parentElimination.SetActive(false);
        }
            
    }

    /// <summary>
    /// Every third of a second the endpoints swap, because time * 3 reaches 1 at the swap. The text
    /// fades from white to red while growing to 1.05 scale, then back again.
    /// </summary>
    private IEnumerator CountFade() {
        running = true;

        Color from = Color.white;
        Color to = Color.red;

        Vector3 scale_from = Vector3.one;
        Vector3 scale_to = Vector3.one * 1.05f;

        Transform transf = eliminationText.transform.parent.gameObject.transform;

        float time = 0.0f;

        while (GameMasterSetup.current_time <= GameMasterSetup.flashing_time) {
            time += Time.deltaTime;
            eliminationText.color = Color.Lerp(from, to, time * 3.0f);
            transf.localScale = Vector3.Lerp(scale_from, scale_to, time * 3.0f);

            if (time >= 0.333f) {
                Color tmp = from;
                from = to;
                to = tmp;
                Vector3 scale_tmp = scale_from;
                scale_from = scale_to;
                scale_to = scale_tmp;
                time = 0.0f;
            }

            yield return null;
        }

        // Once the timer passes the threshold, the colour and scale are restored and running
        // clears, so a later countdown can start the coroutine again.
        eliminationText.color = Color.white;
        transf.localScale = Vector3.one;
        running = false;
        yield return null;
    }
}
