/*
 * Declares the entry points of a native GL application host. New creates the host and returns a
 * raw pointer, and later calls take it as a SafeHandle. The marshaler add-refs that SafeHandle for
 * each call and rejects one that is already closed. CreateAppInit, CreateWindow and
 * CreateEcoreWindow prepare the window side. The two Register calls hand managed delegates to
 * native code for updates and for key, touch and hover events, and OnPause and OnResume forward
 * lifecycle changes. The externs set no CallingConvention, while the delegates are declared cdecl.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    static internal partial class Interop
    {
        /// <summary>
        /// The class is static and only declares the host's externs, delegates and event struct, so
        /// it holds no state.
        /// </summary>
        static internal class GLApplication
        {
            /// <summary>
            /// The delegate of the callback to get the update.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate bool UpdateCallback();

            /// <summary>
            /// This takes one raw pointer argument, and its layout is defined on the native side.
            /// The event struct below uses this one type for all three of its event slots.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void GLEvent(IntPtr key);

            /// <summary>
            /// The sequential layout keeps the fields in declaration order, so native code reads
            /// three function pointers in the order key, touch and hover. The Description attribute
            /// has no effect on marshaling.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            [Description("@So : libdali-extension-tv.so.0@Function : get_size_of_event_callback")]
            internal struct EventCallback
            {
                /// <summary>
                /// Each field is marshaled as a function pointer. A null delegate becomes a null
                /// pointer, and a non-null one must be kept reachable for as long as native code
                /// may call it.
                /// </summary>
                public GLEvent keyEvent;
                public GLEvent touchEvent;
                public GLEvent hoverEvent;
            };

            /// <summary>
            /// This receives the EGL display and surface as raw pointers, so a handler can act on
            /// the current surface directly.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void UpdateCallbackWithArgs(IntPtr eglDisplay, IntPtr eglSurface);

            /// <summary>
            /// This creates the native host and returns its raw pointer, which the caller wraps in
            /// a SafeHandle for the calls below.
            /// </summary>
            [global::System.Runtime.InteropServices.DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_GL_CreateApplication")]
            public static extern global::System.IntPtr New();

            /// <summary>
            /// Both arguments are SafeHandles, and each one is add-refed for the duration of the
            /// call.
            /// </summary>
            [global::System.Runtime.InteropServices.DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_GL_AppInit")]
            public static extern void CreateAppInit(global::System.Runtime.InteropServices.SafeHandle jarg1, global::System.Runtime.InteropServices.SafeHandle jarg2);

            /// <summary>
            /// The window is passed as a raw pointer next to the size, the sample count and a bool
            /// with default four-byte marshaling.
            /// </summary>
            [global::System.Runtime.InteropServices.DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_GL_CreateWindow")]
            public static extern void CreateWindow(global::System.Runtime.InteropServices.SafeHandle jarg1, global::System.IntPtr jarg2, int width, int height, int nSample, bool isTransparent);

            /// <summary>
            /// Title and class are marshaled with the default Ansi CharSet, and the new ecore
            /// window comes back as a raw pointer.
            /// </summary>
            [global::System.Runtime.InteropServices.DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_GL_CreateEcoreWindow")]
            public static extern global::System.IntPtr CreateEcoreWindow(global::System.Runtime.InteropServices.SafeHandle jarg1, string windowTitle, string windowClass, int width, int height, int nSample, bool isTransparent);

            /// <summary>
            /// This takes the raw ecore window pointer, not the host SafeHandle.
            /// </summary>
            [global::System.Runtime.InteropServices.DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_GL_EcoreWindow_SetAcceptFocus")]
            public static extern void SetAcceptFocus(global::System.IntPtr window, bool isFocus);

            /// <summary>
            /// The id is an int and the hint and value are strings, all sent to the raw window
            /// pointer.
            /// </summary>
            [global::System.Runtime.InteropServices.DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_GL_EcoreWindow_AddAuxiliaryHint")]
            public static extern void AddAuxiliaryHint(global::System.IntPtr window, int id, string hint, string val);

            /// <summary>
            /// Both delegates must stay reachable while native code may call them, because the
            /// marshaler does not keep them alive after the call.
            /// </summary>
            [global::System.Runtime.InteropServices.DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_GL_AddUpdateEventHandler")]
            public static extern void RegisterUpdateCallback(global::System.Runtime.InteropServices.SafeHandle jarg1, UpdateCallback callback, UpdateCallbackWithArgs callback_with_args);

            /// <summary>
            /// The struct is passed by value, so native code gets a copy of the three function
            /// pointers. The delegates behind them must still be kept reachable.
            /// </summary>
            [global::System.Runtime.InteropServices.DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_GL_AddEcoreEventHandler")]
            public static extern void RegisterEventCallback(global::System.Runtime.InteropServices.SafeHandle jarg1, EventCallback  callback_with_args);

            /// <summary>
            /// OnPause and OnResume take only the host handle and return nothing.
            /// </summary>
            [global::System.Runtime.InteropServices.DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_GL_Application_OnPause")]
            public static extern void OnPause(global::System.Runtime.InteropServices.SafeHandle jarg1);

            [global::System.Runtime.InteropServices.DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_GL_Application_OnResume")]
            public static extern void OnResume(global::System.Runtime.InteropServices.SafeHandle jarg1);
        }
    }
}
