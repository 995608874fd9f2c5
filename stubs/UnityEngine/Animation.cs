// Stand-in for Unity's Animation, AnimationClip and AnimationEvent: a playing clip's events call their script methods at their times; nothing moves.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public class AnimationEvent {
		public float time, floatParameter;
		public int intParameter;
		public string functionName, stringParameter;
	}

	public class AnimationClip : Object {
		public float length;
		public WrapMode wrapMode;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent e) { events.Add(e); }
	}

	// A MonoBehaviour here, so the frame loop advances it.
	public class Animation : MonoBehaviour {
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		public AnimationClip clip;
		public bool isPlaying { get; private set; }
		float time;

		public void AddClip(AnimationClip c, string name) { clips[name] = c; }
		public AnimationClip GetClip(string name) { AnimationClip c; return clips.TryGetValue(name, out c) ? c : null; }
		public bool Play() { isPlaying = clip != null; return isPlaying; }
		public bool Play(string name) { clip = GetClip(name) ?? clip; return Play(); }
		public void Stop() { isPlaying = false; time = 0f; }
		public void Rewind() { time = 0f; }

		// Fires the events in [time, time + deltaTime); a looping clip starts over at its length, another one stops there.
		void Update() {
			if (!isPlaying) return;
			float end = time + Time.deltaTime;
			Fire(time, Mathf.Min(end, clip.length));
			if (!isPlaying) return;
			if (end < clip.length) { time = end; return; }
			if (clip.wrapMode != WrapMode.Loop) { Stop(); return; }
			time = end - clip.length;
			Fire(0f, time);
		}

		void Fire(float from, float to) {
			foreach (AnimationEvent e in clip.events.ToArray()) {
				if (e.time < from || e.time >= to || !isPlaying) continue;
				foreach (MonoBehaviour b in gameObject.GetComponents<MonoBehaviour>()) {
					foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
						ParameterInfo[] ps = m.GetParameters();
						if (m.Name != e.functionName || ps.Length > 1) continue;
						Type t = ps.Length == 0 ? null : ps[0].ParameterType;
						object arg = t == null ? null : t.IsEnum ? Enum.ToObject(t, e.intParameter) : t == typeof(int) ? e.intParameter : t == typeof(float) ? e.floatParameter : (object)e.stringParameter;
						Host.Dispatch(b, m, t == null ? null : new object[] { arg });
						break;
					}
				}
			}
		}
	}
}
