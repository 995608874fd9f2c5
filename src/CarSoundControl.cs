/*
 * Plays a car engine as three looping sources that are crossfaded by state, plus a separate
 * scraping loop. Awake builds the loops as silent child sources, and playLoop starts them all in
 * the accelerating state. accelerate, deaccelerate, roll and idle route through setState, which
 * moves the chosen clip to a point set by the car's speed. It then fades the active loop up and
 * the others down over half a second. stopLoop fades to no state and stops every source.
 */
using UnityEngine;

public class CarSoundControl : MonoBehaviour
{
    public AudioSource accelUp;
    public AudioSource accelDown;
    public AudioSource idleMode;
    public AudioSource squeak_metal;
    public bool isMuted;
    public float uSoundVolume = 0.5f;

    enum State
    {
        none,
        idle,
        accelUp,
        accelDown,
        highspeed
    }

    /// <summary>
    /// Starts as none, so the first setState call with any other state always runs the fades.
    /// </summary>
    private State state;

    private State lastState;


    /// <summary>
    /// Every loop starts at volume 0 with playOnAwake set. setState fades the engine loops in and
    /// squeakM sets the squeak loop's volume.
    /// </summary>
    void Awake()
    {
        accelUp = genLoop("loop", "sound_car/Zentemex_Proceed_GT_VideoGame_5_GEARS_ACCEL_UP");
        accelDown = genLoop("down", "sound_car/Zentemex_Proceed_GT_VideoGame_5_GEARS_DECEL_DOWN");
        idleMode = genLoop("idle", "sound_car/Zentemex_Proceed_GT_VideoGame_IDLE+REVS");

        squeak_metal = genLoop("squeak_metal", "sound_car/schleifen leitplanke");

	}

    public string getState()
    {
        return state.ToString();
    }

    public void accelerate()
    {
        setState(State.accelUp);
    }

    public void deaccelerate()
    {
        setState(State.accelDown);
    }

    public void roll()
    {
        setState(State.accelDown);
    }

    public void idle()
    {
        setState(State.idle);
    }

    private void setState(State newState)
    {
        // The pause flag is refreshed before the same-state check, but a pause change with an
        // unchanged state returns without retweening the volumes.
        isMuted = CarDriveControl.GetInstance().isPaused;

        if (newState == state)
        {
            return;
        }

        state = newState;

        // With GetUSpeed at 0.5, the accelerating loop jumps to 30 × 0.5 = 15 s and the
        // decelerating loop to 30 × (1 − 0.5) = 15 s. At speed 1, these become 30 s and 0 s.
        if (state == State.accelUp)
        {
            accelUp.time = 30.0f * CarDriveControl.GetUSpeed();
        }

        if (state == State.accelDown)
        {
            accelDown.time = 30.0f * (1.0f - CarDriveControl.GetUSpeed());
        }


		// Each loop fades toward uSoundVolume only if it matches the new state and the game is not
		// paused, otherwise toward 0, so at most one engine loop stays audible. For State.none,
		// all three fade to 0.
		iTween.AudioTo(accelUp.gameObject, iTween.Hash(
            "audiosource", accelUp,
            "volume", (isMuted == false && state == State.accelUp) ? uSoundVolume  : 0.0f,
            "time", 0.5f));

        iTween.AudioTo(accelDown.gameObject, iTween.Hash(
            "audiosource", accelDown,
            "volume",  (isMuted == false && state == State.accelDown) ? uSoundVolume : 0.0f,
            "time", 0.5f));

        iTween.AudioTo(idleMode.gameObject, iTween.Hash(
            "audiosource", idleMode,
            "volume",   (isMuted == false && state == State.idle) ? uSoundVolume : 0.0f,
            "time", 0.5f));

  }

    void Update()
    {
		lastState = state;

        // Loops already faded in keep their volume; a new effects volume reaches them at the next
        // setState or squeakM call.
        uSoundVolume = SoundFactory.uSoundFXVolume;

    }


    public void playLoop()
    {

		accelerate();

		accelUp.Play();
        accelDown.Play();
        idleMode.Play();
        squeak_metal.Play();
	}

    public void stopLoop()
    {
        // The fade to none is started, but the sources are stopped at once without waiting for it.
        setState(State.none);

        accelDown.Stop();
        accelUp.Stop();
        idleMode.Stop();
        squeak_metal.Stop();
    }

    public void squeakM (bool _doSqueak)
    {
        // The squeak loop keeps playing; its mute flag changes and its volume follows the effects
        // volume, 0 while muted.
        squeak_metal.mute = !_doSqueak;
        squeak_metal.volume = isMuted ? 0.0f : uSoundVolume;
    }


	AudioSource genLoop(string _idName, string _resourcePath)
	{
		GameObject go = new GameObject();
		go.transform.name = "_loop_" + _idName;
		go.transform.parent = transform;

	    AudioSource sfx = go.AddComponent(typeof(AudioSource)) as AudioSource;
        sfx.playOnAwake = true;
        sfx.loop = true;
        sfx.clip = (AudioClip)Resources.Load(_resourcePath);
        sfx.volume = 0.0f;

        return sfx;
	}


	/// <summary>
	/// Like genLoop, but for one-shot effects: the object is named "_fx_" plus the id, and the
	/// source neither loops nor plays on awake.
	/// </summary>
	AudioSource genFX(string _idName, string _resourcePath)
	{
		GameObject go = new GameObject();
		go.transform.name = "_fx_" + _idName;
		go.transform.parent = transform;

		AudioSource sfx = go.AddComponent(typeof(AudioSource)) as AudioSource;
		sfx.playOnAwake = false;
		sfx.loop = false;
		sfx.clip = (AudioClip) Resources.Load(_resourcePath);
		sfx.volume = 0.0f;

		return sfx;
	}
}
