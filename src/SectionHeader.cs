/*
 * Draws a top header bar three grid rows tall, with a back button in the first column. createBB
 * must be called before any drawing, because drawBasics pushes backButton on every visible pass. A
 * back-button click is passed to subscribers of onBack.
 */
using System;
using UnityEngine;

public class SectionHeader : PushComponent
{
	private string _label;

	private BackButton backButton;

	public event Action onBack;

	public void createBB()
	{
		backButton = gameObject.AddComponent(typeof(BackButton)) as BackButton;
		backButton.onClick += goBack;
		backButton.SetFrame(GridControl.GetAbsCellRect(new Rect(0f, 0f, 1f, 3f)));
		AddSubComponent(backButton);
	}

	/// <summary>
	/// Paints the dark area left of the first column's x, a shadowed dark plane from there to the
	/// right screen edge, and a bottom line across the full width. The back button is not pushed
	/// while the header leaves.
	/// </summary>
	public void drawBasics()
	{
		performOffsets(Equations.QuartEaseOut);
		Rect absCellRect = GridControl.GetAbsCellRect(1f, 0f, GridControl.GetNumColumns() - 1, 3f);
		Graphix.DrawRect(new Rect(0f, 0f, GridControl.GetAbsCellRect(0f, 0f, 1f, 3f).x, absCellRect.height), Constants.PLANE_DARK_PLANE, a);
		Graphix.DrawShadowedRect(new Rect(absCellRect.x, 0f, Screen.width - absCellRect.x, absCellRect.height), Constants.PLANE_DARK_PLANE, new Color(-1f, -1f, -1f, -1f), new Color(-1f, -1f, -1f, -1f), Constants.PLANE_LIGHT_SHADOW, new Color(-1f, -1f, -1f, -1f), a);
		Graphix.DrawLine(new Rect(0f, 0f, Screen.width, absCellRect.height), Constants.PLANE_DARK_SHADOW, a, LinePosition.BOTTOM);
		if (a > 0f && animationState != PushComponentAnimationState.LEAVE)
		{
			backButton.push();
		}
	}

	public override void OnGUICustomized()
	{
		// Nothing is drawn while a screenshot is being taken, so the header stays out of the
		// capture.
		if (IO.isTakingScreenshot)
		{
			return;
		}
		drawBasics();
	}

	private void goBack()
	{
		MonoBehaviour.print("GOT ON BACK");
		this.onBack();
	}

	/// <summary>
	/// Stores the given text in _label.
	/// </summary>
	public void Init(string _txt)
	{
		_label = _txt;
	}
}
