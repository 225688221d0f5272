/*
 * Links local schedule files to the st* program tree, and both methods log and return without
 * reading their inputs.
 */
namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class UIScheduleWrapper
    {
        /// <summary>
        /// Writes two log lines, one here and one from the stProgram constructor.
        /// </summary>
        public static stProgram readLocalScheduleData(MIFileIndicator file)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
            stProgram retVal = new stProgram();
            return retVal;
        }

        /// <summary>
        /// Returns true, while prog and xml keep their incoming values.
        /// </summary>
        public static bool createXMLInterface(ref stProgram prog, string filepath, ref string xml, write_location mode)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
            return true;
        }
    }
}
