using UnityEngine;

/// <summary>Removes a text from the screen after a delay.</summary>
public class TextTimer : MonoBehaviour {

    /// <summary>Seconds the text stays.</summary>
    public float _delay;

    /// <summary>Destroys the text's object once the delay has passed.</summary>
    void Update() {
        _delay -= Time.deltaTime;
        if (_delay <= 0)
            Destroy(gameObject);
    }
}
