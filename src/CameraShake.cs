using UnityEngine;

/// <summary>Shakes the camera around its rest position: for a while when chased, for good once insane.</summary>
public class CameraShake : MonoBehaviour {

    /// <summary>How far the camera moves for each unit of strength.</summary>
    private float _amplitude = 0.02f;
    /// <summary>Strength of the chase shake and the time it ends.</summary>
    private float _chaseStrength, _chaseEndTime;
    /// <summary>Strength of the shake that lasts from insanity on.</summary>
    private float _insaneStrength;
    /// <summary>Offset from the rest position applied in the last frame.</summary>
    private Vector3 _offset;

    /// <summary>Moves the camera to a new random offset that grows with the strength.</summary>
    void Update() {
        float strength = _insaneStrength + (Time.time < _chaseEndTime ? _chaseStrength : 0f);
        transform.localPosition -= _offset;
        _offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * strength * _amplitude;
        transform.localPosition += _offset;
    }

    /// <summary>Shakes the camera for a number of seconds.</summary>
    public void ChaseShake(float strength, float duration) {
        _chaseStrength = strength;
        _chaseEndTime = Time.time + duration;
    }

    /// <summary>Shakes the camera from now on.</summary>
    public void InsaneShake(float strength) {
        _insaneStrength = strength;
    }

    /// <summary>Ends the chase shake.</summary>
    public void StopChaseShakeEffect() {
        _chaseEndTime = Time.time;
    }
}
