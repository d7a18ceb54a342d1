/*
 * Copies the parent sprite's color into this particle system's start color once at startup.
 */
using UnityEngine;

public class ColorTrail : MonoBehaviour
{
    void Start()
    {
        GetComponent<ParticleSystem>().startColor = GetComponentInParent<SpriteRenderer>().color;
    }

    void Update()
    {
        
    }
}
