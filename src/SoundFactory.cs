/*
 * Keeps one persistent audio object that owns looping music and one-shot effect sources. The first
 * instance survives scene loads and builds every source as a child; later instances destroy
 * themselves. All loops start playing silently. PlayLoop crossfades over two seconds with iTween:
 * the chosen loop fades to uSoundVolume and the rest fade to zero. Each effect method sets its cue
 * to a quarter of uSoundFXVolume before playing.
 */
using UnityEngine;

public class SoundFactory : MonoBehaviour {
	public SoundFactory() {}

	public static float uSoundVolume = 0.5f;
	public static float uSoundFXVolume = 0.5f;
	private static AudioSource loopMenu;
	private static AudioSource loopGame;
	private static AudioSource loopNext;
	private static AudioSource loopOver;
	private static AudioSource currentLoop;
	private static int numInstances = 0;
	
	private static AudioSource[] fxMouse = new AudioSource[4];
	
	public static GameObject go;
	
	public static bool initialized = false;
	public static bool isMuted = false;
	public static bool isPaused = false;
	public static bool isRacing = false;




    private void Awake() {
		
		// numInstances counts every Awake, so only the first instance reaches init.
		numInstances ++;
		if (numInstances > 1) {
			Destroy (this.gameObject);
			return;
		}
		
		DontDestroyOnLoad(transform.gameObject);
		// go must be set before init, because genLoop and genFX parent their objects under it.
		// Calling init before any Awake fails there.
		go = this.gameObject;
		
		init ();
	}

    private void LateUpdate()
    {
        // This is rewritten every frame, so a value from setUSoundFXVolume lasts only until the
        // next LateUpdate. Unmuted, a cue plays at 0.9 * 0.25 = 0.225.
        uSoundFXVolume = isMuted ? 0f : 0.9f;
    }

	private static AudioSource enterKinect;
	private static AudioSource leaveKinect;
	
	private static AudioSource countdownBlink;
	private static AudioSource countdownStart;
	private static AudioSource countdownEnd;
	private static AudioSource createProgress;

	public static void init() {
		initialized = true;

		loopMenu = genLoop("main", "sound_loops/zeitlupe ohne bass");

		loopNext = genLoop("game", "sound_loops/deer_05");
		
		loopGame = genLoop("game", "sound_loops/zentemex-loop normal 4");
		
		loopOver = genLoop("over", "sound_loops/deer_05");
		
		enterKinect = genFX("enterKinect", "sound_fx/trigger_over");
		leaveKinect = genFX("leaveKinect", "sound_fx/trigger_release");
		
		countdownBlink = genFX ("cntBlink", "sound_fx/create/zentemex countdown 5s");
		countdownStart = genFX ("cntStart", "sound_fx/create/zentemex countdown start");
		countdownEnd = genFX ("cntStart", "sound_fx/create/zentemex countdown end");
		createProgress = genFX ("cntStart", "sound_fx/create/zentemex fx zischen");

		// Every loop keeps playing from here on; whether it is heard depends only on its volume.
		loopMenu.Play();
		loopGame.Play();
		loopNext.Play();
		loopOver.Play();
		
		// This id matches none of the checks in PlayLoop, so every loop fades to zero and
		// currentLoop stays unset.
		PlayLoop ("menu2000");
		
		print("soundInitialized");
	}
	
	public static void PlayLoop(string idName) {
		// Each loop gets uSoundVolume only when sound is unmuted and its id equals idName;
		// otherwise it gets zero.
		iTween.AudioTo(loopMenu.gameObject, iTween.Hash("audiosource", loopMenu, "volume", ((!isMuted && idName == "menu")) ? uSoundVolume : 0, "time", 2f));
		iTween.AudioTo(loopGame.gameObject, iTween.Hash("audiosource", loopGame, "volume", ((!isMuted && idName == "game")) ? uSoundVolume : 0, "time", 2f));
		iTween.AudioTo(loopNext.gameObject, iTween.Hash("audiosource", loopNext, "volume", ((!isMuted && idName == "next")) ? uSoundVolume : 0, "time", 2f));
		iTween.AudioTo(loopOver.gameObject, iTween.Hash("audiosource", loopOver, "volume", ((!isMuted && idName == "over")) ? uSoundVolume : 0, "time", 2f));
		
		if (idName == "menu") currentLoop = loopMenu;
		if (idName == "game") currentLoop = loopGame;
		if (idName == "over") currentLoop = loopOver;
		if (idName == "next") currentLoop = loopNext;
	}

	public static void onPause() {
		isPaused = true;
	}
	
	public static void onResume() {
		isPaused = false;
	}

	public void setUSoundVolume(float u) {
		uSoundVolume = u;
		// The volume change is applied at once without a fade; the other loops keep their volume.
		if (currentLoop)
			currentLoop.volume = uSoundVolume;
	}
	
	public void setUSoundFXVolume(float u) {
		uSoundFXVolume = u;
	}
	
	public static void MuteSound(bool _doMute) {
		isMuted = _doMute;
		
		if (currentLoop != null) {
			// On unmute, a stopped loop is restarted, then its volume fades back over 0.3 seconds.
			if (!isMuted && !currentLoop.isPlaying) currentLoop.Play();
			iTween.AudioTo(currentLoop.gameObject, iTween.Hash("audiosource", currentLoop, "volume", isMuted ? 0f : uSoundVolume, "time", 0.3f));
		}
	}

	private static AudioSource genLoop(string _idName, string _resourcePath) {
		GameObject go = new GameObject();
		go.transform.name = "_loop_"+_idName;
		go.transform.parent = SoundFactory.go.transform;
		AudioSource source = go.AddComponent(typeof(AudioSource)) as AudioSource;
		source.loop = true;
		// Resources.Load returns null for a path outside any Resources folder, which leaves the
		// source without a clip.
		source.clip = (AudioClip)Resources.Load(_resourcePath);
		source.volume = 0;
		return source;
	}
	
	private static AudioSource genFX(string _idName, string _resourcePath) {
		GameObject go = new GameObject();
		go.transform.name = "_fx_"+_idName;
		go.transform.parent = SoundFactory.go.transform;
		AudioSource source = go.AddComponent(typeof(AudioSource)) as AudioSource;
		source.playOnAwake = false;
		source.loop = false;
		source.clip = (AudioClip)Resources.Load(_resourcePath);
		source.volume = 1;
		return source;
	}
	
	public static void Click() {
	}
	
	public static void Clack() {
	}
	
	public static void StartCountDown() {
		countdownBlink.volume = uSoundFXVolume*0.25f;
		countdownBlink.Play();
	}
	
	public static void StartRecording() {
		createProgress.volume = uSoundFXVolume*0.25f;
		createProgress.Play ();
		countdownStart.volume = uSoundFXVolume*0.25f;
		countdownStart.Play();
		// Once recording begins, the countdown cue started by StartCountDown is stopped.
		countdownBlink.Stop();
	}
	public static void StopRecording() {
		createProgress.Stop ();
		countdownEnd.volume = uSoundFXVolume*0.25f;
		countdownEnd.Play();
	}
	
	public static void EnterKinect() {
		enterKinect.volume = uSoundFXVolume*0.25f;
		enterKinect.Play();
	}
	public static void LeaveKinect() {
		leaveKinect.volume = uSoundFXVolume*0.25f;
		leaveKinect.Play();
	}
}
