using UnityEngine;

/// <summary>Fades the screen to black.</summary>
public class FadeInOut : MonoBehaviour {

    private static FadeInOut instance;
    public static FadeInOut Instance { get { return instance; } }

    /// <summary>Texture drawn over the whole screen.</summary>
    public Texture2D fadeTexture;
    /// <summary>Render depth, over the sanity vignette.</summary>
    private int _drawDepth = -1100;
    /// <summary>Alpha gained each second: black in about two seconds.</summary>
    private float _fadeSpeed = 0.5f;
    /// <summary>The current alpha of the black screen.</summary>
    private float _alpha;
    /// <summary>If the screen is fading out.</summary>
    private bool _fadingOut;

    private void Awake() {
        instance = this;
    }

    void OnGUI() {
        if (!_fadingOut || Event.current.type != EventType.Repaint)
            return;
        _alpha = Mathf.Clamp(_alpha + _fadeSpeed * Time.deltaTime, 0f, 1f);
        GUI.color = new Color(0, 0, 0, _alpha);
        GUI.depth = _drawDepth;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
    }

    /// <summary>Fades the screen out to black.</summary>
    public void FadeOut() {
        _fadingOut = true;
    }
}
