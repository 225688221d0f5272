/*
 * NUnit fixtures for the ClassLib, CommonFunctions and CompareManager types, with each test tagged
 * by a SPEC property naming the member it targets. CommonFunctionsTests and CompareManagerTests
 * each keep one static instance, created in OneTimeSetUp before any of their tests and dropped in
 * OneTimeTearDown after all of them. Each test feeds sample arguments to the member, discards what
 * comes back and ends with Assert.Pass, so a test can fail only if one of its calls throws.
 */
using NUnit.Framework;

namespace Tizen.TV.Service.CBCommon.Tests
{
    /// <summary>
    /// Neither the setup nor the teardown does anything here, and neither test calls into the
    /// library; both go straight to Assert.Pass.
    /// </summary>
    [TestFixture, Description("Tizen.TV.Service.CBCommon.ClassLib Class Test")]
    public class ClassLibTests
    {

        [OneTimeSetUp]
        public static void Init()
        {
        }

        [OneTimeTearDown]
        public static void Destroy()
        {
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.ClassLib.ClassLib C")]
        public static void ClassLib_Test()
        {
            Assert.Pass();
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.ClassLib.MyMethod M")]
        public static void MyMethod_Test()
        {
            Assert.Pass("MyMethod_Test");
        }
    }

    [TestFixture, Description("Tizen.TV.Service.CBCommon.CommonFunctions Class Test")]
    public class CommonFunctionsTests
    {
        /// <summary>
        /// Shared by every test in this fixture; the tests assume Init has run, since a null
        /// instance would make each call throw NullReferenceException.
        /// </summary>
        static CommonFunctions common;

        [OneTimeSetUp]
        public static void Init()
        {
            common = new CommonFunctions();
        }

        [OneTimeTearDown]
        public static void Destroy()
        {
            if (common != null)
            {
                // Only drops the reference so the instance can be collected; nothing is disposed.
                common = null;
            }
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CommonFunctions.CommonFunctions C")]
        public static void CommonFunctions_Test()
        {
            Assert.Pass();
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CommonFunctions.GCD M")]
        public static void GCD_Test()
        {
            common.GCD(4, 26);
            Assert.Pass("GCD_Test");
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CommonFunctions.TizenToDotnetLocale M")]
        public static void TizenToDotnetLocale_Test()
        {
            // Nine Tizen-style locale strings: most are a two-letter language and two-letter
            // region joined by an underscore, while ckb_I and kok_I have a three-letter language
            // and a one-letter region.
            common.TizenToDotnetLocale("az_AZ");
            common.TizenToDotnetLocale("bs_BA");
            common.TizenToDotnetLocale("ckb_I");
            common.TizenToDotnetLocale("kok_I");
            common.TizenToDotnetLocale("sr_RS");
            common.TizenToDotnetLocale("uz_UZ");
            common.TizenToDotnetLocale("pa_PK");
            common.TizenToDotnetLocale("ha_NG");
            common.TizenToDotnetLocale("ku_TR");
            Assert.Pass("TizenToDotnetLocale_Test");
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CommonFunctions.GetAPPVersion M")]
        public static void GetAPPVersion_Test()
        {
            common.GetAPPVersion("com.quavilor.tv.ContentsBrowser");
            Assert.Pass("GetAPPVersion_Test");
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CommonFunctions.IsSafeToKidKOR M")]
        public static void IsSafeToKidKOR_Test()
        {
            // Two Korean rating strings, "19" and "6", are checked one after the other.
            common.IsSafeToKidKOR("19");
            common.IsSafeToKidKOR("6");
            Assert.Pass("IsSafeToKidKOR_Test");
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CommonFunctions.IsSafeToKidINDIA M")]
        public static void IsSafeToKidINDIA_Test()
        {
            // Four India certificate labels, U, U/A, S and A, are each paired with the same second
            // argument 5, so only the label changes between calls.
            common.IsSafeToKidINDIA("U", 5);
            common.IsSafeToKidINDIA("U/A", 5);
            common.IsSafeToKidINDIA("S", 5);
            common.IsSafeToKidINDIA("A", 5);
            Assert.Pass("IsSafeToKidINDIA_Test");
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CommonFunctions.ParseEUContentsRating M")]
        public static void ParseEUContentsRating_Test()
        {
            // Six rating strings in different shapes: a number with a letter suffix, a letter
            // prefix with a number, plain letters, and an FSK:19 form with a colon separator.
            common.ParseEUContentsRating("12A");
            common.ParseEUContentsRating("R18");
            common.ParseEUContentsRating("PG");
            common.ParseEUContentsRating("U");
            common.ParseEUContentsRating("FSK:19");
            common.ParseEUContentsRating("T");
            Assert.Pass("ParseEUContentsRating_Test");
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CommonFunctions.IsSafeToKidEU M")]
        public static void IsSafeToKidEU_Test()
        {
            common.IsSafeToKidEU("18", 5);
            Assert.Pass("IsSafeToKidEU_Test");
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CommonFunctions.ConvertLocalTime M")]
        public static void ConvertLocalTime_Test()
        {
            common.ConvertLocalTime("161795462");
            Assert.Pass("ConvertLocalTime_Test");
        }
    }

    [TestFixture, Description("Tizen.TV.Service.CBCommon.CompareManager Class Test")]
    public class CompareManagerTests
    {
        /// <summary>
        /// Same lifetime as the CommonFunctions instance above: built once in Init, shared by all
        /// tests here, cleared in Destroy.
        /// </summary>
        static CompareManager compare;

        [OneTimeSetUp]
        public static void Init()
        {
            compare = new CompareManager();
        }

        [OneTimeTearDown]
        public static void Destroy()
        {
            if (compare != null)
            {
                compare = null;
            }
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CompareManager.CompareManager C")]
        public static void CompareManager_Test()
        {
            Assert.Pass();
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CompareManager.Level M")]
        public static void Level_Test()
        {
            // One call has LiveTV as the first argument and three have TVPLUS, and each TVPLUS
            // call uses a different second string.
            compare.Level("LiveTV", "SID_FREE_M_FREE");
            compare.Level("TVPLUS", "COM_SID_FREE_SUBSCRIPTION");
            compare.Level("TVPLUS", "Free");
            compare.Level("TVPLUS", "Rent");
            Assert.Pass("GCD_Test");
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CompareManager.CompAppName M")]
        public static void CompAppName_Test()
        {
            // The first call passes two different names and the second passes the same name twice,
            // so both the unequal and the equal case run.
            compare.CompAppName("Free Movie", "Comedy");
            compare.CompAppName("Free Movie", "Free Movie");
            Assert.Pass();
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CompareManager.TranQuality M")]
        public static void TranQuality_Test()
        {
            // Four quality labels, HD+, HD, UHD and SD, each passed on its own.
            compare.TranQuality("HD+");
            compare.TranQuality("HD");
            compare.TranQuality("UHD");
            compare.TranQuality("SD");
            Assert.Pass();
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CompareManager.Rule_2 M")]
        public static void Rule_2_Test()
        {
            compare.Rule_2("Kingdom", "Stranger");
            Assert.Pass();
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CompareManager.Rule_4 M")]
        public static void Rule_4_Test()
        {
            // Four numeric strings followed by two name strings, in that order.
            compare.Rule_4("32", "57", "10", "26", "Bookmark", "Netifix");
            Assert.Pass();
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CompareManager.Rule_5 M")]
        public static void Rule_5_Test()
        {
            // Three cases: prices 1.99 and 2.99 differ; prices 2.99 and 2.99 match with the same
            // quality SD+; prices match again but qualities SD and HD differ.
            compare.Rule_5(1.99, 2.99, "SD", "HD", "Bookmark", "Netifix");
            compare.Rule_5(2.99, 2.99, "SD+", "SD+", "Bookmark", "Netifix");
            compare.Rule_5(2.99, 2.99, "SD", "HD", "Bookmark", "Netifix");
            Assert.Pass();
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CompareManager.Compare M")]
        public static void Compare_Test()
        {
            // LiveTV is compared with itself, with TVPLUS, and with Rent.
            compare.Compare("LiveTV", "LiveTV");
            compare.Compare("LiveTV", "TVPLUS");
            compare.Compare("LiveTV", "Rent");
            Assert.Pass();
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CompareManager.PlayLongerTTS M")]
        public static void PlayLongerTTS_Test()
        {
            compare.PlayLongerTTS("KR", "TVPLUS");
            Assert.Pass();
        }
    }
}
