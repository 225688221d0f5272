namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>The name the Edenview home video (116) gives a listener of the TV service's signals.</summary>
    public interface ITvsSignalEventListener : ITvsSignalListener
    {
    }
}
