/*
 * Bridges the native libavoc "game-mode-changed" signal to a managed event. Adding the first
 * handler to GameModeChanged builds a lambda that wraps the native arguments in
 * AvocGameModeChangedEventArgs and registers it through AvocRegisterCallbackId. Removing the last
 * handler unregisters it by the stored id. Registered delegates are kept in a static dictionary
 * keyed by id, and the lambda also sits in a static field, so both stay referenced while native
 * code may call them. Native registration failures are logged and return id 0, while null
 * arguments throw to the caller.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.System
{
    class AvocAPI
    {
        /// <summary>
        /// Carries the three native callback arguments unchanged: Element and UserData as pointers,
        /// Option as the integer value.
        /// </summary>
        internal class AvocGameModeChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Callback event's data
            /// </summary>
            public IntPtr Element { get; internal set; }

            /// <summary>
            /// Integer_Values of the event callback
            /// </summary>
            public int Option { get; internal set; }

            /// <summary>
            /// userdata of the event
            /// </summary>
            public IntPtr UserData { get; internal set; }
        }

        internal static class Avoc
        {
            /// <summary>
            /// Av common callback
            /// </summary>
            /// <param name="element">Element data</param>
            /// <param name="value">Integer_Values</param>
            /// <param name="streamData">userdata</param>
            public delegate void AvocCallback(IntPtr element, int value, IntPtr streamData);

            /// <summary>
            /// Register signal handler function. and return handler id
            /// </summary>
            /// <param name="signalName">Signal name to register callback</param>
            /// <param name="callback">callback to register</param>
            /// <param name="data">User data</param>
            /// <returns>If failed. return 0</returns>
            [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
            internal static extern long avoc_register_callback_id(string signalName, AvocCallback callback, IntPtr data);

            /// <summary>
            /// unregister signal handler function.
            /// </summary>
            /// <param name="id">return value of the avocRegisterCallbackId()</param>
            [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void avoc_unregister_callback_id(long id);


            /// <summary>
            /// Stores all the callback registered
            /// </summary>
            static Dictionary<long, AvocCallback> avoccallBack = new Dictionary<long, AvocCallback>();

            /// <summary>
            /// Id from the native registration of the game-mode signal. It is 0 before registration
            /// or after a failed one, and it is not reset after unregistering.
            /// </summary>
            static long avocGameModeCallbackId;

            private static AvocCallback gameModeChangedEventListener;

            /// <summary>
            /// Backing delegate for GameModeChanged. Null means there is no managed subscriber, and
            /// the accessors use that to decide when to register or unregister natively.
            /// </summary>
            private static event EventHandler<AvocGameModeChangedEventArgs> GameModeChangeHandler;
            private static void GameModeSubscribeEventListener()
            {
                gameModeChangedEventListener = (element, option, data) =>
                {
                    AvocGameModeChangedEventArgs e = new AvocGameModeChangedEventArgs
                    {
                        Element = element,
                        Option = option,
                        UserData = data
                    };
                    // The source is static, so the sender is null. The null-conditional skips the
                    // call if the last handler was removed before the native callback arrives.
                    GameModeChangeHandler?.Invoke(null, e);
                };
                avocGameModeCallbackId = AvocRegisterCallbackId("game-mode-changed", gameModeChangedEventListener, IntPtr.Zero);
            }

            private static void GameModeUnSubscribeEventListener()
            {
                AvocUnregisterCallbackId(avocGameModeCallbackId);
            }

            /// <summary>
            /// Registers with libavoc and records the delegate under the returned id. A returned 0
            /// means failure: the exception is thrown and caught right here, so it shows only in
            /// the log and the caller gets 0.
            /// </summary>
            public static long AvocRegisterCallbackId(string signalName, AvocCallback callback, IntPtr userData)
            {
                long cbID = 0;
                if (signalName == null || callback == null)
                {
                    throw new ArgumentNullException("Input value is Null");
                }
                try
                {
                    cbID = avoc_register_callback_id(signalName, callback, userData);

                    if (cbID == 0)
                        throw new ArgumentException("Callback registration failed");

                    /// Store all callback in dictionary. This is required for unregistring the callback
                    avoccallBack[cbID] = callback;
                }
                catch (ArgumentException e)
                {
                    FSLogger.Error($"Exception: {e.Message}");
                }
                return cbID;
            }

            public static void AvocUnregisterCallbackId(long id)
            {
                // A failed registration returns 0. That value is rejected here outside the try, so
                // this exception reaches the caller.
                if (id == 0)
                {
                    throw new ArgumentNullException("Input value is Null");
                }
                try
                {
                    // Only ids recorded by AvocRegisterCallbackId are passed to native code. An
                    // unknown or already removed id is only logged.
                    if (avoccallBack.ContainsKey(id))
                    {
                        avoc_unregister_callback_id(id);
                        avoccallBack.Remove(id);
                    }
                    else
                    {
                        throw new ArgumentException("id not present");
                    }
                }
                catch (ArgumentException e)
                {
                    FSLogger.Error($"Exception: {e.Message}");
                }
            }

            public static event EventHandler<AvocGameModeChangedEventArgs> GameModeChanged
            {
                add
                {
                    // The first subscriber triggers the native registration, and later subscribers
                    // share that one native callback.
                    if (GameModeChangeHandler == null)
                    {
                        GameModeSubscribeEventListener();
                    }
                    GameModeChangeHandler += value;
                }
                remove
                {
                    GameModeChangeHandler -= value;
                    // Once the last handler is gone, the native callback is unregistered. A later
                    // add registers a fresh one with a new id.
                    if (GameModeChangeHandler == null)
                    {
                        GameModeUnSubscribeEventListener();
                    }
                }
            }
        }

        internal static class Libraries
        {
            public const string libavoc = "libavoc.so";
        }
    }
}
