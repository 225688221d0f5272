/*
 * Builds the package path of the color table JSON under res/images/ and hands it to
 * ColorChipTable.Instance to reload the chips. The method is static, so it runs without the
 * singleton instance.
 */
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Com.Quavilor.TV.AmbientFTE.Common
{
    // Singleton
    class ColorChipManager : Singleton<ColorChipManager>
    {
        public static void RegisterColorChip()
        {
            string colorTablePath = AmbientFTEUtil.GetResourcePath("res/images/",
                "Lifestyle_custom_colortable_2023.json");
            FSLogger.Info("colorTable Path : " + colorTablePath);
            ColorChipTable.Instance.UpdateColorChipTable(colorTablePath);
        }
    }
}
