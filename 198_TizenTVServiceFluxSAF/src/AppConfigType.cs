namespace Tizen.TV.Service.Flux.SAF
{

    /// internal SAF Action
    public enum AppConfigType 
    {
        /// default value.
        NONE = 0,
        /// DISABLE MENU TYPE will disable menu key of remocon.
        DISABLE_MENU = 160,
        /// WINDOW BG TYPE care window global event.
        WINDOW_EVT,
    }
}
