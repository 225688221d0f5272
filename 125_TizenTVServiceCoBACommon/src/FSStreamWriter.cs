/*
 * Writes a new copy of a file kept as a pair, filename.1 and filename.2, overwriting whichever
 * copy is older or incomplete so the other stays readable by FSStreamReader. The constructor reads
 * the version lines of the existing copies and picks the target. It truncates the target with
 * FileMode.Create and writes version+1 as its first line, and WriteLine then appends data lines.
 * Only Dispose writes the MAGIC_KEY line that marks the copy complete and flushes it to disk. A
 * writer that is never disposed leaves a copy the reader scores -1 when both copies exist.
 */
using System.IO;
using System.Linq;
using System.Globalization;
using System;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSStreamWriter : IDisposable
    {
        /// <summary>
        /// Marker appended as the final line by Dispose; both classes treat a copy whose last line
        /// lacks it as incomplete, and a data line containing it reads back as an empty line or as
        /// end of data.
        /// </summary>
        public const string MAGIC_KEY = "EOFCOBA";

        /// <summary>
        /// stream1 and stream2 are only used while reading the existing copies' versions; stream is
        /// the target copy that writer wraps.
        /// </summary>
        Stream stream1 = null;
        Stream stream2 = null;
        Stream stream = null;
        StreamWriter writer = null;
        /// <summary>
        /// Version written as the first line of the new copy, one above the newest existing copy.
        /// </summary>
        int version = 0;
        /// <summary>
        /// Base filename, kept for the log message in Dispose.
        /// </summary>
        String name = "";

        public FSStreamWriter(String filename)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            FileInfo fileInfo1 = new FileInfo(filename + ".1");
            FileInfo fileInfo2 = new FileInfo(filename + ".2");

            name = filename;

            // With both copies present, a parse failure below is only logged and leaves that
            // copy's version at 0, while a missing marker sets it to -1.
            if (fileInfo1.Exists && fileInfo2.Exists)
            {
                int fileInfo1Version = 0;
                int fileInfo2Version = 0;
                StreamReader reader = null;
                StreamReader readerInfo2 = null;

                FSLogger.DebugC(".");

                using (stream1 = File.Open(filename + ".1", FileMode.Open))
                {
                    try
                    {
                        using (reader = new StreamReader(stream1))
                        {
                            fileInfo1Version = int.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        }

                        var lastLine1 = File.ReadLines(filename + ".1").Last();
                        if (!(lastLine1.Contains(MAGIC_KEY)))
                        {
                            fileInfo1Version = -1;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Message:%s1", e.Message);
                    }
                    stream1.Dispose();
                    stream1.Close();
                }

                using (stream2 = File.Open(filename + ".2", FileMode.Open))
                {
                    try
                    {
                        using (readerInfo2 = new StreamReader(stream2))
                        {
                            fileInfo2Version = int.Parse(readerInfo2.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        }

                        var lastLine2 = File.ReadLines(filename + ".2").Last();
                        if (!(lastLine2.Contains(MAGIC_KEY)))
                        {
                            fileInfo2Version = -1;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Message:%s1", e.Message);
                    }
                    stream2.Dispose();
                    stream2.Close();
                }

                // The copy with the higher version is kept and the other is overwritten. Take .1
                // at 5 with its marker and .2 at 4: version 6 is written into .2. If that write
                // stops before the marker, .2 scores -1, so the next writer again targets .2 with
                // version 6 and .1 stays intact. Ties write to .1.
                if (fileInfo1Version > fileInfo2Version)
                {
                    version = fileInfo1Version + 1;
                    stream = File.Open(filename + ".2", FileMode.Create);
                    FSLogger.DebugC(".");
                }
                else
                {
                    version = fileInfo2Version + 1;
                    stream = File.Open(filename + ".1", FileMode.Create);
                    FSLogger.DebugC(".");
                }

                writer = new StreamWriter(stream);
                writer.WriteLine(version);
            }
            else
            {
                StreamReader reader = null;
                String filename2 = "";

                // With one copy present, its version is read without a marker check and the other
                // name becomes the target; with neither, .1 is created with version 0.
                if (fileInfo1.Exists)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                    filename2 = filename + ".2";
                    FSLogger.DebugC(".");
                }
                else if (fileInfo2.Exists)
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                    filename2 = filename + ".1";
                    FSLogger.DebugC(".");
                }
                else
                {
                    filename2 = filename + ".1";
                }

                if (stream != null)
                {
                    try
                    {
                        using (reader = new StreamReader(stream))
                        {
                            // A lone .1 holding version 3 gives version 4 written to .2; an
                            // unparsable version line leaves version at 0.
                            version = int.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture) + 1;

                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Message:%s1", e.Message);
                    }
                    stream.Dispose();
                }

                stream = File.Open(filename2, FileMode.Create);
                FSLogger.DebugC(" Create:%s1", filename2);
                writer = new StreamWriter(stream);
                writer.WriteLine(version);
            }
        }

        /// <summary>
        /// Appends one line after the version line; nothing marks the copy complete until Dispose.
        /// </summary>
        public void WriteLine(String value)
        {
            writer.WriteLine(value);
        }

        #region IDisposable Support
        private bool disposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {

                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// The order matters: the marker is written, the StreamWriter buffer is pushed into the
        /// FileStream, and Flush(true) sends it to storage. All of this happens before the handles
        /// close, so the finished copy, marker included, is on disk when the next reader or writer
        /// compares versions.
        /// </summary>
        public void Dispose()
        {
            try
            {
                writer?.WriteLine(MAGIC_KEY);
                FSLogger.DebugC("Dispose : %s1", name);

                if (writer != null)
                {
                    FSLogger.DebugC(".");
                    writer.Flush();
                    if (writer.BaseStream is FileStream)
                    {
                        FSLogger.DebugC("Flush");
                        (writer.BaseStream as FileStream).Flush(true);
                    }
                }

                if (stream != null)
                {
                    if (stream is FileStream)
                    {
                        (stream as FileStream).Flush(true);
                    }
                }
                stream?.Flush();

                writer?.Dispose();
                stream?.Dispose();

                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
                // Exceptions from the steps above are logged rather than rethrown; if one occurs
                // before the marker is written, the copy stays incomplete.
                FSLogger.Error(e);
            }
        }
        #endregion
    }
}
