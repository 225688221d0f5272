/*
 * Opens the newer of two alternating copies of a data file, filename.1 and filename.2, each
 * starting with an Int32 version header, and gives sequential Int32 and string reads from the data
 * after that header. When both copies exist, the constructor reads each header through a throwaway
 * stream, keeps the copy with the larger version and reopens it; otherwise it opens whichever copy
 * exists. Callers read values in the same order they were written and call Dispose to close the
 * file.
 */
using System;
using System.IO;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSBinaryReader : IDisposable
    {
        /// <summary>
        /// Stream and reader for the chosen copy; both stay open for the object's lifetime and are
        /// closed only by Dispose.
        /// </summary>
        Stream stream = null;
        BinaryReader reader = null;

        /// <summary>
        /// Version header of the chosen copy; stays 0 when that header cannot be read.
        /// </summary>
        int version = 0;

        public FSBinaryReader(String filename)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC($"FSBinaryReader : {filename}");

            FileInfo f1 = new FileInfo(filename + ".1");
            FileInfo f2 = new FileInfo(filename + ".2");

            if (f1.Exists && f2.Exists)
            {
                Stream stream1 = null;
                Stream stream2 = null;
                BinaryReader reader1 = null;
                BinaryReader reader2 = null;

                int v1 = 0;
                int v2 = 0;

                using (stream1 = File.Open(filename + ".1", FileMode.Open))
                using (stream2 = File.Open(filename + ".2", FileMode.Open))
                {
                    // A failed header read is logged and leaves that copy's version at 0, so an
                    // unreadable copy loses the comparison below unless both fail.
                    try
                    {
                        using (reader1 = new BinaryReader(stream1))
                        {
                            v1 = reader1.ReadInt32();
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC($"Message:{e.Message}");
                    }

                    try
                    {
                        using (reader2 = new BinaryReader(stream2))
                        {
                            v2 = reader2.ReadInt32();
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC($"Message:{e.Message}");
                    }
                }

                FSLogger.DebugC("Version %d1 / %d2", v1, v2);

                // Ties go to .2: for example v1 = 4 and v2 = 4 opens filename.2, while v1 = 5 and
                // v2 = 4 opens filename.1.
                if (v1 > v2)
                {
                    this.stream = File.Open(filename + ".1", FileMode.Open);
                    version = v1;
                }
                else
                {
                    this.stream = File.Open(filename + ".2", FileMode.Open);
                    version = v2;
                }

                this.reader = new BinaryReader(this.stream);

                try
                {
                    // The version was already taken from the probe above, so this read only moves
                    // past the header so that later reads start at the payload.
                    int dummy = this.reader.ReadInt32();
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
            else
            {
                if (f1.Exists)
                {
                    this.stream = File.Open(filename + ".1", FileMode.Open);
                }
                else if (f2.Exists)
                {
                    this.stream = File.Open(filename + ".2", FileMode.Open);
                }
                else
                {
                    // With neither copy present, this uses FileMode.Open on a missing file, so it
                    // throws FileNotFoundException out of the constructor.
                    this.stream = File.Open(filename + ".1", FileMode.Open);
                }

                this.reader = new BinaryReader(this.stream);

                try
                {
                    this.version = this.reader.ReadInt32();
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        public int ReadInt32()
        {
            return this.reader.ReadInt32();
        }

        public string ReadString()
        {
            return this.reader.ReadString();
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
            this.reader?.Dispose();
            this.stream?.Dispose();
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
