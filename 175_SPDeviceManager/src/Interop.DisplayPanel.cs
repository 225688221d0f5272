/*
 * Binds panel test-pattern and demura-data calls in libdisplay-panel.so, each mapped through
 * EntryPoint to a capi_ symbol with cdecl and an int status return, inside the nested DisplayPanel
 * class of the shared partial Interop.
 */
using System.Runtime.InteropServices;
using SPDeviceManager.ExternalLib.DisplayPanel;

static internal partial class Interop
{
  internal static class DisplayPanel
  {
    private const string name = "libdisplay-panel.so";
    /// <summary>
    /// EntryPoint separates the C# name from the native symbol, so the method may be renamed but
    /// the string must keep the exported name.
    /// </summary>
    [DllImport(name, EntryPoint = "capi_show_tcon_color_pattern", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int showTconColorPattern(DispPanelTconColorPattern_k pattern, uint level);

    /// <summary>
    /// bool marshals by default as a four-byte int, true as 1 and false as 0.
    /// </summary>
    [DllImport(name, EntryPoint = "capi_show_tcon_dot_pattern", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int showTconDotPattern(bool onOff);

    [DllImport(name, EntryPoint = "capi_show_tcon_dot_pattern_2", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int showTconDotPattern2(bool onOff);

    [DllImport(name, EntryPoint = "capi_set_tcon_demura_bypass", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int setTconDemuraBypass(bool onOff);

    /// <summary>
    /// file_name is marshaled as a null-terminated narrow string that lives only for the call.
    /// </summary>
    [DllImport(name, EntryPoint = "capi_write_tcon_demura_data", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int writeTconDemuraData(string file_name);

    [DllImport(name, EntryPoint = "capi_reload_tcon_demura_data", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int reloadTconDemuraData();

    [DllImport(name, EntryPoint = "capi_erase_tcon_demura_data", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int eraseTconDemuraData(int size);
  }
}
