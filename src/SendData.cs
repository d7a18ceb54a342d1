using UnityEngine;

/// <summary>
/// Empty component with no behavior; the class name is kept as it stands.
/// </summary>
public class SendData : MonoBehaviour {

    void Start() {
        
    }

}
