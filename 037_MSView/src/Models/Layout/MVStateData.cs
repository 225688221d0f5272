/*
 * Wraps one parsed layout style as a state-machine state named by its layout ID and answers layout
 * questions from it. These cover mode flags, per-screen rotation, size and unit rectangle, which
 * PIP screen is main or sub, and the maximum screen count. Several answers come from substrings of
 * the layout ID rather than from typed fields. Per-screen lookups convert an MVScreenPosition to a
 * ScreenInfo key by casting, so the two enums' numeric values must line up. VolumeGuidePosition
 * picks where the volume guide sits from the PIP corner, whether the screen fills the full unit
 * area, and the device rotation state.
 */
using MSView.Common;
using MSView.Models.MVLayout;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using MVScreenPosition = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition;

namespace MSView.Models.Layout
{
    public class MVStateInfo
    {
        public string style;
        public MVStateInfo(string st)
        {
            style = st;
        }
    }

    /// <summary>
    /// Pairs a begin and an end style with a status string; ver is always "1".
    /// </summary>
    class MVStateJson
    {
        public string ver;
        public MVStateInfo begin;
        public MVStateInfo end;
        public string status;

        public MVStateJson(string begin, string end, string status)
        {
            ver = "1";
            this.begin = new MVStateInfo(begin);
            this.end = new MVStateInfo(end);
            this.status = status;
        }
    }

    public class MVState : State
    {
        private MVLayoutStyleJson layoutData = null;

        public override string ToString() => Name;

        /// <summary>
        /// The layout ID is both the base state's constructor argument and Name, which ToString
        /// returns. layoutData must not be null.
        /// </summary>
        public MVState(MVLayoutStyleJson layoutData) : base(layoutData.LayoutID)
        {
            this.Name = layoutData.LayoutID;
            this.layoutData = layoutData;
        }

        public MVLayoutStyleJson GetLayoutData()
        {
            return layoutData;
        }

        public LayoutSizeType GetLayoutSizeType()
        {
            return layoutData.LayoutSizeType;
        }

        public LayoutMode GetLayoutMode()
        {
            return layoutData.LayoutMode;
        }

        public ScreenType GetScreenType()
        {
            return layoutData.ScreenCount;
        }

        /// <summary>
        /// Casts the ScreenCount enum member to its underlying int value.
        /// </summary>
        public int GetScreenCount()
        {
            return (int)layoutData.ScreenCount;
        }

        /// <summary>
        /// Falls back to the layout ID when no legacy style is set or it is empty.
        /// </summary>
        public string GetLegacyStyle()
        {
            if (string.IsNullOrEmpty(layoutData.LegacyStyle))
            {
                return layoutData.LayoutID;
            }
            return layoutData.LegacyStyle;
        }

        public bool IsPIPMode()
        {
            return (layoutData.LayoutMode == LayoutMode.PIP);
        }

        public bool IsControlMode()
        {
            return (layoutData.LayoutMode == LayoutMode.Control);
        }

        public bool IsUltraWideMode()
        {
            return (layoutData.LayoutMode == LayoutMode.UltraWide);
        }

        /// <summary>
        /// Case-sensitive substring test on the layout ID. IsReverseLayout and IsFullScreenMode
        /// below work the same way with "REVERSE" and "FullScreen".
        /// </summary>
        public bool IsMaximizationMode()
        {
            return layoutData.LayoutID.Contains("Maximization");
        }

        /// <summary>
        /// Does not check the mode. An ID containing "LS" gives LeftTop; any other ID, maximized or
        /// not, gives RightBottom.
        /// </summary>
        public MVScreenPosition GetMaximizationScreen()
        {
            if (layoutData.LayoutID.Contains("LS"))
            {
                return MVScreenPosition.LeftTop;
            }
            return MVScreenPosition.RightBottom;
        }

        /// <summary>
        /// For a maximization layout, "LS" in the ID is tested before "SL", so an ID containing
        /// both counts as LS. An ID with neither makes every screen a maximization screen.
        /// </summary>
        public bool IsMaximizationScreen(MVScreenPosition screen)
        {
            if (!IsMaximizationMode())
                return false;

            if (layoutData.LayoutID.Contains("LS"))
            {
                return (screen == MVScreenPosition.LeftTop);
            }
            else if (layoutData.LayoutID.Contains("SL"))
            {
                return (screen == MVScreenPosition.RightBottom);
            }
            return true;
        }

        public bool IsReverseLayout()
        {
            return layoutData.LayoutID.Contains("REVERSE");
        }

        public bool IsFullScreenMode()
        {
            return layoutData.LayoutID.Contains("FullScreen");
        }

        public PIPPositionType GetPIPPositionType()
        {
            return layoutData.PIPPosition;
        }

        public UltraWidePositionType GetUltraWidePositionType()
        {
            return layoutData.UltraWidePosition;
        }

        public DeviceRotationType GetDeviceRotationType()
        {
            return layoutData.RotationType;
        }

        public ScreenRotationType GetScreenRotationType(MVScreenPosition pos)
        {
            // Casting keeps the underlying number, so the position's value must equal the matching
            // ScreenInfo key. A missing key gives Invalid; GetScreenSizeType below does the same.
            ScreenInfo screen = (ScreenInfo)pos;
            if (!layoutData.ScreenInfo.ContainsKey(screen))
            {
                return ScreenRotationType.Invalid;
            }
            return layoutData.ScreenInfo[screen].ScreenRotationType;
        }

        public ScreenSizeType GetScreenSizeType(MVScreenPosition screen)
        {
            ScreenInfo pos = (ScreenInfo)screen;
            if (!layoutData.ScreenInfo.ContainsKey(pos))
            {
                return ScreenSizeType.Invalid;
            }
            return layoutData.ScreenInfo[pos].ScreenSizeType;
        }

        /// <summary>
        /// Builds the rectangle from the screen's position and size, truncating each value to int.
        /// Returns null when the layout has no entry for that screen.
        /// </summary>
        public VSRect GetScreenUnitSize(MVScreenPosition pos)
        {
            var screen = (ScreenInfo)pos;
            if (!layoutData.ScreenInfo.ContainsKey(screen))
            {
                return null;
            }

            return new VSRect((int)layoutData.ScreenInfo[screen].position.X, (int)layoutData.ScreenInfo[screen].position.Y, (int)layoutData.ScreenInfo[screen].size.Width, (int)layoutData.ScreenInfo[screen].size.Height);
        }

        /// <summary>
        /// LeftTop is the main screen when its width equals the maximum unit width, or the maximum
        /// unit height for a rotated full screen; otherwise RightBottom is main. Non-PIP layouts
        /// and layouts without a LeftTop entry give the enum default. GetPIPSubPosition mirrors
        /// this with the two positions swapped.
        /// </summary>
        public MVScreenPosition GetPIPMainPosition()
        {
            if (!IsPIPMode())
            {
                return default(MVScreenPosition);
            }
            var size = GetScreenUnitSize(MVScreenPosition.LeftTop);
            if (size != null)
            {
                if (size.w == ResolutionConfig.MaximumUnitWidth || size.w == ResolutionConfig.MaximumUnitHeight)
                {
                    return MVScreenPosition.LeftTop;
                }
                else
                {
                    return MVScreenPosition.RightBottom;
                }
            }
            else
            {
                return default(MVScreenPosition);
            }
        }

        public MVScreenPosition GetPIPSubPosition()
        {
            if (!IsPIPMode())
            {
                return default(MVScreenPosition);
            }
            var size = GetScreenUnitSize(MVScreenPosition.LeftTop);
            if (size != null)
            {
                if (size.w == ResolutionConfig.MaximumUnitWidth || size.w == ResolutionConfig.MaximumUnitHeight)
                {
                    return MVScreenPosition.RightBottom;
                }
                else
                {
                    return MVScreenPosition.LeftTop;
                }
            }
            else
            {
                return default(MVScreenPosition);
            }
        }

        /// <summary>
        /// True as soon as any screen entry is portrait; an empty screen map gives false.
        /// </summary>
        public bool IsIncludeVerticalScreen()
        {
            foreach (var value in layoutData.ScreenInfo)
            {
                if (value.Value.ScreenRotationType == ScreenRotationType.Portrait)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Casts the stored ultra-wide screen straight to MVScreenPosition. Layouts not in
        /// UltraWide mode give the enum default.
        /// </summary>
        public MVScreenPosition GetUltraWideScreenPosition()
        {
            if (layoutData.LayoutMode != LayoutMode.UltraWide)
            {
                return default(MVScreenPosition);
            }
            return (MVScreenPosition)layoutData.UltraWideScreen;
        }

        /// <summary>
        /// Asks about one screen, unlike IsIncludeVerticalScreen, and gives false when that screen
        /// has no entry.
        /// </summary>
        public bool IsVerticalScreen(ScreenInfo screen)
        {
            MVScreenInfoJson data;
            if (layoutData.ScreenInfo.TryGetValue(screen, out data))
            {
                return (data.ScreenRotationType == ScreenRotationType.Portrait);
            }
            return false;
        }

        /// <summary>
        /// Checks run in order, so a two-view configuration gives Screen2 even for a portrait or
        /// ultra-wide layout. Otherwise portrait device rotation or ultra-wide mode gives Screen3,
        /// and everything else gives Screen5.
        /// </summary>
        public ScreenType GetMaxScreenCount()
        {
            if (CommonConfig.NumOfViews == 2)
            {
                return ScreenType.Screen2;
            }
            else if (layoutData.RotationType == DeviceRotationType.Portrait)
            {
                return ScreenType.Screen3;
            }
            else if (layoutData.LayoutMode == LayoutMode.UltraWide)
            { // 21:9
                return ScreenType.Screen3;
            }
            return ScreenType.Screen5;
        }

        public bool IsOneScreen()
        {
            return (layoutData.ScreenCount == ScreenType.Screen1);
        }
    }

    class VolumeGuidePosition
    {
        /// <summary>
        /// A screen counts as full when its size equals the maximum unit size in either
        /// orientation. That means width MaximumUnitWidth with height MaximumUnitHeight, or the two
        /// swapped. screenId is read with the indexer and no presence check.
        /// </summary>
        static bool IsFullScreenView(MVLayoutStyleJson model, ScreenInfo screenId)
        {
            MVScreenInfoJson info = model.ScreenInfo[screenId];
            if (info != null)
            {
                return (info.size.Width == ResolutionConfig.MaximumUnitWidth && info.size.Height == ResolutionConfig.MaximumUnitHeight) ||
                (info.size.Width == ResolutionConfig.MaximumUnitHeight && info.size.Height == ResolutionConfig.MaximumUnitWidth);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Top corners with a full-screen view put the guide inside the PIP area: at its bottom
        /// when the rotation control reports portrait, at its top otherwise. A smaller view uses
        /// the inside top center. Bottom corners use the PIP bottom for a full-screen view and the
        /// inside bottom otherwise. No PIP corner, or any other value, keeps the top center.
        /// </summary>
        public static VolumeGuidePositionType GetPosition(MVLayoutStyleJson model, ScreenInfo screenId)
        {
            VolumeGuidePositionType pos = VolumeGuidePositionType.InsideTopCenter;
            switch (model.PIPPosition)
            {
                case PIPPositionType.TopLeft:
                case PIPPositionType.TopRight:
                    {
                        if (IsFullScreenView(model, screenId))
                        {
                            if (Singleton<Controls.System.AutoRotationControl>.GetInstance().GetRotationState() == Controls.System.RotationState.Portrait)
                            {
                                pos = VolumeGuidePositionType.InsidePIPBottomCenter;
                            }
                            else
                            {
                                pos = VolumeGuidePositionType.InsidePIPTopCenter;
                            }
                        }
                        else
                        {
                            pos = VolumeGuidePositionType.InsideTopCenter;
                        }
                        break;
                    }
                case PIPPositionType.BottomLeft:
                case PIPPositionType.BottomRight:
                    pos = IsFullScreenView(model, screenId) ? VolumeGuidePositionType.InsidePIPBottomCenter : VolumeGuidePositionType.InsideBottomCenter;
                    break;
                case PIPPositionType.None:
                default:
                    pos = VolumeGuidePositionType.InsideTopCenter;
                    break;
            }
            // The chosen position is logged with the layout ID and screen before it is returned.
            FSLogger.Error(string.Format("Get Volume Position[{0}][{1}] : {2}", model.LayoutID, screenId, pos));
            return pos;
        }
    }
}
