/*
 * Reads and writes whole text files for subclasses. Load returns a file's full contents, and Save
 * replaces a file with the given text. On load, a missing file or folder gives an empty string
 * rather than an error, while other failures are logged and rethrown. Save logs any failure and
 * reports it as false.
 */
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class Cache
    {
        protected String Load(String filename)
        {
            FSLogger.DebugC("Load:{0}", filename);
            String data = null;
            try
            {
                FileInfo fi = new FileInfo(filename);
                // FileMode.Open needs the file to exist, so a missing file goes to the
                // FileNotFoundException handler and a missing folder to the
                // DirectoryNotFoundException one. Both return "", so callers cannot tell a missing
                // file from an empty one.
                using (FileStream stream = fi.Open(FileMode.Open))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        data = reader.ReadToEnd();
                    }
                }
            }
            catch (DirectoryNotFoundException e)
            {
                FSLogger.DebugC("> {0}", e.Message);

                return "";
            }
            catch (FileNotFoundException e)
            {
                FSLogger.DebugC("> {0}", e.Message);
                return "";
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                throw (e);
            }

            return data;
        }

        protected bool Save(String filename, String data)
        {
            try
            {
                FileInfo fi = new FileInfo(filename);
                // FileMode.Create truncates an existing file, so old contents are replaced, not
                // appended to.
                using (FileStream stream = fi.Open(FileMode.Create))
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        writer.Write(data);
                        // The using blocks dispose the writer and stream before this true reaches
                        // the caller, which flushes the buffered text. An error during that flush
                        // is still caught below and gives false.
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return false;
        }
    }
}
