/*
 * Supplies the constant log tag that DbfException passes to Log.Error.
 */
using Tizen.TV.GarvoTix;

namespace Tizen.TV.GarvoTix
{
    internal class Definition
    {
        internal static string LogTag { get { return "DBF_CSAPI"; } }
    };
}
