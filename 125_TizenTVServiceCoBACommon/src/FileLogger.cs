/*
 * Writes log events as formatted text lines to a file. The constructor picks and opens the file
 * once. Print formats each event and appends it under a lock on the writer, flushing in batches.
 * If no file could be opened, Print does nothing.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    class FileLogger : FSLogger.IInternalLogger
    {
        StreamWriter logwriter = null;
        int flushcount = 0;

        public FileLogger(string file)
        {
            string realFilename = file;

            // When this marker file exists, output goes instead to the first unused numbered file
            // in /var/tmp. For example, a path ending in svc gives /var/tmp/svc.0.txt, or
            // svc.1.txt if that file already exists.
            if (File.Exists("/home/owner/share/historylog"))
            {
                string temp = file;
                var filename = temp.Split(new char[] { '/' });

                if (filename.Count() > 0)
                {
                    temp = filename[filename.Count() - 1];
                }
                
                for (int i = 0; ; i++)
                {
                    realFilename = string.Format("/var/tmp/{0}.{1}.txt", temp, i);
                    if (File.Exists(realFilename) == false)
                    {
                        break;
                    }
                }
            }
            
            // Makes up to 10 attempts, and FileMode.Create truncates an existing file. After
            // failed attempt i, the next attempt uses the original file name with i appended, not
            // the /var/tmp name. If all attempts fail, logwriter stays null.
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    logwriter = new StreamWriter(File.Open(
                        realFilename, FileMode.Create,
                        FileAccess.ReadWrite,
                        FileShare.Read));
                    logwriter.AutoFlush = false;
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    logwriter = null;
                    realFilename = file + i;
                    continue;
                }

                break;
            }
        }

        public void Print(FSLogger.LogEvent ev)
        {
            if (logwriter == null)
            {
                return;
            }
            try
            {
                var tmpWait = TimeSpan.FromMilliseconds(500);

                // If the lock is not taken within 500 ms, the event is dropped without any log.
                if (Monitor.TryEnter(logwriter, tmpWait))
                {
                    try
                    {
                        string file = ev.file.Split(new char[] { '\\', '/' }).Last();
                        StringBuilder sb = new StringBuilder(FSLogger.MAX_STR_BUFFER);
                       
                        // Fields are padded to fixed widths, and the message is cut at its first
                        // NUL character.
                        sb.AppendFormat("NS{0, 10}, T{1, 3} {2,-30}: {3,-20} ({4,5}) {5} {6}",
                                        ev.time.ToString(), ev.threadId.ToString(), file, ev.func, ev.line.ToString(),
                                        ev.level.ToString(), ev.s.Split(new char[] {'\0'})[0]);

                        flushcount++;
                        logwriter.WriteLine(sb.ToString());
                        // flushcount is raised before this check, so the writer is flushed after
                        // every 11th line; up to 10 lines can remain unflushed.
                        if (flushcount > 10)
                        {
                            logwriter.Flush();
                            flushcount = 0;
                        }
                    }
                    finally
                    {
                        Monitor.Exit(logwriter);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Can't write : %s1", 9999999, 9999999, 9999999, 9999999, 9999999, e.Message);
            }
        }
    }

}
