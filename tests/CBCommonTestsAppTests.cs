/*
 * Runs program 072, whose 21 NUnit fixtures must all pass, and checks both its logged summary and
 * its XML result.
 */
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    public class CBCommonTestsAppTests
    {
        [Fact]
        public void RunsTheFixturesThroughNUnitAndWritesTheXmlResult()
        {
            // The program names its result after its assembly's manifest module.
            const string result = "/tmp/072_Tizen.xml";
            // Deleted first so that a result left by an earlier run cannot satisfy the checks.
            File.Delete(result);

            var run = Run.Start("072", new string[0]);

            Assert.Contains("Test Count: 21, Passed: 21, Failed: 0", run.Err);
            var testRun = XDocument.Load(result).Root;
            Assert.Equal("test-run", testRun.Name.LocalName);
            Assert.Equal("Passed", testRun.Attribute("result").Value);
            Assert.Equal("21", testRun.Attribute("passed").Value);
        }
    }
}
