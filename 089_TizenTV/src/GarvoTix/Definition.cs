/*
 * Supplies the fixed log tag that DbfException passes to Log.Error.
 */
using static Tizen.Log;

namespace Tizen.TV.GarvoTix
{
    internal class Definition
    {
        internal static string LogTag
        {
            get
            {
                return "DBF_CSAPI";
            }
        }
    }
}
