using UnityEngine;

/// <summary>The player's state that the creature and the sanity read, and the camera animations of the
/// player object.</summary>
public class PlayerController : MonoBehaviour {

    /// <summary>If the player stands in a safe zone, where the creature does not chase.</summary>
    public bool onSafeZone;
    /// <summary>If the creature is chasing the player.</summary>
    private bool _beingChased;

    /// <summary>If the creature is chasing the player.</summary>
    public bool BeingChased {
        get { return _beingChased; }
        set { _beingChased = value; }
    }

    /// <summary>Sways the camera slowly, once the character is insane.</summary>
    public void StartSlowCamera() {
        animation.Play("slowCamera");
    }

    /// <summary>Pulls the camera up when the creature catches the player.</summary>
    public void FastUp() {
        animation.Play("fastUp");
    }
}
