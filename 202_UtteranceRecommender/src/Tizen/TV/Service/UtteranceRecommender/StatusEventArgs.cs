/*
 * Event data that holds the status and hint id given to the native status callback.
 */
using System;

namespace Tizen.TV.Service.UtteranceRecommender
{
    public class StatusEventArgs : EventArgs
    {
        public ServiceStatus status;
        public int hintId;
    }
}
