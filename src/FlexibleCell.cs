/*
 * Base list cell: Draw records touch state, id and data, then calls the overridable Build; click
 * raises onCellSelected with the data only when enabled and the parent is untouched.
 */
using UnityEngine;

public class FlexibleCell : PushComponent {
	
	public int id;
	public int lastId;
	public Rect rect;
	
	public event System.Action<object> onCellSelected;
	
	public object data;
	public void Draw(bool _touched, int _id, object _data) {
		this.id = _id;
		this.parentTouched = _touched;
		this.data = _data;
		
		this.Build(this.data, this.id);
		
			this.lastId = this.id;
	}

	public override void click() {
		if ( this.enabled == true && this.parentTouched == false ) {
			this.onCellSelected(this.data);
		}
	}
	
	public virtual void Build(object _data, int _id) {
	}
}
