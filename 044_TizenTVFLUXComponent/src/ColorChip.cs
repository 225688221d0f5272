namespace Tizen.TV.FLUX.Component
{
    /// <summary>The theme's colour chips by name, as the components' Theme...ColorChip properties take them.</summary>
    public static class ColorChip
    {
        public const string CC_BG230 = "CC_BG230";
        public const string CC_BG1100 = "CC_BG1100";
        public const string CC_Basic180 = "CC_Basic180";
        public const string CC_Basic200 = "CC_Basic200";
        public const string CC_Basic270 = "CC_Basic270";
        public const string CC_Basic1100 = "CC_Basic1100";
    }
}
