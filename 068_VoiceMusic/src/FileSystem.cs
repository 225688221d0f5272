/*
 * Manages flag files and single-integer text files in the application data directory. Each path is
 * the data directory and fileName joined by plain concatenation, with no separator added. Create,
 * delete, read and write report failure by returning false and logging, and never throw to the
 * caller. The TryUpdateFromFile overloads combine the existence check with ReadIntFromTxtFile.
 * They overwrite the caller's value only when a valid integer is read.
 */
using System;
using System.IO;
using System.Globalization;
using Tizen.Applications;

namespace VoiceMusic
{
    public class FileSystem
    {
        /// <summary>
        /// Logs only when the file exists; a missing file returns false silently.
        /// </summary>
        public static bool CheckFlagFileExist(string fileName)
        {
            bool bExists = File.Exists(Application.Current.DirectoryInfo.Data + fileName);
            if (bExists)
            {
                Dbg.Info($"bExists:{bExists.ToString()} fileName:{fileName}");
            }
            return bExists;
        }

        public static bool CreateFlagFile(string fileName)
        {
            Dbg.Debug($"fileName:{fileName}");

            string tmpPath = Application.Current.DirectoryInfo.Data + fileName;
            try
            {
                // File.Create truncates an existing file, so creating a flag that is already there
                // succeeds and leaves it empty.
                using (FileStream fs = File.Create(tmpPath))
                {
                    fs.Flush();
                    fs.Close();
                }
                return true;
            }
            catch (Exception e)
            {
                Dbg.Info($"fileName:{fileName}  exception:{e}");
            }
            return false;
        }

        public static bool DeleteFlagFile(string fileName)
        {
            Dbg.Debug($"fileName:{fileName}");
            
            string tmpPath = Application.Current.DirectoryInfo.Data + fileName;
            try
            {
                // File.Delete does not throw for a missing file, so deleting an absent flag still
                // returns true.
                File.Delete(tmpPath);
                return true;
            }
            catch (Exception e)
            {
                Dbg.Info($"fileName:{fileName}  exception:{e}");
            }
            return false;
        }

        /// <summary>
        /// Mapping: a positive number sets true, 0 sets false. A negative number, an unparsable
        /// file or a missing file leaves value untouched and returns false. Example: a file with
        /// "5" gives true; one with "-1" changes nothing.
        /// </summary>
        public static bool TryUpdateFromFile(string fileName, ref bool value)
        {
            bool bUpdated = false;
            bool bReadFromFile = false;
            if (CheckFlagFileExist(fileName))
            {
                // Starting at -1 means that, if the read fails, neither branch below is taken.
                int tmpValue = -1;
                if (ReadIntFromTxtFile(fileName, ref tmpValue))
                {
                    bReadFromFile = true;
                    if (tmpValue > 0)
                    {
                        value = true;
                        bUpdated = true;
                    }
                    else if (tmpValue == 0)
                    {
                        value = false;
                        bUpdated = true;
                    }
                }
            }
            Dbg.Info($"value:{value.ToString()} fileName:{fileName}  bReadFromFile:{bReadFromFile.ToString()}");
            return bUpdated;
        }

        public static bool TryUpdateFromFile(string fileName, ref int value)
        {
            bool bUpdated = false;
            bool bReadFromFile = false;
            // Short-circuits on a missing file, and ReadIntFromTxtFile writes value only on a
            // successful parse, so value is unchanged whenever false is returned.
            if (CheckFlagFileExist(fileName) && ReadIntFromTxtFile(fileName, ref value))
            {
                bReadFromFile = true;
                bUpdated = true;
            }
            Dbg.Info($"value:{value.ToString()} fileName:{fileName}  bReadFromFile:{bReadFromFile.ToString()}");
            return bUpdated;
        }

        /// <summary>
        /// Only the first line is parsed. NumberStyles.Integer allows surrounding whitespace and a
        /// sign, so " -3 " gives -3, while "1.5" or an empty file gives false.
        /// </summary>
        public static bool ReadIntFromTxtFile(string fileName, ref int value)
        {
            Dbg.Debug($"fileName:{fileName}");
            
            string tmpPath = Application.Current.DirectoryInfo.Data + fileName;
            try
            {
                string str;
                using (StreamReader ss = new StreamReader(tmpPath))
                {
                    str = ss.ReadLine();
                    ss.Close();
                }
                if (str != null)
                {
                    int ivalue = 0;
                    if (Int32.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out ivalue))
                    {
                        value = ivalue;
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Dbg.Info($"Failed to read fileName:{fileName}");
                Dbg.Debug($"exception:{e}");
            }
            return false;
        }

        public static bool WriteIntToTxtFile(string fileName, int value)
        {
            Dbg.Debug($"fileName:{fileName}  value:{value.ToString()}");

            string tmpPath = Application.Current.DirectoryInfo.Data + fileName;
            try
            {
                // This StreamWriter constructor overwrites any existing file. The number is
                // written as one line, which is exactly what ReadIntFromTxtFile reads back.
                using (StreamWriter sw = new StreamWriter(tmpPath))
                {
                    sw.WriteLine(value.ToString());
                    sw.Flush();
                    sw.Close();
                }
                return true;
            }
            catch (Exception e)
            {
                Dbg.Info($"Failed to write fileName:{fileName}");
                Dbg.Debug($"exception:{e}");
            }
            return false;
        }
    }
}
