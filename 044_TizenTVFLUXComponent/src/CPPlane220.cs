namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The plane colour preset "CP_Plane220" (UIPlate's default plane colour) as a class that
    /// apps derive their own colour presets from, setting the chips of the states they change.
    /// </summary>
    public partial class CPPlane220 : ColorPreset
    {
    }
}
