/*
 * Extracts one image URL from a JSON string and returns it as a one-element array. A parse failure
 * appends the raw string to a log file under the data path and logs the exception. Null input,
 * invalid JSON or a missing key all end with false and a null array.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ImageParser
    {
        #region Getting image from given string
        public static bool GetImage(string str, out string[] lists)
        {
            if(str == null)
            {
                FSLogger.DebugC("str is null");
                lists = null;
                return false;
            }

            try
            {
                FSLogger.DebugC("GetImage str:%s1", str);
                JObject jo = JObject.Parse(str);

                // The order decides precedence: {"image":"a","focused_icon":"b"} yields ["a"], and
                // focused_icon is used only when image is absent.
                string[] contents = { "image", "focused_icon" };
                foreach (string content in contents)
                {
                    FSLogger.DebugC("PARSING: %s1", content);
                    // The null-conditional makes a missing key yield null, and the loop then tries
                    // the next key.
                    string image = jo[content]?.Value<string>();
                    if (image != null)
                    {
                        lists = new string[] { image };
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                try
                {
                    // The raw input is kept for diagnosis; a failure while writing it is logged
                    // separately so the original exception is still reported.
                    Stream outStream = File.Open(DB.PATH_DATA + "log", FileMode.Append);
                    using (BinaryWriter writer = new BinaryWriter(outStream))
                    {
                        writer.Write(str + "\n");
                    }
                }
                catch (Exception logError)
                {
                    FSLogger.Exception(logError);
                }
                FSLogger.Exception(e);
            }

            lists = null;
            return false;
        }
        #endregion

    }
}
