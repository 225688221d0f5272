/*
 * Tracks network availability by listening to the platform's asynchronous online-state event and
 * passing each result to one registered handler. The latest state is cached in a static property
 * that reads true until the first result arrives.
 */
using System;
using Tizen.System;
using Tizen.TV.Network.TVConnection;


namespace com.quavilor.tv.VoiceInstant.Control
{
    public class ENetworkEventArgs : System.EventArgs
    {
        public bool networkOnline = false;

        public ENetworkEventArgs()
        {
        }
    }


    public class NetworkControl
    {

        protected static event EventHandler<ENetworkEventArgs> NetworkHandler;
        public static void AddNetworkStateEventHandler(EventHandler<ENetworkEventArgs> evtHandler)
        {
            // Assignment replaces any earlier handler instead of adding one; removing before
            // adding keeps OnGetOnlineState subscribed once, however often this is called.
            NetworkHandler = evtHandler;
            NetworkAPIs.IsOnlineAsyncStateEventArgs -= OnGetOnlineState;
            NetworkAPIs.IsOnlineAsyncStateEventArgs += OnGetOnlineState;
            
        }

        public static void RemoveNetworkStateEventHandler(EventHandler<ENetworkEventArgs> evtHandler)
        {
            NetworkHandler -= evtHandler;
        }

        private static void OnGetOnlineState(object sender, IsOnlineAsyncStateChangedEventArgs e)
        {
            // Only a Result of 0 counts as online.
            bool onlineState = e.Result == 0;
            NetworkOnline = onlineState;

            VoiceInstantLogger.E("onlineState:" + onlineState.ToString());

            ENetworkEventArgs evt = new ENetworkEventArgs();
            evt.networkOnline = onlineState;

            if (NetworkHandler != null)
            {
                NetworkHandler(null, evt);
            }
        }

        public static bool NetworkOnline { get; set; } = true;

    }


}
