/*
 * Builds a horizontal card of two MVScreenLayout zones that previews a saved two-screen
 * arrangement. The constructor creates zone1 and zone2 in zoneList order and sizes them from the
 * saved normalStyle: equal halves, a large-small split or a small-large split. It also picks the
 * background from that style. It then adds both zones in the same order, with no mode or monitor
 * check. SetAppImage maps saved apps onto zones by zoneList index, and Dispose releases both zones
 * before the base layout.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.CoBA.Common;
using ViewPluginMVIcon.Control;
using ViewPluginMVIcon.Utils;
using ResourceUtility = Tizen.TV.UIFW.UIConfig.ResourceUtility;

namespace ViewPluginMVIcon.Template
{
    internal class MVTwoScreenLayout : Layout
    {
        /// <summary>
        /// \brief Screen1 layout
        /// </summary>
        private MVScreenLayout zone1;
        /// <summary>
        /// \brief Screen2 layout
        /// </summary>
        private MVScreenLayout zone2;
        /// <summary>
        /// \brief MVScreenLayout List
        /// </summary>
        private List<MVScreenLayout> zoneList;

        /// <summary>
        /// Zones are created before SetPropertyBySavedCardStyle and AddLayouts use them, since both
        /// dereference zone1 and zone2.
        /// </summary>
        public MVTwoScreenLayout(SavedCardStyle style) : base(LayoutTypes.HORIZONTAL_ORIENTATION)
        {
            FSLogger.Error("Construct MVTwoScreenLayout Style:[" + style.layoutId + "]");

            zoneList = new List<MVScreenLayout>();

            CreateLayout();
            CreateZone1Layout();
            CreateZone2Layout();

            SetPropertyBySavedCardStyle(style);

            AddLayouts();
        }

        /// <summary>
        /// \brief Set the Layout
        /// </summary>

        private void CreateLayout()
        {
            FSLogger.Info();
            Name = "MVTwoScreenLayout";
            UnitSize = new UnitSize(34, 26);
            LayoutParam.Align = Aligns.CENTER;
            LayoutParam.EnableRTL = false;
        }

        /// <summary>
        /// \brief Create Zone1Layout.
        /// </summary>
        private void CreateZone1Layout()
        {
            FSLogger.Info();
            zone1 = new MVScreenLayout();

            zoneList.Add(zone1);
        }

        /// <summary>
        /// \brief Create Zone2Layout.
        /// </summary>
        private void CreateZone2Layout()
        {
            FSLogger.Info();
            zone2 = new MVScreenLayout();

            zoneList.Add(zone2);
        }

        /// <summary>
        /// \brief Set properties by SavedCardStyle
        /// SavedCardStyle contains the saved card status
        /// </summary>
        /// <param name="style"></param>
        private void SetPropertyBySavedCardStyle(SavedCardStyle style)
        {
            FSLogger.Info();
            switch (style.normalStyle)
            {
                case SavedCardStyle.NormalStyle.Default:
                {
                    // Two 9-unit zones with a gap of 7 total 9 + 9 + 7 = 25, which is within the
                    // first UnitSize value of 34 set in CreateLayout.
                    zone1.SetLayoutUnitSize(9, 9);
                    zone1.SetImageUnitSize(9, 9);

                    zone2.SetLayoutUnitSize(9, 9);
                    zone2.SetImageUnitSize(9, 9);

                    LayoutParam.ItemGap = 7;
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                        Resource.SAVED_2SCREENS_MM + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                }
                case SavedCardStyle.NormalStyle.LS:
                {
                    // zone1 gets the 21x24 area and zone2 the 11x24 one. The widths plus zero gap
                    // total 21 + 11 = 32, within 34. Each image is smaller than its zone area (9x9
                    // and 6x6).
                    zone1.SetLayoutUnitSize(21, 24);
                    zone1.SetImageUnitSize(9, 9);

                    zone2.SetLayoutUnitSize(11, 24);
                    zone2.SetImageUnitSize(6, 6);

                    LayoutParam.ItemGap = 0;
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                        Resource.SAVED_2SCREENS_LS + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                }
                case SavedCardStyle.NormalStyle.SL:
                {
                    // SL is LS with the zones swapped, so the 11-unit area comes first.
                    zone1.SetLayoutUnitSize(11, 24);
                    zone1.SetImageUnitSize(6, 6);

                    zone2.SetLayoutUnitSize(21, 24);
                    zone2.SetImageUnitSize(9, 9);

                    LayoutParam.ItemGap = 0;
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                        Resource.SAVED_2SCREENS_SL + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                }
                // An unknown style leaves the zones at their defaults, keeps the current ItemGap
                // and sets no background.
                default:
                {
                    FSLogger.Error("normal style is invalid.");
                    break;
                }
            }
        }

        /// <summary>
        /// \brief Add mms app images to layout. There is only one case, so mode will not be checked.
        /// </summary>
        private void AddLayouts()
        {
            // zone1 is added before zone2, matching zoneList, so the first saved app appears in
            // the first position.
            FSLogger.Info();
            Add(zone1);
            Add(zone2);
            UpdateLayout();
        }

        /// <summary>
        /// \brief Set app images to Screen
        /// </summary>
        /// <param name="saveData"></param>
        internal void SetAppImage(MMOSaveData saveData)
        {
            FSLogger.Info();

            // i advances only when a zone is filled. A null entry is skipped and the next app
            // takes that zone; for example, [null, A, B] puts A in zone1 and B in zone2.
            int i = 0;
            foreach (MMOSaveItem app in saveData.applist)
            {
                if (app == null)
                {
                    FSLogger.Error($"App in appList is null. Index:[{i}]");
                    continue;
                }

                // Apps beyond the number of zones are not shown.
                if (i >= zoneList.Count)
                {
                    break;
                }

                FSLogger.Info($"SetImage URL:[{app.iconurl}] : [{app.sourcetype} : {app.major}]");
                // An exact match with the default channel background path selects the channel UI,
                // which also receives the major value. Any other URL gets a plain image.
                if (app.iconurl.Equals(ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_DEFAULT_CHANNEL_BG)))
                {
                    zoneList[i++].SetDefaultChannelUI(app.iconurl, app.major);
                }
                else
                {
                    zoneList[i++].SetImage(app.iconurl);
                }
            }
        }

        /// <summary>
        /// Exposes the protected Dispose override to callers inside the assembly.
        /// </summary>
        internal void DisposeAll(DisposeTypes type)
        {
            Dispose(type);
        }

        /// <summary>
        /// \brief Dispose Prototype
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            // Both zones are disposed before the list and fields are cleared. A repeated call
            // finds null fields, skips the zone work and reaches base.Dispose.
            FSLogger.Error();

            zone1?.DisposeAll(type);
            zone2?.DisposeAll(type);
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
