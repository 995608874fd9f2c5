// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUISkin, ...): draw calls are recorded in Host.Drawn, input comes from Host.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// The GUI calls that take a style ignore it, and DrawTextureWithTexCoords ignores texCoords,
	/// so a record keeps a control's position and text but never the style's font or alignment or
	/// the texture's sub-rectangle, while Unity draws with all of them.
	/// </summary>
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class RectOffset {
		public int left, right, top, bottom;

		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIContent {
		public string text;

		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyle {
		public string name = "";
		public int fontSize;
		public TextAnchor alignment;
		public Vector2 contentOffset;
		public RectOffset margin = new RectOffset(), padding = new RectOffset();

		float Size { get { return fontSize > 0 ? fontSize : 14; } }

		// Plain metric: half the font size per character, 1.2 font sizes per line, plus padding.
		public Vector2 CalcSize(GUIContent content) {
			string[] lines = (content.text ?? "").Split('\n');
			int chars = 0;
			foreach (string l in lines) chars = Math.Max(chars, l.Length);
			return new Vector2(chars * Size * 0.5f + padding.left + padding.right, lines.Length * Size * 1.2f + padding.top + padding.bottom);
		}

		// Height of the text word-wrapped against width.
		public float CalcHeight(GUIContent content, float width) {
			int perLine = Math.Max(1, (int)((width - padding.left - padding.right) / (Size * 0.5f)));
			int lines = 0;
			foreach (string para in (content.text ?? "").Split('\n')) {
				int len = 0;
				lines++;
				foreach (string w in para.Split(' ')) {
					int need = len == 0 ? w.Length : len + 1 + w.Length;
					if (need > perLine && len > 0) { lines++; len = w.Length; } else len = need;
					while (len > perLine) { lines++; len -= perLine; }
				}
			}
			return lines * Size * 1.2f + padding.top + padding.bottom;
		}

		public static implicit operator GUIStyle(string name) {
			foreach (GUIStyle s in GUI.skin.customStyles) if (s.name == name) return s;
			return new GUIStyle();
		}
	}

	public class GUISkin {
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), textField = new GUIStyle(), textArea = new GUIStyle();
		public GUIStyle[] customStyles = { new GUIStyle() };
	}

	public static class GUIUtility {
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) {
			Vector3 p = new Vector3(pivotPoint.x + GUI.offset.x, pivotPoint.y + GUI.offset.y, 0f);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public static class GUI {
		static readonly GUISkin defaultSkin = new GUISkin();
		static GUISkin current = defaultSkin;
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		internal static Vector2 offset;
		static Vector2 pressPos;
		static int fieldCount, focusId = -1;
		static string nextName, focusName = "";

		public static Color color = Color.white;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin { get { return current; } set { current = value ?? defaultSkin; } }

		// Called by Host before each script's OnGUI: as in Unity, GUI state belongs to one script's OnGUI.
		internal static void ResetState() {
			color = Color.white;
			depth = 0;
			matrix = Matrix4x4.identity;
			current = defaultSkin;
			groups.Clear();
			offset = Vector2.zero;
		}

		// Called by Host.BeginGuiFrame before the OnGUI pass.
		internal static void BeginFrame() {
			fieldCount = 0;
			nextName = null;
			if (Host.frame <= 1) { focusId = -1; focusName = ""; }
			if (Host.MouseDownThisFrame) { pressPos = Host.MouseGui; focusId = -1; focusName = ""; }
			else if (focusId < 0) Host.TypedText = "";
		}

		// Screen rect of a rect in the current group, with GUI.matrix applied (rotation only moves its centre).
		static Rect ToScreen(Rect r) {
			Matrix4x4 m = matrix;
			float cx = r.x + r.width / 2f + offset.x, cy = r.y + r.height / 2f + offset.y;
			float sx = (float)Math.Sqrt(m.m00 * m.m00 + m.m10 * m.m10), sy = (float)Math.Sqrt(m.m01 * m.m01 + m.m11 * m.m11);
			float x = m.m00 * cx + m.m01 * cy + m.m03, y = m.m10 * cx + m.m11 * cy + m.m13;
			return new Rect(x - r.width * sx / 2f, y - r.height * sy / 2f, r.width * sx, r.height * sy);
		}

		static Rect Record(string kind, Rect position, string text, Texture image) {
			Rect r = ToScreen(position);
			Host.Drawn.Add(new GuiRecord { Kind = kind, Rect = r, Text = text, Texture = image == null ? null : image.name, Depth = depth, Color = color });
			return r;
		}

		public static void BeginGroup(Rect position) {
			groups.Push(offset);
			offset = new Vector2(offset.x + position.x, offset.y + position.y);
		}

		public static void EndGroup() {
			offset = groups.Pop();
		}

		public static void Label(Rect position, string text) { Record("label", position, text, null); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("label", position, text, null); }

		public static bool Button(Rect position, string text) {
			Rect r = Record("button", position, text, null);
			return Host.MouseUpThisFrame && r.Contains(Host.MouseGui) && r.Contains(pressPos);
		}

		public static void DrawTexture(Rect position, Texture image) {
			if (image != null) Record("texture", position, null, image);
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) {
			if (image != null) Record("texture", position, null, image);
		}

		public static string TextField(Rect position, string text) { return Edit("textfield", position, text); }
		public static string TextField(Rect position, string text, GUIStyle style) { return Edit("textfield", position, text); }
		public static string TextArea(Rect position, string text) { return Edit("textarea", position, text); }

		// A mouse down inside focuses the field; typed text goes to the focused one, '\b' deletes a char.
		static string Edit(string kind, Rect position, string text) {
			int id = fieldCount++;
			string name = nextName ?? "";
			nextName = null;
			if (Host.MouseDownThisFrame && ToScreen(position).Contains(Host.MouseGui)) focusId = id;
			if (focusId == id) {
				focusName = name;
				foreach (char c in Host.TypedText ?? "") {
					if (c != '\b') text += c;
					else if (!string.IsNullOrEmpty(text)) text = text.Substring(0, text.Length - 1);
				}
				Host.TypedText = "";
			}
			Record(kind, position, text, null);
			return text;
		}

		public static void SetNextControlName(string name) { nextName = name; }
		public static string GetNameOfFocusedControl() { return focusName; }
	}
}
