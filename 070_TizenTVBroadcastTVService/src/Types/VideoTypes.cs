namespace Tizen.TV.Broadcast.TVService.Types
{
    public enum PictureSizeType
    {
        P16x9 = 0
    }

    public enum Rotation
    {
    }

    public enum ZoomSharingAvailableType
    {
        ZoomSharingNotAvailable = 0
    }
}
