/*
 * Transfer workers report per-content completion, overall finish and errors through this callback
 * contract; SocketServer relays each call to its listeners.
 */
using Tizen.TV.Service.ContentSharing.Resolver;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.D2DSocket
{
    public interface ISocketListener
    {
        void OnCompleteByContents(ContentProviderEventArgs args);
        void OnFinished(ContentProviderEventArgs args);
        void OnError(ContentProviderEventArgs args);
    }
}
