namespace PanelKeyApp.Core.Infrastructures
{
    /// <summary>
    /// The sources the panel key moves through: PrepareSourceData takes a snapshot of the sources
    /// and the current one; the switch methods work on that snapshot.
    /// </summary>
    public interface ISourceManager
    {
        void PrepareSourceData();
        bool CanSwitchToNextSource();
        void SwitchToNextSource();
        bool IsPCSource();
        bool IsDPSource();
        bool IsExternalSource();
        bool IsTVPlusAvailable();
    }
}
