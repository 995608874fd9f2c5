/*
 * A mouse-driven editor camera. The scroll wheel dollies along the local forward axis. A left-drag
 * pans, and a left-drag with LeftAlt held rotates. Each frame compares the mouse position with the
 * one stored on the previous frame.
 */
using UnityEngine;

public class EditorCamera : MonoBehaviour {
    private float lastMouseX;
    private float lastMouseY;

	// Use this for initialization
	void Start () {
        this.lastMouseX = Input.mousePosition.x;
        this.lastMouseY = Input.mousePosition.y;
	}
	
	// Update is called once per frame
	void Update () {
        var mousePos = Input.mousePosition;
        var mouseX = mousePos.x;
        var mouseY = mousePos.y;

        var scrollDelta = Input.GetAxis("Mouse ScrollWheel");
        // Scroll input is scaled by 4 and applied in local space, so zoom follows the camera's
        // facing.
        this.transform.Translate(Vector3.forward * scrollDelta * 4);

        // The delta is previous minus current. Dragging right by 10 pixels gives -10, and the pan
        // below moves the camera -1 unit on local x.
        var mouseDeltaX = this.lastMouseX - mouseX;
        var mouseDeltaY = this.lastMouseY - mouseY;

        if (Input.GetMouseButton(0) && !Input.GetKey(KeyCode.LeftAlt)) {
            this.transform.Translate(new Vector3(mouseDeltaX * 0.1f, mouseDeltaY * 0.1f, 0));
        }
        // Both branches test the same button, so LeftAlt alone chooses between panning and
        // rotating.
        if (Input.GetMouseButton(0) && Input.GetKey(KeyCode.LeftAlt)) {
            this.transform.Rotate(new Vector3(mouseDeltaY * 0.1f, mouseDeltaX * 0.1f, 0));
        }
        // Stored after moving, so the next frame's delta measures only the motion since this
        // frame.
        this.lastMouseX = Input.mousePosition.x;
        this.lastMouseY = Input.mousePosition.y;
    }
}
