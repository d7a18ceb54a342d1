using UnityEngine;
using System.Collections;

public class HighLighting : MonoBehaviour {

	// Use this for initialization
	private Color defaultColor;
	/// <summary>
	/// Caches the starting colour so the fade knows what to return to.
	/// </summary>
	void Start () {
		defaultColor = gameObject.GetComponent<UnityEngine.UI.Image>().color;
	}


	// Flashing in red, times out after about one second
	public void HighLight()
	{
		gameObject.GetComponent<UnityEngine.UI.Image>().color = Color.red;
		StartCoroutine("HighLightCoroutine");


	}

	// Fades the color from red back to the default color
	IEnumerator HighLightCoroutine()
	{

		for (int i =0; i < 20; i++)
		{
			gameObject.GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(Color.red, defaultColor, 0.05f*(i+1));
			yield return new WaitForSeconds(0.05f);
		}
		yield return null;
	}
}
