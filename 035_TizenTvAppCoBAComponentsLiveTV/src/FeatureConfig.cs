namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>An on/off setting's values (the recent IPG setting the recent PIG follows).</summary>
    public enum FeatureConfig
    {
        Disable = 0,
        Enable = 1,
    }
}
