/*
 * Reads operator profile data from native code: operator logos, the next source selection and the
 * list of installed operator profiles. Each method calls a native getter. Only when that returns
 * true does it copy the native strings and structs into managed values, then call the matching
 * release function so native code can free its buffers. When the native call fails, out strings
 * stay null and the profile list stays empty. The enums mirror native integer codes and are filled
 * by direct casts, and the static constructor runs a Cynara privilege check on first use.
 */
using Tizen.TV.Broadcast.TVService.Types;
using System.Runtime.InteropServices;
using System;
using System.IO;
using System.Collections.Generic;
using Tizen.TV.Security.Privilege;
using TVService = Tizen.TV.Broadcast.TVService;

namespace Tizen.TV.Security.CA
{
    public class OperatorProfile
    {
        /// <summary>
        /// Same privilege check as the other CA classes. A denial throws MethodAccessException out
        /// of the static constructor, which makes OperatorProfile unusable.
        /// </summary>
        internal class CAPrivilegeCheck
        {
            public CAPrivilegeCheck()
            {
                string appLabel = "";
                string uId = "";
                string session = "";
                try {
                    if (Cynara.CynaraInitialize(false) != (int)Cynara.ErrorCode.CYNARA_API_SUCCESS) {
                        Tizen.Log.Info(Globals.LogTag, "Failed to initialize Cynara API");
                    }
                    appLabel = File.ReadAllText("/proc/self/attr/current");
                    uId = Cynara.GetUid();
                    int ret = Cynara.CynaraCheck(appLabel, (string)session, uId, "http://tizen.org/privilege/internal/default/platform");
                    if (ret == (int)Cynara.ErrorCode.CYNARA_API_ACCESS_ALLOWED) {
                        Tizen.Log.Info(Globals.LogTag, "Cynara Privilege Check success : App has privilege");
                    } else {
                        Tizen.Log.Info(Globals.LogTag, "Cynara Privilege Check success : App doesn't have privilege");
                        throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                    }
                    Cynara.CynaraFinish ();
                } catch (ObjectDisposedException e) {
                    Tizen.Log.Info(Globals.LogTag, "Failed to initialize Cynara API : Failed to perform privilege check");
                    throw;
                }
                return;
            }
        }

        /// <summary>
        /// Passed as int to ca_op_profile_get_logo, so OP_LOGO_GUIDE is 0, OP_LOGO_SOURCE is 1 and
        /// OP_LOGO_EDEN is 2.
        /// </summary>
        public enum OPLogoType
        {

            OP_LOGO_GUIDE,
            OP_LOGO_SOURCE,
            OP_LOGO_EDEN

        };

        /// <summary>
        /// Filled by casting the native profileType, so each member's position is its native code.
        /// </summary>
        public enum OPProfileType
        {

            OP_PROFILE_TYPE_0,
            OP_PROFILE_TYPE_1,
            OP_PROFILE_TYPE_2
        };

        /// <summary>
        /// UNDEFINED is pinned to -1, so AIR starts at 0, CABLE is 1, SATELLITE is 2 and MAX is 3.
        /// A native antenna value of 1 therefore reads as ANTENNA_MODE_CABLE. This enum is separate
        /// from TVService.Types.AntennaMode, which tvMode uses.
        /// </summary>
        public enum AntennaMode
        {


            ANTENNA_MODE_UNDEFINED = -1,

            ANTENNA_MODE_AIR,

            ANTENNA_MODE_CABLE,

            ANTENNA_MODE_SATELLITE,

            ANTENNA_MODE_MAX,

        };

        /// <summary>
        /// Numbered like AntennaMode: UNKNOWN is -1, ATSC 0, DVB 1 and ISDB 2, and later members
        /// follow in order. Reordering them would misread the values cast from native code.
        /// </summary>
        public enum ServiceMode
        {

            SERVICE_MODE_UNKNOWN = -1,
            SERVICE_MODE_ATSC,
            SERVICE_MODE_DVB,
            SERVICE_MODE_ISDB,

            SERVICE_MODE_FREESAT,
            SERVICE_MODE_CANALDIGITAL_SAT,
            SERVICE_MODE_TIVUSAT,
            SERVICE_MODE_CD_TVV_TELESAT,
            SERVICE_MODE_ASTRA_192E,
            SERVICE_MODE_DIGITAL_PLUS,
            SERVICE_MODE_DSMART,
            SERVICE_MODE_DIGITURK,
            SERVICE_MODE_FRANSAT,
            SERVICE_MODE_FREEVIEWNZ_SAT,
            SERVICE_MODE_NC_PLUS,
            SERVICE_MODE_NNK,
            SERVICE_MODE_SKYLINK,
            SERVICE_MODE_AIRTEL,
            SERVICE_MODE_HD_AUSTRIA,
            SERVICE_MODE_OTAU,
            SERVICE_MODE_CIOP1,
            SERVICE_MODE_CIOP2,
            SERVICE_MODE_NAGSAM_OP1,
            SERVICE_MODE_NAGSAM_OP2,
            SERVICE_MODE_NAGSAM_OP3,
            SERVICE_MODE_NAGSAM_OP4,
            SERVICE_MODE_DVBNT,
            SERVICE_MODE_MAGYARORSZAG,

            SERVICE_MODE_MAX

        };

        /// <summary>
        /// Managed form of one native operator profile record. Its strings are copies that outlive
        /// the native buffer.
        /// </summary>
        public struct OperatorProfileData
        {
            public byte profileId;

            public OPProfileType profileType;

            public string name;

            public List<AntennaMode> supportedAntennaModes;

            public AntennaMode antennaMode;

            public ServiceMode serviceMode;

            public byte slotId;

            /// <summary>
            /// Uses the TVService types, not this class's own AntennaMode and ServiceMode enums.
            /// </summary>
            public TvMode tvMode;

            public Int32 launcher_position;
            public string launcher_logo_path;
            public string guide_logo_path;
            public string source_logo_path;
            public bool active;
            public string m_uuid;

        };

        static OperatorProfile()
        {
            CAPrivilegeCheck priv_check = new CAPrivilegeCheck();
        }

        /// <summary>
        /// Both out strings are copied before the release call frees the native memory. On false
        /// they stay null and the release function is not called.
        /// </summary>
        public unsafe bool GetOperatorLogo(OPLogoType type, out string path, out string name)
        {
            char* c_name = null;
            char* c_path = null;
            bool ret;

            path = null;
            name = null;
            ret = Interop.Internal.ca_op_profile_get_logo((int)type, out c_path, out c_name);
            if (ret)
            {
                path = Marshal.PtrToStringAnsi((IntPtr)c_path);
                name = Marshal.PtrToStringAnsi((IntPtr)c_name);
                Interop.Internal.ca_op_profile_release_logo_mem(c_path, c_name);
                Log.Info(Globals.LogTag, "GetOperatorLogo path: " + path);
                Log.Info(Globals.LogTag, "GetOperatorLogo name: " + name);
            }
            Log.Info(Globals.LogTag, "GetOperatorLogo returning: " + ret);
            return ret;
        }

        /// <summary>
        /// Same pattern as GetOperatorLogo, but the strings are freed by the release call paired
        /// with select_next_source.
        /// </summary>
        public unsafe bool SelectNextSource(out string path, out string name)
        {
            char* c_name = null;
            char* c_path = null;
            bool ret;
            path = null;
            name = null;
            ret = Interop.Internal.ca_op_profile_select_next_source(out c_path, out c_name);
            if (ret) {
                path = Marshal.PtrToStringAnsi((IntPtr)c_path);
                name = Marshal.PtrToStringAnsi((IntPtr)c_name);
                Interop.Internal.ca_op_profile_release_next_source_mem(c_path, c_name);
                Log.Info(Globals.LogTag, "SelectNextSource path: " + path);
                Log.Info(Globals.LogTag, "SelectNextSource name: " + name);
            }
            Log.Info(Globals.LogTag, "SelectNextSource returning: " + ret);
            return ret;
        }

        public unsafe bool GetInstalledOperatorProfiles(out List<OperatorProfileData> profiles)
        {
            Interop.operator_profile_data* native_p = null;
            bool ret = false;
            profiles = new List<OperatorProfileData> ();
            int numberOfProfiles;

            // On success, native_p points to the start of one contiguous block of numberOfProfiles
            // records, which the loop below walks.
            ret = Interop.Internal.ca_op_profile_get_installed_operator_profiles_v2(out native_p, out numberOfProfiles);
            if (ret) {
                // The loop fills this managed array one record at a time before building each
                // OperatorProfileData.
                Interop.operator_profile_data[] c_profile_data = new Interop.operator_profile_data[numberOfProfiles];
                for (int i = 0; i < numberOfProfiles; i++)
                {
                    OperatorProfileData profileData = new OperatorProfileData ();
                    // Steps through the block by record size: record i starts i * sizeof bytes
                    // past native_p. With records of S bytes, the third record (i = 2) starts at
                    // 2S.
                    IntPtr p = new IntPtr((byte*)native_p + i * sizeof(Interop.operator_profile_data));
                    c_profile_data[i] = (Interop.operator_profile_data)Marshal.PtrToStructure(p, typeof(Interop.operator_profile_data));
                    profileData.profileId = c_profile_data[i].profileId;
                    profileData.profileType = (OPProfileType)c_profile_data[i].profileType;
                    // Reads the name as UTF-16 up to an explicit length, not up to a terminator,
                    // so name_length counts characters, not bytes.
                    profileData.name = Marshal.PtrToStringUni((global::System.IntPtr)c_profile_data[i].name, c_profile_data[i].name_length);
                    profileData.supportedAntennaModes = new List<AntennaMode>();
                    // Only the first numberOfSupportedAntennaModes entries are read, and a count
                    // of 0 leaves the list empty.
                    for (int j = 0; j < c_profile_data[i].numberOfSupportedAntennaModes; j++) {
                        AntennaMode antennaMode = (AntennaMode)c_profile_data[i].supportedAntennaModes[j];
                        profileData.supportedAntennaModes.Add(antennaMode);
                    }
                    profileData.antennaMode = (AntennaMode)c_profile_data[i].antennaMode;
                    profileData.serviceMode = (ServiceMode)c_profile_data[i].serviceMode;
                    profileData.slotId = c_profile_data[i].slotId;
                    // tvMode gets its own casts into the TVService enums, separate from the
                    // antennaMode and serviceMode fields above.
                    profileData.tvMode = new TvMode ();
                    profileData.tvMode.antennaMode = (TVService.Types.AntennaMode)c_profile_data[i].tvMode.antennaMode;
                    profileData.tvMode.serviceMode = (TVService.Types.ServiceMode)c_profile_data[i].tvMode.serviceMode;
                    profileData.launcher_position = c_profile_data[i].launcher_position;
                    profileData.launcher_logo_path = Marshal.PtrToStringAnsi((IntPtr) (c_profile_data[i].launcher_logo_path));
                    profileData.guide_logo_path = Marshal.PtrToStringAnsi((IntPtr)(c_profile_data[i].guide_logo_path));
                    profileData.source_logo_path = Marshal.PtrToStringAnsi((IntPtr)(c_profile_data[i].source_logo_path));
                    // Any nonzero native value counts as active.
                    profileData.active = (c_profile_data[i].active == 0) ? false : true;
                    profileData.m_uuid = Marshal.PtrToStringAnsi((IntPtr)(c_profile_data[i].UUID));
                    profiles.Add(profileData);
                }
                // Freed only after every record's strings and lists have been copied, so all data
                // in profiles is managed by this point.
                Interop.Internal.ca_op_profile_release_installed_operator_profiles_mem_v2(native_p, numberOfProfiles);
                Log.Info(Globals.LogTag, "GetInstalledOperatorProfiles number of installed profiles: " + profiles.Count);
            }
            Log.Info(Globals.LogTag, "GetInstalledOperatorProfiles returning: " + ret);
            return ret;
        }

    }
}
