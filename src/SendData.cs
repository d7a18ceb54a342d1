using UnityEngine;

/// <summary>
/// Empty component with no behavior.
/// </summary>
public class SendData : MonoBehaviour {

    void Start() {
        
    }

}
