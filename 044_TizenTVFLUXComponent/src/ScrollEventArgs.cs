namespace Tizen.TV.FLUX.Component
{
    /// <summary>A scroll area's content moved (ScrollView.ScrollEvent).</summary>
    public partial class ScrollEventArgs : global::System.EventArgs
    {
    }
}
