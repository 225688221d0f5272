namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// How the home is shown: not at all (None), the full home (Home, PartialUIWithHome), or a
    /// part of it over the running app (System, SystemLauncher, PartialUI ...): see
    /// CurrentState.GetShowModeState. The other names are the modes the presentations use.
    /// </summary>
    public enum ShowMode
    {
        None,
        Home,
        System,
        SystemLauncher,
        PartialUI,
        PartialUIWithHome,
        AllAppsPartial,
        AutoHide,
        BAR,
        Default,
        FullScreenWithAppProcess,
        FullScreenWithPluginProcess,
        Partial,
        PartialWithAppProcess,
        Pip,
        RIGHT_HALF,
        SHOW_VIDEOSCREEN,
        SideBarOnly,
        SystemLauncherMode,
        // The Edenview home (034) names the full home LauncherMode (its Back, auto-hide and hide
        // rules test GetShowModeState(CurrentMode) == Full).
        LauncherMode = Home,
    }
}
