/*
 * Stores a toggle's numeric name in the shared results slot picked by its parent's last two
 * digits, or -1 when switched off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ToggleLogic : MonoBehaviour {

	public static int[] results = new int[]{-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1};

	// Use this for initialization
	void Start () {
		gameObject.GetComponent<Toggle> ().onValueChanged.AddListener ((bool on) => {
			
			// we will parse out the two trailing digits of the parent's name
			// so we can index the results correctly
			int parentToggleIndex = int.Parse(gameObject.transform.parent.name.Substring(gameObject.transform.parent.name.Length - 2)) - 1;

			if(on) {
				// A parent name ending in 07 gives index 6, and a toggle named 3 stores 3 there.
				results[parentToggleIndex] = int.Parse (gameObject.name);
			}
			else {
				results[parentToggleIndex] = -1;
			}
		});

	}
}
