using System;
using System.Text.Json;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text.Json.Serialization;


using Tizen.TV.Security;

namespace Tizen.TV.System.Mbr
{
    public class Mbr
    {

        /// <summary>
        /// Holds the registered delegate in a static field so the garbage collector keeps it alive
        /// while native code may still call it. A delegate passed to native code is not otherwise
        /// kept referenced.
        /// </summary>
        static MBREventCallBack myCallback = null;

        /// <summary>
        /// Keeps every delegate passed to native registration referenced until it is unregistered,
        /// so earlier ones stay alive when a later registration replaces myCallback.
        /// </summary>
        static readonly List<MBREventCallBack> registeredCallbacks = new List<MBREventCallBack>();

        /// <summary>
        /// Get Activity Index.
        /// </summary>
        /// <returns>Get the current Activity index.</returns>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static MbrActivityIndex GetActivityIndex()
        {
            // The privilege check comes before logging and native calls, so a denied caller
            // produces no native side effects.
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            Log.Info("cs_mbr", "Enter MbrGetActivityIndex!!");
            // The native result is returned without validation. It may be a value with no defined
            // MbrActivityIndex member.
            MbrActivityIndex retValue = Interop.Mbr.mbr_get_activity_index();
            Log.Info("cs_mbr", "GetActivityIndex Called!! retValue: " + retValue.ToString());
            return retValue;
        }

        /// <summary>
        /// Get Activity Info.
        /// </summary>
        /// <param name="activityInfoRet">Activity info.</param>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void GetActivityInfo(out ActivityInfo activityInfoRet)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            Log.Info("cs_mbr", "Enter GetActivityInfo!!");
            IntPtr ret = Interop.Mbr.CS_mbr_get_activity_info();

            if (ret == IntPtr.Zero)
            {
                Log.Info("cs_mbr", "GetActivityInfo Return Null!!");
                // A zero pointer from native code means no data and is reported as
                // NullReferenceException, not as an empty result. The out parameter is left
                // unassigned because the method exits by throwing.
                throw new NullReferenceException("Return Null");
            }

            ActivityInfo activityInfo = new ActivityInfo();
            // PtrToStringAnsi reads bytes up to the first null terminator, so the native side must
            // return a null-terminated string.
            string jsonOutput = Marshal.PtrToStringAnsi(ret);
            // JsonDocument.Parse throws JsonException on malformed text. The native buffer is then
            // never freed, because FreeHGlobal comes after the parse.
            JsonDocument document = JsonDocument.Parse(jsonOutput);
             int activityNum;
            JsonElement root = document.RootElement;
            // GetProperty throws KeyNotFoundException if the key is missing. GetInt32 throws
            // InvalidOperationException if the value is not a JSON number.
            root = root.GetProperty("Activity Number");
            activityNum = root.GetInt32();
            Log.Info("cs_mbr", "activityNum:: " + activityNum.ToString());
            activityInfo.activityNumber = activityNum;

            // The loop count comes from the "Activity Number" value in the JSON. The
            // activityInfoUnit array must have at least that many slots, or the loop throws
            // IndexOutOfRangeException. A count of zero or less leaves every unit untouched.
            for(int i=0; i<activityNum; ++i)
            {
                // JsonStringParse parses the same native string again for each activity, so "ret"
                // must stay allocated until this loop finishes. Freeing it earlier would make
                // every parse read released memory.
                JsonStringParse(ret, i, out activityInfo.activityInfoUnit[i]);
            }
            // The native buffer is released only after all parsing. Neither "ret" nor any string
            // read from it may be used after this call.
            Marshal.FreeHGlobal(ret);

            activityInfoRet = activityInfo;
            // Disposing the JsonDocument invalidates every JsonElement taken from it. Anything
            // still needed must already be copied into the result, as it is here.
            document.Dispose();
        }


        /// <summary>
        /// Get Current Activity Info.
        /// </summary>
        /// <param name="activityInfoRet">Current Activity info.</param>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void GetCurrentActivityInfo(out ActivityInfoUnit activityInfoRet)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            Log.Info("cs_mbr", "Call GetCurrentActivityInfo!!");
            IntPtr ret = Interop.Mbr.CS_mbr_get_current_activity_info();

            if (ret == IntPtr.Zero)
            {
                Log.Info("cs_mbr", "GetCurrentActivityInfo Return Null!!");
                throw new NullReferenceException("Return Null");
            }
            Log.Info("cs_mbr", "Return Something!!");
            // Parses before freeing, because JsonStringParse reads straight from the native
            // buffer.
            JsonStringParse(ret, 0, out activityInfoRet);
            Marshal.FreeHGlobal(ret);
        }

        /// <summary>
        /// Get Activity Info By Source.
        /// </summary>
        /// <param name="sourceType">Input sourcetype.</param>
        /// <param name="activityInfoRet">Activity info by source.</param>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void GetActivityInfoBySource( int sourceType, out ActivityInfoUnit activityInfoRet)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            Log.Info("cs_mbr", "Call GetActivityInfoBySource!!");
            IntPtr ret = Interop.Mbr.CS_mbr_get_activity_info_by_source( sourceType);

            if (ret == IntPtr.Zero)
            {
                Log.Info("cs_mbr", "GetActivityInfoBySource Return Null!!");
                throw new NullReferenceException("Return Null");
            }

            // The parse must come before FreeHGlobal. The log line below uses only the copied
            // string, not the buffer.
            JsonStringParse(ret, 0, out activityInfoRet);
            Marshal.FreeHGlobal(ret);
            // firstBrand can be null here. String concatenation treats null as empty, so this log
            // line does not throw.
            Log.Info("cs_mbr", "Activity FirstBrand is " + activityInfoRet.firstBrand );
        }

        /// <summary>
        /// Get Activity Info By Source For Stb.
        /// </summary>
        /// <param name="sourceType">Input sourcetype.</param>
        /// <param name="activityInfoRet">Activity info by Source For Stb.</param>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void GetActivityInfoBySourceForStb(int sourceType, out ActivityInfoUnit activityInfoRet)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            Log.Info("cs_mbr", "Call GetActivityInfoBySourceForStb!!");
            IntPtr ret = Interop.Mbr.CS_mbr_get_activity_info_by_source_for_stb(sourceType);

            if (ret == IntPtr.Zero)
            {
                Log.Info("cs_mbr", "GetActivityInfoBySourceForStb Return Null!!");
                throw new NullReferenceException("Return Null");
            }

            JsonStringParse(ret, 0, out activityInfoRet);
            Marshal.FreeHGlobal(ret);
        }

        /// <summary>
        /// Get Last Activity Info For Stb.
        /// </summary>
        /// <param name="activityInfoRet">Last Activity info for Stb.</param>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void GetActivityInfoForLastStb(out ActivityInfoUnit activityInfoRet)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            Log.Info("cs_mbr", "Call GetActivityInfoForLastStb!!");
            IntPtr ret = Interop.Mbr.CS_mbr_get_activity_info_for_last_stb();

            if (ret == IntPtr.Zero)
            {
                Log.Info("cs_mbr", "GetActivityInfoForLastStb Return Null!!");
                throw new NullReferenceException("Return Null");
            }

            JsonStringParse(ret, 0, out activityInfoRet);
            Marshal.FreeHGlobal(ret);
        }

        /// <summary>
        /// Reads one activity from element "activityInfoIndex" of the "ActivityNum Index" array
        /// into a new ActivityInfoUnit. Each field is found by walking again from the document
        /// root. "activityInfoIndex" must be a valid index into that array, or the indexer throws
        /// IndexOutOfRangeException.
        /// </summary>
        static void JsonStringParse(IntPtr ret, int activityInfoIndex, out ActivityInfoUnit activityInfoRet)
        {
            // The privilege check is repeated here, even though every caller has already made it.
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            Log.Info("cs_mbr", "JsonStringParse String Start");
            // The caller keeps ownership of "ret"; this method only reads it and never frees it.
            string jsonOutput = Marshal.PtrToStringAnsi(ret);
                       
            JsonDocument document = JsonDocument.Parse(jsonOutput);
            

            ActivityInfoUnit activityInfo = new ActivityInfoUnit();

            JsonElement root = document.RootElement;
            root = root.GetProperty("ActivityNum Index");
            // For the single-activity getters, index 0 is used. The native result for those calls
            // must hold the activity as the first element of "ActivityNum Index".
            root = root[activityInfoIndex];
            root = root.GetProperty("activityindex");
            // Casting an int to an enum does no range check. A native value with no matching
            // MbrActivityIndex member is kept as a raw number rather than rejected.
            activityInfo.activityIndex = (MbrActivityIndex)root.GetInt32();

            root = document.RootElement;
            root = root.GetProperty("ActivityNum Index");
            root = root[activityInfoIndex];
            root = root.GetProperty("ActivityMode");
            // As above, an undefined MbrActivityMode value passes through the cast unchanged.
            activityInfo.activityMode = (MbrActivityMode)root.GetInt32();  

            root = document.RootElement;
            root = root.GetProperty("ActivityNum Index");
            root = root[activityInfoIndex];
            root = root.GetProperty("VideoSource");
            activityInfo.videoSource = root.GetInt32();
    
            root = document.RootElement;
            root = root.GetProperty("ActivityNum Index");
            root = root[activityInfoIndex];
            root = root.GetProperty("First Device Type");
            // The device-type casts likewise accept any integer, including values with no
            // MbrDeviceType member.
            activityInfo.firstDeviceType = (MbrDeviceType)root.GetInt32();

            root = document.RootElement;
            root = root.GetProperty("ActivityNum Index");
            root = root[activityInfoIndex];
            root = root.GetProperty("Second Device Type");            
            activityInfo.secondDeviceType = (MbrDeviceType)root.GetInt32();

            root = document.RootElement;
            root = root.GetProperty("ActivityNum Index");
            root = root[activityInfoIndex];
            root = root.GetProperty("First MBR Setting Method");
            activityInfo.firstMBRSettingMethod = root.GetInt32();
           
            root = document.RootElement;
            root = root.GetProperty("ActivityNum Index");
            root = root[activityInfoIndex];
            root = root.GetProperty("Second MBR Setting Method");
            activityInfo.secondMBRSettingMethod = root.GetInt32();
          

            root = document.RootElement;
            root = root.GetProperty("ActivityNum Index");
            root = root[activityInfoIndex];
            root = root.GetProperty("Activity Name");
            // GetString returns null for a JSON null and throws for any other non-string value.
            // The name and brand fields can therefore be null.
            activityInfo.activityName = root.GetString();

            root = document.RootElement;
            root = root.GetProperty("ActivityNum Index");
            root = root[activityInfoIndex];
            root = root.GetProperty("First Brand");
            activityInfo.firstBrand = root.GetString();

            root = document.RootElement;
            root = root.GetProperty("ActivityNum Index");
            root = root[activityInfoIndex];
            root = root.GetProperty("Second Brand");
            activityInfo.secondBrand = root.GetString();
            

            root = document.RootElement;
            root = root.GetProperty("ActivityNum Index");
            root = root[activityInfoIndex];
            root = root.GetProperty("Codeset For First");
            activityInfo.codesetForFirst = root.GetString();

            root = document.RootElement;
            root = root.GetProperty("ActivityNum Index");
            root = root[activityInfoIndex];
            root = root.GetProperty("Codeset For Second");
            activityInfo.codesetForSecond = root.GetString();

            Log.Info("cs_mbr", "JsonStringParse String activityIndex:" + activityInfo.activityIndex.ToString());
            Log.Info("cs_mbr", "JsonStringParse String videoSource:" + activityInfo.videoSource.ToString());
            Log.Info("cs_mbr", "JsonStringParse String activityName:" + activityInfo.activityName);
            // Exactly 80 key-map entries are read for each device. Both "Supported Key Map For
            // First Index" and "Supported Key Map For Second Index" must hold at least 80
            // elements, and both bool arrays in ActivityInfoUnit must have room for 80. Otherwise
            // the index throws. Entries past 80 are ignored.
            for (int i = 0; i < 80; ++i)
            {
                                    
                    root = document.RootElement;
                    root = root.GetProperty("ActivityNum Index");
                    root = root[activityInfoIndex];
                    root = root.GetProperty("Supported Key Map For First Index");
                    root = root[i];
                    root = root.GetProperty("Supported Key Map For First");
                    // GetBoolean accepts only JSON true or false. A 0 or 1 in the JSON throws
                    // InvalidOperationException.
                    activityInfo.supportedKeyMapForFirst[i] = root.GetBoolean();
                        
                    root = document.RootElement;
                    root = root.GetProperty("ActivityNum Index");
                    root = root[activityInfoIndex];
                    root = root.GetProperty("Supported Key Map For Second Index");
                    root = root[i];
                    root = root.GetProperty("Supported Key Map For Second");
                    activityInfo.supportedKeyMapForSecond[i] = root.GetBoolean();
                   

                
            }
            activityInfoRet = activityInfo;
            // The document is disposed only after every value has been copied out of it.
            document.Dispose();
        }

        /// <summary>
        /// Check If MBR is supported.
        /// </summary>
        /// <returns>If MBR is supported. Returns true or false.</returns>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static bool IsSupported()
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            bool retValue = Interop.Mbr.mbr_is_supported();
            Log.Info("cs_mbr", "IsSupported Called!! retValue: " + retValue.ToString());
            return retValue;
        }

        /// <summary>
        /// Send ChannelNumber.
        /// </summary>
        /// <param name="major">Channel Major number.</param>
        /// <param name="minor">Channel Minor number.</param>
        /// <exception cref="InvalidOperationException">throw exception when SendChannelNumber Failed.</exception>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void SendChannelNumber(int major, int minor)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            // Native code reports failure only as false, which is turned into
            // InvalidOperationException. No further detail is available.
            bool retValue = Interop.Mbr.mbr_send_channel_number(major, minor);
            Log.Info("cs_mbr", "SendChannelNumber Called!! retValue: " + retValue.ToString());
            if (retValue == false)
            {
                Log.Info("cs_mbr", "SendChannelNumber Fail!!");
                throw new InvalidOperationException("SendChannelNumber Fail!!");
            }
        }

        /// <summary>
        /// Send ChannelNumber including SourceType.
        /// </summary>
        /// <param name="major">Channel Major number.</param>
        /// <param name="minor">Channel Minor number.</param>
        /// <param name="sourceType">Sourcetype.</param>
        /// <exception cref="InvalidOperationException">throw exception when SendChannelNumberWithSourceType Failed.</exception>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void SendChannelNumberWithSourceType(int major, int minor, int sourceType)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            bool retValue = Interop.Mbr.mbr_send_channel_number_with_source_type(major, minor, sourceType);
            Log.Info("cs_mbr", "SendChannelNumberWithSourceType Called!! retValue: " + retValue.ToString());
            if (retValue == false)
            {
                Log.Info("cs_mbr", "SendChannelNumberWithSourceType Fail!!");
                throw new InvalidOperationException("SendChannelNumberWithSourceType Fail!!");
            }
        }

       /// <summary>
       /// Sets Major and Minor Channel number.
       /// </summary>
       /// <param name="major">Channel Major number.</param>
       /// <param name="minor">Channel Minor number.</param>
       /// <param name="sourceType">Sourcetype.</param>
       /// <exception cref="InvalidOperationException">throw exception when SendChannelNumberWithSourceTypeNoChangeSource Failed.</exception>
       /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void SendChannelNumberWithSourceTypeNoChangeSource(int major, int minor, int sourceType)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            bool retValue = Interop.Mbr.mbr_send_channel_number_with_source_type_no_change_source(major, minor, sourceType);
            Log.Info("cs_mbr", "SendChannelNumberWithSourceTypeNoChangeSource Called!! retValue: " + retValue.ToString());
            if (retValue == false)
            {
                Log.Info("cs_mbr", "SendChannelNumberWithSourceTypeNoChangeSource Fail!!");
                throw new InvalidOperationException("SendChannelNumberWithSourceTypeNoChangeSource Fail!!");
            }
        }

        /// <summary>
        /// Sets keyCode.
        /// The keyCode can be sent by IR or hdmiCEC.
        /// </summary>
        /// <param name="keyIndex">MBR key pressed.</param>
        /// <param name="deviceType">Device type to send the command.</param>
        /// <param name="fromIR">Check if key pressed from ir.</param>
        /// <exception cref="InvalidOperationException">throw exception when SendKeyIndex Failed.</exception>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void SendKeyIndex(MbrKeyIndex keyIndex, MbrDeviceType deviceType, bool fromIR)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            // Whether the key goes out over IR or HDMI-CEC is decided in native code. This wrapper
            // only forwards the arguments and checks the bool result.
            bool retValue = Interop.Mbr.mbr_send_key_index(keyIndex, deviceType, fromIR);
            Log.Info("cs_mbr", "SendKeyIndex Called!! retValue: " + retValue.ToString());
            if (retValue == false)
            {
                Log.Info("cs_mbr", "SendKeyIndex Fail!!");
                throw new InvalidOperationException("SendKeyIndex Fail!!");
            }
        }

        /// <summary>
        /// Sets keyCode to assigned Activity.
        /// The keyCode can be sent by IR or hdmiCEC.
        /// </summary>
        /// <param name="keyIndex">MBR key pressed.</param>
        /// <param name="deviceType">Device type to send the command.</param>
        /// <param name="fromIR">Check if key pressed from ir.</param>
        /// <param name="index">Selected Activity to send keycode.</param>
        /// <exception cref="InvalidOperationException">throw exception when SendKeyIndexToActivity Failed.</exception>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void SendKeyIndexToActivity(MbrKeyIndex keyIndex, MbrDeviceType deviceType, bool fromIR, MbrActivityIndex index)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            bool retValue = Interop.Mbr.mbr_send_key_index_to_activity(keyIndex, deviceType, fromIR, index);
            Log.Info("cs_mbr", "SendKeyIndexToActivity Called!! retValue: " + retValue.ToString());
            if (retValue == false)
            {
                Log.Info("cs_mbr", "SendKeyIndexToActivity Fail!!");
                throw new InvalidOperationException("SendKeyIndexToActivity Fail!!");
            }
        }

        /// <summary>
        /// Set Activity Index.
        /// </summary>
        /// <param name="index">Activity index to set.</param>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void SetActivityIndex(MbrActivityIndex index)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            // Any native result is discarded, so this method never reports failure to the caller.
            Interop.Mbr.mbr_set_activity_index(index);
            Log.Info("cs_mbr", "SetActivityIndex Called!!!!");
        }

        /// <summary>
        /// Check If KeyCode is supported.
        /// </summary>
        /// <param name="keyCode">KeyCode to check.</param>
        /// <returns>If keycode is supported. Returns true or false.</returns>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static bool IsSupportedKeycode(int keyCode)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            bool retValue = Interop.Mbr.mbr_is_supported_keycode(keyCode);
            Log.Info("cs_mbr", "mbr_is_supported_keycode Called!!!! retValue:: " + retValue.ToString());
            return retValue;
        }

        /// <summary>
        /// Register Call Back Function.
        /// </summary>
        /// <param name="callback">CallBack function.</param>
        /// <param name="receiveType">CallBack Type.</param>
        /// <param name="userData">UserData to pass to callBack Function.</param>
        /// <exception cref="InvalidOperationException">throw exception when register CallBack Failed.</exception>
        /// <exception cref="ArgumentNullException">throw exception when null.</exception>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void RegisterEventCallback(MBREventCallBack callback, IntPtr userData, ReceiveType receiveType)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            Log.Info("cs_mbr", "RegisterEventCallback Called!!!!");
            if (callback == null)
            {
                Log.Info("cs_mbr", "callBack is null!!");
                throw new ArgumentNullException("Input value is Null");
            }
            // The delegate is stored before the native registration, so it is already referenced
            // when native code receives it. A later registration replaces myCallback, but every
            // delegate also stays referenced in registeredCallbacks.
            myCallback = callback;
            lock (registeredCallbacks)
            {
                registeredCallbacks.Add(callback);
            }
            // Registration succeeds only if native code returns true. On false, the delegate stays
            // stored in myCallback even though the exception is thrown.
            bool ret = Interop.Mbr.CS_mbr_register_event_callback(callback, userData, receiveType);
            if (ret == false)
            {
                Log.Info("cs_mbr", "RegisterEventCallback Fail!!");
                throw new InvalidOperationException("RegisterEventCallback Fail!!");
            }
        }

        /// <summary>
        /// UnRegister Call Back Function.
        /// </summary>
        /// <param name="callback">CallBack function.</param>
        /// <param name="userData">UserData to pass to callBack Function.</param>
        /// <exception cref="InvalidOperationException">throw exception when unregister CallBack Failed.</exception>
        /// <exception cref="ArgumentNullException">throw exception when null.</exception>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void UnregisterEventCallback(MBREventCallBack callback, IntPtr userData)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            Log.Info("cs_mbr", "UnregisterEventCallback Called!!!!");
            if (callback == null)
            {
                Log.Info("cs_mbr", "callBack is null!!");
                throw new ArgumentNullException("Input value is Null");
            }
            // Native code is given the same delegate and userData that were used to register. This
            // method does not change myCallback.
            bool ret = Interop.Mbr.CS_mbr_unregister_event_callback(callback, userData);
            if (ret == false)
            {
                Log.Info("cs_mbr", "UnregisterEventCallback Fail!!");
                throw new InvalidOperationException("UnregisterEventCallback Fail!!");
            }
            lock (registeredCallbacks)
            {
                registeredCallbacks.Remove(callback);
            }
        }

        /// <summary>
        /// Activate Power Synchronization Behavior.
        /// </summary>
        /// <param name="nSourceType">Power Synchronization Behavior SourceType.</param>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void Powersync(int nSourceType)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            // As with SetActivityIndex, no result comes back, so failure cannot be detected here.
            Interop.Mbr.mbr_powersync(nSourceType);
            Log.Info("cs_mbr", "mbr_powersync Called!! nSourceType: " + nSourceType.ToString());
        }

        /// <summary>
        /// To Test myTV function
        /// You can't use API which is only using by Tizen TV T-UTs
        /// </summary>
        /// <param name="deviceType">myTV test device type.</param>
        /// <param name="sourceType">myTV test source type.</param>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void SettingForUT(MbrDeviceType deviceType, int sourceType)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            Log.Info("cs_mbr", "SettingForUT Called!!!! start");
            // Forwards test setup to native code. Any result is not checked.
            Interop.Mbr.CS_mbr_unit_test_init(deviceType, sourceType);
        }


        /// <summary>
        /// Get All Activity Info By Source.
        /// <param name="sourceType">Input sourecetype</param>
        /// <param name="activityInfoRet">All Activity info By Source.</param>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void GetAllActivityInfoBySource(int sourceType, out ActivityInfo activityInfoRet)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            Log.Info("cs_mbr", "Enter GetAllActivityInfoBySource!!");
            // Same flow as GetActivityInfo, but filtered by source type. The same rules apply: the
            // "Activity Number" count must fit the activityInfoUnit array, and "ret" must live
            // until the loop ends.
            IntPtr ret = Interop.Mbr.CS_mbr_get_all_activity_info_by_source( sourceType);

            if (ret == IntPtr.Zero)
            {
                Log.Info("cs_mbr", "GetAllActivityInfoBySource Return Null!!");
                throw new NullReferenceException("Return Null");
            }

            ActivityInfo activityInfo = new ActivityInfo();
            string jsonOutput = Marshal.PtrToStringAnsi(ret);
            JsonDocument document = JsonDocument.Parse(jsonOutput);
            int activityNum;
            JsonElement root = document.RootElement;
            root = root.GetProperty("Activity Number");
            activityNum = root.GetInt32();
            Log.Info("cs_mbr", "activityNum:: " + activityNum.ToString());

            activityInfo.activityNumber = activityNum;

            for (int i = 0; i < activityNum; ++i)
            {
                // Each call parses "ret" again from scratch, so the cost grows with the activity
                // count times the document size.
                JsonStringParse(ret, i, out activityInfo.activityInfoUnit[i]);
            }
            Marshal.FreeHGlobal(ret);

            activityInfoRet = activityInfo;
            // Disposed only after all units are filled.
            document.Dispose();
        }

        /// <summary>
        /// Check If Input Source is valid.
        /// <param name="sourceType">Input Sourcetype.</param>
        /// <returns>If Input source is supported. Returns true or false.</returns>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static bool IsInputSourceValid(int sourceType)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            bool retValue = Interop.Mbr.mbr_is_input_source_valid(sourceType);
            Log.Info("cs_mbr", "mbr_is_input_source_valid Called!!!! retValue:: " + retValue.ToString());
            return retValue;
        }

        /// <summary>
        /// Send IR signal.
        /// </summary>
        /// <param name="keyName">Keyname to send IR signal.</param>
        /// <param name="fromIR">Pressed by IR.</param>
        /// <exception cref="InvalidOperationException">throw exception when SendIR Failed.</exception>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void SendIR(string keyName, bool fromIR)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            // keyName is marshalled to native code as given. Failure is reported only through the
            // false return.
            bool retValue = Interop.Mbr.mbr_send_ir(keyName, fromIR);
            Log.Info("cs_mbr", "mbr_send_ir Called!! retValue: " + retValue.ToString());
            if (retValue == false)
            {
                Log.Info("cs_mbr", "mbr_send_ir Fail!!");
                throw new InvalidOperationException("mbr_send_ir Fail!!");
            }
        }

        /// <summary>
        /// Send IR power signal, distinguishing Optical HTS and General TV.
        /// </summary>
        /// <param name="opticalHTS">If it is Optical HTS.</param>
        /// <exception cref="InvalidOperationException">throw exception when SendPowerIR Failed.</exception>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void SendPowerIR(bool opticalHTS)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            bool retValue = Interop.Mbr.mbr_send_power_ir(opticalHTS);
            Log.Info("cs_mbr", "mbr_send_power_ir!! retValue: " + retValue.ToString());
            if (retValue == false)
            {
                Log.Info("cs_mbr", "mbr_send_power_ir Fail!!");
                throw new InvalidOperationException("mbr_send_power_ir Fail!!");
            }
        }

        /// <summary>
        /// Check if MBR is available.
        /// </summary>
        /// <returns>If MBR is supported. Returns true or false.</returns>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static bool MBRMode()
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            bool retValue = Interop.Mbr.mbr_mode();
            Log.Info("cs_mbr", "mbr_mode Called!!!! retValue:: " + retValue.ToString());
            return retValue;
        }

        /// <summary>
        /// Checks if the key is handled by MBR.
        /// </summary>
        /// <param name="keyName">Name of the Key.</param>
        /// <returns>Key is handled.</returns>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static bool MBRHandled(string keyName)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            bool retValue = Interop.Mbr.mbr_handled(keyName);
            Log.Info("cs_mbr", "mbr_handled Called!!!! retValue:: " + retValue.ToString());
            return retValue;
        }

        /// <summary>
        /// Check If KeyCode is supported by Source.
        /// </summary>
        /// <param name="keyCode">KeyCode to check.</param>
        /// <param name="sourceType">Sourcetype to check.</param>
        /// <returns>If keycode is supported by source. Returns true or false.</returns>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static bool IsSupportedKeycodeBySource(int keyCode, int sourceType)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            bool retValue = Interop.Mbr.mbr_is_supported_keycode_by_source(keyCode, sourceType);
            Log.Info("cs_mbr", "mbr_is_supported_keycode_by_source Called!!!! retValue:: " + retValue.ToString());
            return retValue;
        }

        /// <summary>
        /// Remove Activity.
        /// <param name="index">Activity index to remove.</param>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void RemoveActivity(MbrActivityIndex index)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            // No success or failure is reported for removal. Removing an index that does not exist
            // gives no error at this level.
            Interop.Mbr.mbr_remove_activity(index);
            Log.Info("cs_mbr", "mbr_remove_activity Called!! index: " + index.ToString());
        }

        /// <summary>
        /// Remove Activity By Source.
        /// <param name="sourceType">Remove Activity with sourceType.</param>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void RemoveActivityAllBySource(int sourceType)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            // Removes every activity for the source type. As with RemoveActivity, nothing is
            // reported back.
            Interop.Mbr.mbr_remove_activity_all_by_source(sourceType);
            Log.Info("cs_mbr", "mbr_remove_activity_all_by_source Called!! sourceType: " + sourceType.ToString());
        }

        /// <summary>
        /// Remove All Activity.
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void RemoveAllActivity()
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            // Clears all activities, and no result is returned to confirm it.
            Interop.Mbr.mbr_remove_all_activity();
            Log.Info("cs_mbr", "mbr_remove_all_activity Called!!");
        }

        /// <summary>
        ///Get Virtual Remote Info.
        /// </summary>
        /// <param name="virtualRemoteInfoRet">Virtual Remote info.</param>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        static void JsonStringParseVIrtualRemoteInfo(IntPtr ret, out VirtualRemoteInfo virtualRemoteInfoRet)
        {
            // Caller owns "ret". This method only reads it.
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            Log.Info("cs_mbr", "JsonStringParseVIrtualRemoteInfo String Start");
            string jsonOutput = Marshal.PtrToStringAnsi(ret);
            JsonDocument document = JsonDocument.Parse(jsonOutput);

            VirtualRemoteInfo virtualRemoteInfo = new VirtualRemoteInfo();

            JsonElement root = document.RootElement;
            root = root.GetProperty("LayoutName");
            virtualRemoteInfo.virtualRemoteInfoLayoutName = root.GetString();

            root = document.RootElement;
            root = root.GetProperty("ButtonSize");
            // "ButtonSize" is the number of button entries read below, not a pixel size. The
            // "ButtonIndex" array must hold at least that many elements, and virtualRemoteInfoUnit
            // must have room for them. For example, a ButtonSize of 3 reads ButtonIndex[0] through
            // ButtonIndex[2].
            virtualRemoteInfo.virtualRemoteInfoSize = root.GetInt32();

            root = document.RootElement;
            root = root.GetProperty("NeedUpdateLayout");
            // GetBoolean throws unless the JSON value is literally true or false.
            virtualRemoteInfo.virtualRemoteInfoNeedUpdateLayout = root.GetBoolean();

            root = document.RootElement;
            root = root.GetProperty("NeedUpdateCodeset");
            virtualRemoteInfo.virtualRemoteInfoNeedUpdateCodeset = root.GetBoolean();

            root = document.RootElement;
            root = root.GetProperty("DefaultFocusButtonName");
            virtualRemoteInfo.virtualRemoteInfoDefaultFocusUnitName = root.GetString();

            Log.Info("cs_mbr", "virtualRemoteInfo virtualRemoteInfoLayoutName:" + virtualRemoteInfo.virtualRemoteInfoLayoutName);
            Log.Info("cs_mbr", "virtualRemoteInfo virtualRemoteInfoSize:" + virtualRemoteInfo.virtualRemoteInfoSize.ToString());
            Log.Info("cs_mbr", "virtualRemoteInfo virtualRemoteInfoNeedUpdateLayout:" + virtualRemoteInfo.virtualRemoteInfoNeedUpdateLayout.ToString());
            Log.Info("cs_mbr", "virtualRemoteInfo virtualRemoteInfoNeedUpdateCodeset:" + virtualRemoteInfo.virtualRemoteInfoNeedUpdateCodeset.ToString());
            Log.Info("cs_mbr", "virtualRemoteInfo virtualRemoteInfoDefaultFocusUnitName:" + virtualRemoteInfo.virtualRemoteInfoDefaultFocusUnitName);

            // A ButtonSize of zero or less reads no buttons and leaves the unit array as
            // constructed.
            for (int i = 0; i < virtualRemoteInfo.virtualRemoteInfoSize; ++i)
            {
                VirtualRemoteInfoUnit virtualRemoteInfoUnit = new VirtualRemoteInfoUnit();

                root = document.RootElement;
                root = root.GetProperty("ButtonIndex");
                root = root[i];
                root = root.GetProperty("Name");
                virtualRemoteInfoUnit.name = root.GetString();

                root = document.RootElement;
                root = root.GetProperty("ButtonIndex");
                root = root[i];
                root = root.GetProperty("SID");
                virtualRemoteInfoUnit.SID = root.GetString();

                root = document.RootElement;
                root = root.GetProperty("ButtonIndex");
                root = root[i];
                root = root.GetProperty("Translated");
                virtualRemoteInfoUnit.translated = root.GetString();

                root = document.RootElement;
                root = root.GetProperty("ButtonIndex");
                root = root[i];
                root = root.GetProperty("KeyCode");
                // GetInt32 throws if KeyCode is not a number or does not fit in 32 bits.
                virtualRemoteInfoUnit.keyCode= root.GetInt32();

                Log.Info("cs_mbr", "virtualRemoteInfoUnit name:" + virtualRemoteInfoUnit.name);
                Log.Info("cs_mbr", "virtualRemoteInfoUnit SID:" + virtualRemoteInfoUnit.SID);
                Log.Info("cs_mbr", "virtualRemoteInfoUnit translated:" + virtualRemoteInfoUnit.translated);
                Log.Info("cs_mbr", "virtualRemoteInfoUnit keyCode:" + virtualRemoteInfoUnit.keyCode.ToString());

                virtualRemoteInfo.virtualRemoteInfoUnit[i] = virtualRemoteInfoUnit;
            }

            virtualRemoteInfoRet = virtualRemoteInfo;
            // Disposed after every string and number has been copied into virtualRemoteInfo.
            document.Dispose();
        }


        /// <summary>
        /// Get Virtual Remote Info.
        /// <param name="virtualRemoteInfoRet">Virtual remote info.</param>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void GetVirtualRemoteInfo(out VirtualRemoteInfo virtualRemoteInfoRet)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            Log.Info("cs_mbr", "Call GetVirtualRemoteInfo!!");
            IntPtr ret = Interop.Mbr.CS_mbr_get_virtual_remote_info();

            if (ret == IntPtr.Zero)
            {
                Log.Info("cs_mbr", "GetVirtualRemoteInfo Return Null!!");
                throw new NullReferenceException("Return Null");
            }

            // Parsing must finish before the buffer is freed on the next line.
            JsonStringParseVIrtualRemoteInfo(ret, out virtualRemoteInfoRet);
            Marshal.FreeHGlobal(ret);
        }

        /// <summary>
        /// Update Current Device FromOnline
        /// </summary>
        /// <returns>true if update is succeded, false if failed.</returns>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static bool UpdateCurrentDeviceFromOnline()
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            // Unlike the Send methods, a false result here is returned rather than thrown.
            bool retValue = Interop.Mbr.mbr_update_current_device_from_online();
            Log.Info("cs_mbr", "mbr_update_current_device_from_online Called retValue: " + retValue.ToString());
            return retValue;
        }

        /// <summary>
        /// Set Activity.
        /// <param name="sourceType">New source type of the activity.</param>
        /// <param name="deviceType">New device type of the activity.</param>
        /// <param name="deviceName">New device brand name of the activity.</param>
        /// <param name="codesetName">New codeset name of the activity.</param>
        /// <param name="online">true if the activity is online, false if offline.</param>
        /// <exception cref="UnauthorizedAccessException">If you don't declare "http://tizen.org/privilege/mbr" privilege.</exception>
        public static void SetActivity(int sourceType, int deviceType, string deviceName, string codesetName, bool online, MBRSettingType setType)
        {
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
            // deviceType is passed as a plain int rather than MbrDeviceType. Any integer reaches
            // native code unchecked. A false result becomes InvalidOperationException.
            bool retValue = Interop.Mbr.mbr_set_activity(sourceType, deviceType, deviceName, codesetName, online, setType);
            Log.Info("cs_mbr", "SetActivity Called!! retValue: " + retValue.ToString());
            if (retValue == false)
            {
                Log.Info("cs_mbr", "SetActivity Fail!!");
                throw new InvalidOperationException("SetActivity Fail!!");
            }
        }
    }
}
