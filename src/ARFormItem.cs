/*
 * Draws a single-line GUI text field inside a grid cell and keeps the typed text in val, which
 * setVal can overwrite. Each OnGUICustomized call maps the grid rect set by init to screen pixels
 * through GridControl, insets it by margin and redraws the field. The mouse handlers step the
 * inherited state field and report a release to NaviControl only when the state was not already
 * release.
 */
using UnityEngine;

public class ARFormItem : ARComponent
{		
	public enum Type {TextField, TextArea}
			
	float 	delayIN			= 0.5f; 	
	float 	delayOUT		= 0.0f;  
	float   easeTimeIn		= 1.75f; 
	float   easeTimeOut		= 0.75f; 
	iTween.EaseType easeTypeIn		= iTween.EaseType.easeOutExpo;
	iTween.EaseType easeTypeOut 	= iTween.EaseType.easeOutExpo;
		
	public 	Type	type;
	float	aspect					= 1.0f;
	public bool		useActualSize;
	int 	btnID					= -1;
	int 	txtID					= -1;
	int 	w, h;
	public string 	o_	= "________________";
	public string 	o__	= "________________";
	
	Rect grid			= new Rect(0, 0, 0, 0);
	public	string	val	= string.Empty;
	
	float		alpha	= 1.0f;
			
	public ARFormItem()
	{
	}
	
	void Awake()
	{
				orgPos = UnityEngine.Vector3.zero; 
				outPos = UnityEngine.Vector3.right * GridControl.GetColumnWidth() * 0; 
		
				orgPos.z = 1.0f;
				outPos.z = 0.0f;
	}
	
	public override void OnGUICustomized() 
	{
		if(!drawGUI) return;
			
		Color OrgColor 		= GUI.color;

		// retrieve rect and margin
		absCellRect				= GridControl.GetAbsCellRect(grid);
		guiCellRect				= GridControl.GetGuiCellRect(grid);
		// Insetting each edge by margin shrinks the field by twice margin per axis, e.g. a
		// 200-pixel-wide cell with margin 10 gives a 180-pixel-wide field.
		absCellRect.xMin		+= margin;
		absCellRect.xMax		-= margin;
		absCellRect.yMin		+= margin;
		absCellRect.yMax		-= margin;
		
		if(type == Type.TextField)
		{
			// These writes go to the shared GUI skin, so the font size and alignment also apply to
			// text fields drawn after this one.
			GUI.skin.textField.fontSize = DesignFactory.GetCopytextFontSize(1);			
			GUI.skin.textField.alignment = TextAnchor.MiddleLeft;
		}		

		GUI.color = new Color(1,1,1,alpha);
		// GUI.TextField returns the edited string, so assigning it back to val is what stores
		// keystrokes; only the TextField type draws anything here.
		if(type == Type.TextField) val = GUI.TextField(absCellRect, val);	

		GUI.color = OrgColor;
	}
	
	public void  setVal(string _val)
	{
		val = _val;
	}
	
	public void init(Rect _grid, int _txtID)
	{
		grid	= _grid;
		txtID	= _txtID;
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
			NaviControl.OnNaviClick(btnID);
		} 
	}
}
