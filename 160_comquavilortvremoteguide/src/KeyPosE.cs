/*
 * Key position identifiers, numbered implicitly from 0 (BackPlayback) to 11 (WheelVolume).
 */
namespace com.quavilor.tv.remoteguide
{
    public enum KeyPosE
    {
        BackPlayback,
        ColorOptionMultiviewRotation,
        Home,
        PowerVoice,
        Select,
        Ud,
        VolCh,
        WheelBack,
        WheelMute,
        WheelPower,
        WheelUi,
        WheelVolume
    }
}
