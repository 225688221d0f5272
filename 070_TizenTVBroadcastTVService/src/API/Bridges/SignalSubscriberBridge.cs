/*
 * Subscribes to service signals over a connection held in a static field, which InitTVSConnection
 * must set before Instance() first builds the singleton, because the constructor uses it.
 * SetCallback registers one static handler for signal messages. Subscribe adds a match rule for
 * each new combination of type, profile and screen, and records the user data in a sorted map
 * under a lock. A repeated combination is skipped without a second rule.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Bridges;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal partial class SignalSubscriber : ISignalSubscriber
    {
        /// <summary>
        /// Static, so the singleton and the static callback methods share one connection.
        /// </summary>
        private static TVServiceAPIConnection tvsConnection;
        private static SignalCallbackObject m_callbackobj;
        private static IPCCallbackFunction CallbackFunction;
        private string interfaceName = "com.quavilor.ISignalSubscriber";
        protected SignalSubscriber()
        {
          tvsConnection.WaitForCreateInterface(interfaceName);

          Logger.Debug("SignalSubscriber -> interface ready");
        }

	public static void InitTVSConnection(TVServiceAPIConnection pTVSConnection)
	{
	  tvsConnection = pTVSConnection;
	}

        /// <summary>
        /// The nested holder delays construction until the first Instance() call.
        /// </summary>
        private class Nested
        {
            internal static readonly SignalSubscriber instance = new SignalSubscriber();
        }

        public static SignalSubscriber Instance()
        {
            return Nested.instance;
        }

        public static void SetCallback (SignalCallbackObject callbackobj)
        {
          // Removes the earlier handler first, so only one delegate stays registered.
          // UnsetCallback does not null the field, so calling it twice unregisters the same
          // delegate again.
          UnsetCallback();

          m_callbackobj = callbackobj;
          // Kept in a static field so UnsetCallback can hand the connection the same delegate
          // instance.
          CallbackFunction = new IPCCallbackFunction(OnSignalCallback);
          Logger.Info("CallbackFunctionn=" + CallbackFunction);
          tvsConnection.SetCallbackFunction(EIPCMessageType.IPC_MESSAGE_SIGNAL, CallbackFunction);
        }

        public static void UnsetCallback()
        {
          Logger.Info("Unset CallbackFunction ");
          if (CallbackFunction != null)
            tvsConnection.UnsetCallbackFunction(EIPCMessageType.IPC_MESSAGE_SIGNAL, CallbackFunction);
        }

        internal enum FunctionCode
        {
               Subscribe,
               Unsubscribe
        }

        /// <summary>
        /// Orders keys by type, then profile, then screen; the sorted map uses CompareTo for
        /// lookups, so keys built separately from equal values match.
        /// </summary>
        private class SignalKey : global::System.IComparable
        {
            private SignalType type;
            private Profile profile;
            private ushort screen;

            public SignalKey(SignalType t, Profile p, ushort s)
            {
                type = t;
                profile = p;
                screen = s;
            }

            /// <summary>
            /// Defaults to the Main profile and screen 0, the same values the one-argument
            /// Subscribe uses.
            /// </summary>
            public SignalKey(SignalType t)
            {
                type = t;
                profile = Profile.Main;
                screen = 0;
            }

            public int CompareTo(object obj)
            {
                if (type > ((SignalKey)obj).type)
                    return 1;
                else if (type == ((SignalKey)obj).type)
                {
                    if (profile > ((SignalKey)obj).profile)
                        return 1;
                    else if (profile == ((SignalKey)obj).profile)
                    {
                        // Example: (type A, Main, 1) against (type A, Main, 2) reaches this point
                        // and gives -1.
                        if (screen > ((SignalKey)obj).screen)
                            return 1;
                        else if (screen == ((SignalKey)obj).screen)
                            return 0;
                        else
                            return -1;
                    }
                    else
                        return -1;
                }
                // Reached only when this key's type is smaller.
                return -1;
            }

            /// <summary>
            /// Matches the CompareTo ordering field by field; equal keys give false for both
            /// operators.
            /// </summary>
            public static bool operator < (SignalKey key1, SignalKey key2)
            {
                if (key1.type != key2.type)
                    return key1.type < key2.type;
                else if (key1.profile != key2.profile)
                    return key1.profile < key2.profile;
                else if (key1.screen != key2.screen)
                    return key1.screen < key2.screen;
                else
                    return false;
            }
            public static bool operator > (SignalKey key1, SignalKey key2)
            {
                if (key1.type != key2.type)
                    return key1.type > key2.type;
                else if (key1.profile != key2.profile)
                    return key1.profile > key2.profile;
                else if (key1.screen != key2.screen)
                    return key1.screen > key2.screen;
                else
                    return false;
            }
        }

        private static object looker = new object();
        private static SortedDictionary<SignalKey, object> UserDataMap = new SortedDictionary<SignalKey, object>();

        public int Subscribe(SignalType type, object pUserData, Profile profileid, UInt16 screenid)
        {
            lock (looker)
            {
                object outUserData;
                var findKey = new SignalKey(type, profileid, screenid);
                // An existing key returns 0, adds no rule and keeps the original user data.
                if (SignalSubscriber.UserDataMap.TryGetValue(findKey, out outUserData))
                {
                    Logger.Debug("object Subscribe Exist type=" + type);
                    return 0;
                }
                // If the rule cannot be added, nothing is recorded, so a later call can retry.
                if (!tvsConnection.AddMatchRule(EIPCMessageType.IPC_MESSAGE_SIGNAL, (int)type, new TVSHandle(profileid, screenid)))
                {
                    Logger.Debug("AddMatchRule false");
                    return 0;
                }
                // Stored only after the match rule succeeds; 1 means a new subscription.
                SignalSubscriber.UserDataMap[findKey] = pUserData;
            }

            Logger.Debug("object Subscribe type=" + type);
            return 1;
        }

        public int Subscribe(SignalType type)
        {
            // Defaulting to visible Profile (Main)
            return Subscribe(type, new object(), Profile.Main, 0);
        }
    }
}
