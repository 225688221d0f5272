/*
 * SEND or RECEIVE picks the transfer direction; NONE is the handler's starting placeholder.
 */
namespace Tizen.TV.Service.ContentSharing.ContentProvider.D2DSocket
{
    public enum SocketType
    {
        SEND,
        RECEIVE,
        NONE
    }
}
