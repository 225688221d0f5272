/*
 * Internal display kinds, plus a generic interface that applies one to an ElmSharp EvasObject and
 * returns ErrorType.
 */
namespace Tizen.TV.Service.IoTPlayer
{
    internal enum DisplayType
    {
        Overlay,
        Surface,
        None,
    }

    internal interface IDisplayable<ErrorType>
    {
        ErrorType ApplyEvasDisplay(DisplayType type, ElmSharp.EvasObject evasObject);
    }
}
