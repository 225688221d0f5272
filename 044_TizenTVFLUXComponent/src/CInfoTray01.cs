namespace Tizen.TV.FLUX.Component
{
    /// <summary>The basic info tray preset ("C_InfoTray_01").</summary>
    public partial class CInfoTray01 : InfoTrayPreset
    {
    }
}
