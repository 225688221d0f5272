/*
 * Shared types for the photo library: event and resolver-state enums, app configuration with a
 * content callback, and an image size choice. Also rectangle structs and P/Invoke entry points
 * into the native libncnn.so smart-crop functions. The sequential layouts and fixed-size array
 * marshalling make the structs match native memory layouts of plain ints.
 */
using System.Runtime.InteropServices;
using Tizen.Applications;

namespace PhotoCommonLCC
{
    public enum ResponseEventType
    {
        None,
        LaunchContentApp,
        UpdatePhotoInfo,
        ReadyPhotoInfo,
    }

    public struct AppConfigInfo
    {
        public string AmbientUserData;
        public string Package_Name;
        public string templateApp_id;
        public string appVersion;
        public ContentCallback callback;
        public delegate void ContentCallback(string id, string path, Tizen.TV.Service.ContentSharing.ContentProviderEventType eventType);
    }

    public enum ContentResolverState
    {
        Initial,
        Waiting,
        Created,
        Disposed,
    }

    /// <summary>
    /// Sequential layout keeps the four ints in declared order, matching a native struct field by
    /// field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)] 
    public struct PhotoRect
    {
        public int Sx;
        public int Sy;
        public int Width;
        public int Height;
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct TypeResultInfo
    {
        /// <summary>
        /// ByValArray with SizeConst 8 marshals each array inline as exactly 8 ints, so the native
        /// struct holds five fixed blocks of 8.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray,SizeConst =8)]
        public int[] Order;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] Sx;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] Sy;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] Width;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] Height;
    }

    static class SmartCropLib
    {
        [DllImport("libncnn.so", EntryPoint = "load_model", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void LoadModel(string deploy, string model);
        [DllImport("libncnn.so", EntryPoint = "unload_model", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void UnloadModel();
        /// <summary>
        /// The native function writes its result into rect, which is passed by reference.
        /// </summary>
        [DllImport("libncnn.so", EntryPoint = "smart_crop", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Crop(string picPath, int w_ratio, int h_ratio, ref CropRect rect);
    }
    
    [StructLayout(LayoutKind.Sequential)]
    internal struct CropRect
    {
          public int x;
          public int y;
          public int dx;
          public int dy;
    }

    /// <summary>
    /// SCloud's constructor defaults to THUMNAIL; ORIGINAL switches the requested download size to
    /// "original".
    /// </summary>
    public enum IMAGE_SIZE { THUMNAIL, ORIGINAL }
}
