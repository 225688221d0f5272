namespace Tizen.TV.FLUX
{
    /// <summary>The direction the UI runs in: left to right, or mirrored for right-to-left languages.</summary>
    public enum UIDirection
    {
        LTR,
        RTL,

        LeftToRight = LTR,
        // The Edenview page plug-in's (036) name.
        Ltr = LTR,
        RightToLeft = RTL,
        Rtl = RTL,
        RIGHT_TO_LEFT = RTL,
        // The lifestyle widget's (138) name.
        HORIZONTAL_MIRROR = RTL,
        // Names the camera launcher (003) uses.
        Layout_LTR = LTR,
        Layout_RTL = RTL,
        Rtol = RTL,
        // The name the multi-view icon plug-in (061) uses.
        Mirror = RTL,
        // The name the PC-on-screen plug-in (210) uses.
        LEFT_TO_RIGHT = LTR,
        // Names the Edenview home (034) uses.
        RTL_UI = RTL,
    }
}
