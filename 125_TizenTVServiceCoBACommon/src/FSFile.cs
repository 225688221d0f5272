/*
 * Checks for and deletes a stored item that is kept as two copies, "<name>.1" and "<name>.2".
 * Exists returns true only when at least one copy exists, is non-empty and has a last line
 * containing "EOFCOBA". A copy without that marker counts as absent. Remove deletes both copies
 * separately and logs any error instead of throwing. Both methods call the privilege check before
 * touching the file system.
 */
using System.IO;
using System.Linq;
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSFile
    {
        /// <summary>
        /// Takes the base name without suffix. It returns false when neither copy exists, or when
        /// every existing copy is empty or lacks the marker on its last line.
        /// </summary>
        public static bool Exists(String filename)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            bool isFirst = File.Exists(filename + ".1");
            bool isSecond = File.Exists(filename + ".2");

            if (!isFirst && !isSecond)
            {
                return false;
            }
            else
            { // 하나라도 데이터 완성본이 있다면 데이터 차있는 여부 체크하자.
                bool isFirstValid = false;
                bool isSecondValid = false;
                string str = "";

                if (isFirst)
                {
                    var fileInfo1_1 = new FileInfo(filename + ".1");

                    if (fileInfo1_1.Length != 0)
                    {
                        // The zero-length check above is needed because Last() throws on a
                        // sequence with no lines. A file "a\nEOFCOBA" yields "EOFCOBA" and is
                        // valid.
                        str = File.ReadLines(filename + ".1").Last();

                        if (str.Contains("EOFCOBA"))
                        {
                            isFirstValid = true;
                        }
                    }
                }

                if (isSecond)
                {
                    var fileInfo1_2 = new FileInfo(filename + ".2");
                    if (fileInfo1_2.Length != 0)
                    {
                        str = File.ReadLines(filename + ".2").Last();


                        if (str.Contains("EOFCOBA"))
                        {
                            isSecondValid = true;
                        }
                    }
                }

                // The first copy is checked first, but either valid copy is enough for true.
                if ((isFirst && isFirstValid) == true)
                {
                    return true;
                }
                else if ((isSecond && isSecondValid) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public static void Remove(String filename)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                FileInfo file = new FileInfo(filename + ".1");
                if (file.Exists)
                {
                    file.Delete();
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Message:%s1", e.Message);
            }
            
            // Each deletion has its own try, so a failure on ".1" does not stop the attempt on
            // ".2".
            try
            {
                FileInfo file = new FileInfo(filename + ".2");
                if (file.Exists)
                {
                    file.Delete();
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Message:%s1", e.Message);
            }

        }
    }
}
