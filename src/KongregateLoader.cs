/*
 * Instantiates the API prefab, kept across scene loads, unless a clone already exists.
 */
using UnityEngine;

public class KongregateLoader : MonoBehaviour
{

	public GameObject KongregateAPIPrefab;

	private void Awake()
	{
		if (GameObject.Find("KongregateAPIObject(Clone)") == null){
            DontDestroyOnLoad(Instantiate(KongregateAPIPrefab));
		}
	}
}
