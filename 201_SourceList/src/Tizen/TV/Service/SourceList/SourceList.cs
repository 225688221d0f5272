using System;
using System.Runtime.InteropServices;
using static Interop.SourceAPI;

using System.Text.Json;
using System.Collections.Generic;

///<summary>
/// Provides how to use the Tizen TV Service source list APIs.
///</summary>
namespace Tizen.TV.Service.SourceList
{
    /// <summary>
    /// The SourceList class to control source from the list of TV sources
    /// </summary>
    /// <remarks>
    /// you should call NotifySourceListChanged() method to receive the changed source item. If you want to stop receiving the changed item, call the IgnoreSourceListChanged method.
    /// </remarks>
    public class SourceList
    {
        /// <summary>
        /// This is created once, when the class is first used. If Cynara fails to start, the
        /// constructor's exception is wrapped in TypeInitializationException, and every later use
        /// of SourceList fails the same way.
        /// </summary>
        private static PrivilegeUtil privTest = new PrivilegeUtil();
        /// <summary>
        /// Holds every registered delegate so it stays reachable while native code holds its
        /// function pointer. The list is created on first access.
        /// </summary>
        private static Lazy<List<SourceListChanged>> lazyCallBack = new Lazy<List<SourceListChanged>>();
        /// <summary>
        /// Both converters are needed: one for the items of GetSourceList and one for GetUsbData.
        /// </summary>
        private static JsonSerializerOptions jsonSerializeOptaion = new JsonSerializerOptions { Converters = { new SourceItemConverter(), new USBDataConverter() } };
        private const string logTag = "dotnet-sourcelist";

        /// <summary>
        /// The CallBack function is called when changes to sources occur. You can unregister the callback function you registered via IgnoreSourceListChanged()
        /// </summary>
        /// <value>Callback list of SourceListChanged type</value>
        /// <since_tizen> 8 </since_tizen>
        public static List<SourceListChanged> mCallBack
        {
            get
            {
                // Returns the live list, not a copy.
                return lazyCallBack.Value;
            }
        }

        /// <summary>
        /// Registers the callback function to receive source change notifications.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <param name="callBack"> The callback function to receive notification when changes occur on the source</param>
        /// <exception cref="Exception">Thrown when callback is null or fails to importe the method</exception>
        /// <since_tizen> 8 </since_tizen>
        public static void NotifySourceListChanged(SourceListChanged callBack)
        {
            try
            {
                // The privilege is checked before the null test, so a caller without the privilege
                // gets "Access Denied" even for a null callback.
                privTest.PrivilegeChecker();
                if (callBack == null)
                {
                    Log.Info(logTag, "callBack is null!!");
                    throw new ArgumentNullException("Input value is Null");
                }
                // The delegate is stored before the native call, so it is referenced before its
                // pointer leaves managed code. Registering the same delegate twice adds two
                // entries.
                mCallBack.Add(callBack);
                // The delegate is marshalled as the callback and this pointer goes along as user
                // data. Unregistration is keyed by the pointer alone, so IgnoreSourceListChanged
                // must receive the same delegate instance.
                IntPtr func_ptr = Marshal.GetFunctionPointerForDelegate(callBack);
                Log.Info(logTag, "register_sourcelist_changed_callback: " + func_ptr.ToString());
                register_sourcelist_changed_callback(callBack, func_ptr);
            } catch (MethodAccessException e) {
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Unregister the CallBack function
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <param name="callBack"> The callback for SourceListChanged that you want to unregister</param>
        /// <exception cref="Exception">Thrown when callback is null or fails to importe the method</exception>
        /// <since_tizen> 8 </since_tizen>
        public static void IgnoreSourceListChanged(SourceListChanged callBack)
        {
            try
            {
                privTest.PrivilegeChecker();
                if (callBack == null)
                {
                    Log.Info(logTag, "callBack is null!!");
                    throw new ArgumentNullException("Input value is Null");
                }
                IntPtr func_ptr = Marshal.GetFunctionPointerForDelegate(callBack);
                Log.Info(logTag, "unregister_sourcelist_changed_callback: " + func_ptr.ToString());
                // Native unregistration comes first and the list entry is removed afterward, so
                // the delegate stays referenced while native code may still call it. Remove drops
                // only one entry when a delegate was added more than once.
                unregister_sourcelist_changed_callback(func_ptr);
                mCallBack.Remove(callBack);
            }catch(MethodAccessException e) {
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Gets a list of source items current TV supports.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <param name="sourceList">the output value that is List of SourceItem</param>
        /// <exception cref="InvalidOperationException">Thrown when fails to get source information</exception>
        /// <since_tizen> 8 </since_tizen>
        public static void GetSourceList(out List<SourceItem> sourceList)
        {
            try
            {
                privTest.PrivilegeChecker();
                Log.Info(logTag, "GetSourceList Called!!");
                string retData = get_source_list();
                // A null, empty or whitespace-only reply counts as failure.
                if (string.IsNullOrWhiteSpace(retData))
                {
                    Log.Info(logTag, "GetSourceList Fail!!");
                    throw new InvalidOperationException("source information is empty");
                }
                Log.Info(logTag, retData);

                // The reply must be a JSON array of source objects. A literal null yields a null
                // list, which the next check rejects.
                sourceList = JsonSerializer.Deserialize<List<SourceItem>>(retData, jsonSerializeOptaion);

                if (sourceList == null)
                {
                    Log.Info(logTag, "sourceList is NULL!!");
                    throw new InvalidOperationException("sourceList is NULL");
                }
                // Names arrive percent-encoded. For example, "Game%20Box" becomes "Game Box".
                sourceList = DecodeSourceList(sourceList);

            } catch (MethodAccessException e) {
                throw new InvalidOperationException("Access Denied", e);
            } catch(Exception e) {
                // This general catch also wraps the method's own InvalidOperationExceptions, JSON
                // errors and the "Access Denied" from DecodeSourceList. Callers therefore always
                // see an InvalidOperationException with the cause inside.
                throw new InvalidOperationException("Exception", e);
            }
        }

        /// <summary>
        /// Gets the detailed information and OSD information of the USB device.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <param name="uniqueKey">The identifier to identify if it is same source as previous even if the TV is restarted</param>
        /// <param name="outUSBData">the output value that is USBData</param>
        /// <exception cref="ArgumentException">The unique key is empty</exception>
        /// <exception cref="InvalidOperationException">Thrown when fails to get source information</exception>
        /// <since_tizen> 8 </since_tizen>
        public static void GetUsbData(string uniqueKey, out USBData outUSBData)
        {
            try
            {
                privTest.PrivilegeChecker();
                Log.Info(logTag, "GetUsbData Called!!");
                if (String.IsNullOrWhiteSpace(uniqueKey))
                {
                    Log.Info(logTag, "uniqueKey is empty!!");
                    throw new ArgumentException("uniqueKey is empty");
                }
                string retData = get_usb_data(uniqueKey);
                if (string.IsNullOrWhiteSpace(retData))
                {
                    Log.Info(logTag, "GetUsbData Fail!!");
                    throw new InvalidOperationException("usb data is empty");
                }
                Log.Info(logTag, retData);
                // A literal JSON null yields a null outUSBData without error. Only
                // MethodAccessException is translated here; ArgumentException,
                // InvalidOperationException and JSON errors reach the caller unchanged.
                outUSBData = JsonSerializer.Deserialize<USBData>(retData, jsonSerializeOptaion);

            } catch (MethodAccessException e) {
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Switches to the designated source unless it is not an invalid input.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <param name="sourceType">the source type</param>
        /// <exception cref="ArgumentException">Thrown when sourceType is invalid</exception>
        /// <exception cref="InvalidOperationException">Thrown when fails to get source information</exception>
        /// <since_tizen> 8 </since_tizen>
        public static void ChangeSource(int sourceType)
        {
            try
            {
                privTest.PrivilegeChecker();
                // Only negative values are rejected. Zero is accepted, and any other meaning of
                // the value is left to native code.
                if(0 > sourceType){
                    throw new ArgumentException("invalid sourceType");
                }
                bool retValue = connect_source(sourceType);
                Log.Info(logTag, "ChangeSource Called!! retValue: " + retValue.ToString());

                if (retValue == false)
                {
                    Log.Info(logTag, "Fail to Change Source!!");
                    // The exception has an empty message, so the log line above is the only
                    // detail.
                    throw new InvalidOperationException("");
                }
            }catch(MethodAccessException e) {
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Switches to the specified source when sourceType and uniqueKey values are valid
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// </summary>
        /// <param name="sourceType">The source type</param>
        /// <param name="uniqueKey">Identifier to identify if it is same source as previous even if the TV is restarted</param>
        /// <exception cref="ArgumentException">Thrown when uniqueKey is invalid</exception>
        /// <exception cref="InvalidOperationException">Thrown when fails to get source information</exception>
        /// <since_tizen> 8 </since_tizen>
        public static void ChangeSourceWithUniqueKey(int sourceType, string uniqueKey)
        {
            try
            {
                privTest.PrivilegeChecker();
                if (0 > sourceType)
                {
                    throw new ArgumentException("invalid sourceType");
                }
                if (String.IsNullOrWhiteSpace(uniqueKey))
                {
                    Log.Info(logTag, "uniqueKey is empty!!");
                    throw new ArgumentException("uniqueKey is empty");
                }
                bool retValue = connect_source_with_uniquekey(sourceType, uniqueKey);
                Log.Info(logTag, "ChangeSourceWithUniqueKey Called!! retValue: " + retValue.ToString());

                if (retValue == false)
                {
                    Log.Info(logTag, "Fail to Change Source With UniqueKey!!");
                    throw new InvalidOperationException("");
                }
            } catch (MethodAccessException e) {
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Changes the name of the specified source.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <param name="sourceType">The source type</param>
        /// <param name="editName">The new name of the source</param>
        /// <param name="mbrActivityIndex">The multiple instance Index of source</param>
        /// <exception cref="ArgumentException">Thrown when sourceType is invalid</exception>
        /// <exception cref="InvalidOperationException">Thrown when fails to set source name</exception>
        /// <since_tizen> 8 </since_tizen>
        public static void SetSourceEditName(int sourceType, string editName, int mbrActivityIndex = -2)
        {
            try
            {
                privTest.PrivilegeChecker();
                // editName is logged and passed to native code as given, and only sourceType is
                // checked. The default index of -2 is the same value SourceItemConverter uses when
                // mbrActivityIndex is missing.
                Log.Info(logTag, "SetSourceEditName sourceType["+ sourceType.ToString() + "] editName["+ editName +"] mbrActivityIndex[" + mbrActivityIndex.ToString() + "]");
                if (0 > sourceType)
                {
                    Log.Info(logTag, "Invalid SourceType!!");
                    throw new ArgumentException("Invalid SourceType!!");
                }

                bool retValue = set_edit_name(sourceType, editName, mbrActivityIndex);
                Log.Info(logTag, "SetSourceEditName Called!! retValue: " + retValue.ToString());

                if (retValue == false)
                {
                    Log.Info(logTag, "SetSourceEditName Fail!!");
                    throw new InvalidOperationException("SetSourceEditName Fail!!");
                }
            }catch(MethodAccessException e) {
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Changes the device type of the specified source.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <param name="sourceType">The source type</param>
        /// <param name="deviceType">The new device type of source</param>
        /// <param name="mbrActivityIndex">The multiple instance Index of source</param>
        /// <exception cref="ArgumentException">Thrown when sourceType is invalid</exception>
        /// <exception cref="InvalidOperationException">Thrown when fails to set source device type</exception>
        /// <since_tizen> 8 </since_tizen>
        public static void SetSourceDeviceType(int sourceType, int deviceType, int mbrActivityIndex = -2)
        {
            try
            {
                privTest.PrivilegeChecker();
                Log.Info(logTag, "SetSourceDeviceType sourceType[" + sourceType.ToString() + "] deviceType[" + deviceType.ToString() + "] mbrActivityIndex[" + mbrActivityIndex.ToString() + "]");
                if (0 > sourceType)
                {
                    Log.Info(logTag, "Invalid SourceType!!");
                    throw new ArgumentException("invalid sourceType");
                }

                bool retValue = set_device_type(sourceType, deviceType, mbrActivityIndex);
                Log.Info(logTag, "SetSourceDeviceType Called!! retValue: " + retValue.ToString());

                if (retValue == false)
                {
                    Log.Info(logTag, "SetSourceDeviceType Fail!!");
                    throw new InvalidOperationException("SetSourceDeviceType Fail!!");
                }
            }catch(MethodAccessException e) {
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Gets the current name of the specified source.
        /// </summary>
        /// <remarks>
        /// The value can be changed through SetSourceEditName() API.
        /// </remarks>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <param name="sourceType">The source type</param>
        /// <param name="editName">The current name of the source</param>
        /// <param name="mbrActivityIndex">The multiple instance Index of source</param>
        /// <exception cref="ArgumentException">Thrown when sourceType is invalid</exception>
        /// <since_tizen> 8 </since_tizen>
        public static void GetSourceEditName(int sourceType, out string editName, int mbrActivityIndex = -2)
        {
            try
            {
                privTest.PrivilegeChecker();
                Log.Info(logTag, "GetSourceEditName sourceType[" + sourceType.ToString() + "] mbrActivityIndex[" + mbrActivityIndex.ToString() + "]");

                if (0 > sourceType)
                {
                    Log.Info(logTag, "Invalid SourceType!!");
                    throw new ArgumentException("invalid sourceType");
                }
                // The name is returned as native code gives it, without the percent-decoding that
                // GetSourceList applies.
                editName = get_edit_name(sourceType, mbrActivityIndex);
                Log.Info(logTag, "GetSourceEditName success [" + editName+ "]");
            }catch(MethodAccessException e){
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Gets the current device type of the specified source.
        /// </summary>
        /// <remarks>
        /// The value can be changed through SetSourceDeviceType() API.
        /// </remarks>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <param name="sourceType">The source type</param>
        /// <param name="deviceType">The current device type of the source</param>
        /// <param name="mbrActivityIndex">The multiple instance Index of source</param>
        /// <exception cref="ArgumentException">Thrown when sourceType is invalid</exception>
        /// <since_tizen> 8 </since_tizen>
        public static void GetSourceDeviceType(int sourceType, out int deviceType, int mbrActivityIndex = -2)
        {
            try
            {
                privTest.PrivilegeChecker();
                Log.Info(logTag, "GetSourceDeviceType sourceType[" + sourceType.ToString() + "] mbrActivityIndex[" + mbrActivityIndex.ToString() + "]");

                if (0 > sourceType)
                {
                    Log.Info(logTag, "Invalid SourceType!!");
                    throw new ArgumentException("invalid sourceType");
                }
                // The native result is returned unchecked, and no value is treated as failure
                // here.
                deviceType = get_device_type(sourceType, mbrActivityIndex);
                Log.Info(logTag, "GetSourceDeviceType success [" + deviceType.ToString() + "]");
            } catch (MethodAccessException e) {
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Gets the source OSD text for given source type
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <param name="sourceType">The source type</param>
        /// <param name="text">The output text OSD.</param>
        /// <returns>True on success, otherwise false</returns>
        /// <since_tizen> 8 </since_tizen>
        public static bool GetSourceOSDText(int sourceType, out string text)
        {
            try
            {
                privTest.PrivilegeChecker();
                // There is no sourceType check here; any int goes to native code.
                text = get_source_osd_text(sourceType);
                Log.Info(logTag, string.Format("GetSourceOSDText sourceType[{0}] text[{1}]", sourceType, text));
            } catch (MethodAccessException e) {
                // Unlike the other methods, an access failure stays a MethodAccessException.
                throw new MethodAccessException("Access Denied", e);
            }
            // A null, empty or "---" text counts as no text. In that case text still holds what
            // native code returned.
            if (string.IsNullOrEmpty(text) || text == "---")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Changes the items in place and returns the same list. The privilege is checked again,
        /// even though the only caller has already checked it.
        /// </summary>
        private static List<SourceItem> DecodeSourceList(List<SourceItem> sourceList)
        {
            try
            {
                privTest.PrivilegeChecker();
                for (int i = 0; i < sourceList.Count; i++)
                {
                    // A JSON null name makes UnescapeDataString throw ArgumentNullException, which
                    // GetSourceList reports as InvalidOperationException.
                    sourceList[i].editName = Uri.UnescapeDataString(sourceList[i].editName);
                    sourceList[i].detectedName = Uri.UnescapeDataString(sourceList[i].detectedName);
                }
                return sourceList;
            } catch (MethodAccessException e) {
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Changes the detected name of the specified source. If you want to change the detected name, you should add .xml file for source in the /usr/share/tv-sourcelist/settings. Please follow the instructions below
        /// 1.Create a source.xml file with a valid name
        /// 2.Set the content of source.xml file to createByName - edit-by-user form
        /// 3.Restart the app or device
        /// !!!This method isn't supported for Mainline SourceList
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <param name="nSourceType">The source type</param>
        /// <param name="strDetectedName">The new detected name of the source</param>
        /// <param name="nDetectedDeviceType">The new detected device type of the source</param>
        /// <param name="nMbrActivityIndex">The multiple instance Index of source</param>
        /// <returns>True on success, otherwise false</returns>
        /// <since_tizen> 8 </since_tizen>
        public static bool SetSourceDetectedNameAndDeviceType(int nSourceType, String strDetectedName, uint nDetectedDeviceType, int nMbrActivityIndex)
        {
            try
            {
                privTest.PrivilegeChecker();
                Log.Info(logTag, "SetSourceDetectedNameAndDeviceType");
                // There are no argument checks. The native result is returned as is, and false is
                // not turned into an exception.
                return set_source_detetedname_and_devicetype(nSourceType, strDetectedName, nDetectedDeviceType, nMbrActivityIndex);
            } catch (MethodAccessException e) {
                throw new Exception("Access Denied", e);
            }
        }
    }
}
