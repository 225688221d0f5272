/*
 * One layout style as read from JSON: its ID, legacy style name, rotation, screen count, size
 * type, layout tree, per-screen info and an action map. Several read-only properties are derived
 * from substrings of LayoutID: the PIP corner, the ultra-wide position, the layout mode and the
 * screen focused in control mode. Each one computes its value on first read and keeps it in a
 * nullable field. After that, changing LayoutID does not change the answer. All matches are
 * case-sensitive, so "Screen2" in an ID does not match "SCREEN2".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MSView.Common;
using Newtonsoft.Json;
using static MSView.Controls.Screen.ScreenListManager;
using MVScreenPosition = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition;


namespace MSView.Models.MVLayout
{
    // MVLayoutStyle
    public class MVLayoutStyleJson
    {
        public int Index
        {
            get;
            set;
        }
        public string LayoutID
        {
            get;
            set;
        }
        public string LegacyStyle
        {
            get;
            set;
        }
        public DeviceRotationType RotationType
        {
            get;
            set;
        }
        public ScreenType ScreenCount
        {
            get;
            set;
        }
        public ScreenInfo UltraWideScreen
        {
            get;
            set;
        }
        public LayoutSizeType LayoutSizeType
        {
            get;
            set;
        }
        public MVLayoutJson Layout
        {
            get;
            set;
        }
        /// <summary>
        /// Per-screen info keyed by slot; GetScreenOrientationsString walks this dictionary, and a
        /// null value there throws.
        /// </summary>
        public Dictionary<ScreenInfo, MVScreenInfoJson> ScreenInfo
        {
            get;
            set;
        }
        public Dictionary<LayoutChangeAction, string> ActionMap
        {
            get;
            set;
        }

        /// <summary>
        /// Cache for PIPPosition, filled on the first read that finds a non-empty LayoutID.
        /// </summary>
        private PIPPositionType? pipPosition = null;
        public PIPPositionType PIPPosition
        {
            get
            {
                // With an empty LayoutID this returns None without caching, so a LayoutID assigned
                // later is still evaluated.
                if (pipPosition.HasValue)
                {
                    return pipPosition.Value;
                }
                else if (!string.IsNullOrEmpty(this.LayoutID))
                {

                    // For example, "L_PIP_SL_BOTTOMRIGHT_LL" skips the two TOP checks and becomes
                    // BottomRight. An ID with none of the four corner names is cached as None.
                    if (LayoutID.Contains("TOPLEFT"))
                    {
                        pipPosition = PIPPositionType.TopLeft;
                    }
                    else if (LayoutID.Contains("TOPRIGHT"))
                    {
                        pipPosition = PIPPositionType.TopRight;
                    }
                    else if (LayoutID.Contains("BOTTOMLEFT"))
                    {
                        pipPosition = PIPPositionType.BottomLeft;
                    }
                    else if (LayoutID.Contains("BOTTOMRIGHT"))
                    {
                        pipPosition = PIPPositionType.BottomRight;
                    }
                    else
                    {
                        pipPosition = PIPPositionType.None;
                    }
                    return this.pipPosition.Value;

                }
                else
                {
                    return PIPPositionType.None;
                }
            }
        }
        private UltraWidePositionType? ultraWidePositionType = null;
        public UltraWidePositionType UltraWidePosition
        {
            get
            {
                // Unlike the other getters, this one also caches Middle when LayoutID is empty, so
                // a LayoutID set afterwards has no effect here.
                if (!ultraWidePositionType.HasValue)
                {
                    if (!string.IsNullOrEmpty(this.LayoutID))
                    {
                        // "TOP" is tested before "BOTTOM", so an ID containing both resolves to
                        // Top. For example, "L_PIP_SL_TOPLEFT_LL" gives Top.
                        if (LayoutID.Contains("TOP"))
                        {
                            this.ultraWidePositionType = UltraWidePositionType.Top;
                        }
                        else if(LayoutID.Contains("BOTTOM"))
                        {
                            this.ultraWidePositionType = UltraWidePositionType.Bottom;
                        }
                        else
                        {
                            this.ultraWidePositionType = UltraWidePositionType.Middle;
                        }
                    }
                    else
                    {
                        this.ultraWidePositionType = UltraWidePositionType.Middle;
                    }
                }
                return ultraWidePositionType.Value;
            }
        }
        private MSView.Models.MVLayout.LayoutMode? layoutMode = null;
        public MSView.Models.MVLayout.LayoutMode LayoutMode
        {
            get
            {
                if (this.layoutMode.HasValue)
                {
                    return this.layoutMode.Value;
                }else if (!string.IsNullOrEmpty(this.LayoutID))
                {

                    // The tests run in order: an ID containing both "PIP" and "ULTRAWIDE" resolves
                    // to PIP. GetOrder relies on the UltraWide result.
                    if (LayoutID.Contains("PIP"))
                    {
                        this.layoutMode = MSView.Models.MVLayout.LayoutMode.PIP;
                    }
                    else if (LayoutID.Contains("CONTROL"))
                    {
                        this.layoutMode = MSView.Models.MVLayout.LayoutMode.Control;
                    }
                    else if (LayoutID.Contains("ULTRAWIDE"))
                    {
                        this.layoutMode = MSView.Models.MVLayout.LayoutMode.UltraWide;
                    }
                    else
                    {
                        this.layoutMode = MSView.Models.MVLayout.LayoutMode.Normal;
                    }
                    return this.layoutMode.Value;

                }
                else
                {
                    
                    return MSView.Models.MVLayout.LayoutMode.Normal;
                }
            }
        }

        private MVScreenPosition? focusedScreenOnControlMode = null;
        public MVScreenPosition FocusedScreenOnControlMode
        {
            get
            {

                if (this.focusedScreenOnControlMode.HasValue)
                {
                    return this.focusedScreenOnControlMode.Value;
                }
                else if (!string.IsNullOrEmpty(this.LayoutID))
                {
                    // Only upper-case "SCREEN" matches. For example, "L_Screen2_DEFAULT_LL" falls
                    // through every test and is cached as MV_Invalid.
                    if (LayoutID.Contains("SCREEN1"))
                    {
                        this.focusedScreenOnControlMode = MVScreenPosition.MV_0;
                    }
                    else if (LayoutID.Contains("SCREEN2"))
                    {
                        this.focusedScreenOnControlMode = MVScreenPosition.MV_1;
                    }
                    else if (LayoutID.Contains("SCREEN3"))
                    {
                        this.focusedScreenOnControlMode = MVScreenPosition.MV_2;
                    }
                    else if (LayoutID.Contains("SCREEN4"))
                    {
                        this.focusedScreenOnControlMode = MVScreenPosition.MV_3;
                    }
                    else if (LayoutID.Contains("SCREEN5"))
                    {
                        this.focusedScreenOnControlMode = MVScreenPosition.MV_4;
                    }
                    else
                    {
                        this.focusedScreenOnControlMode = MVScreenPosition.MV_Invalid;
                    }
                    return this.focusedScreenOnControlMode.Value;

                }
                else
                {
                    return MVScreenPosition.MV_Invalid;
                }
            }
        }

        /// <summary>
        /// The test is a case-sensitive substring check; a null LayoutID throws
        /// NullReferenceException here.
        /// </summary>
        public bool IsFullScreenLayout()
        {
            return this.LayoutID.Contains("FullScreen");
        }

        /// <summary>
        /// Adds one letter per ScreenInfo entry, in the dictionary's enumeration order: "P" for
        /// Portrait, "L" for anything else. For example, entries landscape then portrait give "LP",
        /// and an empty dictionary gives an empty string.
        /// </summary>
        public string GetScreenOrientationsString()
        {
            string result = string.Empty;
            foreach (var item in this.ScreenInfo)
            {
                if (item.Value.ScreenRotationType == ScreenRotationType.Portrait)
                {
                    result = result + "P";
                }
                else
                {
                    result = result + "L";
                }
            }
            return result;
        }
    }
}
