// Stand-in for the iTween tweening library: MoveTo/RotateTo/FadeTo/AudioTo run as a component in the frame loop, Stop, PointOnPath, PathLength.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	/// <summary>
	/// Only three ease types exist here, where iTween has many more, so only these three can be
	/// passed as "easetype".
	/// </summary>
	public enum EaseType { easeOutExpo, easeInOutQuint, easeInOutExpo }

	string kind;
	Hashtable args;
	float delay, time, elapsed;
	EaseType ease = EaseType.easeOutExpo;
	bool started;
	Vector3 from, to;
	Quaternion fromRot, toRot;
	GUITexture gui;
	AudioSource source;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }
	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, "audio", args); }

	// A new tween replaces a running one of the same kind on the target.
	static void Launch(GameObject target, string kind, Hashtable args) {
		foreach (iTween old in target.GetComponents<iTween>()) if (old.kind == kind && old.enabled) Kill(old);
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.delay = args.Contains("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
		tween.time = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		if (args.Contains("easetype")) tween.ease = (EaseType)args["easetype"];
	}

	public static void Stop(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) Kill(tween);
	}

	static void Kill(iTween tween) {
		tween.enabled = false;
		Destroy(tween);
	}

	void Update() {
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!started) Begin();
		float p = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		Apply(p >= 1f ? 1f : Ease(p));
		if (p < 1f) return;
		Kill(this);
		if (!args.Contains("oncomplete")) return;
		GameObject target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
		if (target == null) return;
		if (args.Contains("oncompleteparams")) target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		else target.SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
	}

	// Start values are taken when the delay has run out.
	void Begin() {
		started = true;
		if (kind == "move") {
			from = transform.position;
			// Only a Vector3 "position" is read. iTween also accepts a Transform there, which this
			// cast would reject with an invalid cast exception. iTween's other move keys, such as
			// a path, a speed or local movement, are ignored.
			to = (Vector3)args["position"];
		} else if (kind == "rotate") {
			fromRot = transform.rotation;
			toRot = Quaternion.Euler((Vector3)args["rotation"]);
		} else if (kind == "fade") {
			// Only a GUITexture on this object is faded. iTween also fades renderer materials and
			// by default includes the object's children.
			gui = GetComponent<GUITexture>();
			if (gui != null) from.x = gui.color.a;
			to.x = System.Convert.ToSingle(args["alpha"]);
		} else {
			source = args.Contains("audiosource") ? (AudioSource)args["audiosource"] : GetComponent<AudioSource>();
			if (source != null) from.x = source.volume;
			to.x = System.Convert.ToSingle(args["volume"]);
		}
	}

	void Apply(float e) {
		if (kind == "move") transform.position = from + (to - from) * e;
		else if (kind == "rotate") transform.rotation = Quaternion.Slerp(fromRot, toRot, e);
		else if (kind == "fade" && gui != null) {
			Color c = gui.color;
			c.a = from.x + (to.x - from.x) * e;
			gui.color = c;
		} else if (kind == "audio" && source != null) source.volume = from.x + (to.x - from.x) * e;
	}

	float Ease(float p) {
		switch (ease) {
			case EaseType.easeInOutQuint:
				return p < 0.5f ? 16f * p * p * p * p * p : 1f + 16f * Mathf.Pow(p - 1f, 5f);
			case EaseType.easeInOutExpo:
				return p < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * p - 10f) : 1f - 0.5f * Mathf.Pow(2f, 10f - 20f * p);
			default:
				return 1f - Mathf.Pow(2f, -10f * p);
		}
	}

	// Catmull-Rom spline through the points, the ends extended by mirroring; percent 0..1 over the whole path.
	public static Vector3 PointOnPath(Vector3[] path, float percent) {
		int n = path.Length - 1;
		if (n < 1) return path[0];
		float t = Mathf.Clamp01(percent) * n;
		int i = Mathf.Min((int)t, n - 1);
		float u = t - i;
		Vector3 a = i > 0 ? path[i - 1] : path[0] * 2f - path[1];
		Vector3 b = path[i], c = path[i + 1];
		Vector3 d = i + 2 <= n ? path[i + 2] : path[n] * 2f - path[n - 1];
		return (b * 2f + (c - a) * u + (a * 2f - b * 5f + c * 4f - d) * (u * u) + (b * 3f - a - c * 3f + d) * (u * u * u)) * 0.5f;
	}

	// Length of the spline, summed over 20 steps per point.
	public static float PathLength(Vector3[] path) {
		int steps = path.Length * 20;
		float length = 0f;
		Vector3 last = PointOnPath(path, 0f);
		for (int i = 1; i <= steps; i++) {
			Vector3 next = PointOnPath(path, (float)i / steps);
			length += Vector3.Distance(last, next);
			last = next;
		}
		return length;
	}
}
