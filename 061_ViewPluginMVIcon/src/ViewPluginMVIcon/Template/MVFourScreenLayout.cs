/*
 * Builds a 34x26-unit card preview that places four MVScreenLayout tiles in a left and a right
 * column, with the split between columns chosen by the saved card's normal style. The constructor
 * runs a fixed sequence: it sets up the card, builds both columns, creates the four tiles
 * (appending each to zoneList in order 1 to 4), sizes the tiles and picks a background, then puts
 * the tiles into the columns and attaches the columns. SetAppImage later fills the tiles by
 * walking the saved app list in step with zoneList. Dispose releases the tiles, then the columns,
 * then drops every reference before the base dispose.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.ScreenOnScreen;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using ViewPluginMVIcon.Control;
using ViewPluginMVIcon.Utils;
using Tizen.TV.UIFW.UIConfig;

namespace ViewPluginMVIcon.Template
{
    internal class MVFourScreenLayout : Layout
    {
        /// <summary>
        /// Column that holds zone1 and zone2 (Even), zone1 alone (Default) or zone1 to zone3
        /// (Default_Reverse).
        /// </summary>
        private Layout leftZone;

        /// <summary>
        /// Column that holds zone3 and zone4 (Even), zone2 to zone4 (Default) or zone4 alone
        /// (Default_Reverse).
        /// </summary>
        private Layout rightZone;

        private MVScreenLayout zone1;

        private MVScreenLayout zone2;

        private MVScreenLayout zone3;

        private MVScreenLayout zone4;

        /// <summary>
        /// Tiles in creation order, zone1 to zone4; SetAppImage indexes this list, so the order
        /// here decides which app lands in which tile.
        /// </summary>
        private List<MVScreenLayout> zoneList;

        /// <summary>
        /// The call order matters: zoneList must exist before the zone methods add to it, the tiles
        /// must exist before UpdateLayoutSize sizes them, and the columns and tiles must both exist
        /// before AddLayouts nests them. The style must not be null, because its layoutId is read
        /// first.
        /// </summary>
        public MVFourScreenLayout(SavedCardStyle style)
                : base(LayoutTypes.RELATIVE)
        {
            FSLogger.Error("Construct MVFourScreenLayout Style:[" + style.layoutId + "]");
            zoneList = new List<MVScreenLayout>();
            CreateLayout();
            CreateLeftLayout(style);
            CreateRightLayout(style);
            CreateZone1Layout();
            CreateZone2Layout();
            CreateZone3Layout();
            CreateZone4Layout();
            UpdateLayoutSize(style);
            AddLayouts(style);
        }

        private void CreateLayout()
        {
            FSLogger.Info("CreateLayout");
            Name = "MVFourScreenLayout";
            UnitSize = new UnitSize(34, 26);
            LayoutParam.Align = Aligns.MIDDLE_CENTER;
            LayoutParam.ItemGap = 0;
            LayoutParam.EnableRTL = false;
        }

        private void CreateLeftLayout(SavedCardStyle style)
        {
            FSLogger.Info("CreateLeftLayout");
            leftZone = new Layout();
            leftZone.Name = "LeftLayout";
            leftZone.LayoutParam.ItemGap = 0;
            leftZone.LayoutParam.Align = Aligns.MIDDLE_CENTER;
            // Column widths mirror the right column: Even 16+16, Default 19+13, Default_Reverse
            // 13+19, which always totals 32 of the card's 34 units, at 24 of its 26 units high.
            // For an unrecognised style the column keeps gap 0 and gets no unit size.
            switch (style.normalStyle)
            {
                case SavedCardStyle.NormalStyle.Even:
                    // Two 9-unit tiles with a gap of 3 take 9+3+9 = 21 of the 24 units.
                    leftZone.LayoutParam.ItemGap = 3;
                    leftZone.UnitSize = new UnitSize(16, 24);
                    break;
                case SavedCardStyle.NormalStyle.Default:
                    leftZone.UnitSize = new UnitSize(19, 24);
                    break;
                case SavedCardStyle.NormalStyle.Default_Reverse:
                    // Three 6-unit tiles with a gap of 2 take 3*6 + 2*2 = 22 of the 24 units.
                    leftZone.LayoutParam.ItemGap = 2;
                    leftZone.UnitSize = new UnitSize(13, 24);
                    break;
                default:
                    FSLogger.Error("normal style is invalid");
                    break;
            }
        }

        private void CreateRightLayout(SavedCardStyle style)
        {
            FSLogger.Info("CreateRightLayout");
            rightZone = new Layout();
            rightZone.Name = "RightLayout";
            rightZone.LayoutParam.ItemGap = 0;
            rightZone.LayoutParam.Align = Aligns.MIDDLE_CENTER;
            switch (style.normalStyle)
            {
                case SavedCardStyle.NormalStyle.Even:
                    rightZone.LayoutParam.ItemGap = 3;
                    rightZone.UnitSize = new UnitSize(16, 24);
                    break;
                case SavedCardStyle.NormalStyle.Default:
                    rightZone.LayoutParam.ItemGap = 2;
                    rightZone.UnitSize = new UnitSize(13, 24);
                    break;
                case SavedCardStyle.NormalStyle.Default_Reverse:
                    rightZone.UnitSize = new UnitSize(19, 24);
                    break;
                default:
                    FSLogger.Error("normal style is invalid");
                    break;
            }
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

        private void CreateZone3Layout()
        {
            FSLogger.Info("CreateZone3Layout");
            zone3 = new MVScreenLayout();
            zoneList.Add(zone3);
        }

        private void CreateZone4Layout()
        {
            FSLogger.Info("CreateZone4Layout");
            zone4 = new MVScreenLayout();
            zoneList.Add(zone4);
        }

        /// <summary>
        /// The single large tile gets a 19x24 layout that fills its whole column, but only a 9x9
        /// image inside it; the small tiles get layout and image of the same size. Default makes
        /// zone1 large and Default_Reverse makes zone4 large, which matches the tile that
        /// AddLayouts places alone in a column.
        /// </summary>
        private void UpdateLayoutSize(SavedCardStyle style)
        {
            FSLogger.Info("UpdateLayoutSize");
            switch (style.normalStyle)
            {
                case SavedCardStyle.NormalStyle.Even:
                    zone1.SetLayoutUnitSize(9, 9);
                    zone1.SetImageUnitSize(9, 9);
                    zone2.SetLayoutUnitSize(9, 9);
                    zone2.SetImageUnitSize(9, 9);
                    zone3.SetLayoutUnitSize(9, 9);
                    zone3.SetImageUnitSize(9, 9);
                    zone4.SetLayoutUnitSize(9, 9);
                    zone4.SetImageUnitSize(9, 9);
                    // The background is a .png on Tizen Lite and a .svg otherwise; each style has
                    // its own background image.
                    this.BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_4SCREENS_EVEN + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                case SavedCardStyle.NormalStyle.Default:
                    zone1.SetLayoutUnitSize(19, 24);
                    zone1.SetImageUnitSize(9, 9);
                    zone2.SetLayoutUnitSize(6, 6);
                    zone2.SetImageUnitSize(6, 6);
                    zone3.SetLayoutUnitSize(6, 6);
                    zone3.SetImageUnitSize(6, 6);
                    zone4.SetLayoutUnitSize(6, 6);
                    zone4.SetImageUnitSize(6, 6);
                    this.BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_4SCREENS + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                case SavedCardStyle.NormalStyle.Default_Reverse:
                    zone1.SetLayoutUnitSize(6, 6);
                    zone1.SetImageUnitSize(6, 6);
                    zone2.SetLayoutUnitSize(6, 6);
                    zone2.SetImageUnitSize(6, 6);
                    zone3.SetLayoutUnitSize(6, 6);
                    zone3.SetImageUnitSize(6, 6);
                    zone4.SetLayoutUnitSize(19, 24);
                    zone4.SetImageUnitSize(9, 9);
                    this.BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_4SCREENS_REVERSE + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                default:
                    FSLogger.Error("normal style is invalid");
                    break;
            }
        }

        private void AddLayouts(SavedCardStyle style)
        {
            FSLogger.Info("AddLayouts");
            // For an unrecognised style no tiles are placed, but both columns are still attached
            // and laid out.
            switch (style.normalStyle)
            {
                case SavedCardStyle.NormalStyle.Even:
                    leftZone.Add(zone1);
                    leftZone.Add(zone2);
                    rightZone.Add(zone3);
                    rightZone.Add(zone4);
                    break;
                case SavedCardStyle.NormalStyle.Default:
                    leftZone.Add(zone1);
                    rightZone.Add(zone2);
                    rightZone.Add(zone3);
                    rightZone.Add(zone4);
                    break;
                case SavedCardStyle.NormalStyle.Default_Reverse:
                    leftZone.Add(zone1);
                    leftZone.Add(zone2);
                    leftZone.Add(zone3);
                    rightZone.Add(zone4);
                    break;
                default:
                    FSLogger.Error("normal style is invalid");
                    break;
            }
            Add(leftZone);
            Add(rightZone);
            // Runs after every child is attached so the RELATIVE layout is computed with the full
            // tree.
            UpdateLayout();
        }

        /// <summary>
        /// The counter i advances only for non-null entries, so a null entry is skipped and the
        /// apps after it move up one tile; for example [A, null, B] puts A in zone1 and B in zone2.
        /// The logged index is the number of tiles filled so far, not the entry's position in
        /// applist.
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

                // An icon URL equal to the default channel background path makes the tile show the
                // default channel UI with the app's major value; any other URL is shown as a plain
                // image.
                if (app.iconurl.Equals(ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_DEFAULT_CHANNEL_BG))) {
                    zoneList[i++].SetDefaultChannelUI(app.iconurl, app.major);
                } else {
                    zoneList[i++].SetImage(app.iconurl);
                }
            }
        }

        /// <summary>
        /// Internal entry point to the protected Dispose override below.
        /// </summary>
        internal void DisposeAll(DisposeTypes type)
        {
            Dispose(type);
        }

        /// <summary>
        /// The tiles are released first with their own DisposeAll and the same type, then the
        /// columns that contained them. Because the fields are set to null afterwards, a second
        /// call skips the tile and list steps through the null checks.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error("Dispose");

            zone1?.DisposeAll(type);
            zone2?.DisposeAll(type);
            zone3?.DisposeAll(type);
            zone4?.DisposeAll(type);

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
            zone4 = null;

            base.Dispose(type);
        }
    }
}
