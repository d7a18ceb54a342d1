/*
 * Handles clicks for any UI button it is attached to, choosing the action by the button
 * GameObject's name: loading scenes, switching screens, pausing audio and line drawing, and
 * checking and submitting the questionnaire. It shares static state with KongregateAPI (username,
 * counts, timers, AlreadyFilled) and with ToggleLogic.results. Update adds frame time to the
 * questionnaire or instructions timer while that screen is showing. SaveTime writes those timers
 * to PlayerPrefs once a second, with keys prefixed by the username.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ButtonLogic : MonoBehaviour
{
	public GameObject SelectVersionScreen, OpeningScreen, InstructionsScreen, QuestionnaireScreen, ReplayScreen;

	public GameObject GameMaster;

	public GameObject[] Items;

	private AsyncOperation async = null;

	/// <summary>
	/// Static, so its value outlives the level reload done by ReplayButton.
	/// </summary>
	public static float 					time = 0;


	void Start ()
	{
		// Runs SaveTime straight away and then every second, for the whole life of this component.
		InvokeRepeating ("SaveTime", 0, 1F);

		Button btn = gameObject.GetComponent<Button> ();

		// Renaming a button in the scene changes what it does; a name that matches no case falls
		// to default and does nothing.
		btn.onClick.AddListener (delegate
		{
			// This runs before the switch, so every button except ReplayButton resets time to 0.
			if (gameObject.name == "ReplayButton") {
				time = GameMaster.GetComponent<AudioSource> ().time;
			} else {
				time = 0;
			}

			switch (gameObject.name) {
			case "PlayButton":

				Application.LoadLevel (KongregateAPI.Version);

				break;

			case "PlaySecretButton":

				Application.LoadLevel ("Voronoi_zecret");

				break;

			case "VoronoiButton":

				Application.LoadLevel ("Voronoi");

				break;

			case "VoronoiSimpleButton":

				Application.LoadLevel ("Voronoi_simple");

				break;

			case "ReplayButton":

				// The replay screen is hidden first, then the audio position is written back and
				// the current scene is reloaded.
				transform.root.gameObject.SetActive (false);	// To disable the replay screen

				GameMaster.GetComponent<AudioSource> ().time = time;

				Application.LoadLevel (Application.loadedLevelName);

				break;

			case "QuitButton":

				Application.Quit ();

				break;

			case "BackButton":

				OpeningScreen.SetActive (true);

				gameObject.transform.root.gameObject.SetActive (false);

				break;

			case "QuitToMenuButton":

				Application.LoadLevel ("Menu");

				break;

			case "QuestionnaireButton":
				
				// GameMaster, ReplayScreen and the DrawLines component are each touched only when
				// present.
				if (GameMaster != null) {
					GameMaster.GetComponent<AudioSource> ().Stop ();
				}

				if (Camera.main.GetComponent<DrawLines> () != null) {
					Camera.main.GetComponent<DrawLines> ().enabled = false;
				}

				if (ReplayScreen != null) {
					ReplayScreen.SetActive (false);
				}

				QuestionnaireScreen.SetActive (true);

				break;
			
			case "SubmitButton":

				// An entry of -1 in ToggleLogic.results counts as unanswered. For example, results
				// {2, -1, 0} blocks submission and highlights only Items[1], so Items must be at
				// least as long as results.
				bool atLeastOne = false;

				for(int i = 0; i < ToggleLogic.results.Length; i ++) {
					if (ToggleLogic.results [i] == -1) {
						atLeastOne = true;
					}
				}

				if (atLeastOne) {

					for (int i = 0; i < ToggleLogic.results.Length; i++) {
						if (ToggleLogic.results [i] == -1) {
							Items [i].GetComponent<HighLighting> ().HighLight ();
						}
					}

				} else {

					// Dimming the panel to 0.5 also stops Update and SaveTime from counting,
					// because both require an alpha of exactly 1.
					GameObject.Find ("KongregateAPIObject(Clone)").GetComponent<KongregateAPI> ().StartPost ("QuestionnaireEnd");

					QuestionnaireScreen.transform.GetChild (0).gameObject.GetComponent<CanvasGroup> ().alpha = 0.5f;

					// Keys are the username plus a suffix, so each user keeps separate values.
					PlayerPrefs.SetInt (KongregateAPI.Username + " QuestionnaireFlag", 1);	// To avoid the questionnaire the next time they play

					PlayerPrefs.SetFloat (KongregateAPI.Username + " QuestionnaireTime", KongregateAPI.QuestionnaireTime);

					KongregateAPI.AlreadyFilled = true;

					Application.LoadLevel ("Menu");

				}

				break;

			case "GoToQuestionnaireButton":

				// Setting full alpha on the first child is what starts the questionnaire timer in
				// Update; this button then hides its own parent panel.
				KongregateAPI.QuestionnaireStartTime = Time.realtimeSinceStartup;

				gameObject.transform.root.transform.GetChild (0).gameObject.GetComponent<CanvasGroup> ().interactable = true;

				gameObject.transform.root.GetChild (0).gameObject.GetComponent<CanvasGroup> ().alpha = 1.0f;

				gameObject.transform.parent.gameObject.SetActive (false);

				break;

			case "InstructionsButton":

				// The count is saved at once. The audio is paused rather than stopped, so
				// ExitInstructionsButton can resume it.
				KongregateAPI.InstructionsCount ++;
				PlayerPrefs.SetInt (KongregateAPI.Username + " InstructionsCount", KongregateAPI.InstructionsCount);

				KongregateAPI.StartInstructionsTime = Time.realtimeSinceStartup;

				if (OpeningScreen != null) {
					OpeningScreen.SetActive (false);
				}

				if (ReplayScreen != null) {
					ReplayScreen.SetActive (false);
				}

				if (GameMaster != null) {
					GameMaster.GetComponent<AudioSource> ().Pause ();
				}

				if (Camera.main.GetComponent<DrawLines> () != null) {
					Camera.main.GetComponent<DrawLines> ().enabled = false;
				}

				InstructionsScreen.SetActive (true);

				break;

			// Does the same as InstructionsButton; ExtremeModeActivate shows this button in place
			// of that one.
			case "InstructionsAlternativeButton":

				KongregateAPI.InstructionsCount ++;
				PlayerPrefs.SetInt (KongregateAPI.Username + " InstructionsCount", KongregateAPI.InstructionsCount);

				KongregateAPI.StartInstructionsTime = Time.realtimeSinceStartup;

				if (OpeningScreen != null) {
					OpeningScreen.SetActive (false);
				}

				if (ReplayScreen != null) {
					ReplayScreen.SetActive (false);
				}

				if (GameMaster != null) {
					GameMaster.GetComponent<AudioSource> ().Pause ();
				}

				if (Camera.main.GetComponent<DrawLines> () != null) {
					Camera.main.GetComponent<DrawLines> ().enabled = false;
				}

				InstructionsScreen.SetActive (true);

				break;

			case "ExitInstructionsButton":

				// Saves the total instructions time, then restores whichever screens exist.
				PlayerPrefs.SetFloat (KongregateAPI.Username + " InstructionsTime", KongregateAPI.InstructionsTime);

				if (GameMaster != null) {
					GameMaster.GetComponent<AudioSource> ().UnPause ();
				}

				if (Camera.main.GetComponent<DrawLines> () != null) {
					Camera.main.GetComponent<DrawLines> ().enabled = true;
				}

				if (OpeningScreen != null) {
					OpeningScreen.SetActive (true);
				}

				if (ReplayScreen != null) {
					ReplayScreen.SetActive (true);
				}

				InstructionsScreen.SetActive (false);

				break;
			
			default:

				break;
			}
		});
	}

	void SaveTime() {
		
		// Uses the same conditions as Update, so a timer is saved only while it is running.
		if (QuestionnaireScreen != null && QuestionnaireScreen.activeSelf && QuestionnaireScreen.transform.GetChild (0).gameObject.GetComponent<CanvasGroup> ().alpha == 1.0f) {
			PlayerPrefs.SetFloat (KongregateAPI.Username + " QuestionnaireTime", KongregateAPI.QuestionnaireTime);
		}

		if (InstructionsScreen != null && InstructionsScreen.activeSelf) {
			PlayerPrefs.SetFloat (KongregateAPI.Username + " InstructionsTime", KongregateAPI.InstructionsTime);
		}

	}

	void Update () {

		// Logs the running questionnaire total on every frame that it counts.
		if (QuestionnaireScreen != null && QuestionnaireScreen.activeSelf && QuestionnaireScreen.transform.GetChild (0).gameObject.GetComponent<CanvasGroup> ().alpha == 1.0f) {
			Debug.Log (KongregateAPI.QuestionnaireTime);
			KongregateAPI.QuestionnaireTime += Time.deltaTime;
		} 

		if (InstructionsScreen != null && InstructionsScreen.activeSelf) {
			KongregateAPI.InstructionsTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Loads the scene in the background. With allowSceneActivation false, the scene does not
	/// become active until that flag is set to true on the operation held in async.
	/// </summary>
	IEnumerator LoadLevel (string levelName) 
	{
		Debug.Log (levelName);

		async = Application.LoadLevelAsync (levelName);

		async.allowSceneActivation = false;

		yield return async;
	}
}
