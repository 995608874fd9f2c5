// Stand-in for what Unity's GUI would show on screen: the host's record of the last frame's OnGUI drawing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine {
	public class GuiRecord {
		public string Kind; // label, button, texture, box, textfield, textarea
		public Rect Rect; // screen coords: groups and GUI.matrix translation/scale applied
		public string Text;
		public string Texture; // texture name or null
		public int Depth;
		public Color Color;
	}

	public static partial class Host {
		public static List<GuiRecord> Drawn = new List<GuiRecord>();

		// Step calls this right before the OnGUI pass.
		internal static void BeginGuiFrame() {
			Drawn = new List<GuiRecord>();
			GUI.BeginFrame();
		}

		// The last frame's visible records back to front (depth descending), one per line,
		// e.g. `button "Race" (12,300 200x60) depth 0` or `texture icons/x (0,0 64x64) depth 10`;
		// a texture or label drawn tinted (GUI.color not white) ends with its colour, e.g. `tint 1,0,0,0.2` for a field marked invalid.
		public static string ScreenText() {
			StringBuilder sb = new StringBuilder();
			foreach (GuiRecord g in Drawn.Where(d => d.Color.a > 0.01f).OrderByDescending(d => d.Depth)) {
				string what = g.Kind == "texture" ? (string.IsNullOrEmpty(g.Texture) ? "-" : g.Texture) : "\"" + (g.Text ?? "").Replace("\n", "\\n") + "\"";
				string tint = (g.Kind == "texture" || g.Kind == "label") && (g.Color.r < 1f || g.Color.g < 1f || g.Color.b < 1f) ? String.Format(CultureInfo.InvariantCulture, " tint {0:0.##},{1:0.##},{2:0.##},{3:0.##}", g.Color.r, g.Color.g, g.Color.b, g.Color.a) : "";
				sb.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0} {1} ({2:0},{3:0} {4:0}x{5:0}) depth {6}", g.Kind, what, g.Rect.x, g.Rect.y, g.Rect.width, g.Rect.height, g.Depth) + tint);
			}
			return sb.ToString();
		}
	}
}
