/*
 * Translates the integer return codes of the map builder library into the MAP_BUILDER_RET enum,
 * logs each translation, and decides whether a translated code counts as success. The library uses
 * 0 to 2 for non-failure results and negative numbers for errors, while the enum numbers its
 * errors upward from 3, so a code must go through GetErrorCodeForMapBuilder and cannot simply be
 * cast. IsSuccessReturnCode then works only on the enum values. One library code, the refresh-map
 * error, throws an exception instead of being returned.
 */
using Tizen;
using ZenlaLix.Common;

namespace RendaVan.STMapModel.MapBuilder.MapBuilderLib
{
    public class ErrorCode
    {
        #region define MAP_BUILDER_RET
        /// <summary>
        /// Members take their values from declaration order after NONE, so SUCCESS is 0,
        /// CORRECT_DEVICE_POS 1, SET_TO_MORE_POS 2 and the ERR members run from 3 (NOT_FOUND_ROOM)
        /// to 16 (JSON_PARSE_FAILED); reordering or inserting members shifts these numbers and the
        /// range test in IsSuccessReturnCode.
        /// </summary>
        public enum MAP_BUILDER_RET
        {
            /// <summary>
            /// NONE is -1 and is the only negative member; it and every ERR member are treated as
            /// failure.
            /// </summary>
            MAP_BUILDER_RET_NONE = -1,
            MAP_BUILDER_RET_SUCCESS = 0,
            /// <summary>
            /// These two non-failure results must stay directly after SUCCESS so that they fall
            /// inside the 0 to 2 range that IsSuccessReturnCode accepts.
            /// </summary>
            MAP_BUILDER_CORRECT_DEVICE_POS,
            MAP_BUILDER_SET_TO_MORE_POS,
            MAP_BUILDER_ERR_NOT_FOUND_ROOM,
            MAP_BUILDER_ERR_LOGIC,
            MAP_BUILDER_ERR_NOT_FOUND_POS,
            MAP_BUILDER_ERR_NOT_FOUND_DEVICE,
            MAP_BUILDER_ERR_INVALID_JSON_FORMAT,
            MAP_BUILDER_ERR_NOT_FOUND_DEVICE_POS,
            MAP_BUILDER_ERR_INVALID_PARAM,
            MAP_BUILDER_ERR_NOT_CALL_REFRESHMAP,
            MAP_BUILDER_ERR_ROOM_EXISTED,
            MAP_BUILDER_ERR_DEVICE_EXISTED,
            MAP_BUILDER_ERR_NOT_FOUND_LOCATION_ID,
            MAP_BUILDER_ERR_DATA_IS_INVALID,
            MAP_BUILDER_ERR_JSON_PARSE_FAILED
        }
        #endregion

        #region define LIB_ERROR_CODE
        /// <summary>
        /// Raw values returned by the library, used as the case labels below, so each must be
        /// distinct. Non-failure codes are 0 to 2, errors run from -1 to -11, and the JSON parse
        /// failure sits apart at -107.
        /// </summary>
        private const int LIB_MAP_BUILDER_RET_SUCCESS = 0;
        private const int LIB_MAP_BUILDER_CORRECT_DEVICE_POS = 1;
        private const int LIB_MAP_BUILDER_SET_TO_MORE_POS = 2;
        private const int LIB_MAP_BUILDER_ERR_NOT_FOUND_ROOM = -1;
        private const int LIB_MAP_BUILDER_ERR_LOGIC = -2;
        private const int LIB_MAP_BUILDER_ERR_NOT_FOUND_POS = -3;
        private const int LIB_MAP_BUILDER_ERR_NOT_FOUND_DEVICE = -4;
        private const int LIB_MAP_BUILDER_ERR_INVALID_JSON_FORMAT = -5;
        private const int LIB_MAP_BUILDER_ERR_NOT_FPOUND_DEVICE_POS = -6;
        private const int LIB_MAP_BUILDER_ERR_INVALID_PARAM = -7;
        private const int LIB_MAP_BUILDER_ERR_NOT_CALL_REFRESHMAP = -8;
        private const int LIB_MAP_BUILDER_ERR_ROOM_EXISTED = -9;
        private const int LIB_MAP_BUILDER_ERR_DEVICE_EXISTED = -10;
        private const int MAP_BUILDER_ERR_NOT_FOUND_LOCATION_ID = -11;
        private const int LIB_MAP_JSON_ERR_RET_PARSE_FAILED = -107;
        #endregion

        /// <summary>
        /// Returns true for SUCCESS, CORRECT_DEVICE_POS and SET_TO_MORE_POS; every ERR member and
        /// NONE give false.
        /// </summary>
        public static bool IsSuccessReturnCode(MAP_BUILDER_RET retCode)
        {
            // Range test on the enum's numeric values: CORRECT_DEVICE_POS (1) gives true,
            // NOT_FOUND_ROOM (3) gives false, and NONE (-1) gives false.
            if (retCode >= MAP_BUILDER_RET.MAP_BUILDER_RET_SUCCESS && retCode <= MAP_BUILDER_RET.MAP_BUILDER_SET_TO_MORE_POS)
                return true;

            return false;
        }

        /// <summary>
        /// Library codes and enum values do not line up, so a plain cast would mislabel them;
        /// library -1 cast to the enum would read as NONE instead of NOT_FOUND_ROOM, which is why
        /// every code is matched explicitly here.
        /// </summary>
        public static MAP_BUILDER_RET GetErrorCodeForMapBuilder(int libErrorCode)
        {
            // Starting value kept by the default branch, so any code not listed below, such as 3
            // or -12, comes back as NONE.
            MAP_BUILDER_RET retCode = MAP_BUILDER_RET.MAP_BUILDER_RET_NONE;

            switch (libErrorCode)
            {
                case LIB_MAP_BUILDER_RET_SUCCESS:
                    // Success is the only code logged at Info level in green; every other case
                    // logs at Warn or Error level in red, including the two non-failure results.
                    Log.Info(MapDataBuilder.LogTag, Logger.LogColor.Green + "MAP_BUILDER_RET_SUCCESS" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_RET_SUCCESS;
                    break;

                case LIB_MAP_BUILDER_CORRECT_DEVICE_POS:
                    Log.Warn(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_CORRECT_DEVICE_POS" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_CORRECT_DEVICE_POS;
                    break;

                case LIB_MAP_BUILDER_SET_TO_MORE_POS:
                    Log.Warn(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_SET_TO_MORE_POS" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_SET_TO_MORE_POS;
                    break;

                case LIB_MAP_BUILDER_ERR_NOT_FOUND_ROOM:
                    Log.Warn(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_ERR_NOT_FOUND_ROOM" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_ERR_NOT_FOUND_ROOM;
                    break;

                case LIB_MAP_BUILDER_ERR_LOGIC:
                    Log.Warn(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_ERR_LOGIC" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_ERR_LOGIC;
                    break;

                case LIB_MAP_BUILDER_ERR_NOT_FOUND_POS:
                    Log.Warn(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_ERR_NOT_FOUND_POS" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_ERR_NOT_FOUND_POS;
                    break;

                case LIB_MAP_BUILDER_ERR_NOT_FOUND_DEVICE:
                    Log.Warn(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_ERR_NOT_FOUND_DEVICE" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_ERR_NOT_FOUND_DEVICE;
                    break;

                case LIB_MAP_BUILDER_ERR_INVALID_JSON_FORMAT:
                    Log.Warn(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_ERR_INVALID_JSON_FORMAT" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_ERR_INVALID_JSON_FORMAT;
                    break;

                case LIB_MAP_BUILDER_ERR_NOT_FPOUND_DEVICE_POS:
                    Log.Warn(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_ERR_NOT_FOUND_DEVICE_POS" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_ERR_NOT_FOUND_DEVICE_POS;
                    break;

                case LIB_MAP_BUILDER_ERR_INVALID_PARAM:
                    Log.Warn(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_ERR_INVALID_PARAM" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_ERR_INVALID_PARAM;
                    break;

                case LIB_MAP_BUILDER_ERR_NOT_CALL_REFRESHMAP:
                    // For this code the method throws a System.Exception rather than returning, so
                    // a caller that only checks the returned value never sees this case and must
                    // be ready to catch.
                    Log.Error(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_ERR_NOT_CALL_REFRESHMAP" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_ERR_NOT_CALL_REFRESHMAP;
                    throw new System.Exception("Map is not init, please init first!!!");

                case LIB_MAP_BUILDER_ERR_ROOM_EXISTED:
                    Log.Warn(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_ERR_ROOM_EXISTED" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_ERR_ROOM_EXISTED;
                    break;

                case LIB_MAP_BUILDER_ERR_DEVICE_EXISTED:
                    Log.Warn(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_ERR_DEVICE_EXISTED" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_ERR_DEVICE_EXISTED;
                    break;

                // The constant here holds library value -11 and maps to enum value 14.
                case MAP_BUILDER_ERR_NOT_FOUND_LOCATION_ID:
                    Log.Warn(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_ERR_NOT_FOUND_LOCATION_ID" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_ERR_NOT_FOUND_LOCATION_ID;
                    break;

                // Library value -107 maps to JSON_PARSE_FAILED, enum value 16.
                case LIB_MAP_JSON_ERR_RET_PARSE_FAILED:
                    Log.Warn(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_ERR_JSON_PARSE_FAILED" + Logger.LogColor.Reset);
                    retCode = MAP_BUILDER_RET.MAP_BUILDER_ERR_JSON_PARSE_FAILED;
                    break;

                default:
                    // Unknown codes are logged as NONE and returned as NONE, which
                    // IsSuccessReturnCode treats as failure.
                    Log.Warn(MapDataBuilder.LogTag, Logger.LogColor.Red + "MAP_BUILDER_RET_NONE" + Logger.LogColor.Reset);
                    break;
            }

            return retCode;
        }
    }
}
