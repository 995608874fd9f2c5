/*
 * Draws a text label in a grid cell, styled by type through DesignFactory font sizes and an
 * alignment set with setTextAnchor. With txtID below zero it shows txtVal from setData or
 * pushData; otherwise it looks the text up in Dict by id, except DebugText, which always shows
 * txtVal. pushData makes the label visible and raises pushAlpha, and while pushMode is on each
 * draw lets it decay, moving the label toward its cell from the offset init chose as alpha rises.
 */
using UnityEngine;

public class ARText : ARComponent 
{		
	public enum Type {Headline, Subheadline, Copytext, Caption, GameHUDNorm, GameHUDBold, SideNav, DebugText}
	
	float 	delayIN			= 0.5f; 	
	float 	delayOUT		= 0.0f;  
	float   easeTimeIn		= 1.75f; 
	float   easeTimeOut		= 0.75f; 
	iTween.EaseType easeTypeIn		= iTween.EaseType.easeOutExpo;
	iTween.EaseType easeTypeOut 	= iTween.EaseType.easeOutExpo;
	
	public bool		useActualSize;
	float 			aspect		= 1.0f;
	public 	Type	type		= Type.Copytext;
	TextAnchor		alignment;
	
	public 	string 	o_	= "________________";
	public 	string 	o__	= "________________";
	
	Rect 		grid 		= new Rect(0, 0, 0, 0);
	float		alpha		= 1.0f;
	public float		baseAlpha	= 1.0f;
	
	public 	bool 	pushMode;
	public 	float 	pushAlpha;
	public  int		pushTimeOut;
	public  bool	wasPushed;
	
	int w, h;
	
	public ARText()
	{
	}
	
	void Awake()
	{
		orgPos = UnityEngine.Vector3.zero; 
		outPos = UnityEngine.Vector3.right * GridControl.GetColumnWidth() * 0; 

		orgPos.z = 1.0f;
		outPos.z = 0.0f;
	}
	
	public void setTextAnchor(TextAnchor _alignment)
	{
		alignment = _alignment;
	}
	
	void pushVisibility()
	{
		pushAlpha += Time.deltaTime * 1.0f;
		if(pushAlpha > 1.0f) pushAlpha = 1.0f;
		
		// pullVisibility skips its next two calls after this, so pushing each frame holds the
		// label up; it fades in at 1 per second and out at 2 per second.
		pushTimeOut = 2;
		wasPushed = true;
	}
	
	void pullVisibility()
	{
		if(pushTimeOut-- > 0) return;
		
		pushAlpha -= Time.deltaTime * 2.0f;
		if(pushAlpha < 0.0f) {
			pushAlpha = 0.0f;
			drawGUI = false;
		}

		pushTimeOut = 0;
	}
	
	
	public override void OnGUICustomized() 
	{		
		if(drawGUI == false) return;
		
		if(pushMode) pullVisibility();
		
		// negAlpha is taken before alpha is set from pushAlpha, so the slide offset uses the
		// previous draw's alpha: alpha 0 shifts the rect by the whole outPos, 0.5 by a quarter, 1
		// not at all.
		float negAlpha 			= 1.0f - alpha;
		
		Color OrgColor 		= GUI.color;

		// retrieve rect and margin
		absCellRect				= GridControl.GetAbsCellRect(grid);
		guiCellRect				= GridControl.GetGuiCellRect(grid);
		if(type == Type.GameHUDBold) absCellRect = GridControl.GetAbsCellRect(grid, true);
		if(type == Type.GameHUDNorm) absCellRect = GridControl.GetAbsCellRect(grid, true);
		
		// SideNav uses the overshoot rect and trims half a column width from each side, a whole
		// column in total.
		if(type == Type.SideNav) {
			absCellRect = GridControl.GetAbsCellRect(grid, true);
			absCellRect.xMin += (GridControl.GetColumnWidth() / 2);
			absCellRect.xMax -= (GridControl.GetColumnWidth() / 2);
		}
		
		alpha = pushAlpha;
		absCellRect.x			+= outPos.x * (negAlpha * negAlpha);
		absCellRect.y			+= outPos.y * (negAlpha * negAlpha);
		absCellRect.xMin		+= margin;
		absCellRect.xMax		-= margin;
		absCellRect.yMin		+= margin;
		absCellRect.yMax		-= margin;

		
		// set skin look'n'feel
		if(type == Type.Headline)	GUI.skin.label.fontSize = DesignFactory.GetHeadlineFontSize(1f);
		if(type == Type.Subheadline) GUI.skin.label.fontSize = DesignFactory.GetSubHeadlineFontSize(1);
		if(type == Type.Copytext)	GUI.skin.label.fontSize = DesignFactory.GetCopytextFontSize(1);
		if(type == Type.DebugText)	GUI.skin.label.fontSize = DesignFactory.GetDebugtextFontSize(1);
		if(type == Type.GameHUDNorm) GUI.skin.label.fontSize = DesignFactory.GetGameHudFontSize(1);
		if(type == Type.GameHUDBold) GUI.skin.label.fontSize = DesignFactory.GetGameHudBigFontSize(1);
		if(type == Type.SideNav) GUI.skin.label.fontSize = DesignFactory.GetSideButtonFontSize(1);
		GUI.skin.label.alignment = alignment;
		// These writes go to the shared GUI skin, so the size and alignment persist for later
		// labels that do not reset them.
		GUI.skin.customStyles[0].alignment = alignment;
		GUI.skin.customStyles[0].fontSize = DesignFactory.GetGameHudBigFontSize(1);

		
		GUI.color = new Color(1,1,1,alpha * baseAlpha);
		if(type == Type.DebugText) GUI.color = new Color(1, 0, 0, alpha * 0.7f);
		
		// Substituting the literal "null" keeps ToUpper from throwing when no text was set.
		if(txtVal == null) txtVal = "null";
		if(txtID < 0) {		
			if(type == Type.Headline)	GUI.Label(absCellRect, txtVal.ToUpper());	
			if(type == Type.Subheadline)GUI.Label(absCellRect, txtVal.ToUpper());	
			if(type == Type.Copytext)GUI.Label(absCellRect, txtVal);	
			if(type == Type.DebugText)GUI.Label(absCellRect, txtVal);
			if(type == Type.SideNav)GUI.Label(absCellRect, txtVal.ToUpper());	
			if(type == Type.GameHUDNorm)GUI.Label(absCellRect, txtVal.ToUpper());	
			if(type == Type.GameHUDBold)GUI.Label(absCellRect, txtVal.ToUpper(), "GameTime");	
		} else {
			if(type == Type.Headline)	GUI.Label(absCellRect, Dict.GetHead(txtID).ToUpper());	
			if(type == Type.Subheadline)GUI.Label(absCellRect, Dict.GetHead(txtID).ToUpper());	
			if(type == Type.Copytext)GUI.Label(absCellRect, Dict.GetCopy(txtID));	
			if(type == Type.DebugText)GUI.Label(absCellRect, txtVal);
			if(type == Type.SideNav)GUI.Label(absCellRect, Dict.GetAny(txtID).ToUpper());
			if(type == Type.GameHUDNorm)GUI.Label(absCellRect, Dict.GetHead(txtID).ToUpper());	
			if(type == Type.GameHUDBold)GUI.Label(absCellRect, Dict.GetHead(txtID).ToUpper(), "GameTime");	
		}
		
		GUI.color 				= OrgColor;
	}
	
	public void		init(Rect _grid, int _txtID)
	{
		grid 		= _grid;
		txtID		= _txtID;
		
		// correct offset
		if(grid.x < 2) outPos = Vector3.left * GridControl.GetColumnHeight() * 1;
		else if(grid.x > 5) outPos = Vector3.right * GridControl.GetColumnHeight() * 1;
		else if(grid.y < GridControl.GetNumRows() / 2) outPos = Vector3.up * GridControl.GetColumnHeight() * 1;
		else outPos = Vector3.down * GridControl.GetColumnHeight() * 1;
	}	

	public override void	setBtnID(int _id)
	{
		// Assigning a button id also turns on mouse handling for this label.
		btnID = _id; mouseEnabled = true;
	}
	
	public override void	setData(string _string)
	{
		txtVal = _string;
	}

	public void	pushData(string _string)
	{
		drawGUI = true;
		pushMode = true;
		txtVal = _string;
		pushVisibility();
	}
		
	public override void	onMouseOver()
	{
		if(state != State.over && state != State.release) {
			state =	State.over;			
		} 
	}
	
	public override void	onMouseOut()
	{
		if(state != State.leave) {
			state = State.leave;			
		} 
	}
	
	public override void	onMousePress()
	{
		if(state != State.press) {
			state = State.press;			
		} 
	}

	public override void	onMouseRelease()
	{
		if(state != State.release) {
			state = State.release;			
			
			print ("ARText.onMouseRelease");
			
			NaviControl.OnNaviClick(btnID);
		} 
	}
} // ARText
