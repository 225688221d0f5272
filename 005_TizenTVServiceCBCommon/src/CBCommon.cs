/*
 * Runs the CommonFunctions and CompareManager helpers on fixed sample inputs, and provides the
 * logging entry point that those helpers call. MyMethod creates one instance of each helper class,
 * calls their methods in sequence, discards every result and returns a constant greeting.
 * CBLog.Log is called throughout the library, but its body is empty, so those calls have no
 * observable effect beyond evaluating their arguments.
 */
using System.Runtime.CompilerServices;
using Tizen.Applications;

namespace Tizen.TV.Service.CBCommon
{
    public class ClassLib
    {
        /// <summary>
        /// Nothing here catches exceptions. Inputs such as a non-numeric time string for
        /// ConvertLocalTime or non-numeric source ids for Rule_4 would throw out of MyMethod
        /// instead of reaching the return.
        /// </summary>
        public string MyMethod()
        {
            CBLog.Log("TEST NEW VERSION");

            //시험 1
            CommonFunctions cf = new CommonFunctions();

            cf.GCD(4, 26);
            cf.GetAPPVersion("com.quavilor.tv.ContentsBrowser");
            cf.TizenToDotnetLocale("az_AZ");
            cf.TizenToDotnetLocale("bs_BA");
            cf.TizenToDotnetLocale("ckb_I");
            cf.TizenToDotnetLocale("kok_I");
            cf.TizenToDotnetLocale("sr_RS");
            cf.TizenToDotnetLocale("uz_UZ");
            cf.TizenToDotnetLocale("pa_PK");
            cf.TizenToDotnetLocale("ha_NG");
            cf.TizenToDotnetLocale("ku_TR");
            cf.IsSafeToKidKOR("19");
            cf.IsSafeToKidKOR("6");
            cf.IsSafeToKidINDIA("U", 5);
            cf.IsSafeToKidINDIA("U/A", 5);
            cf.IsSafeToKidINDIA("S", 5);
            cf.IsSafeToKidINDIA("A", 5);
            cf.ParseEUContentsRating("12A");
            cf.ParseEUContentsRating("R18");
            cf.ParseEUContentsRating("PG");
            cf.ParseEUContentsRating("U");
            cf.ParseEUContentsRating("FSK:19");
            cf.ParseEUContentsRating("T");
            cf.IsSafeToKidEU("18", 5);
            cf.ConvertLocalTime("161795462");

            CompareManager cm = new CompareManager();
            cm.Level("LiveTV", "SID_FREE_M_FREE");
            cm.Level("TVPLUS", "COM_SID_FREE_SUBSCRIPTION");
            cm.Level("TVPLUS", "Free");
            cm.Level("TVPLUS", "Rent");
            cm.CompAppName("Free Movie", "Comedy");
            cm.CompAppName("Free Movie", "Free Movie");
            cm.TranQuality("HD+");
            cm.TranQuality("HD");
            cm.TranQuality("UHD");
            cm.TranQuality("SD");
            cm.Rule_2("Kingdom", "Stranger");
            cm.Rule_4("32", "57", "10", "26", "Bookmark", "Netifix");
            cm.Rule_5(1.99, 2.99, "SD", "HD", "Bookmark", "Netifix");
            cm.Rule_5(2.99, 2.99, "SD+", "SD+", "Bookmark", "Netifix");
            cm.Rule_5(2.99, 2.99, "SD", "HD", "Bookmark", "Netifix");
            cm.Compare("LiveTV", "LiveTV");
            cm.Compare("LiveTV", "TVPLUS");
            cm.Compare("LiveTV", "Rent");
            cm.PlayLongerTTS("KR", "TVPLUS");

            return "Hello, Tizen Library!!!";
        }
    }

    public static class CBLog // 로그 생성 class
    {
        private const string tag = "CBUT";
        /// <summary>
        /// The three caller attributes make C# fill in the calling file path, member name and line
        /// number at each call site, so callers pass only the text or nothing at all.
        /// </summary>
        public static void Log(string text = "",    // Default value for text is empty
                       string TAG = tag,            // Default value for tag is tag
                       [CallerFilePath] string file = "",
                       [CallerMemberName] string member = "",
                       [CallerLineNumber] int line = 0)
        {
        }
    }
}
