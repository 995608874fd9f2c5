/*
 * Draws a thin bar under a grid cell whose width eases toward targetP and whose vertical position
 * eases toward a row offset, each closing a tenth of the remaining gap per draw. setP and setPHard
 * select tween mode, pulse makes the alpha oscillate, and blink restarts the bar at full width so
 * it shrinks back to zero.
 */
using UnityEngine;

public class ARProgress : ARComponent 
{		
	enum Mode { tween, blink, pulse };

	float 	delayIN			= 0.5f; 	
	float 	delayOUT		= 0.0f;  
	float   easeTimeIn		= 1.75f; 
	float   easeTimeOut		= 0.75f; 
	iTween.EaseType easeTypeIn		= iTween.EaseType.easeOutExpo;
	iTween.EaseType easeTypeOut 	= iTween.EaseType.easeOutExpo;
	
	Rect 			grid 		= new Rect(0, 0, 0, 0);
	Texture2D 		texture;
	float			alpha		= 1.0f;
	public float 	p;
	
	int w, h;
	public float targetP;
	public float angle;
	
	Mode mode;

	float targetYGridOff;
	float currentYGridOff;
	
	public ARProgress()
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
		Color OrgColor 		= GUI.color;

		// retrieve rect and margin
		absCellRect				= GridControl.GetAbsCellRect(grid);
		guiCellRect				= GridControl.GetGuiCellRect(grid);

		// The bar starts at the cell's bottom edge; its height is then fixed at 2 pixels and its
		// width scaled by p, e.g. p easing from 0 toward 1 runs 0.1, 0.19, 0.271.
		absCellRect.yMin = absCellRect.yMax;
		absCellRect.yMax = absCellRect.yMax + 3;
		
		currentYGridOff += (targetYGridOff - currentYGridOff) / 10;
		absCellRect.yMin += currentYGridOff * GridControl.GetColumnHeight();
		absCellRect.yMax += currentYGridOff * GridControl.GetColumnHeight();
		p += (targetP - p) / 10;
		absCellRect.width *= p;
		absCellRect.height = 2;
		
		float r = 141 / 255.0f;
		float g = 23 / 255.0f;
		float b = 23 / 255.0f;
				
		GUI.color = new Color(r, g, b, alpha);
		
		if(mode == Mode.pulse) {
			// Alpha is updated after GUI.color is set, so it takes effect on the next draw; in
			// pulse mode it ranges from 0.25 to 0.75.
			alpha = (Mathf.Sin(Time.realtimeSinceStartup * 3) + 2) / 4;
		} else {
			alpha = 1.0f;
		}
		
		
		GUI.DrawTexture(absCellRect, texture);
		GUI.color = OrgColor;
	}
	
	public void pulse(float _p)
	{
		mode = Mode.pulse;
		targetP = _p;
	}
	
	public void setP(float _p)
	{
		mode = Mode.tween;
		targetP = _p;
	}
	
	public void setPHard(float _p)
	{
		mode = Mode.tween;
		p = targetP = _p;
	}
	
	public void blink()
	{
		p = 1.0f;
		targetP = 0.0f;
	}
	
	public void setYGridOff(float _p)
	{
		targetYGridOff = _p;
	}
	
	public void setGrid(Rect _grid)
	{
		grid = _grid;
	}
	
	public void		init(Rect _grid, string _resource)
	{
		grid 		= _grid;
		texture 	= Resources.Load(_resource) as Texture2D;
	}
}
