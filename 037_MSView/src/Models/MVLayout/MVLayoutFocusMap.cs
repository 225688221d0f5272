/*
 * Works out where directional focus moves among the views and the add-view button of the main view
 * layout. GetNextFocus reads the screen count, rotation, ultra-wide position, PIP flag and layout
 * size from the MVState it is given, and the game-screen-monitor flag from CommonConfig. It uses
 * them to pick one of the static tables declared below, and the private helpers narrow that choice
 * for portrait and size-type cases. Each table maps the focused view to a four-entry list whose
 * slots follow the Left, Top, Right, Bottom header, and the answer is the entry at the given
 * index. No instance state is kept, so calls need no particular order.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using MSView.Models.Layout;
using Tizen.TV.Service.SourceList;
using MSView.Common;

namespace MSView.Models.MVLayout
{
    /// \class <MVLayoutFocusMap>
    /// Provide MainView Layout Focus Map
    public class MVLayoutFocusMap : Singleton<MVLayoutFocusMap>
    {
        /// <param name="state">MV layout state.</param>
        /// <param name="current">Current layout.</param>
        /// <param name="index">Index.</param>
        /// <returns><c>MVLayoutFocus</c></returns>
        public MVLayoutFocus GetNextFocus(MVState state, MVLayoutFocus current, int index)
        {
            // The screen type and size type are captured once for the two log calls; the size type
            // is read again from the state where a table is actually chosen.
            ScreenType type = state.GetScreenType();
            LayoutSizeType sizeType = state.GetLayoutSizeType();
            // Logs at error level on every call, with the full lookup key: screen type, size type,
            // current focus and index. A wrong move can then be matched to the table row that
            // produced it.
            FSLogger.Error($"GetNextFocus ScreenType : {type}, LayoutSizeType : {sizeType}, Current : {current}, Index : {index}");
            // Screen types other than Screen2 through Screen5 match no case and fall through to
            // the fallback at the end. For example, a Screen1 state returns Screen1 without
            // touching any table.
            switch (state.GetScreenType())
            {
                // For two views the checks run in a fixed order: portrait first, then ultra-wide,
                // then PIP. So in landscape an ultra-wide state uses an ultra-wide table even when
                // PIP is also on.
                case ScreenType.Screen2:
                    // Logs the rotation at error level before it decides the branch, so the log
                    // shows why the portrait helper was or was not used.
                    FSLogger.Error($"{state.GetDeviceRotationType()}");
                    // Portrait is handed to GetSero2ScreenFocusMap, which applies its own order
                    // where PIP is tested before ultra-wide.
                    if (state.GetDeviceRotationType() == DeviceRotationType.Portrait)
                    {
                        return GetSero2ScreenFocusMap(state, current, index);
                    }
                    else if (state.IsUltraWideMode())
                    {
                        // Any ultra-wide position other than Top selects the Bottom table. Example
                        // with the Top table: Screen1 with index 1 (Top) gives Screen2, and from
                        // Screen2 the same index gives AddViewButton. With the Bottom table:
                        // Screen1 with index 1 gives AddViewButton and index 0 (Left) gives
                        // Screen2.
                        return state.GetUltraWidePositionType() == UltraWidePositionType.Top ?
                                            Screen2UltraWideTopFocusMap[current][index] : Screen2UltraWideBottomFocusMap[current][index];
                    }
                    else
                    {
                        // Example with PIP on: Screen1 with any index 0 to 3 gives Screen2, and
                        // Screen2 with any index gives Screen1, so every arrow toggles between the
                        // two views. Without PIP, Screen1 with index 3 (Bottom) gives Screen2 and
                        // index 1 (Top) gives AddViewButton.
                        return state.IsPIPMode() ? Screen2PIPFocusMap[current][index] :
                                                   Screen2FocusMap[current][index];
                    }
                // Every lookup in this method and the helpers throws KeyNotFoundException when
                // current is not a key of the chosen table; AddViewButton is never a key, and a
                // two-view table has no Screen3 row. An index outside 0 to 3 throws
                // ArgumentOutOfRangeException, since each list holds exactly four entries.
                case ScreenType.Screen3:
                    // Logs the rotation at error level for the same reason as in the two-view
                    // case.
                    FSLogger.Error($"{state.GetDeviceRotationType()}");
                    // Uses the same order as two views: portrait, then ultra-wide, then the layout
                    // size type. PIP is not consulted for three views.
                    if (state.GetDeviceRotationType() == DeviceRotationType.Portrait)
                    {
                        // The portrait helper also consults CommonConfig.IsGameScreenMonitor and
                        // the ultra-wide position.
                        return GetSero3ScreenFocusMap(state, current, index);
                    }
                    else if (state.IsUltraWideMode())
                    {
                        // Any position other than Top selects the Bottom table. Example with the
                        // Top table: Screen2 with index 3 (Bottom) gives Screen3 and index 1 (Top)
                        // gives AddViewButton. With the Bottom table: Screen2 with index 1 gives
                        // Screen1.
                        return state.GetUltraWidePositionType() == UltraWidePositionType.Top ?
                                            Screen3UltraWideTopFocusMap[current][index] : Screen3UltraWideBottomFocusMap[current][index];
                    }
                    else
                    {
                        // Plain landscape with three views lets the layout size type pick the
                        // table. Example with DEFAULT: Screen2 with index 1 (Top) gives Screen3,
                        // and Screen3 with the same index gives AddViewButton.
                        return Get3ScreenFocusMap(state.GetLayoutSizeType())[current][index];
                    }
                // Four and five views check neither rotation, ultra-wide nor PIP; only the layout
                // size type chooses the table.
                case ScreenType.Screen4:
                    // Example with EVEN: Screen1 with index 3 (Bottom) gives Screen3, and Screen3
                    // with index 1 (Top) gives Screen4.
                    return Get4ScreenFocusMap(state.GetLayoutSizeType())[current][index];
                case ScreenType.Screen5:
                    // Example with DEFAULT: Screen4 with index 1 (Top) gives Screen5, and Screen5
                    // with the same index gives AddViewButton. With ONEBIG, Screen1 with index 3
                    // gives Screen2.
                    return Get5ScreenFocusMap(state.GetLayoutSizeType())[current][index];
            }
            // Reached only for screen types without a case above. The request is logged and focus
            // goes to a fixed view instead of an exception being thrown.
            FSLogger.Error($"Invalid Action {type}, {sizeType}, {current}, {index}");
            // Screen1 is returned whatever current and index were, even if the layout has no such
            // view.
            return MVLayoutFocus.Screen1;
        }

        /// <summary>
        /// Gets the sero3 screen focus map.
        /// </summary>
        /// <returns>The sero3 screen focus map.</returns>
        private MVLayoutFocus GetSero3ScreenFocusMap(MVState state, MVLayoutFocus current, int index)
        {
            // Picks the table for three views in portrait. The game-screen-monitor flag comes from
            // CommonConfig, not from the MVState, so two calls with equal states can give
            // different answers when that flag differs.
            if (!state.IsUltraWideMode())
            {
                if (CommonConfig.IsGameScreenMonitor)
                {
                    // Example: Screen1 with index 0 (Left) gives Screen2 and index 1 (Top) gives
                    // AddViewButton. Screen2 with index 0 gives Screen3, and Screen2 with index 1
                    // goes back to Screen1.
                    return Screen3SeroArkFocusMap[current][index];
                }
                else
                {
                    // Example: Top steps upward, so Screen1 with index 1 gives Screen2, Screen2
                    // gives Screen3 and Screen3 gives AddViewButton. Right and Bottom keep the
                    // current view in every row.
                    return Screen3SeroFocusMap[current][index];
                }
            }
            else
            {
                // Ultra-wide portrait has three cases: Top, Bottom and, for every other position
                // value, Middle. Each case has a game-monitor table and a regular table.
                if (state.GetUltraWidePositionType() == UltraWidePositionType.Top)
                {
                    // Example: the regular Top table takes Screen3 with index 1 to AddViewButton.
                    // The game-monitor Top table has no AddViewButton entry at all, and there
                    // Screen1 with index 1 gives Screen3.
                    return CommonConfig.IsGameScreenMonitor ? Screen3UltraWideSeroForArkTopFocusMap[current][index] : Screen3UltraWideSeroTopFocusMap[current][index];
                }
                else if (state.GetUltraWidePositionType() == UltraWidePositionType.Bottom)
                {
                    // Example: the regular Bottom table takes Screen1 with index 1 to
                    // AddViewButton and with index 0 to Screen3. The game-monitor Bottom table
                    // takes Screen1 with index 0 to Screen2, and index 1 keeps Screen1.
                    return CommonConfig.IsGameScreenMonitor ? Screen3UltraWideSeroForArkBottomFocusMap[current][index] : Screen3UltraWideSeroBottomFocusMap[current][index];
                }
                else
                {
                    // Example: the regular Middle table takes Screen3 with index 1 to
                    // AddViewButton. The game-monitor Middle table takes Screen1 with index 0 to
                    // Screen3. None of the three game-monitor ultra-wide tables contains
                    // AddViewButton, so focus cannot reach the button through this path on that
                    // configuration.
                    return CommonConfig.IsGameScreenMonitor ? Screen3UltraWideSeroForArkMiddleFocusMap[current][index] : Screen3UltraWideSeroMiddleFocusMap[current][index];
                }
            }
        }

        /// <summary>
        /// Picks the table for two views in portrait. Unlike the landscape branch of GetNextFocus,
        /// PIP is tested before ultra-wide, so a portrait state with both flags set uses the PIP
        /// table.
        /// </summary>
        private MVLayoutFocus GetSero2ScreenFocusMap(MVState state, MVLayoutFocus current, int index)
        {
            // The PIP table is the same one landscape uses, so PIP navigation does not change with
            // rotation.
            if (state.IsPIPMode())
            {
                return Screen2PIPFocusMap[current][index];
            }
            // Without ultra-wide, the game-screen-monitor flag from CommonConfig picks between the
            // two portrait tables.
            if (!state.IsUltraWideMode())
            {
                if (CommonConfig.IsGameScreenMonitor)
                {
                    // Example: Screen1 with index 0 (Left) gives Screen2 and index 1 gives
                    // AddViewButton; Screen2 with index 1 gives Screen1. These entries match
                    // Screen2UltraWideSeroBottomFocusMap row for row.
                    return Screen2SeroArkFocusMap[current][index];
                }
                else
                {
                    // Example: Screen1 with index 1 (Top) gives Screen2; Screen2 with index 1
                    // gives AddViewButton and index 0 gives Screen1. These entries match the
                    // ultra-wide Top tables row for row.
                    return Screen2SeroFocusMap[current][index];
                }
            }
            else
            {
                // Ultra-wide portrait with two views ignores the game-monitor flag, and any
                // position other than Top goes to the Bottom table.
                if (state.GetUltraWidePositionType() == UltraWidePositionType.Top)
                {
                    // Holds the same entries as Screen2UltraWideTopFocusMap used in landscape, but
                    // the two are separate objects, so editing one changes only its own
                    // orientation.
                    return Screen2UltraWideSeroTopFocusMap[current][index];
                }
                else
                {
                    // Holds the same entries as Screen2UltraWideBottomFocusMap, again as a
                    // separate object.
                    return Screen2UltraWideSeroBottomFocusMap[current][index];
                }
            }
        }

        /// <summary>
        /// Get3s the screen focus map.
        /// </summary>
        /// <returns>The screen focus map.</returns>
        /// <param name="type">Type.</param>
        private Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Get3ScreenFocusMap(LayoutSizeType type)
        {
            // Maps the layout size type to a three-view table. The DEFAULT and EVEN tables hold
            // identical entries, as do DEFAULT_REVERSE and EVEN_REVERSE, so editing one table of a
            // pair changes navigation for that size type only.
            switch (type)
            {
                case LayoutSizeType.DEFAULT:
                    // Example: Screen1 with index 1 (Top) gives AddViewButton and index 3 (Bottom)
                    // gives Screen2. Screen3 with index 2 (Right) gives Screen1.
                    return Screen3DefaultFocusMap;
                case LayoutSizeType.DEFAULT_REVERSE:
                    // Example: Screen1 with index 1 gives Screen2 and index 3 gives Screen3.
                    // Screen2 with index 1 gives AddViewButton.
                    return Screen3DefaultReverseFocusMap;
                case LayoutSizeType.EVEN:
                    // Gives the same results as the DEFAULT table for every row and index.
                    return Screen3EvenFocusMap;
                case LayoutSizeType.EVEN_REVERSE:
                    // Gives the same results as the DEFAULT_REVERSE table for every row and index.
                    return Screen3EvenReverseFocusMap;
            }
            // Any other size type, such as ONEBIG, falls back to the DEFAULT table instead of
            // throwing.
            return Screen3DefaultFocusMap;
        }

        /// <summary>
        /// Get4s the screen focus map.
        /// </summary>
        /// <returns>The screen focus map.</returns>
        /// <param name="type">Type.</param>
        private Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Get4ScreenFocusMap(LayoutSizeType type)
        {
            // Four views handle three size types explicitly. The fallback here is the EVEN table,
            // unlike the three- and five-view helpers, which fall back to DEFAULT.
            switch (type)
            {
                case LayoutSizeType.DEFAULT:
                    // Example: Top walks from Screen2 to Screen3, then Screen4, then
                    // AddViewButton. Screen1 with index 1 gives AddViewButton and index 3 gives
                    // Screen2.
                    return Screen4DefaultFocusMap;
                case LayoutSizeType.DEFAULT_REVERSE:
                    // Example: index 3 (Bottom) from Screen1, Screen2 and Screen3 all give
                    // Screen4. Screen3 and Screen4 with index 1 give AddViewButton.
                    return Screen4DefaultReverseFocusMap;
                case LayoutSizeType.EVEN:
                    // Example: Screen1 with index 1 gives Screen2 and index 3 gives Screen3.
                    // Screen4 with index 2 (Right) gives Screen2.
                    return Screen4EvenFocusMap;
            }
            // Unlisted size types, such as EVEN_REVERSE, ONEBIG or ONEBIG_REVERSE, use the EVEN
            // table here.
            return Screen4EvenFocusMap;
        }

        /// <summary>
        /// Get5s the screen focus map.
        /// </summary>
        /// <returns>The screen focus map.</returns>
        /// <param name="type">Type.</param>
        private Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Get5ScreenFocusMap(LayoutSizeType type)
        {
            // Five views handle the DEFAULT and ONEBIG size types, each in a normal and a reverse
            // variant.
            switch (type)
            {
                case LayoutSizeType.DEFAULT:
                    // Example: Screen2 with index 3 (Bottom) gives Screen5, Screen4 with index 1
                    // (Top) gives Screen5, and Screen5 with index 1 gives AddViewButton.
                    return Screen5DefaultFocusMap;
                case LayoutSizeType.DEFAULT_REVERSE:
                    // Example: Screen3 with index 1 gives AddViewButton and index 3 gives Screen5.
                    // Screen1 and Screen2 with index 3 both give Screen4.
                    return Screen5DefaultReverseFocusMap;
                case LayoutSizeType.ONEBIG:
                    // Example: Top walks from Screen2 to Screen3, Screen4, Screen5 and then
                    // AddViewButton. Index 2 (Right) from any of Screen2 through Screen5 gives
                    // Screen1.
                    return Screen5OneBigFocusMap;
                case LayoutSizeType.ONEBIG_REVERSE:
                    // Example: index 3 (Bottom) from Screen1 through Screen4 gives Screen5.
                    // Screen4 and Screen5 with index 1 give AddViewButton.
                    return Screen5OneBigReverseFocusMap;
            }
            // EVEN, EVEN_REVERSE and any other unlisted size type fall back to the DEFAULT table.
            return Screen5DefaultFocusMap;
        }

        /// <summary>
        /// The Focus Map of Two View
        /// OOXX
        /// OOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen2FocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen2 } },
        };

        /// <summary>
        /// The Focus Map of Two View
        /// OXOX
        /// OOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen2SeroFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.Screen2,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2 } },
        };

        /// <summary>
        ///  The Focus Map of Two View
        /// OXOX
        /// OOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen2SeroArkFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,  MVLayoutFocus.AddViewButton,  MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,  MVLayoutFocus.Screen1,       MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2 } },
        };

        /// <summary>
        /// The Focus Map of Two View
        /// OOOO
        /// OXOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen2PIPFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
        };

        /// <summary>
        ///  The Focus Map of Two View
        /// OOOOOOOOOO
        /// OOOOOXXXXX
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen2UltraWideTopFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,  MVLayoutFocus.Screen2,         MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,  MVLayoutFocus.AddViewButton,  MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2 } },
        };

        /// <summary>
        ///   The Focus Map of Two View
        /// OOOOOOOOOO
        /// XXXXXOOOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen2UltraWideBottomFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,                        Top,                    Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.Screen1,          MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2 } },
        };

        /// <summary>
        ///  The Focus Map of Two View
        /// OXOOOOOXOO
        /// OOOOOXXXXX
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen2UltraWideSeroTopFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,  MVLayoutFocus.Screen2,  MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,  MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2 } },
        };

        /// <summary>
        ///   The Focus Map of Two View
        /// OOOOOXXXXX
        /// OXOOOOOXOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen2UltraWideSeroBottomFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,                    Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.Screen1,          MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2 } },
        };

        /// <summary>
        /// The Focus Map of Three View
        /// OOOOOOOOOO
        /// OOOOOOOOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen3DefaultFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.AddViewButton,   MVLayoutFocus.Screen1,  MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.Screen3,         MVLayoutFocus.Screen1,  MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.AddViewButton,        MVLayoutFocus.Screen1,  MVLayoutFocus.Screen3 } },
        };

        /// <summary>
        /// The Focus Map of Three View
        /// OOOXOOOXOO
        /// OOOOOOOOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen3DefaultReverseFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,     MVLayoutFocus.Screen2,          MVLayoutFocus.Screen1,  MVLayoutFocus.Screen3 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,     MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen2,  MVLayoutFocus.Screen3 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,     MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen3 } },
        };

        /// <summary>
        /// The Focus Map of Three View
        /// OOOXOOOXOO
        /// OOOOOOOOOO
        /// XXXXXXXXXX
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen3EvenFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,   MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.Screen3,          MVLayoutFocus.Screen1,   MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.AddViewButton,         MVLayoutFocus.Screen1,   MVLayoutFocus.Screen3 } },
        };

        /// <summary>
        /// The Focus Map of Three View
        /// OOOXOOOXOO
        /// OOOOOOOOOO
        /// XXXXXXXXXX
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen3EvenReverseFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.Screen2,          MVLayoutFocus.Screen1,   MVLayoutFocus.Screen3 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen2,   MVLayoutFocus.Screen3 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,   MVLayoutFocus.Screen3 } },
        };

        /// <summary>
        /// The Focus Map of Three View
        /// OOOXOOOXOO
        /// XXOOOOOOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen3SeroFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.Screen2,          MVLayoutFocus.Screen1,   MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.Screen3,         MVLayoutFocus.Screen2,   MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen3,   MVLayoutFocus.Screen3 } },
        };

        /// <summary>
        /// The Focus Map of Three View
        /// XXOOXXOOOO
        /// OOOOOOOOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen3SeroArkFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,                    Right,                  Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.Screen1,          MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.Screen2,          MVLayoutFocus.Screen3,  MVLayoutFocus.Screen3 } },
        };

        /// <summary>
        /// The Focus Map of Three View
        /// OOOOOOOOOO
        /// OOOXOOOXOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen3UltraWideTopFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,                    Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.Screen2,          MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen2,  MVLayoutFocus.Screen3 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen2,  MVLayoutFocus.Screen3 } },
        };

        /// <summary>
        /// The Focus Map of Three View
        /// OOOOOOOOOO
        /// XXOOOXXOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen3UltraWideBottomFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,                    Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.Screen1,          MVLayoutFocus.Screen2,  MVLayoutFocus.Screen3 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.Screen1,          MVLayoutFocus.Screen2,  MVLayoutFocus.Screen3 } },
        };

        /// <summary>
        ///  The Focus Map of Three View
        /// OOOOOOOOOO
        /// OOOOOOOOOO
        /// XXOOXXOOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen3UltraWideSeroTopFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,                    Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.Screen2,          MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.Screen3,          MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen3,  MVLayoutFocus.Screen3 } },
        };

        /// <summary>
        ///  The Focus Map of Three View
        /// OOOOOOOOOO
        /// XXXXOOOOXX
        /// OOOOOOOOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen3UltraWideSeroMiddleFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,                    Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,  MVLayoutFocus.Screen3,  MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,  MVLayoutFocus.Screen1,  MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,  MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen3,  MVLayoutFocus.Screen3 } },
        };

        /// <summary>
        /// The Focus Map of Three View
        /// XOOOXOOOXO
        /// XOOOXOOOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen3UltraWideSeroBottomFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.Screen3,          MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.Screen1,          MVLayoutFocus.Screen3,  MVLayoutFocus.Screen3 } },
        };

        /// <summary>
        /// The Focus Map of four View
        /// OOOOOOOO OO
        /// OOOOOOOO OO
        /// OOOOOOOO OO
        /// OOOOOOOO OO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen4DefaultFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.Screen3,         MVLayoutFocus.Screen1,  MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.Screen4,         MVLayoutFocus.Screen1,  MVLayoutFocus.Screen3 } },
            {MVLayoutFocus.Screen4, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.AddViewButton,        MVLayoutFocus.Screen1,  MVLayoutFocus.Screen4 } },
        };

        /// <summary>
        /// The Focus Map of four View
        /// OOOOOOOO OX
        /// OOOOOOOO OX
        /// OOOOOOOO OX
        /// OOOOOOOO OX
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen4DefaultReverseFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,   MVLayoutFocus.Screen2,          MVLayoutFocus.Screen1,  MVLayoutFocus.Screen4 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,   MVLayoutFocus.Screen3,         MVLayoutFocus.Screen2,  MVLayoutFocus.Screen4 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,   MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen3,  MVLayoutFocus.Screen4 } },
            {MVLayoutFocus.Screen4, new List<MVLayoutFocus>() { MVLayoutFocus.Screen4,   MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen4 } },
        };

        /// <summary>
        /// The Focus Map of four View
        /// OOOXOOOX OO
        /// OOOOOOOO OO
        /// OOOOOOOO OO
        /// XXXXXXXX XX
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen4EvenFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.Screen2,          MVLayoutFocus.Screen1,   MVLayoutFocus.Screen3 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen2,   MVLayoutFocus.Screen4 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.Screen4,         MVLayoutFocus.Screen1,   MVLayoutFocus.Screen3 } },
            {MVLayoutFocus.Screen4, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen2,    MVLayoutFocus.Screen4 } },
        };

        /// <summary>
        /// The Focus Map of five View
        /// OOOXOOOX OO
        /// OOOOOOOO OX
        /// OOOOOOOO OX
        /// OOOOOOOO OX
        /// OOOOOOOO XX
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen5DefaultFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,                   Top,                    Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.Screen2,          MVLayoutFocus.Screen1,   MVLayoutFocus.Screen3   } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen2,   MVLayoutFocus.Screen5   } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.Screen4,          MVLayoutFocus.Screen1,   MVLayoutFocus.Screen3   } },
            {MVLayoutFocus.Screen4, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.Screen5,          MVLayoutFocus.Screen1,    MVLayoutFocus.Screen4   } },
            {MVLayoutFocus.Screen5, new List<MVLayoutFocus>() { MVLayoutFocus.Screen4,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen2,    MVLayoutFocus.Screen5   } },
        };

        /// <summary>
        ///  The Focus Map of five View
        /// OOOXOOOX OX
        /// OOOOOOOO OX
        /// OOOOOOOO OX
        /// OOOOOOOO OX
        /// OOOOOOOO XX
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen5DefaultReverseFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,   MVLayoutFocus.Screen2,          MVLayoutFocus.Screen1,  MVLayoutFocus.Screen4   } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,   MVLayoutFocus.Screen3,          MVLayoutFocus.Screen2,  MVLayoutFocus.Screen4   } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,   MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen3,  MVLayoutFocus.Screen5     } },
            {MVLayoutFocus.Screen4, new List<MVLayoutFocus>() { MVLayoutFocus.Screen4,   MVLayoutFocus.Screen5,          MVLayoutFocus.Screen1,  MVLayoutFocus.Screen4   } },
            {MVLayoutFocus.Screen5, new List<MVLayoutFocus>() { MVLayoutFocus.Screen4,   MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen2,  MVLayoutFocus.Screen5   } },
        };

        /// <summary>
        /// The Focus Map of five View
        /// OOOOOOOO OO
        /// OOOOOOOO OO
        /// OOOOOOOO OO
        /// OOOOOOOO OO
        /// OOOOOOOO OO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen5OneBigFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.Screen3,         MVLayoutFocus.Screen1,  MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.Screen4,         MVLayoutFocus.Screen1,  MVLayoutFocus.Screen3 } },
            {MVLayoutFocus.Screen4, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.Screen5,         MVLayoutFocus.Screen1,  MVLayoutFocus.Screen4} },
            {MVLayoutFocus.Screen5, new List<MVLayoutFocus>() { MVLayoutFocus.Screen4,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen5   } },
        };

        /// <summary>
        ///  The Focus Map of five View
        /// OOOOOOOO OX
        /// OOOOOOOO OX
        /// OOOOOOOO OX
        /// OOOOOOOO OX
        /// OOOOOOOO OX
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen5OneBigReverseFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,   MVLayoutFocus.Screen2,         MVLayoutFocus.Screen1,  MVLayoutFocus.Screen5   } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,   MVLayoutFocus.Screen3,         MVLayoutFocus.Screen2,  MVLayoutFocus.Screen5   } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,   MVLayoutFocus.Screen4,         MVLayoutFocus.Screen3,  MVLayoutFocus.Screen5  } },
            {MVLayoutFocus.Screen4, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,   MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen4,  MVLayoutFocus.Screen5  } },
            {MVLayoutFocus.Screen5, new List<MVLayoutFocus>() { MVLayoutFocus.Screen5,    MVLayoutFocus.AddViewButton,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen5 } },
        };

        /// <summary>
        /// The Focus Map of Three View
        /// OOOOOOOOOO
        /// OOOXOOOXOO
        /// OOOOOOOOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen3UltraWideSeroForArkTopFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,                    Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.Screen3,          MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.Screen2,         MVLayoutFocus.Screen2,   MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.Screen2,          MVLayoutFocus.Screen3,   MVLayoutFocus.Screen3 } },
        };

        /// <summary>
        /// The Focus Map of Three View
        /// OOXXOOXXOO
        /// OOOOOOOOOO
        /// OOOOOOOOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen3UltraWideSeroForArkMiddleFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,            Right,         Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.Screen2,  MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen1,    MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.Screen1,  MVLayoutFocus.Screen3,  MVLayoutFocus.Screen3 } },
        };

        /// <summary>
        /// The Focus Map of Three View
        /// OOOOOOOOOO
        /// XXOOOOXXOO
        /// OOOOOOOOOO
        /// </summary>
        private static Dictionary<MVLayoutFocus, List<MVLayoutFocus>> Screen3UltraWideSeroForArkBottomFocusMap = new Dictionary<MVLayoutFocus, List<MVLayoutFocus>>()
        {
            //        Left,           Top,                    Right,          Bottom
            {MVLayoutFocus.Screen1, new List<MVLayoutFocus>() { MVLayoutFocus.Screen2,    MVLayoutFocus.Screen1,          MVLayoutFocus.Screen1,  MVLayoutFocus.Screen1 } },
            {MVLayoutFocus.Screen2, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.Screen1,          MVLayoutFocus.Screen2,  MVLayoutFocus.Screen2 } },
            {MVLayoutFocus.Screen3, new List<MVLayoutFocus>() { MVLayoutFocus.Screen3,    MVLayoutFocus.Screen2,          MVLayoutFocus.Screen3,  MVLayoutFocus.Screen3 } },
        };
    }
}
