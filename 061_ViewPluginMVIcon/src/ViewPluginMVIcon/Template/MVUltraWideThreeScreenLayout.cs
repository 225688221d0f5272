/*
 * Builds a fixed-size icon of three screen zones for an ultra-wide saved card and fills the zones
 * with saved app images. The constructor creates the outer linear layout, two horizontal rows and
 * the three zones, sizes them by the card's ultra-wide style, then puts zone1 alone in one row and
 * zone2 and zone3 together in the other. zoneList keeps the zones in creation order, and
 * SetAppImage uses that order to map saved apps to zones no matter which row each zone sits in.
 * Dispose tears down the zones, then the rows and the list, before the base layout.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.UIFW.UIConfig;
using ViewPluginMVIcon.Control;
using ViewPluginMVIcon.Utils;

namespace ViewPluginMVIcon.Template
{
    /// <summary>
    ///  MVUltraWideThreeScreenLayout
    ///  +-topZone (zone1, or zone2 and zone3)
    ///  +-bottomZone (zone2 and zone3, or zone1)
    ///  +------------
    ///  USE CASE
    ///  for ULTRAWIDE
    /// </summary>
    internal class MVUltraWideThreeScreenLayout : Layout
    {
        /// <summary>
        /// Topside layout on ULTRA UI
        /// </summary>
        private Layout topZone;
        /// <summary>
        /// Bottomside layout on ULTRA UI
        /// </summary>
        private Layout bottomZone;

        /// <summary>
        /// zone1 is the wide zone (32 by 12 units) that sits alone in its row; zone2 and zone3 are
        /// the 9 by 9 pair that share the other row.
        /// </summary>
        private MVScreenLayout zone1;
        private MVScreenLayout zone2;
        private MVScreenLayout zone3;
        /// <summary>
        /// Holds zone1, zone2, zone3 in creation order; SetAppImage indexes into it, so list
        /// position, not row placement, decides which app goes in which zone.
        /// </summary>
        private List<MVScreenLayout> zoneList;

        public MVUltraWideThreeScreenLayout(SavedCardStyle style) :
            base(LayoutTypes.Linear)
        {
            FSLogger.Error("Construct MVUltraWideThreeScreenLayout " + "Style:[" + style.layoutId.ToString() + "]");
            zoneList = new List<MVScreenLayout>();
            // Zones must exist before SetPropertyBySavedCardStyle calls into them, and sizing runs
            // before AddLayouts so rows and zones carry their unit sizes when UpdateLayout runs.
            CreateLayout();
            CreateTopLayout();
            CreateBottomLayout();
            CreateZone1Layout();
            CreateZone2Layout();
            CreateZone3Layout();
            SetPropertyBySavedCardStyle(style);
            AddLayouts(style);
        }

        private void CreateLayout()
        {
            FSLogger.Info("CreateLayout");
            Name = "MVUltraWideThreeScreenLayout";
            // The two 12-unit rows take 24 of the 26 units, stacked with ItemGap 0.
            UnitSize = new UnitSize(34, 26);
            LayoutParam.Align = Aligns.TopBegin;
            LayoutParam.ItemGap = 0;
            LayoutParam.EnableRTL = false;
        }
        private void CreateTopLayout()
        {
            FSLogger.Info("CreateTopLayout");
            topZone = new Layout(LayoutTypes.Horizontal);
            topZone.Name = "TopLayout";

            // A gap of 7 units separates zone2 and zone3 when they share this row.
            topZone.LayoutParam.ItemGap = 7;
            topZone.LayoutParam.Align = Aligns.TopBegin;
        }

        private void CreateBottomLayout()
        {
            FSLogger.Info("CreateBottomLayout");
            bottomZone = new Layout(LayoutTypes.Horizontal);
            bottomZone.Name = "BottomLayout";

            bottomZone.LayoutParam.ItemGap = 7;
            bottomZone.LayoutParam.Align = Aligns.TopBegin;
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
        private void AddLayouts(SavedCardStyle style)
        {
            FSLogger.Info("AddLayouts");
            // Top puts zone1 in the upper row and Bottom mirrors that; on an unknown style no zone
            // is added, yet both rows still are, leaving an empty frame.
            switch (style.ultraWideStyle)
            {
                case SavedCardStyle.UltraWideStyle.Top:
                    topZone.Add(zone1);
                    bottomZone.Add(zone2);
                    bottomZone.Add(zone3);
                    break;
                case SavedCardStyle.UltraWideStyle.Bottom:
                    topZone.Add(zone2);
                    topZone.Add(zone3);
                    bottomZone.Add(zone1);
                    break;
                default:
                    FSLogger.Error("ultra wide style is invalid");
                    break;
            }

            this.Add(topZone);
            this.Add(bottomZone);
            this.UpdateLayout();
        }
        private void SetPropertyBySavedCardStyle(SavedCardStyle style)
        {
            FSLogger.Info("SetPropertyBySavedCardStyle");
            // Both styles give the same sizes and differ only in background asset; an unknown
            // style leaves the zones unsized and the background unset.
            switch (style.ultraWideStyle)
            {
                case SavedCardStyle.UltraWideStyle.Top:
                    zone1.SetLayoutUnitSize(32, 12); zone1.SetImageUnitSize(9, 9);
                    zone2.SetLayoutUnitSize(9, 9); zone2.SetImageUnitSize(9, 9);
                    zone3.SetLayoutUnitSize(9, 9); zone3.SetImageUnitSize(9, 9);

                    // Both rows match zone1's 32 by 12 size so either can hold it; the 9 by 9 pair
                    // with gap 7 spans 9 + 7 + 9 = 25 of the 32 units.
                    topZone.UnitSize = new UnitSize(32, 12);
                    bottomZone.UnitSize = new UnitSize(32, 12);
                    bottomZone.LayoutParam.ItemGap = 7;
                    // Tizen Lite loads the .png form of the asset, other systems the .svg form.
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                                                                           Resource.SAVED_3SCREENS_ULTRA_WIDE_TOP + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                case SavedCardStyle.UltraWideStyle.Bottom:
                    zone1.SetLayoutUnitSize(32, 12); zone1.SetImageUnitSize(9, 9);
                    zone2.SetLayoutUnitSize(9, 9); zone2.SetImageUnitSize(9, 9);
                    zone3.SetLayoutUnitSize(9, 9); zone3.SetImageUnitSize(9, 9);

                    topZone.UnitSize = new UnitSize(32, 12);
                    bottomZone.UnitSize = new UnitSize(32, 12);
                    bottomZone.LayoutParam.ItemGap = 7;
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                                                                           Resource.SAVED_3SCREENS_ULTRA_WIDE_BOTTOM + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                default:
                    FSLogger.Error("ultra wide style is invalid");
                    break;
            }
        }
       
        internal void SetAppImage(MMOSaveData saveData)
        {
            FSLogger.Info("SetAppImage");
            int index = 0;
            // index advances only on non-null items, so a null entry is skipped and the next app
            // fills the same zone, e.g. [A, null, B] puts A in zone1 and B in zone2; each non-null
            // item takes the next zone, so three fit, and with Bottom the first app lands in the
            // lower row.
            foreach (MMOSaveItem app in saveData.applist)
            {
                if (app == null)
                {
                    FSLogger.Error(string.Format("App in appList is null. Index:[{0}]", index));
                    continue;
                }
                // An icon URL equal to the default channel background path gets the channel UI
                // with its major number instead of a plain image.
                if (app.iconurl.Equals(ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_DEFAULT_CHANNEL_BG)))
                    zoneList[index++].SetDefaultChannelUI(app.iconurl, app.major);
                else
                    zoneList[index++].SetImage(app.iconurl);
            }
        }

        internal void DisposeAll(DisposeTypes type)
        {
            this.Dispose(type);
        }
        /// <summary>
        /// Zones are disposed before the rows that hold them, then the list and fields are cleared
        /// so the null-guarded steps are skipped on a later call.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error("Dispose");

            this.zone1?.DisposeAll(type);
            this.zone2?.DisposeAll(type);
            this.zone3?.DisposeAll(type);
            // Passed by ref so the helper can clear the field as well as release the row.
            EraseUtil.DisposeAndErase(ref this.topZone);
            EraseUtil.DisposeAndErase(ref this.bottomZone);
            if (zoneList != null)
            {
                zoneList.Clear();
                zoneList = null;
            }
            this.zone1 = null;
            this.zone2 = null;
            this.zone3 = null;
            base.Dispose(type);
        }
    }
}
