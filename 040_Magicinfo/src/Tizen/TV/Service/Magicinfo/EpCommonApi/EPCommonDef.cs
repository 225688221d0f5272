/*
 * Holds the log tag that the EpCommonApi classes in these files pass to every Log call.
 */
namespace Tizen.TV.Service.Magicinfo.EpCommonApi
{
    public class EPCommonDef
    {
        public EPCommonDef()
        {

        }
        public static string LogTag = "ep-common-api-cs";
    }

}
