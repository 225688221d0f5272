namespace Tizen.TV.Broadcast.TVService.Types
{
    public enum PictureSizeType
    {
        P16x9 = 0,
        // The size's upper bound: no picture size (the picture-size component, 013, starts from it).
        Sizemax = 100,
    }

    public enum Rotation
    {
    }

    public enum ZoomSharingAvailableType
    {
        ZoomSharingNotAvailable = 0
    }
}
