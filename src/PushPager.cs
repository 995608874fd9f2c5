/*
 * Draws a row of page-indicator dots, highlighting the selected page. Init must run before Draw,
 * because it fixes the dot count, dot size and drawing rectangle. Draw is called by the owner,
 * since OnGUICustomized does nothing.
 */
using UnityEngine;

public class PushPager : PushComponent
{
	public static Texture2D whiteDot;

	public static Texture2D shadowDot;

	private int total;

	private Rect myframe;

	private float w;

	private float h;

	private void Start()
	{
		enabled = true;
		// The two dot textures are static, so the first instance loads them and later instances
		// reuse them.
		if (!whiteDot)
		{
			whiteDot = Resources.Load("temp/whitedot") as Texture2D;
		}
		if (!shadowDot)
		{
			shadowDot = Resources.Load("temp/shadowdot") as Texture2D;
		}
	}

	/// <summary>
	/// Each dot is h wide and gets a 2h slot, so h of gap follows each dot. Example: 4 pages, h =
	/// 10 → w = 80, centred horizontally on the second-to-last grid row. frame is a clone of
	/// myframe with −20, −20, 40, 40, while drawing uses myframe.
	/// </summary>
	public void Init(int _total)
	{
		total = _total;
		h = GridControl.GetColumnHeight() * 0.4f;
		w = total * (h * 2f);
		myframe = new Rect((Screen.width - w) / 2f, GridControl.GetAbsCellRect(0f, GridControl.GetNumRows() - 2, 1f, 1f).y, w, h);
		frame = Utils.clone(myframe, -20f, -20f, 40f, 40f);
	}

	/// <summary>
	/// An out-of-range selected index draws every dot with the shadow texture.
	/// </summary>
	public void Draw(int selected)
	{
		GUI.BeginGroup(myframe);
		for (int i = 0; i < total; i++)
		{
			if (i == selected)
			{
				GUI.DrawTexture(new Rect(i * (h * 2f), 0f, h, h), whiteDot);
			}
			else
			{
				GUI.DrawTexture(new Rect(i * (h * 2f), 0f, h, h), shadowDot);
			}
		}
		GUI.EndGroup();
	}

	public override void OnGUICustomized()
	{
	}
}
