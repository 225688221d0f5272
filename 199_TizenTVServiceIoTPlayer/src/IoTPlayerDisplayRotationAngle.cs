namespace Tizen.TV.Service.IoTPlayer
{
    /// <summary>
    /// Members are indices, not degrees: DisplayAngle90 is 1 and DisplayAngle270 is 3.
    /// </summary>
    public enum IoTPlayerDisplayRotationAngle
    {
        DisplayAngle0,
        DisplayAngle90,
        DisplayAngle180,
        DisplayAngle270
    }
}
