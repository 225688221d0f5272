/*
 * Builds a vertical card of three MVScreenLayout zones that previews a saved three-screen
 * arrangement. The constructor creates the zones in zoneList order zone1, zone2, zone3. It then
 * sizes them and picks the background from the saved style. Last, it adds them to the layout in an
 * order chosen by the saved mode, the ultra-wide position and whether the device is a game screen
 * monitor. SetAppImage later fills zones by zoneList index, so the first saved app always lands in
 * zone1 wherever zone1 was placed. Dispose releases the zones before the base layout.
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
    internal class MVThreeScreenVerticalLayout : Layout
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
        /// \brief Screen3 layout
        /// </summary>
        private MVScreenLayout zone3;
        /// <summary>
        /// \brief MVScreenLayout List
        /// </summary>
        private List<MVScreenLayout> zoneList;

        /// <summary>
        /// The steps depend on each other. The zones must exist before SetPropertyBySavedCardStyle
        /// sizes them and before AddLayouts attaches them, or those calls would dereference null
        /// fields.
        /// </summary>
        public MVThreeScreenVerticalLayout(SavedCardStyle style) : base(LayoutTypes.VERTICAL_ORIENTATION)
        {
            FSLogger.Error("Construct MVThreeScreenVerticalLayout Style:[" + style.layoutId + "]");

            // The list is created before the CreateZone methods so each can append to it. Their
            // call order fixes the index each zone has in SetAppImage.
            zoneList = new List<MVScreenLayout>();

            CreateLayout();
            CreateZone1Layout();
            CreateZone2Layout();
            CreateZone3Layout();

            SetPropertyBySavedCardStyle(style);

            AddLayouts(style);
        }

        /// <summary>
        /// \brief Set the Layout
        /// </summary>

        private void CreateLayout()
        {
            FSLogger.Info("CreateLayout");
            Name = "MVThreeScreenVerticalLayout";
            UnitSize = new UnitSize(19, 26);
            LayoutParam.Align = Aligns.CENTER;
            LayoutParam.EnableRTL = false;
        }

        /// <summary>
        /// \brief Create Zone1Layout.
        /// </summary>
        private void CreateZone1Layout()
        {
            FSLogger.Info("CreateZone1Layout");
            zone1 = new MVScreenLayout();

            zoneList.Add(zone1);
        }

        /// <summary>
        /// \brief Create Zone2Layout.
        /// </summary>
        private void CreateZone2Layout()
        {
            FSLogger.Info("CreateZone2Layout");
            zone2 = new MVScreenLayout();

            zoneList.Add(zone2);
        }

        /// <summary>
        /// \brief Create Zone3Layout.
        /// </summary>
        private void CreateZone3Layout()
        {
            FSLogger.Info("CreateZone3Layout");
            zone3 = new MVScreenLayout();

            zoneList.Add(zone3);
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
                case SavedCardStyle.NormalStyle.ThreeScreenVertical:
                {
                    // Three 6-unit zones plus two gaps of 2 total 6*3 + 2*2 = 22, which is within
                    // the second UnitSize value of 26 set in CreateLayout.
                    zone1.SetLayoutUnitSize(6, 6);
                    zone1.SetImageUnitSize(6, 6);

                    zone2.SetLayoutUnitSize(6, 6);
                    zone2.SetImageUnitSize(6, 6);

                    zone3.SetLayoutUnitSize(6, 6);
                    zone3.SetImageUnitSize(6, 6);

                    LayoutParam.ItemGap = 2;
                    // The background file name is the resource base name plus an extension chosen
                    // at runtime: .png when IsTizenLite is true, .svg otherwise.
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                        Resource.SAVED_3SCREENS_VERTICAL + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                }
                // Any other normalStyle leaves the zones at their MVScreenLayout defaults, keeps
                // the current ItemGap and sets no background.
                default:
                {
                    FSLogger.Error("normal style is invalid");
                    break;
                }
            }
        }

        /// <summary>
        /// \brief Add mms app images to default layout
        /// </summary>
        /// <param name="style"></param>
        private void AddLayouts(SavedCardStyle style)
        {
            FSLogger.Info();
            // UltraWide mode hands the whole ordering, including the UpdateLayout call, to
            // AddLayoutsInCaseUltraWide. Every other mode uses the fixed orders below.
            if (style.mode == SavedCardStyle.Mode.UltraWide)
            {
                AddLayoutsInCaseUltraWide(style.ultraWideStyle);
            }
            else
            {
                // On a game screen monitor the zones are added in reverse, with zone3 first.
                // zoneList is not reordered, so the first saved app still goes to zone1, which is
                // now added last.
                if (SupportConfig.IsGameScreenMonitor)
                {
                    Add(zone3);
                    Add(zone2);
                    Add(zone1);
                }
                else
                {
                    Add(zone1);
                    Add(zone2);
                    Add(zone3);
                }
                // This is called only after the last Add, so the update sees all three zones.
                UpdateLayout();
            }
        }

        /// <summary>
        /// \brief Add mms app images to ultra wide layout
        /// </summary>
        /// <param name="ultraWideStyle"></param>
        private void AddLayoutsInCaseUltraWide(SavedCardStyle.UltraWideStyle ultraWideStyle)
        {
            // In both tables zone1 is added first for Top, second for Middle and last for Bottom.
            // IsGameScreenMonitor only changes how zone2 and zone3 are arranged around it. For
            // example, Bottom gives 3,2,1 on a game monitor and 2,3,1 otherwise.
            if (SupportConfig.IsGameScreenMonitor)
            {
                // A style other than Top, Bottom or Middle matches no case, so no zone is added,
                // though UpdateLayout still runs.
                switch (ultraWideStyle)
                {
                    case SavedCardStyle.UltraWideStyle.Top:
                    {
                        Add(zone1);
                        Add(zone3);
                        Add(zone2);
                        break;
                    }
                    case SavedCardStyle.UltraWideStyle.Bottom:
                    {
                        Add(zone3);
                        Add(zone2);
                        Add(zone1);
                        break;
                    }
                    case SavedCardStyle.UltraWideStyle.Middle:
                    {
                        Add(zone3);
                        Add(zone1);
                        Add(zone2);
                        break;
                    }
                }
                UpdateLayout();
            }
            else
            {
                switch (ultraWideStyle)
                {
                    case SavedCardStyle.UltraWideStyle.Top:
                    {
                        Add(zone1);
                        Add(zone2);
                        Add(zone3);
                        break;
                    }
                    case SavedCardStyle.UltraWideStyle.Bottom:
                    {
                        Add(zone2);
                        Add(zone3);
                        Add(zone1);
                        break;
                    }
                    case SavedCardStyle.UltraWideStyle.Middle:
                    {
                        Add(zone2);
                        Add(zone1);
                        Add(zone3);
                        break;
                    }
                }
                UpdateLayout();
            }
        }

        /// <summary>
        /// \brief Set app images to Screen
        /// </summary>
        /// <param name="saveData"></param>
        internal void SetAppImage(MMOSaveData saveData)
        {
            FSLogger.Info();

            // i counts zones filled, not list positions. A null entry is skipped without advancing
            // i, so the next app takes that zone. Example: applist [A, null, B, C] puts A in
            // zone1, B in zone2 and C in zone3.
            int i = 0;
            foreach (MMOSaveItem app in saveData.applist)
            {
                if (app == null)
                {
                    FSLogger.Error($"App in appList is null. Index:[{i}]");
                    continue;
                }

                FSLogger.Info($"SetImage URL:[{app.iconurl}] : [{app.sourcetype} : {app.major}]");
                // An exact match with the default channel background path selects the channel UI,
                // which also receives the major value. Any other URL is shown as a plain image.
                if (app.iconurl.Equals(ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_DEFAULT_CHANNEL_BG)))
                {
                    zoneList[i++].SetDefaultChannelUI(app.iconurl, app.major);
                }
                else
                {
                    zoneList[i++].SetImage(app.iconurl);
                }

                // Stops as soon as every zone has an app, so extra entries are ignored. With fewer
                // apps, the remaining zones are left as they were.
                if (zoneList.Count <= i) break;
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
            // Zones are disposed first, then every reference is dropped. A repeated call finds the
            // fields null, skips the zone work and goes straight to base.Dispose.
            FSLogger.Error();

            zone1?.DisposeAll(type);
            zone2?.DisposeAll(type);
            zone3?.DisposeAll(type);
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
