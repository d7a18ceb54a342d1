/*
 * Fetches the player's public address from a web service when the component starts and reports it
 * as a custom analytics event; a separate coroutine posts a fixed form to a game server and logs
 * the reply text and error.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Analytics;
using System.Net;
using System.Collections.Generic;

public class Analytic : MonoBehaviour {

	/// <summary>
	/// The download is synchronous, so Start waits on the network before sending the event.
	/// </summary>
	public static string GetPublicIP() {
		string url = "http://icanhazip.com";
		using (WebClient client = new WebClient ()) {
			return client.DownloadString(url);
		}
	}

	void Start () {
		string customEventName = "IP";
		Dictionary<string,object> eventData = new Dictionary<string, object>();
		eventData.Add("IP", GetPublicIP() );
		Analytics.CustomEvent(customEventName, eventData);
	}

	IEnumerator Post() {
		WWWForm form = new WWWForm();
		form.AddField ("ID", "5");
		form.AddField ("Name", "Velvofen91");
		form.AddField ("GameAuthToken", "mytoken");
		form.AddField ("IP", "cdsc");
		WWW link = new WWW ("http://game-server.example/", form);
		yield return link;

		Debug.Log (link.text);
		Debug.Log (link.error);
		
	}
}
