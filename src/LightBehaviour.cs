using UnityEngine;

/// <summary>The light of a maze block's light wall.</summary>
public class LightBehaviour : MonoBehaviour {

    /// <summary>Switches the light off.</summary>
    public void TurnOffLight() {
        GetComponent<Light>().enabled = false;
    }
}
