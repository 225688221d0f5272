/*
 * NUnit fixture for the CBLog logger with empty one-time setup and teardown; its single test calls
 * no logger code and passes through Assert.Pass.
 */
using NUnit.Framework;

namespace Tizen.TV.Service.CBLogger.Tests
{
    [TestFixture, Description("Tizen.TV.Service.CBCommon.CBLog Class Test")]
    public class CBLogTests
    {
        [OneTimeSetUp]
        public static void Init()
        {
        }

        [OneTimeTearDown]
        public static void Destroy()
        {
        }

        [Test, Description(""), Property ("SPEC", "Tizen.TV.Service.CBCommon.CBLog.Log M")]
        public static void Log_Test()
        {
            Assert.Pass("Log_Test");
        }
    }
}
