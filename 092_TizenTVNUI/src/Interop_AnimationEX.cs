/*
 * Declares the P/Invoke entry points into the TV DALi extension library for a native animation and
 * its finished and update signals. New builds the animation from a duration and a delay, every
 * later call reaches it through a HandleRef, and Delete releases it. Signal getters return raw
 * pointers that the caller wraps before using the Empty, count, Connect and Disconnect calls.
 * FinishedSignal_New and UpdateSignal_New build standalone signal objects, with matching Delete
 * calls. No declaration here sets CallingConvention or CharSet, so the platform defaults apply.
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
        /// AnimationEX class
        /// </summary>
        static internal class AnimationEX
        {
            /// <summary>
            /// Both arguments are plain floats. The result is a raw pointer rather than a managed
            /// object, so the caller wraps it and passes it back as the HandleRef on every later
            /// call in this class.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_New")]
            internal static extern IntPtr New(float duration, float delay);

            /// <summary>
            /// Delete is the release call for the pointer that New returned. Once it returns, that
            /// HandleRef no longer refers to a live animation, so no other call here may follow on
            /// it.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_delete_AnimationEX")]
            internal static extern void Delete(HandleRef animation);

            /// <summary>
            /// SetDuration and GetDuration are a set and get pair over one float; the getter asks
            /// the native object rather than a managed copy.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_SetDuration")]
            internal static extern void SetDuration(HandleRef animation, float duration);

            /// <summary>
            /// The value comes from the native animation on each call, so it reflects any change
            /// made through SetDuration.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_GetDuration")]
            internal static extern float GetDuration(HandleRef animation);

            /// <summary>
            /// SetDelay and GetDelay are the same kind of float set and get pair as the duration
            /// calls.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_SetDelay")]
            internal static extern void SetDelay(HandleRef animation, float duration);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_GetDelay")]
            internal static extern float GetDelay(HandleRef animation);

            /// <summary>
            /// A bool parameter with no MarshalAs attribute is marshaled by default as a four-byte
            /// integer, so the native side must read that width.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_SetLooping")]
            internal static extern void SetLooping(HandleRef animation, bool loop);

            /// <summary>
            /// The loop count crosses the boundary as a signed int. Range checks, if any, happen on
            /// the native side, because none are made here.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_SetLoopCount")]
            internal static extern void SetLoopCount(HandleRef animation, int count);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_GetLoopCount")]
            internal static extern int GetLoopCount(HandleRef animation);

            /// <summary>
            /// This is a separate native query from GetLoopCount; both return a signed int.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_GetCurrentLoopCount")]
            internal static extern int GetCurrentLoopCount(HandleRef animation);

            /// <summary>
            /// The bool return also uses the default four-byte marshaling, the same as SetLooping.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_IsLooping")]
            internal static extern bool IsLooping(HandleRef animation);

            /// <summary>
            /// Both the animation and the alpha function are passed as HandleRef, so both managed
            /// wrappers stay reachable until the native call returns.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_SetDefaultAlphaFunction")]
            internal static extern void SetDefaultAlphaFunction(HandleRef animation, HandleRef alphaFunction);

            /// <summary>
            /// The result comes back as a raw pointer and not as a wrapper, so the caller builds
            /// the managed alpha function object from it.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_GetDefaultAlphaFunction")]
            internal static extern IntPtr GetDefaultAlphaFunction(HandleRef animation);

            /// <summary>
            /// Progress is a single float. The value is passed as is, so any range rule is enforced
            /// natively.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_SetCurrentProgress")]
            internal static extern void SetCurrentProgress(HandleRef animation, float progress);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_GetCurrentProgress")]
            internal static extern float GetCurrentProgress(HandleRef animation);

            /// <summary>
            /// The speed factor is a plain float that is set and read back through GetSpeedFactor.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_SetSpeedFactor")]
            internal static extern void SetSpeedFactor(HandleRef animation, float factor);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_GetSpeedFactor")]
            internal static extern float GetSpeedFactor(HandleRef animation);

            /// <summary>
            /// The range is passed as a native object through a HandleRef, not as two floats, so
            /// the caller first builds that object.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_SetPlayRange")]
            internal static extern void SetPlayRange(HandleRef animation, HandleRef range);

            /// <summary>
            /// The play range comes back as a raw pointer to a native object, which the caller
            /// wraps to read it.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_GetPlayRange")]
            internal static extern IntPtr GetPlayRange(HandleRef animation);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_GetTime")]
            internal static extern float GetTime(HandleRef animation);

            /// <summary>
            /// Play, Pause and Stop return void, so no native failure reaches managed code through
            /// these calls.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_Play")]
            internal static extern void Play(HandleRef animation);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_Pause")]
            internal static extern void Pause(HandleRef animation);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_Stop")]
            internal static extern void Stop(HandleRef animation);

            /// <summary>
            /// The state comes back as a bare int. Mapping it to a managed state is left to the
            /// caller.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_GetState")]
            internal static extern int GetState(HandleRef animation);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_Clear")]
            internal static extern void Clear(HandleRef animation);

            /// <summary>
            /// This returns a raw pointer to the animation's finished signal, which the caller
            /// wraps before connecting handlers.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_FinishedSignal")]
            internal static extern IntPtr FinishedSignal(HandleRef animation);

            /// <summary>
            /// This is the update signal counterpart of FinishedSignal and also returns a raw
            /// pointer.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_UpdateSignal")]
            internal static extern IntPtr UpdateSignal(HandleRef animation);

            /// <summary>
            /// This takes the animation handle, whereas UpdateSignal_Empty takes the update signal
            /// handle.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_FinishedSignal_Empty")]
            internal static extern bool FinishedSignal_Empty(HandleRef animation);

            /// <summary>
            /// The count is unsigned, so it can never be negative.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEXSignal_FinishedSignal_GetConnectionCount")]
            internal static extern uint FinishedSignal_GetConnectionCount(HandleRef animation);

            /// <summary>
            /// The first argument is the animation and the second is the handle of the callback
            /// holder being attached.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEXSignal_FinishedSignal_Connect")]
            internal static extern void FinishedSignal_Connect(HandleRef animation, HandleRef finishSignal);

            /// <summary>
            /// This mirrors FinishedSignal_Connect with the same two handles. The second handle
            /// identifies which connection to remove.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEXSignal_FinishedSignal_Disconnect")]
            internal static extern void FinishedSignal_Disconnect(HandleRef animation, HandleRef finishSignal);

            /// <summary>
            /// Unlike the other calls, this takes a raw IntPtr, so nothing keeps a managed wrapper
            /// reachable during the call. The caller must hold that object alive itself.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEXSignal_FinishedSignal_Emit")]
            internal static extern void FinishedSignal_Emit(IntPtr finishSignal);

            /// <summary>
            /// The entry point uses the CSharp_Dali_ prefix instead of CSharp_DaliExt_, so a search
            /// of the native library by the common prefix misses it.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_Dali_new_AnimationEX_FinishedSignal")]
            internal static extern IntPtr FinishedSignal_New();

            /// <summary>
            /// This releases a signal object made by FinishedSignal_New.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_delete_AnimationEX_FinishedSignal")]
            internal static extern void FinishedSignal_Delete(HandleRef finishSignal);

            /// <summary>
            /// This takes the update signal handle, not the animation.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEX_UpdateSignal_Empty")]
            internal static extern bool UpdateSignal_Empty(HandleRef updateSignal);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEXSignal_UpdateSignal_GetConnectionCount")]
            internal static extern uint UpdateSignal_GetConnectionCount(HandleRef updateSignal);

            /// <summary>
            /// Connecting an update callback takes the animation together with the callback handle,
            /// not the signal object.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEXSignal_UpdateSignal_Connect")]
            internal static extern void UpdateSignal_Connect(HandleRef animation, HandleRef updateCallback);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_AnimationEXSignal_UpdateSignal_Disconnect")]
            internal static extern void UpdateSignal_Disconnect(HandleRef animation, HandleRef updateCallback);

            /// <summary>
            /// Like FinishedSignal_New, this entry point carries the CSharp_Dali_ prefix.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_Dali_new_AnimationEX_UpdateSignal")]
            internal static extern IntPtr UpdateSignal_New();

            /// <summary>
            /// This releases a signal object made by UpdateSignal_New.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "CSharp_DaliExt_delete_AnimationEX_UpdateSignal")]
            internal static extern void UpdateSignal_Delete(HandleRef updateSignal);
        }
    }
}
