/*
 * Builds one device tile record for the PC-on-screen device list from a device type and its raw
 * identifiers. The static factory picks one branch per DEVICE_TYPE. That branch fills the identity
 * fields and the nested UIdata (instance ID, images, title, list type, device-type text). For any
 * type without a branch, the result stays null. DeviceDataManager uses uidata.instancID as the
 * dictionary key when it adds a source record itself, and CleanDexAddress rebuilds the "dex" key
 * the same way, so the prefixes chosen here must stay in step with those lookups.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    public class DeviceData
    {
        /// <summary>
        /// Callers must check data for null. It is set to null first and replaced only inside a
        /// matched branch, so an unlisted type, or a DEX request without jObject, returns null.
        /// Parameters a branch does not read are ignored: id is read only for easy connection,
        /// pcType only for remote PCs, and jObject and the image names only for DeX.
        /// </summary>
        public static void CreateDeviceData(out DeviceData data, DEVICE_TYPE deviceType, string title, string strid, int id = 0, REMOTEPC_TYPE pcType = REMOTEPC_TYPE.NONE, 
            JObject jObject = null, string ImgNameNormal ="", string ImgNameFocus = "")
        {
            data = null;
            switch (deviceType)
            {
                case DEVICE_TYPE.DEVICE_TYPE_SOURCE:
                    data = new DeviceData();
                    data.deviceType = DEVICE_TYPE.DEVICE_TYPE_SOURCE;
                    data.deviceName = title;
                    data.pcID = 1;
                    data.classId = strid;
                    // strid must contain '@'. The segment after the first '@' (up to any next '@')
                    // becomes the instance ID, so "x@y" yields "y", while the whole strid is kept
                    // as classId.
                    string[] arrStrinfo = strid.Split('@');
                    data.uidata.instancID = arrStrinfo[1];
                    data.uidata.imageBG = "";

                    data.uidata.listType = POS_LIST_TYPE.POS_LIST_TYPE_DEVICE;
                    data.uidata.textDeviceType = "";
                    data.uidata.tileStyle = "IconTitleLauncher";
                    break;
                case DEVICE_TYPE.DEVICE_TYPE_APP:
                    data = new DeviceData();
                    data.deviceType = DEVICE_TYPE.DEVICE_TYPE_APP;
                    data.deviceName = title;
                    data.pcID = 1;
                    // App class IDs get their prefix here, so GetDeviceInstanceList can emit
                    // classId directly for apps. For example, strid "abc" gives "d/webapp@abc",
                    // while the instance ID stays the bare "abc".
                    data.classId = "d/webapp@"+strid;
                    data.uidata.instancID = strid;
                    data.uidata.imageBG = "";
                    data.uidata.title = title;

                    data.uidata.listType = POS_LIST_TYPE.POS_LIST_TYPE_DEVICE;
                    data.uidata.textDeviceType = "";
                    data.uidata.tileStyle = "IconTitleLauncher";
                    break;
                case DEVICE_TYPE.DEVICE_TYPE_EASY_CONNECTION:
                    data = new DeviceData();
                    data.deviceType = DEVICE_TYPE.DEVICE_TYPE_EASY_CONNECTION;
                    data.deviceName = title;
                    data.pcID = id;

                    // Prefixed instance IDs keep easy-connection, remote-PC and DeX keys apart
                    // even when their IDs coincide. For example, id 3 gives "ec3" here, and strid
                    // "3" gives "rp3" in the remote-PC branch.
                    data.uidata.instancID =  "ec" + id.ToString();
                    // workMode picks the whole image set. The same ternary pattern repeats in the
                    // remote-PC and DeX branches, so a new image set has to be added in each of
                    // them.
                    data.uidata.imageFocus = ResourcePConScreen.workMode ? "ic_virtualsource_h_f.svg" : "pcontv_tile_device_userpc_f.png";
                    data.uidata.imageNormal = ResourcePConScreen.workMode ? "ic_virtualsource_h_n.svg" : "pcontv_tile_device_userpc_n.png";
                    data.uidata.imageBG = ResourcePConScreen.workMode ? "bg_virtualsource" : "Itembg_01.png";
                    data.uidata.title = title;

                    data.uidata.listType = POS_LIST_TYPE.POS_LIST_TYPE_DEVICE;
                    data.uidata.textDeviceType = "COM_SID_REMOTE_CBFEB_EASY_CONNECTION_TO_SCREEN";
                    break;
                case DEVICE_TYPE.DEVICE_TYPE_REMOTEPC:
                    data = new DeviceData();
                    data.deviceType = DEVICE_TYPE.DEVICE_TYPE_REMOTEPC;
                    data.deviceName = title;
                    data.profileId = strid;
                    data.remotePCType = pcType;

                    data.uidata.instancID = "rp" + strid;
                    data.uidata.imageFocus = ResourcePConScreen.workMode ? "ic_virtualsource_h_f.svg" : "pcontv_tile_device_userpc_f.png";
                    data.uidata.imageNormal = ResourcePConScreen.workMode ? "ic_virtualsource_h_n.svg" : "pcontv_tile_device_userpc_n.png";
                    if (ResourcePConScreen.workMode)
                    {
                        data.uidata.imageBG = "bg_virtualsource";
                    }
                    else
                    {
                        // Outside workMode, the background and the device-type text both split on
                        // pcType. WINDOWS gets the first value, and every other value, including
                        // NONE, falls to the second.
                        data.uidata.imageBG = pcType == REMOTEPC_TYPE.WINDOWS ? "Itembg_01.png" : "Itembg_02.png";
                    }
                    data.uidata.title = title;

                    data.uidata.listType = POS_LIST_TYPE.POS_LIST_TYPE_DEVICE;
                    data.uidata.textDeviceType = (pcType == REMOTEPC_TYPE.WINDOWS ? "COM_SID_REMOTE_CBJAN_WINDOWS_PC" : "COM_SID_REMOTE_CBJAN_MACK");
                    break;
                case DEVICE_TYPE.DEVICE_TYPE_DEX:
                    // Without jObject, no record is created and data stays null.
                    if (jObject != null)
                   {
                        data = new DeviceData();
                        data.deviceType = DEVICE_TYPE.DEVICE_TYPE_DEX;
                        data.dexID = strid;
                        // devname and p2p_mac are read from the nested "Device" object, and ?.
                        // turns a missing leaf into null. address starts empty until
                        // DeviceDataManager.UpdateDexData sets it.
                        data.deviceName = jObject["Device"]["devname"]?.ToString();
                        data.address = "";
                        data.p2pMac = jObject["Device"]["p2p_mac"]?.ToString();
                        data.uidata.instancID =  "dex" + strid;
                        data.uidata.imageFocus = ImgNameFocus;
                        data.uidata.imageNormal = ImgNameNormal;
                        data.uidata.imageBG = ResourcePConScreen.workMode ? "bg_virtualsource" : "Itembg_03.png";
                        data.uidata.title =  jObject["Device"]["devname"]?.ToString();

                        data.uidata.listType = POS_LIST_TYPE.POS_LIST_TYPE_DEVICE;
                        data.uidata.textDeviceType = "APPNAME_GUIDE_BODY_QUAVILOR_DEX";      
                    }
                    break;
            }
        }
        /// <summary>
        /// Each record gets its own UIdata instance at construction, so the factory branches can
        /// fill it without a null check.
        /// </summary>
        public UIdata uidata = new UIdata();
        public string deviceName = "";
        public string dexID = "";
        public string address = "";
        public string p2pMac = "";
        public string profileId = "";
        /// <summary>
        /// -1 stays on records whose branch sets no pcID, which are the remote-PC and DeX branches.
        /// </summary>
        public int pcID = -1;
        public REMOTEPC_TYPE remotePCType = REMOTEPC_TYPE.NONE;
        public DEVICE_TYPE deviceType = DEVICE_TYPE.DEVICE_TYPE_UNKNOWN;
        public string classId = string.Empty;
    }
}
