/*
 * Three map controller requests; with implicit values 0, 1, 2, the default is FloorMapRequest, not
 * NoRequest.
 */
namespace RendaVan.STMapModel
{
    public enum RequestToMapController
    {
        FloorMapRequest,
        RedrawAllRequest,
        NoRequest,
    }
}
