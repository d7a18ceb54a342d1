/*
 * Once the questionnaire is marked filled, shows the secret play button and swaps in the
 * alternative instructions button.
 */
using UnityEngine;

public class ExtremeModeActivate : MonoBehaviour
{

	public GameObject InstructionsButton, InstructionsAlternativeButton, PlaySecret;

	void Update ()
	{
			// Checking activeSelf makes the swap happen only once.
			if (KongregateAPI.AlreadyFilled && !PlaySecret.activeSelf) {
				PlaySecret.SetActive (true);
				InstructionsButton.SetActive (false);
				InstructionsAlternativeButton.SetActive (true);
			}
	}
}
