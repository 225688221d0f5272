/*
 * Writes a new version of a data file kept as two alternating copies, filename.1 and filename.2,
 * so the previous copy stays intact while the other one is rewritten. The constructor reads the
 * Int32 version headers of the existing copies, then creates or truncates the copy that does not
 * hold the newest data and writes the chosen version number as its first value. Write calls then
 * append values in the order FSBinaryReader must read them back. Dispose flushes to disk and
 * closes the file, so it must be called for the new copy to be complete.
 */
using System;
using System.IO;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSBinaryWriter : IDisposable
    {
        /// <summary>
        /// stream1 and stream2 are only used while reading the headers; stream is the target copy
        /// that stays open for writing.
        /// </summary>
        Stream stream1 = null;
        Stream stream2 = null;
        Stream stream = null;
        BinaryWriter writer = null;

        int version = 0;
        /// <summary>
        /// Base file name, kept for the log line in Dispose.
        /// </summary>
        String name = "";

        public FSBinaryWriter(String filename)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC($"BinaryWriter : {filename}");

            FileInfo f1 = new FileInfo(filename + ".1");
            FileInfo f2 = new FileInfo(filename + ".2");

            name = filename;

            if (f1.Exists && f2.Exists)
            {
                int v1 = 0;
                int v2 = 0;

                try
                {
                    using (this.stream1 = File.Open(filename + ".1", FileMode.Open))
                    {
                        using (var reader = new BinaryReader(this.stream1))
                        {
                            v1 = reader.ReadInt32();
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC($"Message:{e.Message}");
                }

                try
                {
                    using (this.stream2 = File.Open(filename + ".2", FileMode.Open))
                    {
                        using (var reader = new BinaryReader(this.stream2))
                        {
                            v2 = reader.ReadInt32();
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC($"Message:{e.Message}");
                }

                // The copy with the lower version is overwritten with the next number: v1 = 3 and
                // v2 = 5 gives version 6 written to filename.1, and a tie such as 5 and 5 also
                // rewrites filename.1, with 6.
                if (v1 > v2)
                {
                    this.version = v1 + 1;
                    this.stream = File.Open(filename + ".2", FileMode.Create);
                }
                else
                {
                    this.version = v2 + 1;
                    this.stream = File.Open(filename + ".1", FileMode.Create);
                }

                this.writer = new BinaryWriter(this.stream);

                this.writer.Write(this.version);
            }
            else
            {
                // With at most one copy present, the existing copy is only read for its version
                // and then closed. The new data goes to the other slot, or to filename.1 when
                // neither exists, and carries that version unchanged: 0 if there is no copy or no
                // readable header.
                BinaryReader reader = null;
                String nextFilename = "";

                if (f1.Exists)
                {
                    this.stream = File.Open(filename + ".1", FileMode.Open);
                    nextFilename = filename + ".2";
                }
                else if (f2.Exists)
                {
                    this.stream = File.Open(filename + ".2", FileMode.Open);
                    nextFilename = filename + ".1";
                }
                else
                {
                    nextFilename = filename + ".1";
                }

                if (this.stream != null)
                {
                    try
                    {
                        using (reader = new BinaryReader(this.stream))
                        {
                            this.version = reader.ReadInt32();
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC($"Message:{e.Message}");
                    }

                    this.stream.Dispose();
                }

                // FileMode.Create truncates any earlier content of the target copy before the
                // header is written.
                this.stream = File.Open(nextFilename, FileMode.Create);
                this.writer = new BinaryWriter(this.stream);

                this.writer.Write(this.version);
            }
        }

        public void Write(String value)
        {
            writer.Write(value);
        }

        public void Write(int value)
        {
            writer.Write(value);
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

        public void Dispose()
        {
            try
            {
                FSLogger.DebugC("Dispose : " + name);

                if (this.writer != null)
                {
                    FSLogger.DebugC(". : " + this.writer.BaseStream);

                    // Flush(true) on a FileStream also asks the OS to push buffered data to the
                    // storage device, not only into the OS cache.
                    if (this.writer.BaseStream is FileStream)
                    {
                        FSLogger.DebugC("Flush");
                        (this.writer.BaseStream as FileStream).Flush(true);
                    }
                }

                this.stream?.Flush();

                this.writer?.Dispose();
                this.stream?.Dispose();
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
                // Any failure during flushing or closing is logged here and not rethrown to the
                // caller.
                FSLogger.Error(e);
            }
        }
        #endregion
    }
}
