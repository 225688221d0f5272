/*
 * Provides cached lookups of device configuration (system info, custom keys, VCONF values), device
 * and remote-control checks, and a rule evaluator over condition definitions. Typed getters read a
 * key once and keep the result in shared static dictionaries, and nullable static fields do the
 * same for single answers such as first entry or smart control type. CheckConditions hands each
 * condition to a typed getter, or for function conditions to ValidityCheckWithFunctionName, which
 * looks up a public Utils method by name through reflection and calls it on the singleton.
 * InitializeConfigFile has to run before IsFirstEnter so the marker file names carry the
 * configured prefix.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tizen.TV.System.Config;
using static Tizen.TV.System.Config.system_info;
using Window = Tizen.NUI.Window;
using Tizen.NUI;
using Tizen.TV.Network.Bluetooth;
using Tizen.TV.Application;

namespace com.quavilor.tv.remoteguide
{
    /// <summary>
    /// Static helpers plus one lazily created instance; the instance gives the reflective calls in
    /// ValidityCheckWithFunctionName a target object.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Private, so the only instance is the one handed out by Instance.
        /// </summary>
        private Utils()
        {
        }

        private static Utils _instance = null;

        public static Utils Instance
        {
            get
            {
                // Created on first access and reused afterwards; the null check takes no lock.
                if (_instance == null)
                {
                    _instance = new Utils();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The numeric order matters because CheckConditions casts ConditionDef.ConditionType to
        /// this enum: 0 selects FMSINT, 7 selects FUNC, and any other number reaches the default
        /// branch and fails the whole check.
        /// </summary>
        public enum ConditionTypeE
        {
            FMSINT = 0,
            FMSBOOL,
            FMSSTRING,
            VCONFINT,
            VCONFBOOL,
            VCONFSTRING,
            SYSTEMINT,
            FUNC
        }

        /// <summary>
        /// The first two members carry a method's boolean result. ErrorTrue marks an empty method
        /// name, which CheckConditions skips. ErrorFalse marks a missing method or a failed call,
        /// which fails the check.
        /// </summary>
        public enum ValidityCheckE
        {
            CheckTrue = 0,
            CheckFlase,
            ErrorTrue,
            ErrorFalse
        }

        /// <summary>
        /// Int cache shared by GetSystemInfoInt, GetFMSInt and GetVCONFInt, keyed by the raw key
        /// string (the enum name for system info), so a string cached through one source is
        /// returned by the others. Nothing here removes entries, so each key is read from the
        /// device at most once per process unless other code clears the dictionary.
        /// </summary>
        public static Dictionary<string, int> IntDict = new Dictionary<string,int>();

        /// <summary>
        /// Bool cache shared by the FMS and VCONF bool getters, with the same read-once keying as
        /// IntDict.
        /// </summary>
        public static Dictionary<string, bool> BoolDict = new Dictionary<string, bool>();

        /// <summary>
        /// String cache shared by the FMS and VCONF string getters, keyed by the key string.
        /// </summary>
        public static Dictionary<string, string> StringDict = new Dictionary<string, string>();

        /// <summary>
        /// Null until IsFirstEnter runs, then holds that answer for the rest of the process.
        /// </summary>
        private static bool? mIsFirstEnter = null;

        /// <summary>
        /// Null until GetSmartControlType runs; after that it holds the read type, or PLAIN if the
        /// read failed.
        /// </summary>
        private static int? mSmartControlType = null;

        /// <summary>
        /// Filled on the first IsChannelSupported call and never recomputed.
        /// </summary>
        private static bool? mChannelSupported = null;

        /// <summary>
        /// Filled on the first IsRotatorPanelSize call; a failed read leaves it false.
        /// </summary>
        private static bool? mIsRotatorPanelSize = null;

        internal static bool IsPortrait()
        {
            bool portraitMode = false;
            Window.WindowOrientation windowOrientation = Window.Instance.GetCurrentOrientation();
            // Portrait, or the raw orientation value 180, counts as portrait without checking the
            // size.
            if (windowOrientation == Window.WindowOrientation.Portrait || (int)windowOrientation == 180)
            {
                portraitMode = true;
            }
            else if (windowOrientation == Window.WindowOrientation.Landscape || (int)windowOrientation == 270)
            {
                Size2D winSize = Window.Instance.Size;
                // Landscape, or the raw value 270, still counts as portrait when the window is at
                // most 1080 wide. A 1080x1920 window gives true, a 1920x1080 window gives false,
                // and any other orientation gives false.
                if (winSize != null && winSize.Width <= 1080)
                {
                    portraitMode = true;
                }
            }
            return portraitMode;
        }

        /// <summary>
        /// Returns the cached value when the enum name is present. Otherwise it reads system info,
        /// logs the value and caches it under the enum name. The -1 is overwritten by TryGetValue,
        /// so a cache miss always ends in a device read.
        /// </summary>
        public static int GetSystemInfoInt(SystemInfoKeye systemInfoKey)
        {
            int intValue = -1;
            if (!IntDict.TryGetValue(systemInfoKey.ToString(), out intValue))
            {
                intValue = system_info.GetInt(systemInfoKey);
                Logger.Info("System Info Key " + systemInfoKey
                        + ", value = " + intValue);
                IntDict.TryAdd(systemInfoKey.ToString(), intValue);
                return intValue;
            }
            return intValue;
        }

        /// <summary>
        /// Same read-once pattern for a custom integer key. Unlike the other getters it stores
        /// through the indexer, which overwrites an existing entry instead of skipping it.
        /// </summary>
        public static int GetFMSInt(string key)
        {
            int intValue = -1;
            if (!IntDict.TryGetValue(key, out intValue))
            {
                intValue = system_info.GetCustomInt(key);
                Logger.Info("FMS Key " + key
                        + ", value = " + intValue);
                IntDict[key] = intValue;
                return intValue;
            }
            return intValue;
        }

        /// <summary>
        /// Whatever Vconf.GetInt leaves in its out parameter is cached. Its return value is not
        /// inspected.
        /// </summary>
        public static int GetVCONFInt(string key)
        {
            int intValue = -1;
            if (!IntDict.TryGetValue(key, out intValue))
            {
                Tizen.TV.System.Vconf.GetInt(key, out intValue);
                Logger.Info("FMS Key " + key
                        + ", value = " + intValue);
                IntDict.TryAdd(key, intValue);
                return intValue;
            }
            return intValue;
        }

        /// <summary>
        /// Read-once custom boolean. A cached False is returned as is, because TryGetValue reports
        /// whether the key exists, not the stored value.
        /// </summary>
        public static bool GetFMSBool(string key)
        {
            bool boolValue = false;
            if (!BoolDict.TryGetValue(key, out boolValue))
            {
                boolValue = system_info.GetCustomBoolean(key);
                Logger.Info("FMS Key " + key
                        + ", value = " + boolValue);
                BoolDict.TryAdd(key, boolValue);
                return boolValue;
            }
            return boolValue;
        }

        /// <summary>
        /// Read-once VCONF boolean, taken from the out parameter and cached the same way.
        /// </summary>
        public static bool GetVCONFBool(string key)
        {
            bool boolValue = false;
            if (!BoolDict.TryGetValue(key, out boolValue))
            {
                Tizen.TV.System.Vconf.GetBool(key, out boolValue);
                Logger.Info("FMS Key " + key
                        + ", value = " + boolValue);
                BoolDict.TryAdd(key, boolValue);
                return boolValue;
            }
            return boolValue;
        }

        /// <summary>
        /// Read-once custom string. Comparisons in CheckConditions run against the exact cached
        /// text.
        /// </summary>
        public static string GetFMSString(string key)
        {
            string strValue = "";
            if (!StringDict.TryGetValue(key, out strValue))
            {
                strValue = system_info.GetCustomString(key);
                Logger.Info("FMS Key " + key
                        + ", value = " + strValue);
                StringDict.TryAdd(key, strValue);
                return strValue;
            }
            return strValue;
        }

        /// <summary>
        /// Read-once VCONF string, cached in the dictionary the FMS string getter also uses.
        /// </summary>
        public static string GetVCONFString(string key)
        {
            string strValue = "";
            if (!StringDict.TryGetValue(key, out strValue))
            {
                strValue = Tizen.TV.System.Vconf.GetString(key);
                Logger.Info("VCONF Key " + key
                        + ", value = " + strValue);
                StringDict.TryAdd(key, strValue);
                return strValue;
            }
            return strValue;
        }

        /// <summary>
        /// Returns false when the installed-app lookup throws, and logs the message. The outcome is
        /// logged on every path.
        /// </summary>
        public static bool IsAppInstalled(string appID)
        {
            bool isInstalled = false;
            try
            {
                if (AppManagerExtension.IsApplicationInstalled(appID))
                {
                    isInstalled = true;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception: " + e.Message);
            }
            Logger.Info("App " + appID + (isInstalled ? " installed" : " not installed"));
            return isInstalled;
        }

        /// <summary>
        /// Returns the out value of the interop call. The numeric return code is only logged. If
        /// the call throws, the result is false.
        /// </summary>
        public static bool IsRotatorConnected()
        {
            bool rotatorConnected = false;
            try
            {
                int ret = Interop.Bluttooth.GetRotatorConnectionState(out rotatorConnected);
                Logger.Error(string.Format("GetRotatorConnectionState, ret={0}, isRotatorConnected={1}", ret, rotatorConnected));
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
            return rotatorConnected;
        }

        /// <summary>
        /// Prefix for the two first-entry marker file names; it stays null until
        /// InitializeConfigFile sets it.
        /// </summary>
        private static string mConfigFileName = null;

        public static void InitializeConfigFile(string fileName)
        {
            mConfigFileName = fileName;
        }

        /// <summary>
        /// Reports whether this is the first launch since a factory or service reset. It compares
        /// the reset counters stored in VCONF with the counts last written to two marker files. The
        /// answer is worked out once and cached.
        /// </summary>
        public static bool IsFirstEnter()
        {
            if (mIsFirstEnter == null)
            {
                // Set to false before any file work, so an exception anywhere below leaves the
                // cached answer false.
                mIsFirstEnter = false;
                string factoryFile = System.IO.Path.Combine(@"/opt/usr/home/owner/apps_rw/com.quavilor.tv.remoteguide/data/", mConfigFileName + "_factory_first_entry.txt");
                string serviceFile = System.IO.Path.Combine(@"/opt/usr/home/owner/apps_rw/com.quavilor.tv.remoteguide/data/", mConfigFileName + "_service_first_entry.txt");

                Logger.Info("factoryFile " + factoryFile + ", serviceFile " + serviceFile);
                try
                {
                    // A missing marker is created empty. On a fresh install the stored text is
                    // then an empty string, which never equals a counter's text, so the first run
                    // reports true.
                    if (!System.IO.File.Exists(factoryFile))
                    {
                        using (System.IO.FileStream fs = System.IO.File.Create(factoryFile))
                        {
                            fs.Close();
                        }
                    }
                    if (!System.IO.File.Exists(serviceFile))
                    {
                        using (System.IO.FileStream fs = System.IO.File.Create(serviceFile))
                        {
                            fs.Close();
                        }
                    }
                    string lastFactoryCount = System.IO.File.ReadAllText(factoryFile);
                    string lastServiceCount = System.IO.File.ReadAllText(serviceFile);
                    int factoryResetCount;
                    int serviceResetCount;
                    Tizen.TV.System.Vconf.GetInt(@"db/factory/factory_reset_count", out factoryResetCount);
                    Tizen.TV.System.Vconf.GetInt(@"db/factory/service_reset_count", out serviceResetCount);
                    Logger.Info("[factory cnt] '" + lastFactoryCount + "' [factory vconf] '" + factoryResetCount.ToString() + "', [flag cnt] '" + lastServiceCount + "' [service vconf] '" + serviceResetCount.ToString() + "'");
                    // Compares text, not numbers. Stored "3" against a counter of 4 means a reset
                    // happened since the last record, so the answer becomes true and both files
                    // are rewritten with the current counts. A later process then reports false
                    // until the counters change again.
                    if (!lastFactoryCount.Equals(factoryResetCount.ToString())|| !lastServiceCount.Equals(serviceResetCount.ToString()))
                    {
                        mIsFirstEnter = true;
                        System.IO.File.WriteAllText(factoryFile, factoryResetCount.ToString());
                        System.IO.File.WriteAllText(serviceFile, serviceResetCount.ToString());
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                }
            }
            Logger.Info(string.Format("Is First Enter = {0}", mIsFirstEnter));
            return (bool)mIsFirstEnter;
        }

        /// <summary>
        /// True only when the VCONF integer equals 1; any other value or an exception gives false.
        /// </summary>
        public static bool IsDisclaimerAgreed()
        {
            bool disclaimerAgreed = false;
            try
            {
                int agreeValue;
                Tizen.TV.System.Vconf.GetInt(@"db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree", out agreeValue);
                disclaimerAgreed = agreeValue == 1;
            }
            catch (Exception e)
            {
                Logger.Error("Exception: " + e.Message);
            }
            return disclaimerAgreed;
        }

        /// <summary>
        /// True only when the frame flag is set and the art-only flag is not: frame true with
        /// art-only true gives false. A failed read gives false.
        /// </summary>
        public static bool IsFrameTV()
        {
            try
            {
                bool isFrame = system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv");
                Logger.Info("com.quavilor/featureconf/frame_tv:" + isFrame.ToString());

                bool isArtOnly = system_info.GetCustomBoolean("com.quavilor/featureconf/artapp.artmode_only_support");
                return isFrame && (!isArtOnly);
            }
            catch (Exception e)
            {
                Logger.Error("Exception: " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns the custom game-screen-monitor flag, or false if the read throws.
        /// </summary>
        public static bool IsArkTV()
        {
            try
            {
                bool isArk = system_info.GetCustomBoolean("com.quavilor/featureconf/product.is_game_screen_monitor");
                Logger.Info("com.quavilor/featureconf/product.is_game_screen_monitor:" + isArk.ToString());
                return isArk;
            }
            catch (Exception e)
            {
                Logger.Error("Exception: " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns the custom flag read here; any exception is logged in full and gives false.
        /// </summary>
        public static bool IsAOT()
        {
            try
            {
                bool isAOT = system_info.GetCustomBoolean("com.quavilor/featureconf/android_on_tizen.support");
                Logger.Info("com.quavilor/featureconf/android_on_tizen.support:" + isAOT.ToString());
                return isAOT;
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
                return false;
            }
        }

        public static bool IsFreeStyleRemote()
        {
            bool ret = false;

            // Compares against the cached smart control type, so repeated calls cost no extra
            // device reads.
            if (Utils.GetSmartControlType() == (int)eSmartControlType.FREESTYLE)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Reads the custom smart control type once and caches it. The file read and the model,
        /// region and country logging exist only for diagnostics, but they sit in the same try, so
        /// a failure there also skips the type read and caches PLAIN.
        /// </summary>
        public static int GetSmartControlType()
        {
            if (mSmartControlType == null)
            {
                try
                {
                    string temp = System.IO.File.ReadAllText(@"/etc/prd_info.ini");
                    Logger.Info(temp.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " "));
                    Logger.Info(string.Format("model = {0}, region = {1}, localset = {2}", GetString(SystemInfoKeye.ModelName),
                        (SystemInfoRegionE)system_info.GetInt(SystemInfoKeye.RegionDUID), GetString(SystemInfoKeye.CountryISO2)));

                    mSmartControlType = system_info.GetCustomInt("com.quavilor/featureconf/sc_type");
                    Logger.Info(string.Format("Smart Controller Type = {0}", (int)mSmartControlType));
                }
                catch (Exception e)
                {
                    Logger.Error(e.ToString());
                    // Caching the fallback means a failed read is not retried on later calls.
                    mSmartControlType = (int)eSmartControlType.PLAIN;
                }
            }

            return (int)mSmartControlType;
        }

        public static bool IsWhiteRemoCon()
        {//freestyle, magicremote
            // True for the three listed control types. After the first call every
            // GetSmartControlType call returns the cached value, so the three comparisons cost one
            // device read at most.
            return GetSmartControlType() == (int)eSmartControlType.FREESTYLE
                || GetSmartControlType() == (int)eSmartControlType.MC_PREMIUM
                || GetSmartControlType() == (int)eSmartControlType.MC_STANDARD;
        }

        /// <summary>
        /// Returns the connection status filled in by the HID call, or false if the call throws.
        /// </summary>
        public static bool IsSCConnected()
        {
            bool smartRemotePairingStatus = false;
            try
            {
                BluetoothProductHid.BtHidGetSmartRemoteConnStatus(ref smartRemotePairingStatus);
                Logger.Info(string.Format("Smart RemoCon Connection Status {0}", smartRemotePairingStatus));
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
            return smartRemotePairingStatus;
        }

        public static bool HasTuner()
        {
            // Any positive tuner count means a tuner is present; a count of 0 gives false.
            int tunerNumber = GetInt(SystemInfoKeye.NumberOfTuner);
            Logger.Info(string.Format("Number of tuner: {0}", tunerNumber));
            return tunerNumber > 0;
        }

        /// <summary>
        /// Asks the TV Plus API whether it is launched. An exception makes this return true, so a
        /// failing API counts as supported.
        /// </summary>
        public static bool IsTVPlusSupported()
        {
            bool isTVPlusSupported = false;
            try
            {
                isTVPlusSupported = Tizen.TV.Broadcast.Hybridcast.HybridcastAPIFactory.GetTVPlusAPI().IsTVPlusLaunched();
                Logger.Info(string.Format("TVPlus Support = {0}", isTVPlusSupported));
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
                return true;
            }
            return isTVPlusSupported;
        }

        public static bool IsChannelSupported()
        {
            if (mChannelSupported == null)
            {
                // TV Plus is checked first, and because of || the tuner count is read only when TV
                // Plus reports false.
                mChannelSupported = IsTVPlusSupported() || HasTuner();
                Logger.Info(string.Format("Channel Support = {0}", mChannelSupported));
            }

            return (bool)mChannelSupported;
        }

        private static int GetRotatorMaxPanelSize()
        {
            // 65 is kept as the limit when the custom key cannot be read.
            int maxPanelSize = 65;
            try
            {
                maxPanelSize = system_info.GetCustomInt("com.quavilor/featureconf/product.rotation_accessory_max_panel_size");
                Logger.Info(string.Format("MAX panel size = {0}", maxPanelSize));
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
            return maxPanelSize;
        }

        /// <summary>
        /// Compares the panel size in inches with the rotator maximum, once per process. With a
        /// maximum of 65, a 55 panel gives true and a 75 panel gives false. Any exception leaves
        /// false.
        /// </summary>
        public static bool IsRotatorPanelSize()
        {
            if(mIsRotatorPanelSize == null)
            {
                mIsRotatorPanelSize = false;
                try
                {
                    int panelSize = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.PanelInch);
                    Logger.Info(string.Format("Panel size = {0}", panelSize));
                    mIsRotatorPanelSize = (panelSize <= GetRotatorMaxPanelSize());
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                }
            }
            return (bool)mIsRotatorPanelSize;
        }

        public static bool IsPreemptiveValid()
        {
            // Because && short-circuits, the smart remote connection is queried only when
            // IsFirstEnter is true. A first entry with no connected smart remote gives true.
            return IsFirstEnter() && !IsSCConnected();
        }

        /// <summary>
        /// Lets condition data name a Utils method to call. The outcome is folded into
        /// ValidityCheckE so CheckConditions can tell a real false apart from a call that could not
        /// be made.
        /// </summary>
        public static ValidityCheckE ValidityCheckWithFunctionName(string methodName, List<string> args)
        {
            if(string.IsNullOrEmpty(methodName))
            {
                Logger.Error("Method name null or empty. Return true.");
                return ValidityCheckE.ErrorTrue;
            }
            // GetMethod with only a name finds a public method of Utils, static or instance, and
            // matches the name case-sensitively.
            MethodInfo method = Utils.Instance.GetType().GetMethod(methodName);
            if (method == null)
            {
                Logger.Info("method " + methodName + " not found. return false");
                return ValidityCheckE.ErrorFalse;
            }
            try
            {
                // Static methods ignore the Instance target. Each string in args becomes one
                // argument, and null args suits parameterless methods. The result must be a bool
                // or the cast throws.
                bool ret = (bool)method.Invoke(Utils.Instance, args?.ToArray());
                Logger.Info(string.Format("method {0}, return {1}", methodName, ret));
                return ret ? ValidityCheckE.CheckTrue : ValidityCheckE.CheckFlase;
            }
            catch (Exception e)
            {
                //method is void or parameter mismatch or any error.
                Logger.Error("Returning false check:" + e.StackTrace);
                return ValidityCheckE.ErrorFalse;
            }
        }

        /// <summary>
        /// Returns true when every condition matches, and true for a null list. A condition matches
        /// when membership of the device value in ValidValueList equals the condition's Value.
        /// </summary>
        public static bool CheckConditions(List<ConditionDef> conditionDefs)
        {
            if(conditionDefs == null)
            {
                Logger.Info("No condition listed. Check valid.");
                return true;
            }

            bool validityCheck = true;

            // Conditions are checked in list order and evaluation stops at the first mismatch, so
            // the getters behind later conditions are never read.
            foreach (ConditionDef conditionDef in conditionDefs)
            {
                bool normalized = true;

                switch ((ConditionTypeE)conditionDef.ConditionType)
                {
                    case ConditionTypeE.FMSINT:
                        int retVal = Utils.GetFMSInt(conditionDef.KeyName);
                        // Ints and bools are compared by their ToString text ignoring case, so a
                        // list entry "true" matches True and "1" matches 1. An empty list makes
                        // normalized false.
                        normalized = conditionDef.ValidValueList.Contains(retVal.ToString(),
                                StringComparer.OrdinalIgnoreCase);
                        break;

                    case ConditionTypeE.FMSBOOL:
                        bool retBool = Utils.GetFMSBool(conditionDef.KeyName);
                        normalized = conditionDef.ValidValueList.Contains(retBool.ToString(),
                                StringComparer.OrdinalIgnoreCase);
                        break;

                    case ConditionTypeE.FMSSTRING:
                        string retStr = Utils.GetFMSString(conditionDef.KeyName);
                        normalized = conditionDef.ValidValueList.Contains(retStr,
                                StringComparer.OrdinalIgnoreCase);
                        break;
                    case ConditionTypeE.VCONFINT:
                        int vconfInt = Utils.GetVCONFInt(conditionDef.KeyName);
                        normalized = conditionDef.ValidValueList.Contains(vconfInt.ToString(),
                                StringComparer.OrdinalIgnoreCase);
                        break;

                    case ConditionTypeE.VCONFBOOL:
                        bool vconfBool = Utils.GetVCONFBool(conditionDef.KeyName);
                        normalized = conditionDef.ValidValueList.Contains(vconfBool.ToString(),
                                StringComparer.OrdinalIgnoreCase);
                        break;

                    case ConditionTypeE.VCONFSTRING:
                        string vconfStr = Utils.GetVCONFString(conditionDef.KeyName);
                        normalized = conditionDef.ValidValueList.Contains(vconfStr,
                                StringComparer.OrdinalIgnoreCase);
                        break;

                    case ConditionTypeE.SYSTEMINT:
                        object objEnum;
                        int sysInfoVal;
                        // KeyName has to parse as a SystemInfoKeye member; an unparseable name
                        // fails the whole check at once, not just this condition.
                        if (Enum.TryParse(typeof(Tizen.TV.System.Config.SystemInfoKeye), conditionDef.KeyName, out objEnum))
                        {
                            sysInfoVal = GetSystemInfoInt((Tizen.TV.System.Config.SystemInfoKeye)objEnum);
                            normalized = conditionDef.ValidValueList.Contains(sysInfoVal.ToString(),
                                StringComparer.OrdinalIgnoreCase);
                        }
                        else
                        {
                            Logger.Error("SystemInfoKey " + conditionDef.KeyName + " Enum parsing error.");
                            return false;
                        }
                        break;

                    case ConditionTypeE.FUNC:
                        // KeyName is the method name and ParamList supplies its string arguments.
                        ValidityCheckE check = ValidityCheckWithFunctionName(conditionDef.KeyName, conditionDef.ParamList);
                        if(check == ValidityCheckE.ErrorTrue)
                        {//function is empty. Just proceed.
                            Logger.Info("Empty funtion list. Proceed to next condition.");
                            // continue skips the Value comparison below, so an empty method name
                            // never fails the check.
                            continue;
                        }
                        else if (check == ValidityCheckE.ErrorFalse)
                        {//Invalid function or error. Return false.
                            Logger.Error("Invalid function name or error invoking funtion. Return false check.");
                            return false;
                        }
                        // Only CheckTrue or the false member can reach here, since both error
                        // results have already left the switch.
                        bool functionResult = check == ValidityCheckE.CheckTrue ? true : false;
                        normalized = conditionDef.ValidValueList.Contains(functionResult.ToString(), StringComparer.OrdinalIgnoreCase);
                        break;

                    default:
                        {
                            Logger.Error(string.Format("Invalid condition type {0}", conditionDef.ConditionType));
                            return false;
                        }
                }

                // Value says whether the read value must be in the list (true) or must not be
                // (false). Example: list {"1","2"}, read 3, Value false gives normalized false,
                // which equals Value, so the condition passes.
                if(normalized != conditionDef.Value)
                {
                    validityCheck = false;
                    Logger.Info("NO MATCH at " + conditionDef.KeyName + " : " + string.Join(",", conditionDef.ValidValueList));
                    break;
                }
            }

            Logger.Info("validity check " + (validityCheck ? "true" : "false") + ".");
            return validityCheck;
        }

        public static bool IsWheelEvent(Window.KeyEventArgs e)
        {
            // Decides by the key's device name with an ordinal, case-sensitive comparison, not by
            // the key name.
            return e.Key.DeviceName.Equals("detent_key_device");
        }

        public static bool IsWheelEvent(Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Same device-name check for key events raised on a view rather than on the window.
            return e.Key.DeviceName.Equals("detent_key_device");
        }

        public static bool IsFloatingMenuKeyEvent(Window.KeyEventArgs e)
        {
            // True only when the key came from the device whose name matches exactly.
            return e.Key.DeviceName.Equals("FloatingMenu");
        }
    }
}
