namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Defaults the popups take: the scale of a normal popup on a portrait screen (1 = unscaled;
    /// the PC-on-screen presentation sets 0.75 in work mode).
    /// </summary>
    public static class PopupDefaultValues
    {
        public static float NormalPortraitScale { get; set; } = 1f;
    }
}
