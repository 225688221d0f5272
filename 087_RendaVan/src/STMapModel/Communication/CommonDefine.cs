/*
 * Defines the numeric codes used for map communication: error codes for two channels, protocol
 * states, the requests a mobile side can send and the responses sent back. GetFMCmdType turns a
 * raw communication code into a MobileRequestType and logs the result. FullPrint writes multi-line
 * text to the log one line at a time.
 */
using RendaVan.STMapModel.MapBuilder.MapBuilderLib;
using static ZenlaLix.Common.Logger;
using System;

namespace RendaVan.STMapModel.Communication
{
    public class CommonDefine
    {
        /// <summary>
        /// Zero means success and failures count up from 1, except MDEF_ERROR_IS_NOT_INIT, which
        /// sits apart at -100.
        /// </summary>
        public enum MDEF_ERROR : int
        {
            MDEF_ERROR_NONE = 0,
            MDEF_ERROR_TIMEOUT = 1,
            MDEF_ERROR_INTERNAL_ERROR = 2,
            MDEF_ERROR_INVALID_HANDLE = 3,
            MDEF_ERROR_INVALID_PARAMETER = 4,
            MDEF_ERROR_INVALID_PROPERTY_TYPE = 5,
            MDEF_ERROR_UNKNOWN_SERVICE = 6,
            MDEF_ERROR_UNKNOWN_PROTOCOL = 7,
            MDEF_ERROR_INVALID_SERVICE = 8,
            MDEF_ERROR_INVALID_PROTOCOL = 9,
            MDEF_ERROR_INVALID_TRANSACTION = 10,
            MDEF_ERROR_IPC_NOT_CONNECTED = 11,
            MDEF_ERROR_IS_NOT_INIT = -100,
        }

        /// <summary>
        /// Success is 0 and every failure is negative, in bands from -8 to -10, -18 to -20 and -48
        /// to -50, plus -100 for unknown and -200 for not initialised.
        /// </summary>
        public enum ADC_ERROR : int
        {
            DATACHANNEL_RESULT_SUCCESS = 0,
            DATACHANNEL_RESULT_OPERATION_FAILED = -10,
            DATACHANNEL_RESULT_OPERATION_UNINITIALIZED = -9,
            DATACHANNEL_RESULT_OPERATION_UNAVAILABLE = -8,
            DATACHANNEL_RESULT_INVALID_APP = -20,
            DATACHANNEL_RESULT_INVALID_PARAM = -19,
            DATACHANNEL_RESULT_TOO_LARGE_DATA = -18,
            DATACHANNEL_RESULT_NO_OBSERVER = -50,
            DATACHANNEL_RESULT_TIMEOUT = -49,
            DATACHANNEL_RESULT_BAD_CONNECTION = -48,
            DATACHANNEL_RESULT_UNKNOWN = -100,
            DATACHANNEL_RESULT_IS_NOT_INIT = -200,
        }

        /// <summary>
        /// Only INVALID is negative (-1); the other states run from 0 to 5.
        /// </summary>
        internal enum MDEF_PROTOCOL_STATUS : int
        {
            MDEF_PROTOCOL_STATUS_INVALID = -1,
            MDEF_PROTOCOL_STATUS_AVAILABLE = 0,
            MDEF_PROTOCOL_STATUS_UNAVAILABLE = 1,
            MDEF_PROTOCOL_STATUS_CONNECTED = 2,
            MDEF_PROTOCOL_STATUS_DISCONNECTED = 3,
            MDEF_PROTOCOL_STATUS_IPC_CONNECTED = 4,
            MDEF_PROTOCOL_STATUS_IPC_DISCONNECTED = 5,
        }
        public enum MobileRequestType : int
        {
            FM_REQ_NONE = 0,
            FM_REQ_READY = 1,
            FM_REQ_LOAD = 2,
            FM_REQ_SAVE = 3,
            FM_REQ_CREATE = 4,
            FM_REQ_RENAME = 5,
            FM_REQ_DELETE = 6,
            FM_REQ_EXIT = 7,
        }

        /// <summary>
        /// These values do not line up with MobileRequestType: FM_RES_SAVE is 4 while FM_REQ_SAVE
        /// is 3, so one enum cannot be cast to the other.
        /// </summary>
        public enum ResponseToMobileType : int
        {
            FM_RES_LOAD = 0,
            FM_RES_CREATE = 1,
            FM_RES_RENAME = 2,
            FM_RES_DELETE = 3,
            FM_RES_SAVE = 4,
        }

        /// <summary>
        /// Raw codes as the communication layer numbers them; they differ from MobileRequestType,
        /// so they must go through GetFMCmdType, which turns M2T_REQ_LOAD (12) into FM_REQ_LOAD
        /// (2).
        /// </summary>
        private const int COMMUNICATE_TYPE_NONE = 0;
        private const int T2M_NOTIFY_LOCATION_LIST = 1;
        private const int T2M_NOTIFY_UPDATE_ICONS = 2;
        private const int T2M_RES_CREATE = 3;
        private const int T2M_RES_RENAME = 4;
        private const int T2M_RES_DELETE = 5;
        private const int T2M_RES_LOAD = 6;
        private const int T2M_RES_SAVE = 7;
        private const int M2T_REQ_LAUNCH = 8;
        private const int M2T_REQ_CREATE = 9;
        private const int M2T_REQ_RENAME = 10;
        private const int M2T_REQ_DELETE = 11;
        private const int M2T_REQ_LOAD = 12;
        private const int M2T_REQ_SAVE = 13;
        private const int M2T_REQ_EXIT = 14;

        /// <summary>
        /// Starts from FM_REQ_NONE and overwrites it only when libCode matches one of the listed
        /// constants.
        /// </summary>
        public static MobileRequestType GetFMCmdType(int libCode)
        {
            MobileRequestType ret = MobileRequestType.FM_REQ_NONE;

            switch (libCode)
            {
                case COMMUNICATE_TYPE_NONE:
                    ret = MobileRequestType.FM_REQ_NONE;
                    break;
                case T2M_NOTIFY_LOCATION_LIST:
                    ret = MobileRequestType.FM_REQ_READY;
                    break;
                case M2T_REQ_LOAD:
                    ret = MobileRequestType.FM_REQ_LOAD;
                    break;
                case M2T_REQ_SAVE:
                    ret = MobileRequestType.FM_REQ_SAVE;
                    break;
                case M2T_REQ_CREATE:
                    ret = MobileRequestType.FM_REQ_CREATE;
                    break;
                case M2T_REQ_RENAME:
                    ret = MobileRequestType.FM_REQ_RENAME;
                    break;
                case M2T_REQ_DELETE:
                    ret = MobileRequestType.FM_REQ_DELETE;
                    break;
                case M2T_REQ_EXIT:
                    ret = MobileRequestType.FM_REQ_EXIT;
                    break;
                // Codes with no case, such as M2T_REQ_LAUNCH (8), the T2M codes 2 to 7 or any
                // unknown value, return FM_REQ_NONE.
                default:
                    break;
            }

            // Every call logs the chosen request type in green, including FM_REQ_NONE.
            Tizen.Log.Info(MapDataBuilder.LogTag, $"{LogColor.Green}{ret}{LogColor.Reset}");
            return ret;
        }


        /// <summary>
        /// Splits on "\n" and logs each piece as its own entry, so "a\nb" gives two entries and an
        /// empty string gives one empty entry; a "\r" before each "\n" stays on the end of its
        /// line.
        /// </summary>
        public static void FullPrint(string str)
        {
            string[] strs = str.Split("\n");
            foreach(var item in strs)
            {
                Tizen.Log.Info(MapDataBuilder.LogTag, $"{item}");
            }
        }

    }
}
