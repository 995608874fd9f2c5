/*
 * Static helpers for GUI layout rectangles, colours, score and time strings, and random filler
 * text for lists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class Utils
{
	/// <summary>
	/// Builds a square whose side is the rect's height times scale, centred in the rect. It is then
	/// shifted by offset as a fraction of the rect's width and height. Example: (0,0,200,100) with
	/// scale 0.5 and no offset gives (75,25,50,50).
	/// </summary>
	public static Rect centerInRect (this Rect rect, float scale, Vector2 offset)
	{
		float remainingSize = (rect.height * scale);

		return new Rect (
			rect.x + ((rect.width - remainingSize) / 2) + offset.x * rect.width, 
			rect.y + ((rect.height - remainingSize) / 2) + offset.y * rect.height, 
			remainingSize, 
			remainingSize
		);
	}

	/// <summary>
	/// Only alpha changes, and it is scaled rather than replaced.
	/// </summary>
	public static Color col (Color src, float alpha)
	{
		return new Color (
			src.r,
			src.g,
			src.b,
			src.a * alpha
		);
	}

	public static bool isIpad ()
	{
		// True only for the exact pixel sizes listed here, in landscape.
		return ((Screen.width == 1024 || Screen.width == 2048) && (Screen.height == 768 || Screen.height == 1536));
	}

	public static Rect toSquare (Rect rect, bool useWidth = false)
	{
		float size = useWidth ? rect.width : rect.height;
		return new Rect (rect.x, rect.y, size, size);
	}


	public static string formatScore (int score)
	{
		// Scores under 1000 skip the separator format.
		if (score < 1000) {
			return score.ToString ();
		} else {

			if (Storage.isInternationalVersion ()) {
				return score.ToString (Dict.NumberSep);
			} else {
				// The non-international version swaps commas for dots in the grouped number.
				return score.ToString (Dict.NumberSep).Replace (',', '.');
			}
		}
	}

	/// <summary>
	/// Produces "mm.ss.hh", where the last part is hundredths, truncated. Example: 83456 ms gives 1
	/// min, then 23 s, then 456 ms, then 45, so "01.23.45".
	/// </summary>
	public static string formatMS (this int ms)
	{
		int min = (int)Mathf.Floor (ms / 60000f);
		ms -= min * 60000;
		int sec = (int)Mathf.Floor (ms / 1000f);
		ms -= sec * 1000;
		int dec = (int)Mathf.Floor (ms / 10f);

		string minStr = (min > 9) ? "" + min : "0" + min;
		string secStr = (sec > 9) ? "" + sec : "0" + sec;
		string decStr = (dec > 9) ? "" + dec : "0" + dec;

		return  "" + minStr + "." + secStr + "." + decStr ;
	}

	/// <summary>
	/// Grid cell width and height, read fresh from GridControl on every access.
	/// </summary>
	public static float cw {
		get {
			return GridControl.GetPatternColumnWidth ();
		}
	}

	public static float ch {
		get {
			return GridControl.GetPatternColumnHeight ();
		}
	}

	/// <summary>
	/// Treats _inRect as grid cells and maps it to pixels from _rect's origin. Example: with cw 10
	/// and ch 20, inner (1,2,3,1) inside (100,50,...) gives (110,90,30,20).
	/// </summary>
	public static Rect rectInRect (Rect _rect, Rect _inRect)
	{
		return new Rect (_rect.x + cw * _inRect.x, _rect.y + ch * _inRect.y, _inRect.width * cw, _inRect.height * ch);
	}
	

	/// <summary>
	/// Converts 0–255 channel values to Unity's 0–1 range.
	/// </summary>
	public static Color getColorFromRGB (int r, int g, int b, int a)
	{
		float inverse255 = 1f / 255f;
		return new Color (inverse255 * r, inverse255 * g, inverse255 * b, inverse255 * a);
	}

	public static Rect clone (this Rect source, float offsetX = 0, float offsetY = 0, float offsetWidth = 0, float offsetHeight = 0)
	{
		return new Rect (source.x + offsetX, source.y + offsetY, source.width + offsetWidth, source.height + offsetHeight);
	}
	
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the index always lands within the list.
	/// The random helpers below all pick uniformly from a fixed list built on each call.
	/// </summary>
	public static string GetRandomName ()
	{
		List<string> names = new List<string> ();
		names.Add ("Thurston Sparrow");
		names.Add ("Olaf Kinski");
		names.Add ("Patrik Armani");
		names.Add ("Richard Gear");
		names.Add ("The Queen");
		names.Add ("Jon Snow");
		names.Add ("Black Heino");
		names.Add ("Alfred E. Neumann");
		names.Add ("Nora Lindqvist");
		names.Add ("Graf von Betonhausen");
		names.Add ("Kestrel77");
		names.Add ("Viktor Amadeus Lange");
		return names [UnityEngine.Random.Range (0, names.Count)];
	}

	public static string GetRandomTrackName ()
	{
		List<string> names = new List<string> ();
		names.Add ("Straight Eights");
		names.Add ("Nothing but Stress");
		names.Add ("The End");
		names.Add ("Butterfly in the Sky");
		names.Add ("Bochum");
		names.Add ("Sundy Afternoon");
		names.Add ("Dirty Beaches");
		names.Add ("Sonnenallee by Night");
		return names [UnityEngine.Random.Range (0, names.Count)];
	}

	public static string GetRandomTrackTime ()
	{
		List<string> names = new List<string> ();
		names.Add ("00:00.23");
		names.Add ("01:01.99");
		names.Add ("02:11.01");
		names.Add ("01:34.00");
		names.Add ("00:57.21");
		names.Add ("01:25.00");
		names.Add ("01:16.23");
		return names [UnityEngine.Random.Range (0, names.Count)];
	}

	public static string GetRandomChallengeStatus ()
	{
		List<string> names = new List<string> ();
		names.Add ("Pending");
		names.Add ("Completed");
		names.Add ("Declined");
		return names [UnityEngine.Random.Range (0, names.Count)];
	}

	public static string GetRandomTrackDate ()
	{
		List<string> names = new List<string> ();
		names.Add ("25/06/13");
		names.Add ("12/08/13");
		names.Add ("18/06/13");
		names.Add ("19/03/13");
		names.Add ("06/06/13");
		names.Add ("20/07/13");
		return names [UnityEngine.Random.Range (0, names.Count)];
	}
}
