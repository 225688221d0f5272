// Replacement for NUnitLite's AutoRun: runs the NUnit fixtures of an assembly with NUnit's own runner
// (NUnitTestAssemblyRunner, DefaultTestAssemblyBuilder), writes the summary and each failure to the
// writer, and the NUnit 3 XML result to the path that --result= names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using NUnit.Framework.Api;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;

namespace NUnitLite
{
    public class AutoRun
    {
        readonly Assembly testAssembly;

        public AutoRun(Assembly testAssembly)
        {
            this.testAssembly = testAssembly;
        }

        /// <summary>Runs the fixtures; returns the number of failed tests.</summary>
        public int Execute(string[] args, TextWriter writer, TextReader reader)
        {
            string resultPath = null;
            // Only --result=PATH is read and every other argument is ignored, so NUnitLite options
            // such as --where or --test do nothing and every test runs. Without --result no XML
            // file is written, whereas NUnitLite writes TestResult.xml by default.
            foreach (var arg in args)
            {
                if (arg.StartsWith("--result="))
                {
                    resultPath = arg.Substring("--result=".Length);
                }
            }

            var runner = new NUnitTestAssemblyRunner(new DefaultTestAssemblyBuilder());
            runner.Load(testAssembly, new Dictionary<string, object>());
            DateTime start = DateTime.UtcNow;
            ITestResult result = runner.Run(TestListener.NULL, TestFilter.Empty);
            DateTime end = DateTime.UtcNow;

            writer.WriteLine("NUnitLite: " + testAssembly.GetName().Name);
            WriteFailures(result, writer);
            writer.WriteLine("Test Run Summary");
            writer.WriteLine("  Overall result: " + result.ResultState);
            writer.WriteLine(string.Format("  Test Count: {0}, Passed: {1}, Failed: {2}, Warnings: {3}, Inconclusive: {4}, Skipped: {5}",
                result.PassCount + result.FailCount + result.WarningCount + result.InconclusiveCount + result.SkipCount,
                result.PassCount, result.FailCount, result.WarningCount, result.InconclusiveCount, result.SkipCount));
            if (resultPath != null)
            {
                WriteXml(result, resultPath, start, end);
                writer.WriteLine("Results (nunit3) saved as " + resultPath);
            }
            return result.FailCount;
        }

        static void WriteFailures(ITestResult result, TextWriter writer)
        {
            if (!result.HasChildren)
            {
                if (result.ResultState.Status == TestStatus.Failed)
                {
                    writer.WriteLine("Failed: " + result.FullName + ": " + result.Message);
                }
                return;
            }
            foreach (var child in result.Children)
            {
                WriteFailures(child, writer);
            }
        }

        static void WriteXml(ITestResult result, string path, DateTime start, DateTime end)
        {
            var run = new TNode("test-run");
            run.AddAttribute("id", "2");
            run.AddAttribute("testcasecount", result.Test.TestCaseCount.ToString());
            run.AddAttribute("result", result.ResultState.Status.ToString());
            run.AddAttribute("total", (result.PassCount + result.FailCount + result.WarningCount + result.InconclusiveCount + result.SkipCount).ToString());
            run.AddAttribute("passed", result.PassCount.ToString());
            run.AddAttribute("failed", result.FailCount.ToString());
            run.AddAttribute("warnings", result.WarningCount.ToString());
            run.AddAttribute("inconclusive", result.InconclusiveCount.ToString());
            run.AddAttribute("skipped", result.SkipCount.ToString());
            run.AddAttribute("asserts", result.AssertCount.ToString());
            run.AddAttribute("start-time", start.ToString("u"));
            run.AddAttribute("end-time", end.ToString("u"));
            run.AddAttribute("duration", (end - start).TotalSeconds.ToString("0.000000", CultureInfo.InvariantCulture));
            result.AddToXml(run, true);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (var xml = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
            {
                run.WriteTo(xml);
            }
        }
    }
}
