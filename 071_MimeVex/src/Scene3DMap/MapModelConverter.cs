/*
 * Wraps exports of a native map conversion library that take ANSI strings and return pointers to
 * ANSI C strings. Each public method calls its extern and copies the returned text into a managed
 * string with Marshal.PtrToStringAnsi. Any exception, such as a missing library or entry point, is
 * logged under Scene3DOption.LogTag and turned into an empty string. A zero pointer returned
 * without an exception makes PtrToStringAnsi yield null rather than empty, so callers can see
 * either value when no result is produced.
 */
using System.Runtime.InteropServices;
using System;
using Tizen;

namespace MimeVex.Scene3DMap
{
    public static class MapModelConverter
    {
        /// <summary>
        /// The runtime resolves this library on the first call to any of its externs, and a load
        /// failure surfaces as an exception that the wrappers catch.
        /// </summary>
        const string LibName = "libMapModelConverter.so";

        /// <summary>
        /// CharSet.Ansi marshals the string arguments as narrow byte strings, and Cdecl matches a
        /// plain C export.
        /// </summary>
        [DllImport(LibName, EntryPoint = "CreateMapFromFmapString", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CreateMapFromFmapString(string fmapString, string exportPath, string convertOptions);


        public static string CreateMap(string fmapString, string exportPath, string convertOptions)
        {
            try
            {
                var returnPtr = CreateMapFromFmapString(fmapString, exportPath, convertOptions);
                // The text is copied up to the first zero byte.
                string getConvertedMap = Marshal.PtrToStringAnsi(returnPtr);
                return getConvertedMap;
            }
            catch (Exception ex)
            {
                Log.Error(Scene3DOption.LogTag, $"{ex}");
                // Minimum return if error occures
                return "";
            }
        }

        [DllImport(LibName, EntryPoint = "CalculatePerspectiveViewCamera", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CalculatePerspectiveViewCamera(string cameraOptions);

        [DllImport(LibName, EntryPoint = "CalculateTopViewCamera", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CalculateTopViewCamera(string cameraOptions);

        /**
        Get calculated camera information from cameraOption for Serialized map.
        */
        public static string GetPerspectiveCamera(string cameraOptions)
        {
            try
            {
                var returnPtr = CalculatePerspectiveViewCamera(cameraOptions);
                string getPerspectiveCamera = Marshal.PtrToStringAnsi(returnPtr);
                return getPerspectiveCamera;
            }
            catch (Exception ex)
            {
                Log.Error(Scene3DOption.LogTag, $"{ex}");
                // Minimum return if error occures
                return "";
            }
            
        }

        /// <summary>
        /// Follows the same call, copy and fallback pattern as GetPerspectiveCamera, using the
        /// top-view export.
        /// </summary>
        public static string GetTopViewCamera(string cameraOptions)
        {
            try
            {
                var returnPtr = CalculateTopViewCamera(cameraOptions);
                string getTopviewCamera = Marshal.PtrToStringAnsi(returnPtr);
                return getTopviewCamera;
            }
            catch (Exception ex)
            {
                Log.Error(Scene3DOption.LogTag, $"{ex}");
                // Minimum return if error occures
                return "";
            }
            
        }

        /// <summary>
        /// The managed name differs from the native entry point, which is GetRoomFloor.
        /// </summary>
        [DllImport(LibName, EntryPoint = "GetRoomFloor", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr CreateRoomFloorModel(string roomId, string roomOptions);

        /**
        When enter Room from explore mode.
        get overlay Room floor.
        Overlay room floor has same RoomId.
        */
        public static string GetRoomOverlayFloor(string roomId, string roomOptions)
        {
            try
            {
                var returnPtr = CreateRoomFloorModel(roomId, roomOptions);
                string createFloor = Marshal.PtrToStringAnsi(returnPtr);
                return createFloor;
            }
            catch (Exception ex)
            {
                Log.Error(Scene3DOption.LogTag, $"{ex}");
                // Minimum return if error occures
                return "";
            }
        }
    }
}
