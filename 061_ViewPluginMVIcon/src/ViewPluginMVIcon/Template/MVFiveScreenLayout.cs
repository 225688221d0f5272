/*
 * Builds a five-tile card view: a horizontal box holding a left and a right static column, with
 * five MVScreenLayout zones split between the columns according to the saved card's normal style.
 * The constructor configures the box, sizes the two columns, creates the five zones in order,
 * sizes each zone and picks a background image, then places the zones into the columns and the
 * columns into the box. SetAppImage later fills the zones from the save data's app list in list
 * order. Dispose releases the zones, then the columns and the list, and finally calls the base.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.CoBA.Common;
using ViewPluginMVIcon.Control;
using ViewPluginMVIcon.Utils;

namespace ViewPluginMVIcon.Template
{
    internal class MVFiveScreenLayout : Layout
    {
        private Layout leftZone;
        private Layout rightZone;
        /// <summary>
        /// Zone fields are kept individually so the style switches can size and place each one by
        /// position; zoneList holds the same objects.
        /// </summary>
        private MVScreenLayout zone1;
        private MVScreenLayout zone2;
        private MVScreenLayout zone3;
        private MVScreenLayout zone4;
        private MVScreenLayout zone5;
        /// <summary>
        /// Filled in zone1 to zone5 order by the CreateZone methods, so list index 0 is zone1;
        /// SetAppImage relies on this order.
        /// </summary>
        private List<MVScreenLayout> zoneList;

        /// <summary>
        /// Call order matters: the columns and zones must exist before UpdateLayoutSize and
        /// AddLayouts use them, and AddLayouts must run last because it attaches everything and
        /// triggers layout.
        /// </summary>
        public MVFiveScreenLayout(SavedCardStyle style) : base(LayoutTypes.HBox)
        {
            FSLogger.Error("Construct MVFiveScreenLayout Style:[" + style.layoutId + "]");
            zoneList = new List<MVScreenLayout>();
            CreateLayout();
            CreateLeftLayout(style);
            CreateRightLayout(style);
            CreateZone1Layout();
            CreateZone2Layout();
            CreateZone3Layout();
            CreateZone4Layout();
            CreateZone5Layout();
            UpdateLayoutSize(style);
            AddLayouts(style);
        }

        private void CreateLayout()
        {
            FSLogger.Info("CreateLayout");
            Name = "MVFiveScreenLayout";
            // The outer box is 34 by 26 units; each column is 24 tall, and every style's two
            // column widths sum to 32 (19+13, 23+9, 13+19, 9+23).
            UnitSize = new UnitSize(34, 26);
            LayoutParam.Align = Aligns.RowCenter;
            LayoutParam.ItemGap = 0;
            LayoutParam.EnableRTL = false;
        }

        private void CreateLeftLayout(SavedCardStyle style)
        {
            FSLogger.Info("CreateLeftLayout");
            leftZone = new Layout(LayoutTypes.StaticLayout);
            leftZone.Name = "LeftLayout";
            leftZone.LayoutParam.ItemGap = 0;
            leftZone.LayoutParam.Align = Aligns.RowCenter;

            // The reverse styles mirror the plain ones: Default puts width 19 and gap 3 on the
            // left, Default_Reverse puts them on the right, and OneBig and OneBig_Reverse swap 23
            // and 9 the same way.
            switch (style.normalStyle)
            {
                case SavedCardStyle.NormalStyle.Default:
                    leftZone.LayoutParam.ItemGap = 3;
                    leftZone.UnitSize = new UnitSize(19, 24);
                    break;

                case SavedCardStyle.NormalStyle.OneBig:
                    // No gap is set here, so this column keeps the ItemGap of 0 assigned above the
                    // switch.
                    leftZone.UnitSize = new UnitSize(23, 24);
                    break;

                case SavedCardStyle.NormalStyle.Default_Reverse:
                    leftZone.LayoutParam.ItemGap = 2;
                    leftZone.UnitSize = new UnitSize(13, 24);
                    break;

                case SavedCardStyle.NormalStyle.OneBig_Reverse:
                    leftZone.LayoutParam.ItemGap = 1;
                    leftZone.UnitSize = new UnitSize(9, 24);
                    break;

                default:
                    // On an unknown style the column keeps no UnitSize; construction still
                    // continues.
                    FSLogger.Error("normal style is invalid");
                    break;
            }
        }

        private void CreateRightLayout(SavedCardStyle style)
        {
            FSLogger.Info("CreateRightLayout");
            rightZone = new Layout(LayoutTypes.StaticLayout);
            rightZone.Name = "RightLayout";
            rightZone.LayoutParam.ItemGap = 0;
            rightZone.LayoutParam.Align = Aligns.RowCenter;

            switch (style.normalStyle)
            {
                case SavedCardStyle.NormalStyle.Default:
                    rightZone.LayoutParam.ItemGap = 2;
                    rightZone.UnitSize = new UnitSize(13, 24);
                    break;

                case SavedCardStyle.NormalStyle.OneBig:
                    rightZone.LayoutParam.ItemGap = 1;
                    rightZone.UnitSize = new UnitSize(9, 24);
                    break;

                case SavedCardStyle.NormalStyle.Default_Reverse:
                    rightZone.LayoutParam.ItemGap = 3;
                    rightZone.UnitSize = new UnitSize(19, 24);
                    break;

                case SavedCardStyle.NormalStyle.OneBig_Reverse:
                    // Same as the OneBig left column: the gap stays at the 0 set before the
                    // switch.
                    rightZone.UnitSize = new UnitSize(23, 24);
                    break;

                default:
                    FSLogger.Error("normal style is invalid");
                    break;
            }
        }

        /// <summary>
        /// Each CreateZone method appends its zone to zoneList, so calling them in a different
        /// order would change which zone each app in SetAppImage lands in.
        /// </summary>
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

        private void CreateZone5Layout()
        {
            FSLogger.Info("CreateZone5Layout");
            zone5 = new MVScreenLayout();
            zoneList.Add(zone5);
        }

        private void UpdateLayoutSize(SavedCardStyle style)
        {
            FSLogger.Info("UpdateLayoutSize");

            // Layout and image sizes are always set to the same square size. The large 9 by 9
            // tiles sit in the column with the larger width: zones 1 and 2 for Default, zone 1 for
            // OneBig, zones 4 and 5 for Default_Reverse, and zone 5 for OneBig_Reverse.
            switch (style.normalStyle)
            {
                case SavedCardStyle.NormalStyle.Default:
                    zone1.SetLayoutUnitSize(9, 9);
                    zone1.SetImageUnitSize(9, 9);
                    zone2.SetLayoutUnitSize(9, 9);
                    zone2.SetImageUnitSize(9, 9);
                    zone3.SetLayoutUnitSize(6, 6);
                    zone3.SetImageUnitSize(6, 6);
                    zone4.SetLayoutUnitSize(6, 6);
                    zone4.SetImageUnitSize(6, 6);
                    zone5.SetLayoutUnitSize(6, 6);
                    zone5.SetImageUnitSize(6, 6);
                    // The background resource name gets a .png suffix on Tizen Lite and a .svg
                    // suffix otherwise. Each style uses its own base resource name.
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                        Resource.SAVED_5SCREENS +
                        (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;

                case SavedCardStyle.NormalStyle.OneBig:
                    zone1.SetLayoutUnitSize(9, 9);
                    zone1.SetImageUnitSize(9, 9);
                    zone2.SetLayoutUnitSize(5, 5);
                    zone2.SetImageUnitSize(5, 5);
                    zone3.SetLayoutUnitSize(5, 5);
                    zone3.SetImageUnitSize(5, 5);
                    zone4.SetLayoutUnitSize(5, 5);
                    zone4.SetImageUnitSize(5, 5);
                    zone5.SetLayoutUnitSize(5, 5);
                    zone5.SetImageUnitSize(5, 5);
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                        Resource.SAVED_5SCREENS_ONEBIG +
                        (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;

                case SavedCardStyle.NormalStyle.Default_Reverse:
                    zone1.SetLayoutUnitSize(6, 6);
                    zone1.SetImageUnitSize(6, 6);
                    zone2.SetLayoutUnitSize(6, 6);
                    zone2.SetImageUnitSize(6, 6);
                    zone3.SetLayoutUnitSize(6, 6);
                    zone3.SetImageUnitSize(6, 6);
                    zone4.SetLayoutUnitSize(9, 9);
                    zone4.SetImageUnitSize(9, 9);
                    zone5.SetLayoutUnitSize(9, 9);
                    zone5.SetImageUnitSize(9, 9);
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                        Resource.SAVED_5SCREENS_REVERSE +
                        (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;

                case SavedCardStyle.NormalStyle.OneBig_Reverse:
                    zone1.SetLayoutUnitSize(5, 5);
                    zone1.SetImageUnitSize(5, 5);
                    zone2.SetLayoutUnitSize(5, 5);
                    zone2.SetImageUnitSize(5, 5);
                    zone3.SetLayoutUnitSize(5, 5);
                    zone3.SetImageUnitSize(5, 5);
                    zone4.SetLayoutUnitSize(5, 5);
                    zone4.SetImageUnitSize(5, 5);
                    zone5.SetLayoutUnitSize(9, 9);
                    zone5.SetImageUnitSize(9, 9);
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID,
                        Resource.SAVED_5SCREENS_ONEBIG_REVERSE +
                        (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;

                default:
                    // On an unknown style the zones stay unsized and no background image is set.
                    FSLogger.Error("normal style is invalid");
                    break;
            }
        }

        private void AddLayouts(SavedCardStyle style)
        {
            FSLogger.Info("AddLayouts");

            // The number of zones added to the left column matches the large-tile layout chosen in
            // UpdateLayoutSize. For example, OneBig puts zone1 alone on the left and zones 2 to 5
            // on the right.
            switch (style.normalStyle)
            {
                case SavedCardStyle.NormalStyle.Default:
                    leftZone.Add(zone1);
                    leftZone.Add(zone2);
                    rightZone.Add(zone3);
                    rightZone.Add(zone4);
                    rightZone.Add(zone5);
                    break;

                case SavedCardStyle.NormalStyle.OneBig:
                    leftZone.Add(zone1);
                    rightZone.Add(zone2);
                    rightZone.Add(zone3);
                    rightZone.Add(zone4);
                    rightZone.Add(zone5);
                    break;

                case SavedCardStyle.NormalStyle.Default_Reverse:
                    leftZone.Add(zone1);
                    leftZone.Add(zone2);
                    leftZone.Add(zone3);
                    rightZone.Add(zone4);
                    rightZone.Add(zone5);
                    break;

                case SavedCardStyle.NormalStyle.OneBig_Reverse:
                    leftZone.Add(zone1);
                    leftZone.Add(zone2);
                    leftZone.Add(zone3);
                    leftZone.Add(zone4);
                    rightZone.Add(zone5);
                    break;

                default:
                    // On an unknown style no zones are attached to either column, but the empty
                    // columns are still added below.
                    FSLogger.Error("normal style is invalid");
                    break;
            }

            // The columns are added left then right, which sets their order in the horizontal box.
            Add(leftZone);
            Add(rightZone);
            // Runs after all children are attached so the sizes set earlier are applied in one
            // pass.
            UpdateLayout();
        }

        /// <summary>
        /// Walks the app list once, placing each non-null app into the next free zone.
        /// </summary>
        internal void SetAppImage(MMOSaveData saveData)
        {
            FSLogger.Error("SetAppImage");
            // The index advances only for non-null apps. For example, with the list [A, null, B],
            // A goes to zone1 and B goes to zone2, and the null entry takes no slot. zoneList has
            // five entries, so at most five non-null apps can be placed.
            int index = 0;
            foreach (var app in saveData.applist)
            {
                if (app == null)
                {
                    FSLogger.Error($"App in appList is null. Index:[{index}]");
                    continue;
                }

                // An icon URL equal to the default channel background path gets the default
                // channel UI, which is given that path and the app's major value. Any other URL is
                // shown as a plain image.
                if (app.iconurl.Equals(ResourceUtility.GetResourcePath(
                    Config.MULTISCREEN_APPID, Resource.SAVED_DEFAULT_CHANNEL_BG)))
                {
                    zoneList[index++].SetDefaultChannelUI(app.iconurl, app.major);
                }
                else
                {
                    zoneList[index++].SetImage(app.iconurl);
                }
            }
        }

        /// <summary>
        /// Gives internal callers access to the protected Dispose override.
        /// </summary>
        internal void DisposeAll(DisposeTypes type)
        {
            Dispose(type);
        }

        /// <summary>
        /// Zones are released through their own DisposeAll before the columns that contain them are
        /// disposed. Each field is nulled after use, so a second call skips work that is already
        /// done.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error("Dispose");
            if (zone1 != null)
            {
                zone1.DisposeAll(type);
                zone1 = null;
            }

            if (zone2 != null)
            {
                zone2.DisposeAll(type);
                zone2 = null;
            }

            if (zone3 != null)
            {
                zone3.DisposeAll(type);
                zone3 = null;
            }

            if (zone4 != null)
            {
                zone4.DisposeAll(type);
                zone4 = null;
            }

            if (zone5 != null)
            {
                zone5.DisposeAll(type);
                zone5 = null;
            }

            // The column fields are passed by ref, which lets the helper reassign them.
            EraseUtil.DisposeAndErase(ref leftZone);
            EraseUtil.DisposeAndErase(ref rightZone);
            // The list is cleared only after the zones have been disposed through their own
            // fields, so it never holds the only reference to a live zone.
            if (zoneList != null)
            {
                zoneList.Clear();
                zoneList = null;
            }
            // The base is disposed last, after all child layouts owned by this class have been
            // handled.
            base.Dispose(type);
        }
    }
}
