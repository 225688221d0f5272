/*
 * Declares two native bindings. The first is a GL surface view that draws through three managed
 * callbacks for init, draw and terminate. The second is a GL widget application whose calls report
 * results as ErrorCode values. The surface view is created by New with a pixel size, gets its
 * callbacks through RegisterGLCallback, and is driven by SetRenderingMode and RequestRender;
 * Delete frees it. The widget side takes lifecycle, system and GL callbacks through its Register
 * calls and window settings through SetWindowProperty, and Run and Exit are its entry and exit.
 * Every delegate passed in must stay reachable while native code may call it.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    static internal partial class Interop
    {
        /// <summary>
        /// GLSurfaceView class
        /// </summary>
        static internal class GLSurfaceView
        {
            /// <summary>
            /// The delegate of init callback
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate bool GLInitCallback(uint viewWidth, uint viewHeight);
            /// <summary>
            /// The delegate of draw callback
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void GLDrawCallback();
            /// <summary>
            /// The delegate of terminate callback
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void GLTerminateCallback();

            /// <summary>
            /// Width and height are unsigned pixel counts, so a negative size cannot be passed. The
            /// result is a raw pointer for wrapping.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_GLSurfaceView_New")]
            internal static extern IntPtr New(uint viewWidth, uint viewHeight);

            /// <summary>
            /// Three delegates are marshaled to function pointers here. If any of them is collected
            /// while native code still holds its pointer, the next callback fails, so the caller
            /// keeps references to all three.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_GLSurfaceView_RegisterGLCallback")]
            internal static extern void RegisterGLCallback(HandleRef glSurfaceHandle, GLInitCallback initCallback, GLDrawCallback drawCallback, GLTerminateCallback terminateCallback);

            /// <summary>
            /// The mode enum is marshaled as its underlying integer, so renumbering
            /// GLSurfaceView.RenderMode changes the value native code receives.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_GLSurfaceView_SetRenderingMode")]
            internal static extern void SetRenderingMode(HandleRef glSurfaceHandle, Tizen.TV.NUI.GLSurfaceView.RenderMode mode);

            /// <summary>
            /// This takes only the view handle and returns nothing, so it gives no feedback on
            /// whether a frame followed.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_GLSurfaceView_RequestRender")]
            internal static extern void RequestRender(HandleRef glSurfaceHandle);

            /// <summary>
            /// This takes a raw pointer and returns it as the native base type pointer, without
            /// keeping any wrapper alive.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_GLSurfaceView_SWIGUpcast")]
            internal static extern IntPtr Upcast(IntPtr glSurfaceHandle);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_delete_GLSurfaceView")]
            internal static extern void Delete(HandleRef nativeHandle);
        }

        /// <summary>
        /// GLWidgetApplication class
        /// </summary>
        static internal class GLWidgetApplication
        {
            /// <summary>
            /// Error codes returned by the widget application
            /// </summary>
            internal enum ErrorCode : int
            {
                /// <summary>
                /// Each member matches the raw int a native call returns. An int with no named
                /// member still converts to ErrorCode without error, as an unnamed value.
                /// </summary>
                None = 0,
                InvalidParameter = -22,
                OutOfMemory = -12,
                ResourceBusy = -16,
                PermissionDenied = -13,
                Canceled = -125,
                IoError = -5,
                TimedOut = -1073741823,
                NotSupported = -1073741822,
                FileNoSpaceOnDevice = -28,
                Fault = -49545215,
                AlreadyExist = -49545214,
                AlreadyStarted = -49545212,
                NotExist = -49545208,
                Disabled = -49545200,
                MaxExceeded = -49545199,
            }

            /// <summary>
            /// Types of the normal lifecycle callbacks
            /// </summary>
            internal enum GLWidgetAppCallbackType : uint
            {
                /// <summary>
                /// The type tells RegisterNormalCallback which event the one AppNormalCallback
                /// delegate is bound to: 0 for pause, 1 for resume or 2 for terminate.
                /// </summary>
                Pause = 0,
                Resume = 1,
                Terminate = 2,
            }

            /// <summary>
            /// Types of widget instance destruction
            /// </summary>
            internal enum GLWidgetAppDestroyType : int
            {
                /// <summary>
                /// This is an int-based enum with two members, 0 and 1.
                /// </summary>
                Permanent = 0,
                Temporary = 1,
            }

            /// <summary>
            /// Low battery status
            /// </summary>
            internal enum LowBatteryStatus : uint
            {
                /// <summary>
                /// The underlying type is uint, to match the status value the low-battery callback
                /// receives.
                /// </summary>
                None = 0,
                PowerOff = 1,
                CriticalLow = 2,
            }

            /// <summary>
            /// Low memory status
            /// </summary>
            internal enum LowMemoryStatus : uint
            {
                Invalid = 0,
                Normal = 1,
                SoftWarning = 2,
                /// <summary>
                /// HardWarning is 4, not 3, so the members are not consecutive, and a native value
                /// of 3 would arrive as an unnamed LowMemoryStatus.
                /// </summary>
                HardWarning = 4,
            }

            /// <summary>
            /// The content arrives as a raw pointer, with the size as two ints.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void AppInitCallback(IntPtr content, int w, int h);

            /// <summary>
            /// One delegate type serves pause, resume and terminate; the type argument of
            /// RegisterNormalCallback tells them apart.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void AppNormalCallback();

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void AppLowBatteryCallback(LowBatteryStatus status);

            /// <summary>
            /// The language arrives as a raw pointer rather than a string, so the receiver converts
            /// it itself.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void AppLanguageChangedCallback(IntPtr language);

            /// <summary>
            /// Like the language callback, the region arrives as a raw pointer to convert.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void AppRegionChangedCallback(IntPtr region);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void AppLowMemoryCallback(LowMemoryStatus status);

            /// <summary>
            /// The new size arrives as two signed ints.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void InstanceResizeCallback(int width, int height);

            /// <summary>
            /// This receives a raw content pointer and a bool, the bool marshaled as four bytes by
            /// default.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void InstanceUpdateCallback(IntPtr content, bool force);

            /// <summary>
            /// This delegate takes int width and height and returns nothing, while
            /// GLSurfaceView.GLInitCallback takes uints and returns a bool. The two types share a
            /// name but are not interchangeable.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void GLInitCallback(int width, int height);

            /// <summary>
            /// The bool result goes back to native code after each update; what native code does
            /// with it is decided there.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate bool GLUpdateCallback();

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void GLUpdateCallbackWithArgs(IntPtr eglDisplay, IntPtr eglSurface);

            /// <summary>
            /// argc is passed apart from the array, so it must equal argv.Length. The string array
            /// is marshaled as an array of Ansi char pointers.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWidgetAppRun")]
            internal static extern ErrorCode Run(int argc, string[] argv);

            /// <summary>
            /// Exit takes no argument and reports its outcome as an ErrorCode.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GLWidgetAppExit")]
            internal static extern ErrorCode Exit();

            /// <summary>
            /// The sample count is an int and transparency is a bool with four-byte default
            /// marshaling.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_SetGLWidgetAppWindowProperties")]
            internal static extern ErrorCode SetWindowProperty(int sample, bool isTransparent);

            /// <summary>
            /// Each Register call hands over one delegate and returns an ErrorCode. The delegate
            /// must outlive every native call made through it.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_RegisterGLWidgetAppInitCallback")]
            internal static extern ErrorCode RegisterInitCallback(AppInitCallback callback);

            /// <summary>
            /// The same AppNormalCallback type is registered once per event type, so covering
            /// pause, resume and terminate takes three calls with three values of type.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_RegisterGLWidgetAppNormalCallback")]
            internal static extern ErrorCode RegisterNormalCallback(AppNormalCallback callback, GLWidgetAppCallbackType type);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_RegisterGLWidgetAppLowBatteryCallback")]
            internal static extern ErrorCode RegisterLowBatteryCallback(AppLowBatteryCallback callback);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_RegisterGLWidgetAppLangChangedCallback")]
            internal static extern ErrorCode RegisterLanguageChangedCallback(AppLanguageChangedCallback callback);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_RegisterGLWidgetAppRegionChangedCallback")]
            internal static extern ErrorCode RegisterRegionChangedCallback(AppRegionChangedCallback callback);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_RegisterGLWidgetAppLowMemoryCallback")]
            internal static extern ErrorCode RegisterLowMemoryCallback(AppLowMemoryCallback callback);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_RegisterGLWidgetAppResizeCallback")]
            internal static extern ErrorCode RegisterResizeCallback(InstanceResizeCallback callback);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_RegisterGLWidgetInstanceUpdateCallback")]
            internal static extern ErrorCode RegisterInstanceUpdateCallback(InstanceUpdateCallback callback);

            /// <summary>
            /// All three GL delegates go in one call and each must stay reachable. The with-args
            /// variant receives the EGL display and surface pointers.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_RegisterGLAppCallbacks")]
            internal static extern ErrorCode RegisterGLCallback(GLInitCallback initCallback, GLUpdateCallback updateCallback, GLUpdateCallbackWithArgs updateWithargsCallbacks);
        }
    }
}
