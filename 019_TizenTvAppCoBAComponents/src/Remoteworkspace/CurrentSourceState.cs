// Written for the remote workspace tile (CompRemoteworkspaceElement), which names it and holds no
// copy of it.
namespace Tizen.Tv.App.CoBA.Components.Remoteworkspace
{
    /// <summary>
    /// Whether the tile's source is the one on screen: None = not known yet (Update asks the
    /// current source monitor), Current, NotCurrent.
    /// </summary>
    public enum CurrentSourceState
    {
        None,
        Current,
        NotCurrent,
    }
}
