/*
 * Opens the newer complete copy of a file kept as a pair, filename.1 and filename.2, as written by
 * FSStreamWriter, and reads it line by line. Each copy starts with an integer version line and
 * counts as complete only when its last line contains FSStreamWriter.MAGIC_KEY. The constructor
 * compares the two copies and opens one of them. It leaves the reader just after the version line
 * and holds the stream open until Dispose. EndOfStream peeks one line into a shared cache that the
 * next ReadLine returns, so callers alternate the two calls. The marker line reads back as end of
 * data.
 */
using System.IO;
using System.Linq;
using System.Globalization;
using System;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSStreamReader : IDisposable
    {
        Stream stream = null;
        StreamReader reader = null;
        /// <summary>
        /// Version parsed from the first line of the opened copy; it stays at its earlier value if
        /// that line does not parse.
        /// </summary>
        int version = 0;

        /// <summary>
        /// One-line lookahead filled by EndOfStream and drained by ReadLine; an empty string means
        /// nothing is held.
        /// </summary>
        String cache = "";

        public FSStreamReader(String filename)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            FileInfo fileInfo1 = new FileInfo(filename + ".1");
            FileInfo fileInfo2 = new FileInfo(filename + ".2");

            // With both copies present, each gets a score from its version line. A copy whose
            // version line doesn't parse, or whose last line lacks the marker, scores -1, so an
            // interrupted write loses to the older complete copy.
            if (fileInfo1.Exists && fileInfo2.Exists)
            {
                Stream stream1 = null;
                Stream stream2 = null;
                StreamReader readerInfo1 = null;
                StreamReader readerInfo2 = null;

                int fileInfo1Version = 0;
                int fileInfo2Version = 0;

                try
                {
                    using (stream1 = File.Open(filename + ".1", FileMode.Open))
                    {
                        using (readerInfo1 = new StreamReader(stream1))
                        {
                            fileInfo1Version = int.Parse(readerInfo1.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Message:%s1", e.Message);
                    fileInfo1Version = -1;
                }

                try
                {
                    // Only copies whose version parsed are checked for the trailing marker; a
                    // failure here is logged and leaves the parsed version in place.
                    if (fileInfo1Version >= 0)
                    {
                        var lastLine1 = File.ReadLines(filename + ".1").Last();
                        if (!(lastLine1.Contains(FSStreamWriter.MAGIC_KEY)))
                        {
                            fileInfo1Version = -1;
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }

                try
                {
                    using (stream2 = File.Open(filename + ".2", FileMode.Open))
                    {
                        using (readerInfo2 = new StreamReader(stream2))
                        {
                            fileInfo2Version = int.Parse(readerInfo2.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Message:%s1", e.Message);
                    fileInfo2Version = -1;
                }

                try
                {
                    if (fileInfo2Version >= 0)
                    {
                        var lastLine2 = File.ReadLines(filename + ".2").Last();
                        if (!(lastLine2.Contains(FSStreamWriter.MAGIC_KEY)))
                        {
                            fileInfo2Version = -1;
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }

                FSLogger.DebugC("Version %d1 / %d2 : %s1", fileInfo1Version, fileInfo2Version, filename);

                // Ties go to .2: versions 7 and 7, or both -1, open .2, while 8 against 7 opens
                // .1.
                if (fileInfo1Version > fileInfo2Version)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                    version = fileInfo1Version;
                }
                else
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                    version = fileInfo2Version;
                }
                reader = new StreamReader(stream);

                try
                {
                    // Reading the version line again moves the reader past it, so ReadLine starts
                    // at the data, and replaces the score with the file's own number.
                    version = int.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
            else
            {
                // With only one copy present it is opened without the marker check; with neither,
                // opening .1 with FileMode.Open throws FileNotFoundException out of the
                // constructor.
                if (fileInfo1.Exists)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                }
                else if (fileInfo2.Exists)
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                }
                else
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                }

                reader = new StreamReader(stream);

                try
                {
                    version = int.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// Reports end when the reader is exhausted or when the next line holds the marker;
        /// otherwise the line it had to read stays in cache for the following ReadLine.
        /// </summary>
        public bool EndOfStream()
        {
            bool eos = reader.EndOfStream;
            if (eos)
            {
                return true;
            }
            else
            {
                if (!string.IsNullOrEmpty(cache))
                {
                    // A second call with no ReadLine in between would overwrite a line not yet
                    // returned, so it throws instead.
                    throw new Exception("Please check whetner this function is called twice");
                }
                cache = reader.ReadLine();
                if (cache?.Contains(FSStreamWriter.MAGIC_KEY) ?? false)
                {
                    return true;
                }
                return reader.EndOfStream;
            }
        }

        /// <summary>
        /// Returns the cached line if EndOfStream peeked one, else reads a fresh line; the marker
        /// line comes back as an empty string and the end of the stream as null.
        /// </summary>
        public String ReadLine()
        {
            String ret = "";
            if (!string.IsNullOrEmpty(cache))
            {
                ret = cache;
                cache = "";
            }
            else
            {
                ret = reader.ReadLine();
            }

            if (ret?.Contains(FSStreamWriter.MAGIC_KEY) ?? false)
            {
                return "";
            }

            return ret;
        }

        /// <summary>
        /// Reads the rest from the underlying reader with every MAGIC_KEY occurrence removed, so
        /// the marker line leaves only its line break; a line already peeked into cache isn't part
        /// of the result.
        /// </summary>
        public String ReadToEnd()
        {
            String ret = reader.ReadToEnd();
            ret = ret.Replace(FSStreamWriter.MAGIC_KEY, "");

            return ret;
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
        /// Closes the reader, then the stream it wraps; Dispose(bool) only records that disposal
        /// happened.
        /// </summary>
        public void Dispose()
        {
            reader?.Dispose();
            stream?.Dispose();

            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
