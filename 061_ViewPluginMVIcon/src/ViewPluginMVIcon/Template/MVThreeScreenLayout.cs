/*
 * Arranges three app screens as a horizontal row of two stacked columns, with one large zone and
 * two small zones split between the columns according to the card's normal style. The constructor
 * works in a fixed order. It configures the row, creates both columns, then creates the three
 * zones, which also records them in zoneList in creation order. Next it sizes the zones and picks
 * a background, and last it places the zones into the columns. SetAppImage later fills zoneList by
 * position from saved app data, and Dispose tears down the zones, then the columns, then the base
 * layout.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.UIFW.UIConfig;
using ViewPluginMVIcon.Control;
using ViewPluginMVIcon.Utils;
using Config = ViewPluginMVIcon.Utils.Config;
using DisposeTypes = Tizen.NUI.DisposeTypes;


namespace ViewPluginMVIcon.Template
{
    internal class MVThreeScreenLayout : Layout
    {
        private Layout leftZone;
        private Layout rightZone;
        private MVScreenLayout zone1;
        private MVScreenLayout zone2;
        private MVScreenLayout zone3;
        /// <summary>
        /// Holds zone1, zone2 and zone3 in that order. SetAppImage gives the n-th placed app to the
        /// n-th entry.
        /// </summary>
        private List<MVScreenLayout> zoneList;

        /// <summary>
        /// The create calls must come before SetPropertyBySavedCardStyle and AddLayouts, because
        /// both of those use the columns and zones built here.
        /// </summary>
        public MVThreeScreenLayout(SavedCardStyle style) : base(LayoutTypes.Horizontal)
        {
            FSLogger.Error("Construct MVThreeScreenLayout Style:[" + style.layoutId.ToString() + "]");
            zoneList = new List<MVScreenLayout>();
            CreateLayout();
            CreateLeftLayout();
            CreateRightLayout();
            CreateZone1Layout();
            CreateZone2Layout();
            CreateZone3Layout();
            SetPropertyBySavedCardStyle(style);
            AddLayouts(style);
        }

        private void CreateLayout()
        {
            FSLogger.Info("CreateLayout");
            Name = "MVThreeScreenLayout";
            // Two 16-unit-wide columns with zero item gap take 32 of these 34 horizontal units.
            UnitSize = new UnitSize(34, 26);
            LayoutParam.Align = Aligns.VerticalCenter;
            LayoutParam.ItemGap = 0;
            LayoutParam.EnableRTL = false;
        }

        private void CreateLeftLayout()
        {
            FSLogger.Info("CreateLeftLayout");
            // Both columns start with ItemGap 0. SetPropertyBySavedCardStyle later sets a gap of 5
            // only on the column that holds the two small zones.
            leftZone = new Layout(LayoutTypes.Stacked);
            leftZone.Name = "LeftLayout";
            leftZone.LayoutParam.ItemGap = 0;
            leftZone.LayoutParam.Align = Aligns.VerticalCenter;
        }

        private void CreateRightLayout()
        {
            FSLogger.Info("CreateRightLayout");
            rightZone = new Layout(LayoutTypes.Stacked);
            rightZone.Name = "RightLayout";
            rightZone.LayoutParam.ItemGap = 0;
            rightZone.LayoutParam.Align = Aligns.VerticalCenter;
        }

        private void CreateZone1Layout()
        {
            FSLogger.Info("CreateZone1Layout");
            // Each zone-creating method appends to zoneList, so calling them in order 1, 2, 3
            // fixes indexes 0, 1 and 2.
            zone1 = new MVScreenLayout();
            zoneList.Add(zone1);
        }

        private void CreateZone2Layout()
        {
            FSLogger.Info("CreateZone2Layout");
            zone2 = new MVScreenLayout();
            zoneList.Add(zone2);
        }

        private void CreateZone3Layout()
        {
            FSLogger.Info("CreateZone3Layout");
            zone3 = new MVScreenLayout();
            zoneList.Add(zone3);
        }

        private void AddLayouts(SavedCardStyle style)
        {
            FSLogger.Info("AddLayouts");
            // Default and Even place one zone on the left and two on the right; Default_Reverse
            // and Even_Reverse place two on the left and one on the right. An unknown style adds
            // no zones but still adds the empty columns.
            switch (style.normalStyle)
            {
                case SavedCardStyle.NormalStyle.Default:
                case SavedCardStyle.NormalStyle.Even:
                    leftZone.Add(zone1);
                    rightZone.Add(zone2);
                    rightZone.Add(zone3);
                    break;
                case SavedCardStyle.NormalStyle.Default_Reverse:
                case SavedCardStyle.NormalStyle.Even_Reverse:
                    leftZone.Add(zone1);
                    leftZone.Add(zone2);
                    rightZone.Add(zone3);
                    break;
                default:
                    FSLogger.Error("normal style is invalid");
                    break;
            }

            // The columns are added left, then right, after their zones are inserted. UpdateLayout
            // then lays out the finished tree.
            Add(leftZone);
            Add(rightZone);
            UpdateLayout();
        }

        /// <summary>
        /// The large zone is 16 by 24 with a 9 by 9 image and fills a column by itself. Each small
        /// zone is 7 by 7, so two of them with a gap of 5 use 7 + 5 + 7 = 19 of their column's 24
        /// units. Default and Even differ only in the background image. The reverse styles make
        /// zone3 the large zone in the right column and put the two small zones on the left.
        /// </summary>
        private void SetPropertyBySavedCardStyle(SavedCardStyle style)
        {
            FSLogger.Info("SetPropertyBySavedCardStyle");
            switch (style.normalStyle)
            {
                case SavedCardStyle.NormalStyle.Default:
                    zone1.SetLayoutUnitSize(16, 24);
                    zone1.SetImageUnitSize(9, 9);
                    zone2.SetLayoutUnitSize(7, 7);
                    zone2.SetImageUnitSize(7, 7);
                    zone3.SetLayoutUnitSize(7, 7);
                    zone3.SetImageUnitSize(7, 7);
                    leftZone.UnitSize = new UnitSize(16, 24);
                    rightZone.UnitSize = new UnitSize(16, 24);
                    rightZone.LayoutParam.ItemGap = 5;
                    // The background file extension depends on the platform: .png on Tizen Lite
                    // and .svg otherwise.
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                        Resource.SAVED_3SCREENS + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                case SavedCardStyle.NormalStyle.Even:
                    zone1.SetLayoutUnitSize(16, 24);
                    zone1.SetImageUnitSize(9, 9);
                    zone2.SetLayoutUnitSize(7, 7);
                    zone2.SetImageUnitSize(7, 7);
                    zone3.SetLayoutUnitSize(7, 7);
                    zone3.SetImageUnitSize(7, 7);
                    leftZone.UnitSize = new UnitSize(16, 24);
                    rightZone.UnitSize = new UnitSize(16, 24);
                    rightZone.LayoutParam.ItemGap = 5;
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                        Resource.SAVED_3SCREENS_EVEN + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                case SavedCardStyle.NormalStyle.Default_Reverse:
                case SavedCardStyle.NormalStyle.Even_Reverse:
                    zone1.SetLayoutUnitSize(7, 7);
                    zone1.SetImageUnitSize(7, 7);
                    zone2.SetLayoutUnitSize(7, 7);
                    zone2.SetImageUnitSize(7, 7);
                    zone3.SetLayoutUnitSize(16, 24);
                    zone3.SetImageUnitSize(9, 9);
                    leftZone.UnitSize = new UnitSize(16, 24);
                    rightZone.UnitSize = new UnitSize(16, 24);
                    leftZone.LayoutParam.ItemGap = 5;
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                        Resource.SAVED_3SCREENS_REVERSE + (FSSystemProperty.IsTizenLite ? ".png" : ".png"));
                    break;
                // An unknown style leaves the zones and columns at their default sizes and sets no
                // background.
                default:
                    FSLogger.Error("normal style is invalid");
                    break;
            }
        }

        /// <summary>
        /// Walks saveData.applist in order. cnt counts only the zones actually filled, so a null
        /// entry is skipped without using up a zone. For example, applist [A, null, B] puts A in
        /// zoneList[0] and B in zoneList[1] and leaves zone3 untouched. zoneList holds three zones,
        /// so at most three non-null apps can be placed.
        /// </summary>
        internal void SetAppImage(MMOSaveData saveData)
        {
            FSLogger.Info("SetAppImage");
            var cnt = 0;
            foreach (var app in saveData.applist)
            {
                if (app == null)
                {
                    // The logged index is cnt, which is the next zone to fill, not the entry's
                    // position in applist.
                    FSLogger.Error(string.Format("App in appList is null. Index:[{0}]", cnt));
                    continue;
                }

                // An app whose icon URL equals the default channel background path gets the
                // channel UI with its major number instead of a plain icon image.
                if (app.iconurl.Equals(
                    ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_DEFAULT_CHANNEL_BG)))
                {
                    zoneList[cnt++].SetDefaultChannelUI(app.iconurl, app.major);
                    continue;
                }

                zoneList[cnt++].SetImage(app.iconurl);
            }
        }

        /// <summary>
        /// Makes the protected Dispose override callable from MVTemplate, which passes
        /// DisposeTypes.Explicit.
        /// </summary>
        internal void DisposeAll(DisposeTypes type)
        {
            Dispose(type);
        }

        /// <summary>
        /// Disposes the zones before the columns that contain them, then clears the list and zone
        /// fields and calls base.Dispose last. Because the fields are nulled, a repeated call skips
        /// the zone DisposeAll calls.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error("Dispose");
            zone1?.DisposeAll(type);
            zone2?.DisposeAll(type);
            zone3?.DisposeAll(type);
            EraseUtil.DisposeAndErase(ref leftZone);
            EraseUtil.DisposeAndErase(ref rightZone);
            if (zoneList != null)
            {
                zoneList.Clear();
                zoneList = null;
            }

            zone1 = null;
            zone2 = null;
            zone3 = null;
            base.Dispose(type);
        }
    }
}
