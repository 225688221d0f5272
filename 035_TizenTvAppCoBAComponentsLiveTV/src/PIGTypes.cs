namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// Kind of a PIG layer of the live-TV row, taken from the layer's instance id
    /// ("Recent", "Recommended.&lt;section&gt;").
    /// </summary>
    public enum PIGType
    {
        None,
        Recent,
        Recommended,
    }

    /// <summary>What a PIG tile holds: a recent app, or a source (channel or external input).</summary>
    public enum PIGDataType
    {
        Source,
        App,
    }

    /// <summary>
    /// How a PIG tile's ActionData is played: a tuner service id, a set-top box channel through
    /// MBR, or an HTTP request to the set-top box. The names are the view's (HomeVideoPreview
    /// extension action_type).
    /// </summary>
    public enum ActionType
    {
        Unknown,
        TunnerRequest,
        MbrRequest,
        HttpRequest,
    }
}
