namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Names of the FLUX theme's colour chips (CC_), colour presets (CP_) and component presets
    /// (C_) as constants; each value is its name.
    /// </summary>
    public static class Const
    {
        public const string CC_Basic1100 = "CC_Basic1100";
        public const string CC_Basic180 = "CC_Basic180";
        public const string CP_Plane110 = "CP_Plane110";
        public const string CP_Info170 = "CP_Info170";
        public const string C_ButtonBasicIcon_01 = "C_ButtonBasicIcon_01";
        public const string C_TooltipSingleLine_01 = "C_TooltipSingleLine_01";
    }
}
