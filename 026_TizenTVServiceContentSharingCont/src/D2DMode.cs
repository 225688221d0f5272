/*
 * Names the device-to-device transfer modes: none, socket or client.
 */
namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public enum D2DMode
    {
        None,
        Socket,
        Client
    }
}
