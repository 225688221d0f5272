/*
 * Picture fit modes numbered 0 to 5; native SetDisplayMode takes an int.
 */
namespace Tizen.TV.Service.IoTPlayer
{
    public enum IoTPlayerDisplayMode
    {
        LetterBox,
        OriginSize,
        FullScreen,
        CroppedFull,
        OriginOrLetter,
        ROI,
    }
}
