/*
 * Turns a saved layout id string into enum fields that describe a multi-screen card: screen count,
 * orientation, mode, the style for that mode, and an overall LayoutStyle. The constructor
 * upper-cases the id and, when it is not empty, runs UpdateSavedCardStyle. That method runs the
 * parsing steps in a fixed order, because later steps read fields that earlier ones set. Almost
 * every check is a substring test against upper-case keywords or upper-cased enum names, while
 * orientation looks only at the first character. Any field whose keywords are not found keeps its
 * Invalid default.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace ViewPluginMVIcon.Control
{
    class SavedCardStyle
    {
        /// <summary>
        /// Each enum starts with Invalid, so a property that no parsing step sets can be told apart
        /// from a real value.
        /// </summary>
        public enum ScreenCount
        {
            Invalid,
            Screen1,
            Screen2,
            Screen3,
            Screen4,
            Screen5,
        };
        public enum Orientation
        {
            Invalid,
            LandScape,
            Portrait,
        };

        public enum Mode
        {
            Invalid,
            Normal,
            PIP,
            UltraWide,
        }

        /// <summary>
        /// Only Default, Even and OneBig have reversed forms, and GetReverseStyle maps between
        /// them.
        /// </summary>
        public enum NormalStyle
        {
            Invalid,
            // ScreenCount 2
            LS,
            SL,
            // ScreenCount 2~4
            Default,
            Even,
            OneBig,
            // Reversed
            Default_Reverse,
            Even_Reverse,
            OneBig_Reverse,
            // The vertical cards' own styles (MVTwoScreenVerticalLayout, MVThreeScreenVerticalLayout).
            TwoScreenVertical,
            TwoScreenVerticalWithMinecraft,
            ThreeScreenVertical,
        }

        public enum UltraWideStyle
        {
            Invalid,
            Top,
            Bottom,
            Middle,
        }

        public enum PIPStyle
        {
            Invalid,
            Normal,
            Reverse,
        }

        public enum PIPLocation
        {
            Invalid,
            TopLeft,
            TopRight,
            BottomRight,
            BottomLeft,
        }

        public enum LayoutStyle
        {
            Invalid,
            TwoScreen,           // default, LS, SL, reverse
            TwoScreenVertical,   // default, LS, SL, reverse
            ThreeScreen,         // default, even, reverse
            ThreeScreenVertical, // default, even, reverse
            FourScreen,          // default, even, reverse
            FiveScreen,          // default, oneBig, reverse
            PIPScreen,           // fixed size 2
            PIPScreenVertical,   // fixed size 2
            UltraWideTwoScreen,  // default, top, bottom, either with or without SL
            UltraWideThreeScreen,// default, top, bottom
            UltraWideTwoScreenVertical,  // default, top, bottom, either with or without SL
            UltraWideThreeScreenVertical,// default, top, bottom
        }

        // id
        public string layoutId;

        // Specification
        // Screen count
        private ScreenCount screenCount { get; set; } = ScreenCount.Invalid;
        // Screen orientation
        private Orientation orientation { get; set; } = Orientation.Invalid;



        // Screen layoutMode => Normal, PIP, UltraWide
        public Mode mode { get; set; } = Mode.Invalid;
        // Normal screen mode style
        public NormalStyle normalStyle { get; set; } = NormalStyle.Invalid;
        // UltraWide mode style
        public UltraWideStyle ultraWideStyle { get; set; } = UltraWideStyle.Invalid;
        // PIP mode location
        public PIPLocation pipLocation { get; set; } = PIPLocation.Invalid;
        // PIP mode style
        public PIPStyle pipStyle { get; set; } = PIPStyle.Invalid;
        // LayoutStyle
        public LayoutStyle layoutStyle { get; set; } = LayoutStyle.Invalid;

        /// <summary>
        /// Upper-casing once lets every later check use upper-case keywords. A null or empty id
        /// returns early and leaves all style fields Invalid. That early return also guarantees
        /// UpdateOrientation can read index 0.
        /// </summary>
        public SavedCardStyle(string layoutId)
        {
            this.layoutId = layoutId?.ToUpperInvariant();
            FSLogger.Error("create " + this.layoutId);

            if (string.IsNullOrEmpty(this.layoutId))
            {
                FSLogger.Error($"failed to create because layoutId is empty.");
                return;
            }
            UpdateSavedCardStyle();
        }

        /// <summary>
        /// The order matters here. UpdateMode calls UpdateSize, which reads screenCount, and
        /// UpdateLayoutStyle reads screenCount, orientation and mode, so those three must be set
        /// first.
        /// </summary>
        private void UpdateSavedCardStyle()
        {
            FSLogger.Error("UpdateSavedCardStyle " + layoutId);
            UpdateScreenCount();
            UpdateOrientation();
            UpdateMode();
            UpdateLayoutStyle();
        }

        /// <summary>
        /// The checks for SCREEN2 to SCREEN5 run in order, and the first match wins. For example,
        /// an id containing "SCREEN3" gives Screen3. An id with no such keyword but containing
        /// "PIP" counts as two screens. An id with neither leaves the count Invalid, and later
        /// steps then leave the size style and layout style Invalid.
        /// </summary>
        private void UpdateScreenCount()
        {
            if (layoutId.Contains(ScreenCount.Screen2.ToString().ToUpperInvariant()))
            {
                screenCount = ScreenCount.Screen2;
            }
            else if (layoutId.Contains(ScreenCount.Screen3.ToString().ToUpperInvariant()))
            {
                screenCount = ScreenCount.Screen3;
            }
            else if (layoutId.Contains(ScreenCount.Screen4.ToString().ToUpperInvariant()))
            {
                screenCount = ScreenCount.Screen4;
            }
            else if (layoutId.Contains(ScreenCount.Screen5.ToString().ToUpperInvariant()))
            {
                screenCount = ScreenCount.Screen5;
            }
            else if (layoutId.Contains(Mode.PIP.ToString().ToUpperInvariant()))
            {
                screenCount = ScreenCount.Screen2;
            }
            FSLogger.Error($"{screenCount}");
        }
        /// <summary>
        /// Only the first character is compared, against 'L' from "LANDSCAPE" and 'P' from
        /// "PORTRAIT". For example, an id starting with 'P' becomes Portrait. Any other first
        /// character leaves the orientation Invalid.
        /// </summary>
        private void UpdateOrientation()
        {
            if (layoutId[0].Equals(Orientation.LandScape.ToString().ToUpperInvariant()[0]))
            {
                orientation = Orientation.LandScape;
            }
            else if (layoutId[0].Equals(Orientation.Portrait.ToString().ToUpperInvariant()[0]))
            {
                orientation = Orientation.Portrait;
            }
            FSLogger.Error($"{orientation}");
        }

        /// <summary>
        /// PIP is checked before ULTRAWIDE, so an id containing both is treated as PIP. PIP ids
        /// skip UpdateSize, so their normalStyle stays Invalid. Ultra-wide ids get both an
        /// ultraWideStyle and a normalStyle.
        /// </summary>
        private void UpdateMode()
        {
            if (layoutId.Contains(Mode.PIP.ToString().ToUpperInvariant()))
            {
                mode = Mode.PIP;
                UpdatePIPStyle();
            }
            else if (layoutId.Contains("ULTRAWIDE"))
            {
                mode = Mode.UltraWide;
                UpdateUltraWideStyle();
                UpdateSize();
            }
            else
            {
                mode = Mode.Normal;
                UpdateSize();
            }
            FSLogger.Error($"{mode}");
        }

        /// <summary>
        /// "LS" is tested before "SL" and maps to Reverse, while "SL" maps to Normal. Location is
        /// decided separately from the corner keywords. Either one can stay Invalid when its
        /// keywords are missing.
        /// </summary>
        private void UpdatePIPStyle()
        {
            if (layoutId.Contains("LS"))
            {
                pipStyle = PIPStyle.Reverse;
            }
            else if (layoutId.Contains("SL"))
            {
                pipStyle = PIPStyle.Normal;
            }
            if (layoutId.Contains("TOPLEFT"))
            {
                pipLocation = PIPLocation.TopLeft;
            }
            else if (layoutId.Contains("TOPRIGHT"))
            {
                pipLocation = PIPLocation.TopRight;
            }
            else if (layoutId.Contains("BOTTOMRIGHT"))
            {
                pipLocation = PIPLocation.BottomRight;
            }
            else if (layoutId.Contains("BOTTOMLEFT"))
            {
                pipLocation = PIPLocation.BottomLeft;
            }
            FSLogger.Error($"pip style : {pipStyle}, pip location : {pipLocation}");
        }

        /// <summary>
        /// "TOP" is tested before "BOTTOM". An ultra-wide id with neither keyword falls back to
        /// Middle, so this style is never left Invalid.
        /// </summary>
        private void UpdateUltraWideStyle()
        {
            if (layoutId.Contains("TOP"))
            {
                ultraWideStyle = UltraWideStyle.Top;
            }
            else if (layoutId.Contains("BOTTOM"))
            {
                ultraWideStyle = UltraWideStyle.Bottom;
            }
            else
            {
                ultraWideStyle = UltraWideStyle.Middle;
            }

            FSLogger.Error($"{ultraWideStyle}");
        }

        /// <summary>
        /// The style is chosen per screen count, with DEFAULT tested before the shape keywords.
        /// Screen3 and Screen4 share the same rules. Ultra-wide ids without another keyword fall
        /// back to Default. For example, an id with "SCREEN3", "EVEN" and "REVERSE" gives Even here
        /// and then Even_Reverse below. When the count is Invalid, no branch applies.
        /// </summary>
        private void UpdateSize()
        {
            if (screenCount == ScreenCount.Screen2)
            {
                if (layoutId.Contains("DEFAULT"))
                {
                    normalStyle = NormalStyle.Default;
                }
                else if (layoutId.Contains("LS"))
                {
                    normalStyle = NormalStyle.LS;
                }
                else if (layoutId.Contains("SL"))
                {
                    normalStyle = NormalStyle.SL;
                }
                else if (layoutId.Contains("ULTRAWIDE"))
                {
                    normalStyle = NormalStyle.Default;
                }
            }
            else if (screenCount == ScreenCount.Screen3 || screenCount == ScreenCount.Screen4)
            {
                if (layoutId.Contains("DEFAULT"))
                {
                    normalStyle = NormalStyle.Default;
                }
                else if (layoutId.Contains("EVEN"))
                {
                    normalStyle = NormalStyle.Even;
                }
                else if (layoutId.Contains("ULTRAWIDE"))
                {
                    normalStyle = NormalStyle.Default;
                }
            }
            else if (screenCount == ScreenCount.Screen5)
            {
                if (layoutId.Contains("DEFAULT"))
                {
                    normalStyle = NormalStyle.Default;
                }
                else if (layoutId.Contains("ONEBIG"))
                {
                    normalStyle = NormalStyle.OneBig;
                }
            }

            // REVERSE is applied after the base style is chosen. LS, SL and Invalid pass through
            // GetReverseStyle unchanged.
            if (layoutId.Contains("REVERSE"))
            {
                normalStyle = GetReverseStyle(normalStyle);
            }
            FSLogger.Error($"{normalStyle}");
        }

        /// <summary>
        /// Screen2 maps each of its three modes and two orientations to its own style. Screen3 has
        /// no PIP branch. Screen4 and Screen5 ignore both mode and orientation. Any combination not
        /// listed, such as Screen3 with PIP or an Invalid orientation, leaves layoutStyle Invalid.
        /// </summary>
        private void UpdateLayoutStyle()
        {
            if (screenCount == ScreenCount.Screen2)
            {
                if (mode == Mode.Normal)
                {
                    if (orientation == Orientation.LandScape)
                    {
                        layoutStyle = LayoutStyle.TwoScreen;
                    }
                    else if (orientation == Orientation.Portrait)
                    {
                        layoutStyle = LayoutStyle.TwoScreenVertical;
                    }
                }
                else if (mode == Mode.PIP)
                {
                    if (orientation == Orientation.LandScape)
                    {
                        layoutStyle = LayoutStyle.PIPScreen;
                    }
                    else if (orientation == Orientation.Portrait)
                    {
                        layoutStyle = LayoutStyle.PIPScreenVertical;
                    }
                }
                else if (mode == Mode.UltraWide)
                {
                    if (orientation == Orientation.LandScape)
                    {
                        layoutStyle = LayoutStyle.UltraWideTwoScreen;
                    }
                    else if (orientation == Orientation.Portrait)
                    {
                        layoutStyle = LayoutStyle.UltraWideTwoScreenVertical;
                    }
                }
            }
            else if (screenCount == ScreenCount.Screen3)
            {
                if (mode == Mode.Normal)
                {
                    if (orientation == Orientation.LandScape)
                    {
                        layoutStyle = LayoutStyle.ThreeScreen;
                    }
                    else if (orientation == Orientation.Portrait)
                    {
                        layoutStyle = LayoutStyle.ThreeScreenVertical;
                    }
                }
                else if (mode == Mode.UltraWide)
                {
                    if (orientation == Orientation.LandScape)
                    {
                        layoutStyle = LayoutStyle.UltraWideThreeScreen;
                    }
                    else if (orientation == Orientation.Portrait)
                    {
                        layoutStyle = LayoutStyle.UltraWideThreeScreenVertical;
                    }
                }
            }
            else if (screenCount == ScreenCount.Screen4)
            {
                layoutStyle = LayoutStyle.FourScreen;
            }
            else if (screenCount == ScreenCount.Screen5)
            {
                layoutStyle = LayoutStyle.FiveScreen;
            }
            FSLogger.Error($"{layoutStyle}");
        }

        /// <summary>
        /// Each base style maps to its reversed counterpart, and every other value is returned as
        /// given.
        /// </summary>
        private NormalStyle GetReverseStyle(NormalStyle style)
        {
            switch (style)
            {
                case NormalStyle.Default:
                    return NormalStyle.Default_Reverse;
                case NormalStyle.Even:
                    return NormalStyle.Even_Reverse;
                case NormalStyle.OneBig:
                    return NormalStyle.OneBig_Reverse;
                default:
                    return style;
            }
        }

    }
}
