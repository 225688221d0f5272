/*
 * Builds a 34x26-unit picture-in-picture card preview with two MVScreenLayout tiles. One tile is
 * the main tile inside a full-size contents layout; the other sits in an 11x8 inset placed in a
 * corner chosen by pipLocation. pipStyle decides the roles: Normal makes zone2 the main tile and
 * zone1 the inset, and Reverse swaps them. The constructor creates the containers, creates both
 * tiles in zoneList order, sizes the tiles and picks a background, then nests everything.
 * SetAppImage later maps the saved apps onto zoneList, and Dispose releases the tiles before their
 * containers.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using ViewPluginMVIcon.Control;
using ViewPluginMVIcon.Utils;
using Tizen.TV.ScreenOnScreen;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.UIFW.UIConfig;

namespace ViewPluginMVIcon.Template
{
    internal class MVPIPScreenLayout : Layout
    {
        private MVScreenLayout zone1;

        private MVScreenLayout zone2;

        /// <summary>
        /// Full card-size container of type FIXED, unlike the card's RELATIVE type; it holds the
        /// main tile and pipLayout.
        /// </summary>
        private Layout contentsLayout;

        /// <summary>
        /// 11x8-unit inset holding whichever tile pipStyle makes the small one.
        /// </summary>
        private Layout pipLayout;

        /// <summary>
        /// Holds zone1 and then zone2, so the first non-null app always goes to zone1 whether zone1
        /// is the main tile or the inset.
        /// </summary>
        private List<MVScreenLayout> zoneList;

        /// <summary>
        /// The style must not be null. CreatePIPLayout and both zone methods must run before
        /// SetPropertyBySavedCardStyle and AddLayouts, which use the objects they create.
        /// </summary>
        public MVPIPScreenLayout(SavedCardStyle style)
                : base(LayoutTypes.RELATIVE)
        {
            FSLogger.Error("Construct MVPIPScreenLayout Style");
            zoneList = new List<MVScreenLayout>();
            CreateLayout();
            CreateContentsLayout();
            CreatePIPLayout(style);
            CreateZone1Layout();
            CreateZone2Layout();
            SetPropertyBySavedCardStyle(style);
            AddLayouts(style);
        }

        private void CreateLayout()
        {
            FSLogger.Info("CreateLayout");
            Name = "MVPIPScreenLayout";
            UnitSize = new UnitSize(34, 26);
            LayoutParam.Align = Aligns.MIDDLE_CENTER;
            LayoutParam.EnableRTL = false;
        }

        private void CreateContentsLayout()
        {
            FSLogger.Info("CreatCreateContentsLayoutePIPLayout");
            contentsLayout = new Layout(LayoutTypes.FIXED);
            contentsLayout.UnitSize = new UnitSize(34, 26);
            contentsLayout.LayoutParam.Align = Aligns.MIDDLE_CENTER;
            contentsLayout.LayoutParam.EnableRTL = false;
        }

        private void CreatePIPLayout(SavedCardStyle style)
        {
            FSLogger.Info("CreatePIPLayout");
            pipLayout = new Layout();
            pipLayout.UnitSize = new UnitSize(11, 8);
            // The inset gets 1 unit of padding on the two edges that meet at the chosen corner;
            // for example, BottomRight aligns it bottom-right with 1 unit below and 1 unit to the
            // right. An unrecognised location leaves the default alignment and no padding.
            switch (style.pipLocation)
            {
                case SavedCardStyle.PIPLocation.TopLeft:
                    pipLayout.LayoutParam.Align = Aligns.TOP_LEFT;
                    pipLayout.LayoutParam.Padding.Top = 1;
                    pipLayout.LayoutParam.Padding.Left = 1;
                    break;
                case SavedCardStyle.PIPLocation.BottomLeft:
                    pipLayout.LayoutParam.Align = Aligns.BOTTOM_LEFT;
                    pipLayout.LayoutParam.Padding.Bottom = 1;
                    pipLayout.LayoutParam.Padding.Left = 1;
                    break;
                case SavedCardStyle.PIPLocation.BottomRight:
                    pipLayout.LayoutParam.Align = Aligns.BOTTOM_RIGHT;
                    pipLayout.LayoutParam.Padding.Bottom = 1;
                    pipLayout.LayoutParam.Padding.Right = 1;
                    break;
                case SavedCardStyle.PIPLocation.TopRight:
                    pipLayout.LayoutParam.Align = Aligns.TOP_RIGHT;
                    pipLayout.LayoutParam.Padding.Top = 1;
                    pipLayout.LayoutParam.Padding.Right = 1;
                    break;
                default:
                    FSLogger.Error("pip location is invalid");
                    break;
            }
            pipLayout.LayoutParam.EnableRTL = false;
        }

        private void CreateZone1Layout()
        {
            FSLogger.Info("CreateZone1Layout");
            zone1 = new MVScreenLayout();
            zoneList.Add(zone1);
        }

        private void CreateZone2Layout()
        {
            FSLogger.Info("CreateZone2Layout");
            zone2 = new MVScreenLayout();
            zoneList.Add(zone2);
        }

        /// <summary>
        /// The inset tile gets an 11x8 layout, the same size as pipLayout, with a 6x6 image inside
        /// it. The main tile gets a 7x7 layout and image. An unrecognised pipStyle leaves both
        /// tiles unsized.
        /// </summary>
        private void SetPropertyBySavedCardStyle(SavedCardStyle style)
        {
            FSLogger.Info("SetPropertyBySavedCardStyle");
            switch (style.pipStyle)
            {
                case SavedCardStyle.PIPStyle.Normal:
                    zone2.SetLayoutUnitSize(7, 7);
                    zone2.SetImageUnitSize(7, 7);
                    zone1.SetLayoutUnitSize(11, 8);
                    zone1.SetImageUnitSize(6, 6);
                    break;
                case SavedCardStyle.PIPStyle.Reverse:
                    zone1.SetLayoutUnitSize(7, 7);
                    zone1.SetImageUnitSize(7, 7);
                    zone2.SetLayoutUnitSize(11, 8);
                    zone2.SetImageUnitSize(6, 6);
                    break;
                default:
                    FSLogger.Error("pip style is invalid");
                    break;
            }

            // Each of the four corners has its own background image, a .png on Tizen Lite and a
            // .svg otherwise.
            switch (style.pipLocation)
            {
                case SavedCardStyle.PIPLocation.TopLeft:
                    this.BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_2SCREENS_PIP1 + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                case SavedCardStyle.PIPLocation.BottomLeft:
                    this.BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_2SCREENS_PIP2 + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                case SavedCardStyle.PIPLocation.BottomRight:
                    this.BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_2SCREENS_PIP3 + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                case SavedCardStyle.PIPLocation.TopRight:
                    this.BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_2SCREENS_PIP4 + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                default:
                    FSLogger.Error("pip location is invalid");
                    break;
            }
        }

        /// <summary>
        /// contentsLayout is attached first, and inside it the main tile is added before the inset.
        /// For an unrecognised pipStyle, contentsLayout stays empty and pipLayout is never
        /// attached.
        /// </summary>
        private void AddLayouts(SavedCardStyle style)
        {
            FSLogger.Info("AddLayouts");
            Add(contentsLayout);
            switch (style.pipStyle)
            {
                case SavedCardStyle.PIPStyle.Normal:
                    contentsLayout.Add(zone2);
                    contentsLayout.Add(pipLayout);
                    pipLayout.Add(zone1);
                    break;
                case SavedCardStyle.PIPStyle.Reverse:
                    contentsLayout.Add(zone1);
                    contentsLayout.Add(pipLayout);
                    pipLayout.Add(zone2);
                    break;
                default:
                    FSLogger.Error("pip style is invalid");
                    break;
            }
            UpdateLayout();
        }

        /// <summary>
        /// As in the four-screen card, i advances only for non-null apps, so nulls are skipped and
        /// the later apps fill the tiles in order. A URL matching the default channel background
        /// shows the default channel UI; any other URL is shown as an image.
        /// </summary>
        internal void SetAppImage(MMOSaveData saveData)
        {
            FSLogger.Info("SetAppImage");
            int i = 0;
            foreach (MMOSaveItem app in saveData.applist)
            {
                if (app == null)
                {
                    FSLogger.Error(string.Format("App in appList is null. Index:[{0}]", i));
                    continue;
                }
                else
                {
                    FSLogger.Info("SetImage URL:[" + app.iconurl + "]");
                    if (app.iconurl.Equals(ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_DEFAULT_CHANNEL_BG))) {
                        zoneList[i++].SetDefaultChannelUI(app.iconurl, app.major);
                    } else {
                        zoneList[i++].SetImage(app.iconurl);
                    }
                }

            }
        }

        internal void DisposeAll(DisposeTypes type)
        {
            Dispose(type);
        }

        /// <summary>
        /// The tiles are released with the given type, then the inset and contents containers
        /// through Dispose() with no argument. The fields are set to null afterwards, so a repeated
        /// call skips the tile and list steps.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error("Dispose");

            zone1?.DisposeAll(type);
            zone2?.DisposeAll(type);
            pipLayout?.Dispose();
            contentsLayout?.Dispose();

            if (zoneList != null)
            {
                zoneList.Clear();
                zoneList = null;
            }
            zone1 = null;
            zone2 = null;

            base.Dispose(type);
        }
    }
}
