/*
 * Each value is a single bit, from bit 1 (0x02) up to bit 14 (0x4000), so values can be combined
 * with | into one mask; bit 0 is never used.
 */
namespace Tizen.TV.Service.CoBA.Core
{
    public class Mask
    {
        public class EventType
        {
            public static readonly uint Focused = 0x02;
            public static readonly uint Unfocused = 0x04;
            public static readonly uint Selected = 0x08;
            public static readonly uint Run = 0x10;

            public static readonly uint MenuSet = 0x20;
            public static readonly uint AddItem = 0x40;
            public static readonly uint UpdateItem = 0x80;
            public static readonly uint InsertItem = 0x100;
            public static readonly uint Show = 0x200;
            public static readonly uint Hide = 0x400;
        }

        public class NotifyType
        {
            /// <summary>
            /// The NotifyType bits continue above the EventType bits, so no two flags in the class
            /// share a bit, and an event mask and a notify mask can be OR'd together without
            /// overlap.
            /// </summary>
            public static readonly uint Run = 0x800;
            public static readonly uint Exit = 0x1000;
            public static readonly uint MenuSelected = 0x2000;
            public static readonly uint Create = 0x4000;
        }
    }

}
