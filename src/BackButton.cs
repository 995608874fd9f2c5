/*
 * A back button drawn in the immediate-mode GUI. Start adds an image and a label component to the
 * same GameObject and registers both as sub-components. Each GUI pass then draws a shadowed plane
 * in a grid cell and lays the icon and the label over it.
 */
using UnityEngine;

public class BackButton : PushComponent {

    PushImage icon;
    PushLabel butLabel;

    void Start() {
        icon = gameObject.AddComponent(typeof(PushImage)) as PushImage;
        butLabel = gameObject.AddComponent(typeof(PushLabel)) as PushLabel;
        this.enabled = true;
        AddSubComponent(icon);
        AddSubComponent(butLabel);
    }


    public override void OnGUICustomized() {
        // Returns before any offset or drawing work while IO.isTakingScreenshot is set.
        if (IO.isTakingScreenshot) return;
        performOffsets(Equations.QuartEaseOut);

        // The frame is recomputed from the grid on every pass, so the icon and label rectangles
        // derived from it below follow any change in the grid layout.
        frame = GridControl.GetAbsCellRect(0, 0, 1, 3);
        Graphix.DrawShadowedRect(frame, Constants.PLANE_DARK_PLANE, Constants.PLANE_DARK_SHADOW, Constants.PLANE_DARK_PLANE, Constants.PLANE_LIGHT_SHADOW, new Color(-1, -1, -1, -1), a);

        // The icon takes 0.6 of the frame, centred and shifted by -0.1 on y.
        icon.SetFrame(frame.centerInRect(0.6f, new Vector2(0, -0.1f)));
        icon.Draw(22, Equations.BackEaseIn);
        butLabel.DrawLabel(Def.BTN_0_BACK, frame, Constants.TEXTCOLOR_WHITE, FontSize.MainButton, true, 0, 0, true, 0, 1, TextAnchor.LowerCenter);

        // Pushes the sub-components in every state but IDLE, so their push animation follows the
        // button's own.
        if (pushState != PushComponentState.IDLE) {
            icon.push();
            butLabel.push();
        }
    }
}
