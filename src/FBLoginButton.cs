/*
 * Same layout as the invite button: a text plate sized to the upper-cased login caption, an icon
 * square, and a green overlay while pressed. Its transfer speed is set to 0.5 seconds. When fully
 * visible it publishes its rect to FacebookMobileConnector.FBLoginRect. A click goes through
 * NaviControl with the login button id.
 */
using UnityEngine;

public class FBLoginButton : PushComponent {
	
	private PushImage icon;
	
	public Vector2 center = new Vector2();
	
	void Awake() {
		this.enabled = true;
		this.icon = this.gameObject.AddComponent(typeof(PushImage)) as PushImage;
		this.AddSubComponent(this.icon);
		
		this.pushTransferSpeedInSeconds = 0.5f;
	}

	public override void OnGUICustomized() {
		GUI.depth = -1;
		this.performOffsets(Equations.QuartEaseOut);
		
		string text = Dict.GetButton(Def.BTN_FB_LOGIN);
		
		text = text.ToUpper();
		
		Vector2 size = Graphix.GetDimensions(text, false, 1, FontSize.Custom, true, 25f);

		// The height is two pattern rows. The text plate adds 0.6 of the height as padding, and
		// myW adds the icon square plus a 1px gap to centre the pair.
		float height = GridControl.GetPatternColumnHeight() * 2;
		
		float textrectW = size.x + height * 0.6f;
		float myW = textrectW + height + 1;
		
		Rect rect = new Rect(this.center.x - myW * 0.5f, this.center.y - height * 0.5f, textrectW, height);
		Rect textrect = new Rect(this.center.x - myW * 0.5f, this.center.y - height * 0.5f, textrectW, height);
		Rect iconrect = new Rect(this.center.x - myW * 0.5f + textrectW + 1, this.center.y - height * 0.5f, height, height);
		
		Graphix.DrawShadowedRect(
			rect, 
			Constants.PLANE_DARKER_PLANE, 
			new Color(-1,-1,-1,-1), 
			new Color(-1,-1,-1,-1), 
			Constants.PLANE_LIGHT_SHADOW, 
			new Color(-1,-1,-1,-1),
			this.alpha
		);
			
		Graphix.DrawShadowedRect(
			iconrect, 
			Constants.PLANE_DARKER_PLANE, 
			Constants.PLANE_DARK_SHADOW, 
			new Color(-1,-1,-1,-1), 
			new Color(-1,-1,-1,-1), 
			new Color(-1,-1,-1,-1),
			this.alpha
		);
		
		Graphix.DrawLabel(
			text.ToUpper(), 
			textrect,
			Constants.TEXTCOLOR_WHITE, 
			this.alpha, 
			FontSize.Custom, 
			false, 
			height * 0.3f, 
			0.08f * height,
			true,
			25f,
			1,
			TextAnchor.MiddleLeft,
			true
			);

		// The frame includes the icon width, so pressing either plate counts.
		this.frame = Utils.clone(rect, 0f, 0f, iconrect.width, 0f);
		
		if ( this.isDown == true && this.isIn == true) {
			Graphix.DrawRect(Utils.clone(rect, 0f, 0f, iconrect.width, 0f), Constants.TEXTCOLOR_GREEN, this.alpha * 0.3f);
		}
		
		icon.SetFrame(Utils.clone(iconrect, iconrect.width / 2 - iconrect.width, iconrect.height / 2 - iconrect.height, iconrect.width, iconrect.height));
		
			this.icon.Draw(15, Equations.None);
		
		if ( this.alpha > 0 ) {
			this.icon.push();
		}
		
		// The published rect covers both plates and is empty unless alpha is exactly 1.
		rect.xMax = iconrect.xMax;
		FacebookMobileConnector.FBLoginRect = ( this.alpha == 1 ) ? rect : new Rect();
	}
	
	public override void click() {
		NaviControl.OnNaviClick(Def.BTN_FB_LOGIN);
		
	}
}
