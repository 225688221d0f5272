/*
 * Provides two small LINQ extension helpers and the enumeration that identifies multi-view screen
 * zones. The helpers are independent of each other: one lets a possibly null sequence be
 * enumerated as empty, and the other flattens a dictionary into one string for logging. The
 * enumeration has eight distinct values, 0 through 7, and every other member is an alias of one of
 * them. Names that share a value compare equal, convert to the same integer and are the same
 * constant to the compiler.
 */
using System.Collections.Generic;
using System.Linq;
namespace Tizen.TV.ScreenOnScreen.Common
{
    internal static class MVExtension
    {
        /// <summary>
        /// Returns the sequence itself when it is not null and Enumerable.Empty otherwise, so
        /// callers can foreach or chain LINQ over a possibly null collection without a separate
        /// check; the sequence is neither copied nor enumerated here.
        /// </summary>
        internal static IEnumerable<T> OrEmptyIfNull<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// Joins the pairs in the dictionary's enumeration order as key=&gt;value inside braces,
        /// separated by a comma and a space: {1:"a", 2:"b"} gives "{1=&gt;a, 2=&gt;b}" and an empty
        /// dictionary gives "{}". A null value prints as nothing, and a null dictionary makes
        /// Select throw ArgumentNullException.
        /// </summary>
        internal static string ToDebugString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
        {
            return "{" + string.Join(", ", dictionary.Select(kv => kv.Key + "=>" + kv.Value).ToArray()) + "}";
        }
    }

    public class MVInfo
    {
        /// <summary>
        /// Because many members share a value, Enum.ToString may print any alias of a value rather
        /// than the first-declared name, so code should not branch on the printed name. Enum.Parse
        /// accepts every alias, and since names such as None, NONE and none all exist, a
        /// case-sensitive parse succeeds for each spelling. A switch cannot use two aliases of one
        /// value as separate case labels.
        /// </summary>
        public enum MVScreenPosition
        {
            /// <summary>
            /// 0 is also the default of an unassigned field of this type, so an unset position
            /// reads as Invalid.
            /// </summary>
            Invalid = 0,
            Screen1 = 1,
            Screen2 = 2,
            Screen3 = 3,
            Screen4 = 4,
            Screen5 = 5,

            // The screens that are not one of the numbered zones: the full-screen view and the
            // home's (Eden) panel with the full-screen OSD.
            Full = 6,
            FULL = Full,
            MVSCREEN_POSITION_FULL = Full,
            /// <summary>
            /// 7 is the largest defined value; casting any other int to this type still compiles
            /// and runs, yielding an undefined position rather than an error.
            /// </summary>
            EDEN_AND_FULL_OSD = 7,

            // The other names the callers (052, 015, 037, 102) give the zones, each after the
            // zone's place in the layout it builds: Left/Right/BottomLeft... in the landscape
            // previews, Main/Sub1... in PIP, MV_0... counted from 0, First/Second..., Zone A...E,
            // and "no zone" (0).
            INVALID = Invalid,
            invalid = Invalid,
            None = Invalid,
            NONE = Invalid,
            none = Invalid,
            mv_none = Invalid,
            MV_NONE = Invalid,
            Empty = Invalid,
            EnumPositionNotDefine = Invalid,
            InvalidPosition = Invalid,
            INVAILD_SCREEN = Invalid,
            POSITION_INVALID = Invalid,
            POSITION_NONE = Invalid,
            MVSCREEN_POSITION_INVALID = Invalid,
            MVSCREEN_POSITION_NONE = Invalid,
            MV_SCREEN_POSITION_NONE = Invalid,
            MV_SCREEN_POSITION_UNKNOWN = Invalid,
            MVPositionUnknown = Invalid,
            MVScreenNone = Invalid,
            MV_Invalid = Invalid,
            UNDEFINED_POSITION = Invalid,
            ScreenPositionEmpty = Invalid,
            Default = Invalid,
            /// <summary>
            /// Default and FIXED_PIP are both 0, so either one is indistinguishable from Invalid at
            /// run time.
            /// </summary>
            FIXED_PIP = Invalid,
            SCREEN1 = Screen1,
            SCREEN_1 = Screen1,
            SCREEN_01 = Screen1,
            Screen_1 = Screen1,
            ScreenInfo1 = Screen1,
            ScreenPosition1 = Screen1,
            MVScreenPosition_1 = Screen1,
            Position1 = Screen1,
            ZonePosition1 = Screen1,
            Zone1 = Screen1,
            MV_SCREEN_POSITION_1 = Screen1,
            MV_SCREEN_POS_1 = Screen1,
            MV_POSITION_1 = Screen1,
            /// <summary>
            /// The MV_ numbers count from 0, so a zero-based index n corresponds to value n + 1:
            /// MV_0 is 1 (Screen1) and MV_4 is 5 (Screen5).
            /// </summary>
            MV_0 = Screen1,
            MV_SCREEN_ZONE_A = Screen1,
            First = Screen1,
            FIRST = Screen1,
            Fisrt = Screen1,
            MVSCREEN_POSITION_FIRST = Screen1,
            Main = Screen1,
            MAIN = Screen1,
            main = Screen1,
            MainScreen = Screen1,
            MVScreenMain = Screen1,
            MV_SCREENPOSITION_MAIN = Screen1,
            MV_SCREEN_POSITION_MAIN = Screen1,
            Left = Screen1,
            LEFT = Screen1,
            L = Screen1,
            MV_LEFT = Screen1,
            MV_SCREEN_POSITION_LEFT = Screen1,
            MV_TOP_LEFT = Screen1,
            MVScreenPosTopLeft = Screen1,
            LeftTop = Screen1,
            Top = Screen1,
            LargePosition = Screen1,
            /// <summary>
            /// PIP is Screen1, while MV_PIP and MV_SCREEN_POSITION_VIDEO_PIP below are Screen2, so
            /// the two spellings are not interchangeable.
            /// </summary>
            PIP = Screen1,
            Auxiliary = Screen1,
            SCREEN2 = Screen2,
            SCREEN_2 = Screen2,
            SCREEN_02 = Screen2,
            Screen_2 = Screen2,
            ScreenInfo2 = Screen2,
            Position2 = Screen2,
            ZonePosition2 = Screen2,
            MV_SCREEN_POSITION_2 = Screen2,
            MV_SCREEN_POS_2 = Screen2,
            MV_1 = Screen2,
            MV_SCREEN_ZONE_B = Screen2,
            Second = Screen2,
            SECOND = Screen2,
            MVSCREEN_POSITION_SECOND = Screen2,
            Sub1 = Screen2,
            SUB1 = Screen2,
            sub1 = Screen2,
            SubScreen1 = Screen2,
            Right = Screen2,
            RIGHT = Screen2,
            MV_RIGHT = Screen2,
            MV_SCREEN_POSITION_RIGHT = Screen2,
            MV_BOTTOM_RIGHT = Screen2,
            RightBottom = Screen2,
            Bottom = Screen2,
            Center = Screen2,
            SmallPosition = Screen2,
            MV_PIP = Screen2,
            MV_SCREEN_POSITION_VIDEO_PIP = Screen2,
            SCREEN3 = Screen3,
            SCREEN_3 = Screen3,
            SCREEN_03 = Screen3,
            Screen_3 = Screen3,
            ScreenInfo3 = Screen3,
            Position3 = Screen3,
            ZonePosition3 = Screen3,
            MV_SCREEN_POSITION_3 = Screen3,
            MV_SCREEN_POS_3 = Screen3,
            MV_2 = Screen3,
            Third = Screen3,
            Sub2 = Screen3,
            SUB2 = Screen3,
            SubScreen2 = Screen3,
            /// <summary>
            /// BottomLeft and BottomRight are Screen3 and Screen4, whereas MV_BOTTOM_RIGHT and
            /// RightBottom above are Screen2.
            /// </summary>
            BottomLeft = Screen3,
            MV_RIGHT_CENTER = Screen3,
            MV_EXPLORER = Screen3,
            SCREEN4 = Screen4,
            SCREEN_4 = Screen4,
            SCREEN_04 = Screen4,
            Screen_4 = Screen4,
            ScreenInfo4 = Screen4,
            Position4 = Screen4,
            ZonePosition4 = Screen4,
            MV_SCREEN_POSITION_4 = Screen4,
            MV_SCREEN_POS_4 = Screen4,
            MV_3 = Screen4,
            Fourth = Screen4,
            SUB3 = Screen4,
            BottomRight = Screen4,
            MV_SOURCE = Screen4,
            SCREEN5 = Screen5,
            SCREEN_5 = Screen5,
            SCREEN_05 = Screen5,
            Screen_5 = Screen5,
            ScreenInfo5 = Screen5,
            Position5 = Screen5,
            ZonePosition5 = Screen5,
            MV_SCREEN_POSITION_5 = Screen5,
            MV_SCREEN_POS_5 = Screen5,
            MV_4 = Screen5,
            MV_SCREEN_ZONE_E = Screen5,
            Fifth = Screen5,
            SUB4 = Screen5,
            MiddleRight = Screen5,
            MV_MENU = Screen5,
            // The names the multi-view plug-in (037) uses.
            MVnone = Invalid,
            // The main screen, as MSView's sound banner (037) names it.
            SC_MAIN = Screen1,
        }
    }

   }
