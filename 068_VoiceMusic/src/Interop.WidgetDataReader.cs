/*
 * Reads widget data for a widget id from a library loaded by absolute path, reporting the outcome
 * as a Tizen ErrorCode.
 */
using System.Runtime.InteropServices;
using Tizen.Internals.Errors;
internal static partial class Interop
{
    internal static class WidgetDataReader
    {

        [DllImport(Libraries.WidgetDataReader, EntryPoint = "app_get_widgetdata")]
        internal static extern ErrorCode AppGetWidgetData(string widgetID, out string data);

    }
}
