/*
 * Decides whether a folder on a USB device is an auto data backup folder, and whether its stored
 * settings have changed, by reading a JSON user profile from Vconf and matching its "First" and
 * "Second" entries against the current USB id. Both checks first require a region feature flag,
 * Bluetooth support and a USB or USB PVR device. The current USB id is MCGlobal's CurrentUSBId
 * plus the last character of CurrentPath. The saved folder-name and password fields hold the last
 * profile snapshot: IsADBFolder refreshes them, and IsADBFolderNameChange compares against them
 * before overwriting them, so its answer depends on which call ran last.
 */
using System;
using System.Text;
using LitJson;

using Tizen.TV.System;

namespace Tizen.TV.Service.MyContents
{
    public class MCADBFolderUtility
    {
        /// <summary>
        /// Created eagerly with the type, and the constructor is private, so GetInstance is the
        /// only way in and every caller shares the saved fields below.
        /// </summary>
        private static MCADBFolderUtility instance = new MCADBFolderUtility();

        /// <summary>
        /// Folder name and password per profile slot from the last profile read, with empty meaning
        /// the slot or key was absent; IsADBFolderNameChange compares freshly read values with
        /// these to detect a change.
        /// </summary>
        private String saveFirstFolderName = "";
        private String saveSecondFolderName = "";

        private string saveFirstPassword = "";
        private string saveSecondPassword = "";

        private MCADBFolderUtility()
        {

        }

        public static MCADBFolderUtility GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Reads the custom Bluetooth support flag from system info and returns it unchanged; both
        /// outcomes are only logged.
        /// </summary>
        public bool SupportBtCheck()
        {
            bool ret = false;

            if (Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/bluetooth.support"))
            {
                MCLogger.E("Bluetooth supported");
                ret = true;
            }
            else
            {
                MCLogger.E("Bluetooth not supported");
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Returns None unless every gate passes. Returns Default when the profile has no slots and
        /// the name is exactly "Auto Data Backup". Returns NoPassword or Password when both the
        /// current USB id and the folder name match a slot, depending on whether that slot's
        /// password is empty. Also overwrites the saved fields with the values just read.
        /// </summary>
        public MCCommonDefine.ADBFolderType IsADBFolder(string folderName, MCCommonDefine.DeviceType deviceType)
        {
            MCLogger.E("folderName : [" + folderName + "]");
            MCCommonDefine.ADBFolderType e = MCCommonDefine.ADBFolderType.None;

            if (Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/proximity.musictv_adb_ahs.swa") == false)
            {
                MCLogger.E("LocalSet is not SWE region, return null");
                return e;
            }

            if (SupportBtCheck() == false)
            {
                MCLogger.E("not support BlueTooth, return null");
                return e;
            }

            if (deviceType != MCCommonDefine.DeviceType.DEVICE_TYPE_USB && deviceType != MCCommonDefine.DeviceType.DEVICE_TYPE_USB_PVR)
            {
                return e;
            }

            // Takes the partition digit from the path's last character, falling back to '0'; for
            // example, a path ending in "sdb2" with CurrentUSBId "ABC" gives "ABC2", while one
            // ending in "usb" gives "ABC0".
            char[] token = MCGlobal.GetInstance().CurrentPath.ToCharArray();
            char lastpos = token[MCGlobal.GetInstance().CurrentPath.Length - 1];

            if (Char.IsDigit(lastpos) == false)
            {
                lastpos = '0';
            }

            MCLogger.E(string.Format(" lastpos = [{0}]", lastpos));

            string currentUSBId = MCGlobal.GetInstance().CurrentUSBId + lastpos.ToString();
            MCLogger.E("Current  usbId = [" + currentUSBId + "]");

            String strUserProfile = Vconf.GetString(MCCommonDefine.DB_USER_PROFILE);

            MCLogger.E("db/autodatabackup/userprofile read");

            // A two-character profile string counts as no stored profile, so only the fixed
            // default folder name qualifies.
            if (strUserProfile.Length == 2)
            {
                if(folderName.Equals("Auto Data Backup"))
                {
                    MCLogger.E("folderName Auto Data Backup is ADBFolder");
                    e = MCCommonDefine.ADBFolderType.Default;
                }

                MCLogger.E("return when no profile exist!");
                return e;
            }

            String firstUSBId = "";
            String secondUSBId = "";
            JsonData dt;
            bool hasFirstValue = false;
            bool hasSecondValue = false;

            try
            {
                dt = JsonMapper.ToObject(strUserProfile);

                if (dt == null)
                {
                    return e;
                }

                hasFirstValue = dt.ContainsKey("First");
                hasSecondValue = dt.ContainsKey("Second");

                // With neither slot present the same default-name rule applies; once at least one
                // slot exists, the default name no longer qualifies by itself.
                if (!hasFirstValue && !hasSecondValue)
                {
                    if (folderName.Equals("Auto Data Backup"))
                    {
                        MCLogger.E("folderName Auto Data Backup is ADBFolder");
                        e = MCCommonDefine.ADBFolderType.Default;
                    }

                    return e;
                }

                // Each missing key resets its value to empty rather than keeping the previous
                // snapshot, so a name from an earlier profile cannot match.
                if (hasFirstValue)
                {
                    if (dt["First"].ContainsKey("FolderName"))
                    {
                        saveFirstFolderName = dt["First"]["FolderName"].ToString();
                        MCLogger.E("folderName exist saveFirstFolderName = [" + saveFirstFolderName + "]");
                    }
                    else
                    {
                        saveFirstFolderName = "";
                    }

                    if (dt["First"].ContainsKey("Password"))
                    {
                        saveFirstPassword = dt["First"]["Password"].ToString();
                        MCLogger.E("password exist saveFirstPassword");
                    }
                    else
                    {
                        saveFirstPassword = "";
                    }

                    if (dt["First"].ContainsKey("UsbId"))
                    {
                        firstUSBId = dt["First"]["UsbId"].ToString();
                        MCLogger.E("first USB id = [" + firstUSBId + "]");
                    }
                    else
                    {
                        firstUSBId = "";

                    }
                }
                else
                {
                    saveFirstFolderName = "";
                    saveFirstPassword = "";
                    firstUSBId = "";
                }

                if (hasSecondValue)
                {
                    if (dt["Second"].ContainsKey("FolderName"))
                    {
                        saveSecondFolderName = dt["Second"]["FolderName"].ToString();
                        MCLogger.E("second folder name exist, saveSecondFolderName = [" + saveSecondFolderName + "]");
                    }
                    else
                    {
                        saveSecondFolderName = "";
                    }

                    if (dt["Second"].ContainsKey("Password"))
                    {
                        saveSecondPassword = dt["Second"]["Password"].ToString();
                        MCLogger.E("second paswd exist saveSecondPassword");
                    }
                    else
                    {
                        saveSecondPassword = "";
                    }

                    if (dt["Second"].ContainsKey("UsbId"))
                    {
                        secondUSBId = dt["Second"]["UsbId"].ToString();
                        MCLogger.E("second usb id = [" + secondUSBId + "]");
                    }
                    else
                    {
                        secondUSBId = "";
                    }
                }
                else
                {
                    saveSecondFolderName = "";
                    saveSecondPassword = "";
                    secondUSBId = "";

                    MCLogger.E("second Value not exist");
                }

                MCLogger.E("currentUSBId = [" + currentUSBId + "], firstUSBId = [" + firstUSBId + "]");

                // The second slot is checked after the first, so when both slots carry the current
                // USB id and this folder name, the second slot's password decides the result.
                if (currentUSBId.Equals(firstUSBId))
                {
                    if (folderName.Equals(saveFirstFolderName))
                    {
                        MCLogger.E("FolderName1 is ADBFolder");

                        if (saveFirstPassword == "")
                        {
                            e = MCCommonDefine.ADBFolderType.NoPassword;
                        }
                        else
                        {
                            e = MCCommonDefine.ADBFolderType.Password;
                        }
                    }
                }

                if (currentUSBId == secondUSBId)
                {
                    if (folderName.Equals(saveSecondFolderName))
                    {
                        MCLogger.E("strFolderName2 is ADBFolder");

                        if (saveSecondPassword == "")
                        {
                        e = MCCommonDefine.ADBFolderType.NoPassword;
                        }
                        else
                        {
                        e = MCCommonDefine.ADBFolderType.Password;
                        }
                    }
                }
            }
            catch (global::System.Exception error)
            {
                // A parse or access failure yields None, although saved fields read before the
                // failure stay updated.
                MCLogger.E("check ADB folder error: " + error.Message);
                return e;
            }

            MCLogger.E("check adb ret: " + e.ToString());
            return e;
        }


        /// <summary>
        /// Returns true when the stored profile has two characters, or when a slot whose UsbId
        /// equals the current USB id has a folder name or password different from the saved
        /// snapshot. Afterwards the snapshot is replaced with the values just read, so a repeat
        /// call with an unchanged non-empty profile returns false.
        /// </summary>
        public bool IsADBFolderNameChange(MCCommonDefine.DeviceType deviceType)
        {
            MCLogger.E("");
            bool result = false;

            if (Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/proximity.musictv_adb_ahs.swa") == false)
            {
                MCLogger.E("LocalSet is not SWE region");
                return result;
            }

            if (deviceType != MCCommonDefine.DeviceType.DEVICE_TYPE_USB && deviceType != MCCommonDefine.DeviceType.DEVICE_TYPE_USB_PVR)
            {
                MCLogger.E("Current device is not USB, return");
                return result;
            }

            if (SupportBtCheck() == false)
            {
                MCLogger.E("Utility not support BlueTooth");
                return result;
            }


            String firstUSBId = "";
            String secondUSBId = "";

            // Unlike IsADBFolder, this method returns false for a null or empty CurrentPath before
            // it reads the last character.
            if (string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentPath))
            {
                return result;
            }

            char[] token = MCGlobal.GetInstance().CurrentPath.ToCharArray();
            char lastpos = token[MCGlobal.GetInstance().CurrentPath.Length - 1];

            if (Char.IsDigit(lastpos) == false)
            {
                lastpos = '0';
            }
            string currentUSBId = MCGlobal.GetInstance().CurrentUSBId + lastpos.ToString();
            MCLogger.E("Current  usbId " + currentUSBId);

            String strUserProfile = Vconf.GetString(MCCommonDefine.DB_USER_PROFILE);
            String strFirstFolderName = "";
            String strSecondFolderName = "";
            String strFirstPassword = "";
            String strSecondPassword = "";


            MCLogger.E("db/autodatabackup/userprofile read");

            // An empty profile reports a change, but processing continues so the snapshot below is
            // still reset.
            if (strUserProfile.Length == 2)
            {
                result = true;
            }

            MCLogger.E("saveFirstFolderName " + saveFirstFolderName);
            MCLogger.E("saveSecondFolderName " + saveSecondFolderName);

            JsonData dt;

            // On a parse failure, dt becomes a string-valued JsonData, so the slot lookups below
            // fail and their catch blocks clear the values.
            try
            {
                dt = JsonMapper.ToObject(strUserProfile);
            }
            catch(global::System.Exception error)
            {
                dt = "";
                MCLogger.E("get tmp Value error: " + error.Message);
            }

            try
            {
                if (dt != null)
                {
                    // All three keys of a slot are read in one try, so a single missing key clears
                    // the whole slot, including keys that were present.
                    strFirstFolderName = dt["First"]["FolderName"].ToString();
                    strFirstPassword = dt["First"]["Password"].ToString();
                    firstUSBId = dt["First"]["UsbId"].ToString();
                }

            }
            catch (global::System.Exception error)
            {
                strFirstFolderName = "";
                strFirstPassword = "";
                firstUSBId = "";
                MCLogger.E("get first Value error: " + error.Message);
            }

            try
            {
                if (dt != null)
                {
                    strSecondFolderName = dt["Second"]["FolderName"].ToString();
                    strSecondPassword = dt["Second"]["Password"].ToString();
                    secondUSBId = dt["Second"]["UsbId"].ToString();
                }

            }
            catch (global::System.Exception error)
            {
                strSecondFolderName = "";
                strSecondPassword = "";
                secondUSBId = "";
                MCLogger.E("get second Value error: " + error.Message);
            }

            // A slot counts as changed only if its name or password differs and its UsbId matches
            // the current device; a change on another device leaves result as it was.
            if (!saveFirstFolderName.Equals(strFirstFolderName) || !saveFirstPassword.Equals(strFirstPassword))
            {
                if (currentUSBId.Equals(firstUSBId))
                {
                    result = true;
                }
            }

            if (!saveSecondFolderName.Equals(strSecondFolderName) || !saveSecondPassword.Equals(strSecondPassword))
            {
                if (currentUSBId.Equals(secondUSBId))
                {
                    result = true;
                }
            }

            // Committing the snapshot after the comparison means each change is reported once per
            // new read; IsADBFolder writes into the same fields.
            saveFirstFolderName = strFirstFolderName;
            saveSecondFolderName = strSecondFolderName;
            saveFirstPassword = strFirstPassword;
            saveSecondPassword = strSecondPassword;            

            return result;
        }

    }
}
