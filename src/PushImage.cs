/*
 * Draws an image with the fade and offsets inherited from PushComponent. The image comes from a
 * given texture, from the shared icon atlas in Constants.ImageMap (loaded once from Resources), or
 * from a URL or storage path. For the URL case, DrawButLoad and the loadImage coroutine share url,
 * loading, loaded and aspect: DrawButLoad starts one download per URL, draws nothing until it
 * completes, then fades alpha in.
 */
using UnityEngine;
using System.Collections;

public class PushImage : PushComponent
{
	
	public Texture2D customTexture;
	private bool loading = false;
	private bool loaded = false;
	public string url = string.Empty;
	float aspect = 1.0f;
	
	public void DrawButLoad (string textureURL, int w, int h, Equations easing = Equations.Linear)
	{
		h = Mathf.FloorToInt ((float)w * aspect);
		// A new URL discards the old texture and state, so the next check starts a fresh download.
		if (textureURL != url) {
			loading = false;
			loaded = false;
			customTexture = null;
			alpha = 0f;
		}
		if (!loading && !loaded) {
			url = textureURL;
			print ("textureURL: " + textureURL);
			StartCoroutine (loadImage (textureURL));
		}
		
		if (!loaded) {
			return;
		}

		// Fades in by 0.05 per call, reaching 1 after 20 draws; loadImage resets alpha to 0 when
		// it finishes.
		if (alpha < 1.0f) {
			alpha += 0.05f;
		} else {
			alpha = 1f;
		}
		performOffsets (Equations.QuartEaseOut);
		
		
		float x = frame.x + absOffset.x;
		float y = frame.y + absOffset.y;
		float width = frame.width;
		float height = frame.height;
		// Height follows the loaded image's aspect: 200 wide at aspect 2 is drawn 100 high,
		// whatever frame.height is.
		height = width / aspect;
		
		// Non-linear easing scales the size with 1 - a and shifts x and y by half the size lost,
		// so the image shrinks about its centre; 100 wide tweened to 60 moves x by 20.
		if (easing != Equations.Linear) {
			float hh = height;
			float ww = width;
			
			width = TweenCS.tween (easing, 1f - a, width, -width, 1f);
			height = TweenCS.tween (easing, 1f - a, height, -height, 1f);
			
			
			x += (ww - width) / 2f;
			y += (hh - height) / 2f;
		}

		Color c = GUI.color;
		GUI.color = new Color (1.0f, 1.0f, 1.0f, a);
		GUI.DrawTexture (new Rect (x, y, width, height), customTexture);
		GUI.color = c;
	}
	
	public void DrawBig (int textureId, int w, int h, Equations easing = Equations.Linear)
	{
		if (Constants.ImageMap == null) {
			Constants.ImageMap = Resources.Load ("icons/icons_anim") as Texture2D; 
		}
		performOffsets (Equations.QuartEaseOut);
		float x = frame.x + absOffset.x;
		float y = frame.y + absOffset.y;
		float width = frame.width;
		float height = frame.height;
		if (easing != Equations.Linear) {
			float hh = height;
			float ww = width;
			
			width = TweenCS.tween (easing, 1f - a, width, -width, 1f);
			height = TweenCS.tween (easing, 1f - a, height, -height, 1f);
			
			
			x += (ww - width) / 2f;
			y += (hh - height) / 2f;
		}
		Color c = GUI.color;
		// Depth is raised while drawing and then set to 0, not back to its earlier value.
		GUI.depth = 10;
		GUI.color = new Color (1f, 1f, 1f, a);
		Rect textureRect = ARComponent.getImageMapCoords (textureId, w, h);
		GUI.DrawTextureWithTexCoords (new Rect (x, y, width, height), Constants.ImageMap, textureRect);
		GUI.color = c;
		GUI.depth = 0;
	}
	
	public void Draw (int textureId, Equations easing = Equations.Linear)
	{
		if (Constants.ImageMap == null) {
			Constants.ImageMap = Resources.Load ("icons/icons_anim") as Texture2D; 
		}
		
		performOffsets (Equations.QuartEaseOut);
		
		
		float x = frame.x + absOffset.x;
		float y = frame.y + absOffset.y;
		float width = frame.width;
		float height = frame.height;
		
		if (easing != Equations.Linear) {
			float hh = height;
			float ww = width;
			
			width = TweenCS.tween (easing, 1f - a, width, -width, 1f);
			height = TweenCS.tween (easing, 1f - a, height, -height, 1f);
			
			
			x += (ww - width) / 2f;
			y += (hh - height) / 2f;
		}
		
		Color c = GUI.color;
		GUI.color = new Color (1f, 1f, 1f, a);
		Rect textureRect = ARComponent.getImageMapCoords (textureId, 1, 1);
		GUI.DrawTextureWithTexCoords (new Rect (x, y, width, height), Constants.ImageMap, textureRect);
		GUI.color = c;
	}
	
	public void Draw (Texture2D texture, Equations easing = Equations.Linear)
	{
		performOffsets (Equations.QuartEaseOut);

		float x = frame.x + absOffset.x;
		float y = frame.y + absOffset.y;
		float width = frame.width;
		float height = frame.height;
		
		if (easing != Equations.Linear) {
			float hh = height;
			float ww = width;
			
			width = TweenCS.tween (easing, 1f - a, width, -width, 1f);
			height = TweenCS.tween (easing, 1f - a, height, -height, 1f);
			
			
			x += (ww - width) / 2f;
			y += (hh - height) / 2f;
		}
		
		Color c = GUI.color;
		GUI.color = new Color (1f, 1f, 1f, a);
		GUI.DrawTexture (new Rect (x, y, width, height), texture);
		GUI.color = c;
		// A translucent green overlay marks the frame while it is pressed inside, unless
		// parentTouched is set.
		if (enabled && isDown && isIn && !parentTouched) {
			int depthHelp = GUI.depth;
			GUI.depth = -1;
			Graphix.DrawRect (frame, Constants.TEXTCOLOR_GREEN, 0.3f);
			GUI.depth = depthHelp;
		}
	}

	private IEnumerator loadImage (string _textureURL)
	{
		if (_textureURL != null && _textureURL != string.Empty) {
			
			string loadURL = _textureURL;
			// Any path that does not contain http is read relative to the storage path.
			if (loadURL.IndexOf ("http") == -1) {
				loadURL = IOc.GetStoragePath () + loadURL;
			}
			
			print ("loadImage." + loadURL);
			loading = true;
			loaded = false;
			WWW _www = new WWW (loadURL);
			// This 64x64 texture exists during the download and then receives the loaded image.
			customTexture = new Texture2D (64, 64);
			
			yield return _www;
			// A newer URL started its own download meanwhile; this one stops here.
			if (_textureURL != url) yield break;
			
			_www.LoadImageIntoTexture (customTexture);
			// An 8x8 result is swapped for a blank 64x64 texture.
			if (customTexture.width == 8 && customTexture.height == 8) {
				customTexture = new Texture2D (64, 64);
			}
			
			// Example: a 640x480 image gives aspect 1.333, which DrawButLoad uses for sizing.
			aspect = ((float)customTexture.width) / ((float)customTexture.height);
			loaded = true;
			loading = false;
			alpha = 0f;
			print ("PushImage.loaded!!");
		}
	}
}
