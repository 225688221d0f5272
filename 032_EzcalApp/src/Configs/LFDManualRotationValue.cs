namespace EzcalApp.Configs
{
    /// <summary>
    /// The values of the on-screen menu's display orientation setting
    /// (db/menu/onscreendisplay/display_orientation/onscreen_menu_orientation).
    /// </summary>
    internal enum LFDManualRotationValue
    {
        Landscape = 0,
        Portrait = 1,
        PortraitReverse = 2,
    }
}
