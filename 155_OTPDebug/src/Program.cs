using System;
using System.Collections.Generic;
using System.IO;

namespace OTPDebug
{
    /// <summary>
    /// The start of the channel-scan analyser: reads the scan log named by the argument "log"
    /// (oldest line first), hands it to CS201 with the oldest line on top of the stack, and prints
    /// the result.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string logFile = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "log")
                {
                    logFile = args[i + 1];
                }
            }
            if (logFile == null || !File.Exists(logFile))
            {
                Logger.Error("no scan log: log=<file>");
                return 1;
            }

            string[] lines = File.ReadAllLines(logFile);
            Stack<string> stackLog = new Stack<string>();
            for (int i = lines.Length - 1; i >= 0; i--)
            {
                stackLog.Push(lines[i]);
            }

            CS201 cs201 = new CS201();
            cs201.Generate(stackLog);
            Console.Write(cs201.Result());
            return 0;
        }
    }
}
