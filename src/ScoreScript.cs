using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// This class is for "ScoreCountdown" UI element that is attached
/// to the UI camera. It handles the countdown text and color changes.
/// </summary>
public class ScoreScript : MonoBehaviour {
    private GameSetup gameSetup;
    private GameObject player;

    private Text TextComponent;
	private Color countDownColor;
	private bool running;
	
    void Start() {
        TextComponent = GetComponent<Text>();
    }
		
    /// <summary>
    /// This function updates the displayed time for the elimination phase, it will be seen
	/// whenever the pillar will eliminate the player
    /// </summary>
    /// <param name="number_of_players_alive">Number of players in the game</param>
    /// <param name="current_time">What time is it</param>
    /// <param name="flashing_time">When should we start flashing</param>
    public void UpdateCountDown(int number_of_players_alive, float current_time, float flashing_time) {
        if (number_of_players_alive > 1)
        {
            TextComponent.text 
                = ""
                + Mathf.FloorToInt(current_time).ToString("00")
                + ":"
                + ((current_time - (int)current_time) * 99.0f).ToString("00");
			// More than five characters appears only when the whole-seconds part reaches 100 or
			// more.
			if (TextComponent.text.Length > 5) {
				Debug.LogError(""+current_time+""+(int)current_time);
			}
            // Decrementing and clamping the value here only changes the local copy, so the
            // caller's time is unaffected.
            current_time -= Time.deltaTime;
            current_time = Mathf.Clamp(current_time, 0, current_time);


            if (current_time > flashing_time)
            {
                StopCoroutine("ColorFade");
                running = false;
                TextComponent.color = Color.white;
            }
            else if (!running) {
                // The running flag keeps a second ColorFade from starting while one is fading.
                running = true;
                StartCoroutine("ColorFade");
            }
            
        } else {
            TextComponent.enabled = false;
        }

    }

	
	/// <summary>
	/// Thread that animates the Text color (Red - White), whenever the flashing time occurs
	/// </summary>
	private IEnumerator ColorFade() {

		while (true) {
			while (TextComponent.color.b < 0.95f) {
				// Each step moves the current colour a tenth of the way toward white, then toward red.
				TextComponent.color = Color.Lerp(TextComponent.color, Color.white, 0.1f);
				yield return new WaitForSeconds(0.1f);
			}
			while (TextComponent.color.b > 0.05f) {
				TextComponent.color = Color.Lerp(TextComponent.color, Color.red, 0.1f);
				yield return new WaitForSeconds(0.1f);
			}
		}

	}
}
