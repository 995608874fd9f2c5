/*
 * One row of a track gallery, holding three side-by-side slots. Each slot stacks a fallback
 * background, the cached track image and an upper-case name label. The owning list calls Draw each
 * GUI pass with three Track entries and a touched flag. Draw stores them and lays out the row in
 * Build. A click on a slot's image raises onTrackSelected with that slot's Track, but only when
 * the row is not marked touched.
 */
using System;
using UnityEngine;

public class TrackCell : FlexibleCell
{
	private PushLabel trackName1;

	private PushLabel trackName2;

	private PushLabel trackName3;

	private PushImage track1;

	private PushImage track2;

	private PushImage track3;

	private PushImage track1def;

	private PushImage track2def;

	private PushImage track3def;

	private Track data1;

	private Track data2;

	private Track data3;

	public event Action<Track> onTrackSelected;

	public override void click()
	{
	}

	/// <summary>
	/// lastId records the first slot's trackID after each build.
	/// </summary>
	public void Draw(bool _touched, Track _data1, Track _data2, Track _data3)
	{
		data1 = _data1;
		data2 = _data2;
		data3 = _data3;
		parentTouched = _touched;
		Build(id);
		lastId = _data1.trackID;
	}

	/// <summary>
	/// The cell starts disabled. Only the three track images subscribe to clicks, so the fallbacks
	/// and labels never select anything.
	/// </summary>
	public void Awake()
	{
		enabled = false;
		track1def = gameObject.AddComponent(typeof(PushImage)) as PushImage;
		track2def = gameObject.AddComponent(typeof(PushImage)) as PushImage;
		track3def = gameObject.AddComponent(typeof(PushImage)) as PushImage;
		track1 = gameObject.AddComponent(typeof(PushImage)) as PushImage;
		track2 = gameObject.AddComponent(typeof(PushImage)) as PushImage;
		track3 = gameObject.AddComponent(typeof(PushImage)) as PushImage;
		trackName1 = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		trackName2 = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		trackName3 = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
		AddSubComponent(track1def);
		AddSubComponent(track2def);
		AddSubComponent(track3def);
		AddSubComponent(track1);
		AddSubComponent(track2);
		AddSubComponent(track3);
		AddSubComponent(trackName1);
		AddSubComponent(trackName2);
		AddSubComponent(trackName3);
		track1.enabled = true;
		track1.onClick += onSlot1;
		track2.enabled = true;
		track2.onClick += onSlot2;
		track3.enabled = true;
		track3.onClick += onSlot3;
	}

	/// <summary>
	/// parentTouched is set by the list while it is being dragged, so a scroll gesture does not
	/// count as a selection.
	/// </summary>
	private void onSlot1()
	{
		if (!parentTouched)
		{
			this.onTrackSelected(data1);
		}
	}

	private void onSlot2()
	{
		if (!parentTouched)
		{
			this.onTrackSelected(data2);
		}
	}

	private void onSlot3()
	{
		if (!parentTouched)
		{
			this.onTrackSelected(data3);
		}
	}

	/// <summary>
	/// Staggers the slots left to right. Images start at 0.1, 0.3 and 0.5 s, names at 0.2, 0.3 and
	/// 0.4 s, all on top of the cell's own delay. Leaving uses the same timings.
	/// </summary>
	public override void onStartEnter()
	{
		trackName1.delay = 0.2f + delay;
		trackName2.delay = 0.3f + delay;
		trackName3.delay = 0.4f + delay;
		track1.delay = 0.1f + delay;
		track2.delay = 0.3f + delay;
		track3.delay = 0.5f + delay;
	}

	public override void onStartLeave()
	{
		trackName1.delay = 0.2f + delay;
		trackName2.delay = 0.3f + delay;
		trackName3.delay = 0.4f + delay;
		track1.delay = 0.1f + delay;
		track2.delay = 0.3f + delay;
		track3.delay = 0.5f + delay;
	}

	public void Build(int _id)
	{
		float slideX = 0f;
		if (a != 1f)
		{
			slideX = TweenCS.tween(Equations.QuartEaseOut, a, -frame.width, frame.width, 1f);
		}
		// Each name label is one third of the full grid width wide.
		float labelWidth = GridControl.GetColumnWidth() * (float)GridControl.GetNumColumns() / 3f;
		if (pushState != PushComponentState.IDLE)
		{
			trackName1.push();
			trackName2.push();
			trackName3.push();
			track1.push();
			track2.push();
			track3.push();
			track1def.push();
			track2def.push();
			track3def.push();
		}
		// The images get the list's frameOffset so their hit tests line up with the scrolled row.
		track1.frameOffset = frameOffset;
		track2.frameOffset = frameOffset;
		track3.frameOffset = frameOffset;
		track1def.frameOffset = frameOffset;
		track2def.frameOffset = frameOffset;
		track3def.frameOffset = frameOffset;
		// Images are looked up in the cache by trackID as a string. A null result means no image
		// is available yet, and only the fallback shows.
		TrackImage image = TrackImageCache.GetImage(data1.trackID + string.Empty);
		TrackImage image2 = TrackImageCache.GetImage(data2.trackID + string.Empty);
		TrackImage image3 = TrackImageCache.GetImage(data3.trackID + string.Empty);
		if (TrackImage.fallback == null)
		{
			TrackImage.fallback = (Resources.Load("gui/galleryBg") as Texture2D);
		}
		track1.SetFrame(new Rect(frame.x, frame.y, frame.width / 3f, frame.height));
		// A trackID of −99 leaves the slot blank. Only its name label is drawn.
		if (data1.trackID != -99)
		{
			track1def.alpha = alpha;
			track1def.frame = track1.frame;
			track1def.Draw(TrackImage.fallback);
		}
		// The track image is drawn over the fallback with its own alpha, so it can fade in once
		// loaded.
		if (data1.trackID != -99 && image != null)
		{
			track1.alpha = image.alpha;
			track1.parentTouched = parentTouched;
			track1.Draw(image.getTexture());
		}
		// The row is split into three equal slots. Example: width 900 gives slots at x + 0, x +
		// 300 and x + 600, each 300 wide.
		track2.SetFrame(new Rect(frame.x + frame.width / 3f, frame.y, frame.width / 3f, frame.height));
		if (data2.trackID != -99)
		{
			track2def.alpha = alpha;
			track2def.frame = track2.frame;
			track2def.Draw(TrackImage.fallback);
		}
		if (data2.trackID != -99 && image2 != null)
		{
			track2.alpha = image2.alpha;
			track2.parentTouched = parentTouched;
			track2.Draw(image2.getTexture());
		}
		track3.SetFrame(new Rect(frame.x + frame.width / 3f * 2f, frame.y, frame.width / 3f, frame.height));
		if (data3.trackID != -99)
		{
			track3def.alpha = alpha;
			track3def.frame = track3.frame;
			track3def.Draw(TrackImage.fallback);
		}
		if (data3.trackID != -99 && image3 != null)
		{
			track3.alpha = image3.alpha;
			track3.parentTouched = parentTouched;
			track3.Draw(image3.getTexture());
		}
		trackName1.DrawLabel(data1.trackName, Utils.rectInRect(track1.frame, new Rect(0f, 4f, labelWidth, 1f)), Constants.TEXTCOLOR_WHITE, FontSize.Custom, lightTypo: false, 0.1f, 0.4f, upperCase: true, 1f, 13);
		trackName2.DrawLabel(data2.trackName, Utils.rectInRect(track2.frame, new Rect(0f, 4f, labelWidth, 1f)), Constants.TEXTCOLOR_WHITE, FontSize.Custom, lightTypo: false, 0.1f, 0.4f, upperCase: true, 1f, 13);
		trackName3.DrawLabel(data3.trackName, Utils.rectInRect(track3.frame, new Rect(0f, 4f, labelWidth, 1f)), Constants.TEXTCOLOR_WHITE, FontSize.Custom, lightTypo: false, 0.1f, 0.4f, upperCase: true, 1f, 13);
	}
}
