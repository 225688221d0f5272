namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common
{
    /// <summary>Records the editor's usage events (a reset to the defaults, a save) in the log.</summary>
    internal static class KPIUtil
    {
        internal enum KPIEvents
        {
            Reset,
            Save,
        }

        internal static void SendKPI(KPIEvents kpiEvent)
        {
            Logger.Info("KPI: " + kpiEvent);
        }
    }
}
