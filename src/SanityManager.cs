using UnityEngine;
using System.Collections;

/// <summary>This class is used to setup the character sanity and all the actions associated with it. 
/// The sanity is given by the character fear level.</summary>
public class SanityManager : MonoBehaviour {
    
    private static SanityManager instance;
    public static SanityManager Instance { get { return instance; } }
	/// <summary>The different levels of the sanity.</summary>
    public enum SanityLevel
    {
        /// <summary>
        /// These values double as thresholds on _sanityValue. ScareCharacter clamps the value to
        /// the threshold it crosses.
        /// </summary>
        Sane = 1,
        Scared = 150,
        Terrified = 500,
        Insane = 900
    }
	/// <summary>The current character sanity level.</summary>
	[SerializeField]
    private SanityLevel _sanityLevel;
	/// <summary>Different sanity scare values (this will be used to increase the number 
	/// that represents the current character fear).</summary>
    public enum ScareType
    {
        Weak = 15,
        Strong = 50,
        Chase = 100
    }
	/// <summary>Texture drawn as the vignette.</summary>
	public Texture2D vignetteTexture;
	/// <summary>Render depth for the post process effect.</summary>
    private int _drawDepth = -1000;
	/// <summary>Sets speed of the vignette that represents the character sanity.</summary>
	private float _effectSpeed = 0.5f;
    /// <summary>Default speed for calming down the character.</summary>
    private float _defaultCalmdownSpeed = 0.05F;
    /// <summary>Default speed for making the character panic.</summary>
    private float _defaultScaredSpeed = 0.6F;
	/// <summary>The maximum alpha value that is possible for the vignette to be.</summary>
	private float _maxAlpha = 1.0f;
	/// <summary>The alpha value that is initialized in the beginning and determines the initial vignette 
    /// transparency.</summary>
    private float _alpha = 0.1f;
	/// <summary>The character sanity variable.</summary>
	private float _sanityValue;
	/// <summary>The direction the vignette and the camera fov should fade to (minus sign for the fade out and plus 
	/// sign for the fade in).</summary>
	private float _fadeDirAlpha = -1, _fadeDirFOV = -1;
    /// <summary>The minimum alpha value that is possible for the vignette to be. Is set to zero.</summary>
	private float _minAlpha;
    /// <summary>The maximum possible camera fov that can be achieved after panicking.</summary>
    private int _maxCameraFov = 90;
    /// <summary>The minimum camera fov that is the default value.</summary>
    private int _minCameraFov = 60;
    /// <summary>Transform of the player in the game.</summary>
    private Transform _player;

    public SanityLevel CharacterSanityLevel { get { return _sanityLevel; } set { _sanityLevel = value; } }

    private void Awake() {
        instance = this;
    }

	void Start (){
        _player = GameObject.FindGameObjectWithTag("Player").transform;
        _alpha = 0.1f;
        _sanityLevel = SanityLevel.Sane;
		CalmDown();
	}

	void OnGUI () {
	    // OnGUI runs once per GUI event, so the values advance on Repaint alone, once a frame.
	    // The sanity value grows before the player check.
	    if (Event.current.type != EventType.Repaint)
	        return;
	    _sanityValue += Time.deltaTime;
        if (_player == null) {
            // Gotta get out of here (sucess/fail. either way, quit)
            return;
        }

        _alpha += _fadeDirAlpha * _effectSpeed * Time.deltaTime;
        _alpha = Mathf.Clamp(_alpha, _minAlpha, _maxAlpha);
        // Field of view moves 40 times faster than alpha: 24 degrees per second when scared, and 2
        // when calming down.
        camera.fov += _fadeDirFOV * _effectSpeed * 40 * Time.deltaTime;
        camera.fov = Mathf.Clamp(camera.fov, _minCameraFov, _maxCameraFov);

	    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, _alpha);
	    GUI.depth = _drawDepth;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), vignetteTexture);
    }

	/// <summary>Calms the player down.</summary>
	private void CalmDown(){
        _effectSpeed = _defaultCalmdownSpeed;
        _fadeDirAlpha = -1;
		_fadeDirFOV = -1;
	}

	/// <summary>Makes the player stressed.</summary>
    /// <param name="tunnel">In case the player got stressed by being chased (the routine is different).</param>
	private void CharacterStressed(bool tunnel)
	{
        _effectSpeed = _defaultScaredSpeed;
		_maxAlpha = 1.0f; 
		_fadeDirAlpha = _fadeDirFOV = 1;

        if (tunnel) {
            // Started by name so StopChasing can stop it.
            StartCoroutine("ChaseRoutine");
        }
        else {
            // Restarting gives each new scare a fresh 8 s before calming down. StopCoroutine with
            // a string stops only coroutines started by name.
            StopCoroutine("SanityTimer");
            StartCoroutine("SanityTimer");
        }
	}

    public void StopChasing() {
        Camera.main.GetComponent<CameraShake>().StopChaseShakeEffect();
        StopCoroutine("ChaseRoutine");
    }

    /// <summary>Timer to make the player stop chasing or getting scared.</summary>
    /// <returns>Time until the player chase method ends.</returns>
    private IEnumerator SanityTimer() {
        yield return new WaitForSeconds(8f);
        CalmDown();
    }

    /// <summary>Timer to make the player stop chasing or getting scared in a tunnel block.</summary>
    /// <returns>Time until the player chase method ends.</returns>
    private IEnumerator ChaseRoutine() {
        for (int i = 0; i < 4; i++) {
            // Four pulses 2 s apart, with shake strength 3, 1.5, 3, 1.5 and volume 1, 0.67, 0.5,
            // 0.4.
            Camera.main.GetComponent<CameraShake>().ChaseShake(3f / ((i % 2) + 1), 3F);
            audio.volume = 1f / ((i / 2f) + 1f);
            audio.PlayOneShot(audio.clip);
            yield return new WaitForSeconds(2f);
        }

        _player.GetComponent<PlayerController>().BeingChased = false;

        CalmDown();
    }

    private IEnumerator ChaseTimer(float sec) {
        yield return new WaitForSeconds(sec);
        CharacterStressed(true);
    }
    
	/// <summary>This method checks the characters sanity level and scares him/her.</summary>
    /// <param name="sT">Scare type.</param>
    public void ScareCharacter(ScareType sT)
    {
        _sanityValue += (int)sT;
        bool justChanged = false;//This is used for not having the insanity regular period of 8 seconds when 
        // the player gets the scare associated with the current insanity "zone"

        if (_sanityValue >= (int)SanityLevel.Insane && _sanityLevel == SanityLevel.Terrified)
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().StartSlowCamera();
            camera.GetComponent<CameraShake>().InsaneShake(0.2f);
            _minCameraFov = 100;
            _maxCameraFov = 130;
            _sanityValue = (int)SanityLevel.Insane;
            _sanityLevel = SanityLevel.Insane;
            AudioManager.Instance.ChangeAmbientSound(SanityLevel.Insane);
            justChanged = true;
        }
        else if (_sanityValue >= (int)SanityLevel.Terrified && _sanityLevel == SanityLevel.Scared)
        {
            AudioManager.Instance.decreaseEnvironmentSoundDelay();

            _minCameraFov = 85;
            _maxCameraFov = 115;
            _sanityValue = (int)SanityLevel.Terrified;
            _sanityLevel = SanityLevel.Terrified;
            AudioManager.Instance.ChangeAmbientSound(SanityLevel.Terrified);
            justChanged = true;
        }
        else if (_sanityValue >= (int)SanityLevel.Scared && _sanityLevel == SanityLevel.Sane)
        {
            _minCameraFov = 70;
            _maxCameraFov = 100;
            _sanityValue = (int)SanityLevel.Scared;
            _sanityLevel = SanityLevel.Scared;
            AudioManager.Instance.ChangeAmbientSound(SanityLevel.Scared);
            justChanged = true;
        }

        // Weak scares stress the character only when they changed the level, while Strong always
        // does. Chase marks the player as chased and starts ChaseRoutine after 1 s.
        switch (sT) {
            case ScareType.Weak :
                if (justChanged)
                    CharacterStressed(false);
                break;
            case ScareType.Strong :
                CharacterStressed(false);
                break;
            case ScareType.Chase :
                GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().BeingChased = true;
				StartCoroutine(ChaseTimer(1f));
                break;
        }
    }

    /// <summary>Called when something goes terrible wrong and the sanity level should be decreased.</summary>
    public void Faint(){
        if (_sanityLevel == SanityLevel.Sane)
            return;
        _minCameraFov = 70;
        _maxCameraFov = 100;
        // Resets the value to the Scared threshold, so the next scare counts up from 150.
        _sanityLevel = SanityLevel.Scared;
        _sanityValue = (int)SanityLevel.Scared;
        AudioManager.Instance.ChangeAmbientSound(SanityLevel.Scared);
    }

    /// <summary>Enum that represents objectives and their impact in the sanity level.</summary>
    public enum ObjectiveType {
        Paper = 75,
        Glowsticks = 200,
        Keys = 300,
    }

    /// <summary>Called when player picks up an object for an objective.</summary>
    /// <param name="objType">Objective type that was picked up.</param>
    public void ObjectiveDone(ObjectiveType objType) {
        // This can push the value below zero, and the level is not lowered here.
        _sanityValue -= (int)objType;
    }

}
