/*
 * Holds a subscription's state string and a flag for whether that state changed.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class SubsciptionSyncResult
    {
        public string SubsciptionState
        {
            get;
            set;
        }
        public bool ChangedSubscriptionState
        {
            get;
            set;
        }
    }
}
