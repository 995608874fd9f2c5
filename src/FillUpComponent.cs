/*
 * Draws shaded strips in the margins left and right of the grid, each with a dark line on its
 * inner edge. Sizes are computed only when includeHeader is true and includeFooter is false. In
 * every other combination both rects stay empty.
 */
using UnityEngine;

/*
	Fills a given section with a shaded box
*/

public class FillUpComponent : PushComponent {

	public bool includeFooter;
	public bool includeHeader = true;
	
	public override void OnGUICustomized() {
		
		Rect headerRect = new Rect();
		Rect footerRect = new Rect();
		
		float stripWidth = 0;
		float stripHeight = 0;
		
		Rect topRowRect = GridControl.GetAbsCellRect(0f, 0f, GridControl.GetNumColumns(), 1f);
		
	
		float headerRectHeight = 1;
		float headerRectWidth = 1;
		float footerRectHeight = 3;
		float footerRectWidth = 1;

		float offsetY = 0;
		
		if ( this.includeHeader == true && this.includeFooter == false) {
			
			// The strip width is the x of the first grid cell, that is, the left margin. The strip
			// height reaches the top of the last three rows.
			stripWidth = GridControl.GetAbsCellRect(0f, 0f, headerRectWidth, headerRectHeight).x;
			stripHeight = GridControl.GetAbsCellRect(0f, GridControl.GetNumRows() - footerRectHeight, footerRectWidth, footerRectHeight).y;
	
			headerRect = new Rect(0, offsetY, stripWidth + 0, stripHeight + 0);
			// The second strip starts at the right edge of the full-width top row, with the same
			// width as the left margin.
			footerRect = new Rect(topRowRect.x + topRowRect.width, offsetY, stripWidth + 0, stripHeight + 0);
			
		}
		
		Graphix.DrawShadowedRect(headerRect, Constants.PLANE_LIGHTER_PLANE, Constants.PLANE_LIGHT_SHADOW, Constants.PLANE_DARK_SHADOW, new Color(-1,-1,-1,-1), new Color(-1,-1,-1,-1), this.alpha, new Rect(0, 0, -1, -1));
		// The left strip's line is on its right edge; the right strip's line, below, is on its
		// left edge, so both face the grid.
		Graphix.DrawLine(headerRect, Constants.PLANE_DARK_SHADOW, this.alpha, LinePosition.RIGHT, 0f);
		
		Graphix.DrawShadowedRect(footerRect, Constants.PLANE_LIGHTER_PLANE, new Color(-1,-1,-1,-1), Constants.PLANE_DARK_SHADOW, Constants.PLANE_LIGHT_SHADOW, new Color(-1,-1,-1,-1), this.alpha, new Rect(1, 0, 0, -1));
		Graphix.DrawLine(footerRect, Constants.PLANE_DARK_SHADOW, this.alpha, LinePosition.LEFT, 0f);
	}
}
