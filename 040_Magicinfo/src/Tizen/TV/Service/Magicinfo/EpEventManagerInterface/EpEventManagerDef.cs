/*
 * Holds the log tag for the event manager interface in a public, writable static field.
 */
using System;


namespace Tizen.TV.Service.Magicinfo.EpEventManagerInterface
{
    public class EPEventManagerDef
    {
        public EPEventManagerDef()
        {
        }

        public static String LogTag = "ep-event-manager-cs";
    }
}
