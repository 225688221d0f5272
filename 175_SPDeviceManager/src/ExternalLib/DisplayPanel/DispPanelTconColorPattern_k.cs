/*
 * Names four panel colour patterns, with values fixed from 0 to 3.
 */
namespace SPDeviceManager.ExternalLib.DisplayPanel
{
    public enum DispPanelTconColorPattern_k {
        DISPPANEL_TCON_RED_PATTERN = 0,
        DISPPANEL_TCON_GREEN_PATTERN = 1,
        DISPPANEL_TCON_BLUE_PATTERN = 2,
        DISPPANEL_TCON_WHITE_PATTERN = 3,
    }

}
