/*
 * Builds a vertical card of two MVScreenLayout zones that previews a saved two-screen vertical
 * arrangement. The constructor creates zone1 and zone2 in zoneList order and sizes them the same
 * for the three supported styles. It then adds them top-first or bottom-first depending on the
 * saved mode, the ultra-wide position and whether the device is a game screen monitor. SetAppImage
 * fills zones by zoneList index regardless of where each zone was placed, and Dispose releases the
 * zones before the base layout.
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
    internal class MVTwoScreenVerticalLayout : Layout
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
        /// Zones are created before SetPropertyBySavedCardStyle and AddLayouts, both of which
        /// dereference zone1 and zone2.
        /// </summary>
        public MVTwoScreenVerticalLayout(SavedCardStyle style) : base(LayoutTypes.VERTICAL_ORIENTATION)
        {
            FSLogger.Error("Construct MVTwoScreenVerticalLayout Style:[" + style.layoutId + "]");

            zoneList = new List<MVScreenLayout>();

            CreateLayout();
            CreateZone1Layout();
            CreateZone2Layout();

            SetPropertyBySavedCardStyle(style);

            AddLayouts(style);
        }

        /// <summary>
        /// \brief Set the Layout
        /// </summary>
        private void CreateLayout()
        {
            FSLogger.Info();
            Name = "MVTwoScreenVerticalLayout";
            UnitSize = new UnitSize(19, 26);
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
                // All three styles give the same sizes, gap and background.
                case SavedCardStyle.NormalStyle.TwoScreenVertical:
                case SavedCardStyle.NormalStyle.TwoScreenVerticalWithMinecraft:
                {
                    // Two 9-unit zones with a gap of 3 total 9 + 9 + 3 = 21, which is within the
                    // second UnitSize value of 26 set in CreateLayout.
                    zone1.SetLayoutUnitSize(9, 9);
                    zone1.SetImageUnitSize(9, 9);

                    zone2.SetLayoutUnitSize(9, 9);
                    zone2.SetImageUnitSize(9, 9);

                    LayoutParam.ItemGap = 3;
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                        Resource.SAVED_2SCREENS_VERTICAL + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;
                }
                // Any other style leaves the zones at their defaults, keeps the current ItemGap
                // and sets no background.
                default:
                {
                    FSLogger.Error("normal style is invalid.");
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
            // UltraWide mode hands the ordering and the UpdateLayout call to
            // AddLayoutsInCaseUltraWide. Every other mode uses the orders below.
            if (style.mode == SavedCardStyle.Mode.UltraWide)
            {
                AddLayoutsInCaseUltraWide(style.ultraWideStyle);
            }
            else
            {
                // A game screen monitor adds zone2 first. zoneList is unchanged, so the first
                // saved app still goes to zone1, now added second.
                if (SupportConfig.IsGameScreenMonitor)
                {
                    Add(zone2);
                    Add(zone1);
                }
                else
                {
                    Add(zone1);
                    Add(zone2);
                }
                UpdateLayout();
            }
        }

        /// <summary>
        /// \brief Add mms app images to ultra wide layout
        /// </summary>
        /// <param name="ultraWideStyle"></param>
        private void AddLayoutsInCaseUltraWide(SavedCardStyle.UltraWideStyle ultraWideStyle)
        {
            // Unlike the three-screen card, ultra-wide ordering here does not check
            // IsGameScreenMonitor. Top adds zone1 first and Bottom adds it last.
            switch (ultraWideStyle)
            {
                case SavedCardStyle.UltraWideStyle.Top:
                {
                    Add(zone1);
                    Add(zone2);
                    break;
                }
                case SavedCardStyle.UltraWideStyle.Bottom:
                {
                    Add(zone2);
                    Add(zone1);
                    break;
                }
                // Any other position, such as Middle, adds no zone, but UpdateLayout still runs.
                default:
                {
                    FSLogger.Error("UltraWide style is invalid");
                    break;
                }
            }
            UpdateLayout();
        }

        /// <summary>
        /// \brief Set app images to Screen
        /// </summary>
        /// <param name="saveData"></param>
        internal void SetAppImage(MMOSaveData saveData)
        {
            FSLogger.Info();

            // i counts filled zones, not list positions. A null entry is skipped without advancing
            // i; for example, [A, null, B, C] puts A in zone1 and B in zone2.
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
                // which also receives the major value. Any other URL gets a plain image.
                if (app.iconurl.Equals(ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_DEFAULT_CHANNEL_BG)))
                {
                    zoneList[i++].SetDefaultChannelUI(app.iconurl, app.major);
                }
                else
                {
                    zoneList[i++].SetImage(app.iconurl);
                }

                // Stops once both zones hold an app, so in the example above C is never read. With
                // one app, zone2 is left as it was.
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
            // Zones are disposed before references are dropped. On a repeated call the fields are
            // null, so only base.Dispose runs.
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
