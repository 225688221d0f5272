/*
 * Builds a two-zone icon for an ultra-wide saved card, placing two 9 by 9 zones in one linear
 * layout, with only their display order and the background asset depending on the style. The
 * constructor creates the zones into zoneList, sizes them, then adds them to this layout in style
 * order. SetAppImage maps saved apps to zones by zoneList order, and Dispose releases both zones
 * before the base layout.
 */
using System.Collections.Generic;
using Tizen.NUI;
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
    /// MVUltraWideTwoScreenLayout is ultrawide mv icon layout.
    /// +-This Layout             
    /// | +-zone1
    /// | +-zone2
    /// +------------
    /// </summary>
    internal class MVUltraWideTwoScreenLayout : Layout
    {
        private MVScreenLayout zone1;
        private MVScreenLayout zone2;
        /// <summary>
        /// Holds zone1 then zone2 in creation order, which stays fixed whatever display order
        /// AddLayouts chooses.
        /// </summary>
        private List<MVScreenLayout> zoneList;

        public MVUltraWideTwoScreenLayout(SavedCardStyle style) : base(LayoutTypes.Linear)
        {
            FSLogger.Error("Construct MVTwoScreenVerticalLayout " + "Style:[" + style.layoutId.ToString() + "]");
            zoneList = new List<MVScreenLayout>();
            // Zones are created before SetPropertyBySavedCardStyle because it calls methods on
            // them, and sizing precedes AddLayouts and its UpdateLayout.
            CreateLayout();
            CreateZone1Layout();
            CreateZone2Layout();
            SetPropertyBySavedCardStyle(style);
            AddLayouts(style);
        }
        private void CreateLayout()
        {
            FSLogger.Info("CreateLayout");
            Name = "MVUltraWideTwoScreenLayout";
            // Same 34 by 26 frame as the three-zone icon; ItemGap is set per style later, so an
            // unknown style leaves it untouched by this class.
            UnitSize = new UnitSize(34, 26);
            LayoutParam.Align = Aligns.TopBegin;
            LayoutParam.EnableRTL = false;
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

        private void SetPropertyBySavedCardStyle(SavedCardStyle style)
        {
            FSLogger.Info("SetPropertyBySavedCardStyle");
            // Both styles set the same sizes and gap and differ only in background asset; an
            // unknown style sizes nothing and sets no background.
            switch (style.ultraWideStyle)
            {
                case SavedCardStyle.UltraWideStyle.Top:
                    zone1.SetLayoutUnitSize(9, 9); zone1.SetImageUnitSize(9, 9);
                    zone2.SetLayoutUnitSize(9, 9); zone2.SetImageUnitSize(9, 9);
                    // Two 9-unit zones plus this gap of 3 take 21 units along the layout.
                    this.LayoutParam.ItemGap = 3;
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                                                                      Resource.SAVED_2SCREENS_ULTRA_WIDE_TOP + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                case SavedCardStyle.UltraWideStyle.Bottom:
                    zone1.SetLayoutUnitSize(9, 9); zone1.SetImageUnitSize(9, 9);
                    zone2.SetLayoutUnitSize(9, 9); zone2.SetImageUnitSize(9, 9);
                    this.LayoutParam.ItemGap = 3;
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                                                                      Resource.SAVED_2SCREENS_ULTRA_WIDE_BOTTOM + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                default:
                    FSLogger.Error("ultra wide style is invalid");
                    break;
            }

        }
        private void AddLayouts(SavedCardStyle style)
        {
            FSLogger.Info("AddLayouts");
            // Any style other than Bottom, including an invalid one, uses the zone1-first order.
            if (style.ultraWideStyle == SavedCardStyle.UltraWideStyle.Bottom)
            {
                //set order [zone2 and zone1] 
                this.Add(zone2);
                this.Add(zone1);
            }
            else
            {
                //set order [zone1 and zone2]
                this.Add(zone1);
                this.Add(zone2);
            }

            this.UpdateLayout();
        }

        internal void SetAppImage(MMOSaveData saveData)
        {
            FSLogger.Info("SetAppImage");
            int index = 0;
            // index advances only for non-null items, so the first non-null app always goes to
            // zone1 even when Bottom displays zone1 second; e.g. Bottom with apps [A, B] shows B
            // first and A second, and only two non-null items fit zoneList.
            foreach (MMOSaveItem app in saveData.applist)
            {
                if (app == null)
                {
                    FSLogger.Error(string.Format("App in appList is null. Index:[{0}]", index));
                    continue;
                }
                FSLogger.Info("SetImage URL:[" + app.iconurl + "] : [" + app.sourcetype + " : " + app.major + "]");
                // An icon URL equal to the default channel background path gets the channel UI
                // with the major number instead of a plain image.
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
        /// Zones are released, then the list and fields are cleared before the base dispose; the
        /// null checks let these steps pass when the fields are already null.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error("Dispose");
            this.zone1?.DisposeAll(type);
            this.zone2?.DisposeAll(type);
            if (zoneList != null)
            {
                zoneList.Clear();
                zoneList = null;
            }
            this.zone1 = null;
            this.zone2 = null;
            base.Dispose(type);
        }
    }
}
