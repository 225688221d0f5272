/*
 * Holds the focused room id and a focus flag, each read and written under one lock so that threads
 * see whole values. The two are set separately, so a reader can see one updated before the other.
 */
using System;

namespace MimeVex.Scene3DMap
{
    public class MorePopupState
    {
        readonly object locker = new object();

        private string roomId = String.Empty;
        public string RoomId
        {
            get
            {
                string ret = String.Empty;
                lock (locker) { ret = roomId; }
                return ret;
            }
            set { lock (locker) { roomId = value; } }
        }

        public void SetFocused(bool focused)
        {
            lock(locker) 
            {
                isFocused = focused;
            }
        }

        public bool IsFocused()
        {
            bool ret = false;
            lock(locker)
            {
                ret = isFocused;
            }

            return ret;
        }

        private bool isFocused = false;
    }
}
