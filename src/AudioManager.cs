using UnityEngine;

/// <summary>Plays the ambient sound of the sanity level, random environment sounds and the event sounds.</summary>
public class AudioManager : MonoBehaviour {

    private static AudioManager instance;
    public static AudioManager Instance { get { return instance; } }

    /// <summary>Ambient clips, one for each sanity level from Sane to Insane.</summary>
    public AudioClip[] ambientSounds;
    /// <summary>Clips of which one is played at random every few seconds.</summary>
    public AudioClip[] environmentSounds;
    public AudioClip glowstickGrab, keysGrab, neckBreak, explosion;
    /// <summary>Seconds between two environment sounds.</summary>
    private float _environmentSoundDelay = 20f;
    /// <summary>Time of the last environment sound.</summary>
    private float _lastEnvironmentSound;

    private void Awake() {
        instance = this;
    }

    /// <summary>Plays a random environment sound once the delay has passed.</summary>
    void Update() {
        if (Time.time - _lastEnvironmentSound < _environmentSoundDelay)
            return;
        _lastEnvironmentSound = Time.time;
        audio.PlayOneShot(environmentSounds[Random.Range(0, environmentSounds.Length)]);
    }

    /// <summary>Plays the ambient clip of that sanity level in a loop.</summary>
    public void ChangeAmbientSound(SanityManager.SanityLevel level) {
        audio.clip = ambientSounds[System.Array.IndexOf(System.Enum.GetValues(typeof(SanityManager.SanityLevel)), level)];
        audio.loop = true;
        audio.Play();
    }

    /// <summary>Halves the time between environment sounds.</summary>
    public void decreaseEnvironmentSoundDelay() {
        _environmentSoundDelay /= 2f;
    }

    public void PlayGlowstickGrab() {
        audio.PlayOneShot(glowstickGrab);
    }

    public void PlayKeysGrab() {
        audio.PlayOneShot(keysGrab);
    }

    public void PlayNeckBreak() {
        audio.PlayOneShot(neckBreak);
    }

    public void PlayExplosion() {
        audio.PlayOneShot(explosion);
    }
}
