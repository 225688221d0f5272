/*
 * Builds a saved-card preview that shows two app images, one as a full zone and one as a smaller
 * picture-in-picture zone inset in the same card. The constructor runs a fixed sequence. It
 * creates the root, content and PIP containers first and then both zones. Next it sizes the zones
 * and picks the background from the saved style. Last, it nests the zones into the containers. The
 * saved pipStyle decides which zone becomes the inset inside the corner-aligned PIP container, and
 * pipLocation decides that corner and the background artwork. SetAppImage later fills the zones
 * with icon URLs in zoneList order.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.CoBA.Common;

using Tizen.NUI;
using ViewPluginMVIcon.Control;
using ViewPluginMVIcon.Utils;
using Tizen.TV.UIFW.UIConfig;

namespace ViewPluginMVIcon.Template
{
    /// <summary>
    /// @defgroup MVPIPScreenVerticalLayoutClass
    /// @ingroup ViewPluginMVIconClass
    /// @{
    /// Implement the CardContainer for ScreenDesign 2zone PIP Card.
    /// </summary>
    /// <remarks>This class consist of 2zoneShape, 2zoneImage</remarks>
    internal class MVPIPScreenVerticalLayout : Layout
    {
        /// <summary>
        /// zone1 is zoneList[0] and zone2 is zoneList[1], because they are created and appended in
        /// that order; which of them is the inset depends on pipStyle.
        /// </summary>
        MVScreenLayout zone1;
        MVScreenLayout zone2;

        Layout contentsLayout;
        Layout pipLayout;

        List<MVScreenLayout> zoneList;

        public MVPIPScreenVerticalLayout(SavedCardStyle style) : base(LayoutTypes.LayoutFree)
        {
            FSLogger.Error("Construct MVPIPScreenVerticalLayout Style");

            zoneList = new List<MVScreenLayout>();

            CreateLayout();

            CreateContentsLayout();
            CreatePIPLayout(style);

            // The zones must exist before SetPropertyBySavedCardStyle, which sizes them without
            // null checks. The containers must exist before AddLayouts nests the zones into them.
            CreateZone1Layout();
            CreateZone2Layout();

            SetPropertyBySavedCardStyle(style);

            AddLayouts(style);
        }

        private void CreateLayout()
        {
            FSLogger.Info();
            Name = typeof(MVPIPScreenVerticalLayout).Name;
            // 7 * 2 + 4 and 7 * 3 + 5 give an 18 x 26 unit card; the content and PIP containers
            // use the same size, so both cover the whole card.
            UnitSize = new UnitSize(7 * 2 + 4, 7 * 3 + 5);
            LayoutParam.Align = Aligns.Center;
            LayoutParam.EnableRTL = false;
        }


        private void CreateContentsLayout()
        {
            FSLogger.Info("CreatCreateContentsLayoutePIPLayout");
            contentsLayout = new Layout(LayoutTypes.LayoutLinearVertical)
            {
                UnitSize = new UnitSize(7 * 2 + 4, 7 * 3 + 5),
                LayoutParam = {
                        Align = Aligns.Center,
                        EnableRTL = false
                }
            };

        }
        private void CreatePIPLayout(SavedCardStyle style)
        {
            FSLogger.Info();
            pipLayout = new Layout(LayoutTypes.LayoutFree)
            {
                UnitSize = new UnitSize(7 * 2 + 4, 7 * 3 + 5)
            };
            // Each corner aligns the PIP container there and adds one unit of padding on the two
            // sides that touch the card edge. For example, BottomRight pads Bottom and Right by 1.
            // An unknown location only logs and leaves the default alignment and padding.
            switch (style.pipLocation)
            {
                case SavedCardStyle.PIPLocation.TopLeft:
                    pipLayout.LayoutParam.Align = Aligns.TopLeft;
                    pipLayout.LayoutParam.Padding.Top = 1;
                    pipLayout.LayoutParam.Padding.Left = 1;
                    break;

                case SavedCardStyle.PIPLocation.BottomLeft:
                    pipLayout.LayoutParam.Align = Aligns.BottomLeft;
                    pipLayout.LayoutParam.Padding.Bottom = 1;
                    pipLayout.LayoutParam.Padding.Left = 1;
                    break;

                case SavedCardStyle.PIPLocation.BottomRight:
                    pipLayout.LayoutParam.Align = Aligns.BottomRight;
                    pipLayout.LayoutParam.Padding.Bottom = 1;
                    pipLayout.LayoutParam.Padding.Right = 1;
                    break;

                case SavedCardStyle.PIPLocation.TopRight:
                    pipLayout.LayoutParam.Align = Aligns.TopRight;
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
            FSLogger.Info();

            zone1 = new MVScreenLayout();
            zoneList.Add(zone1);
        }

        private void CreateZone2Layout()
        {
            FSLogger.Info();

            zone2 = new MVScreenLayout();
            zoneList.Add(zone2);
        }

        /// <summary>
        /// The inset zone gets a 10x7 layout holding a smaller 5x5 image, while the other zone gets
        /// a 7x7 layout with a 7x7 image. An unknown style logs and leaves every zone at its
        /// construction size.
        /// </summary>
        private void SetPropertyBySavedCardStyle(SavedCardStyle style)
        {
            FSLogger.Info();
            switch (style.pipStyle)
            {
                case SavedCardStyle.PIPStyle.Normal:
                    zone1.SetLayoutUnitSize(10, 7);
                    zone1.SetImageUnitSize(5, 5);
                    zone2.SetLayoutUnitSize(7, 7);
                    zone2.SetImageUnitSize(7, 7);
                    break;

                case SavedCardStyle.PIPStyle.Reverse:
                    zone1.SetLayoutUnitSize(7, 7);
                    zone1.SetImageUnitSize(7, 7);
                    zone2.SetLayoutUnitSize(10, 7);
                    zone2.SetImageUnitSize(5, 5);
                    break;

                default:
                    FSLogger.Error("pip style is invalid");
                    break;
            }

            // The background file is chosen per corner, with a .png suffix on Tizen Lite and .svg
            // otherwise; an unknown location logs and leaves BackgroundImage unset.
            switch (style.pipLocation)
            {
                case SavedCardStyle.PIPLocation.TopLeft:
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_2SCREENS_VERTICAL_PIP_LEFT_TOP + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;

                case SavedCardStyle.PIPLocation.BottomLeft:
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_2SCREENS_VERTICAL_PIP_LEFT_BOTTOM + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;

                case SavedCardStyle.PIPLocation.BottomRight:
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_2SCREENS_VERTICAL_PIP_RIGHT_BOTTOM + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;

                case SavedCardStyle.PIPLocation.TopRight:
                    BackgroundImage = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.SAVED_2SCREENS_VERTICAL_PIP_RIGHT_TOP + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                    break;

                default:
                    FSLogger.Error("pip location is invalid");
                    break;
            }
        }

        private void AddLayouts(SavedCardStyle style)
        {
            FSLogger.Info();
            Add(contentsLayout);
            // Normal places zone2 directly in the vertical contents layout and zone1 inside the
            // PIP container, which is itself added to the contents layout; Reverse swaps the
            // zones. With an unknown style, neither zone nor the PIP container is attached, so the
            // card shows only its background.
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
        /// Set the AppImgaePath
        /// </summary>
        /// <param name="saveData">2 app of saveData is saved</param>
        internal void SetAppImage(MMOSaveData saveData)
        {
            FSLogger.Info();
            // index counts only non-null items, so the items fill zoneList in order whatever the
            // gaps. For applist [null, A], the null is logged as Index:[0] and A goes to zone1.
            int index = 0;

            foreach (MMOSaveItem mmoItem in saveData.applist)
            {
                if (mmoItem == null)
                {
                    FSLogger.Error(string.Format("App in appList is null. Index:[{0}]", index));
                    continue;
                }

                FSLogger.Info("SetImage URL:[" + mmoItem.iconurl + "]");
                zoneList[index++].SetImage(mmoItem.iconurl);
            }
        }

        internal void DisposeAll(DisposeTypes type)
        {
            Dispose(type);
        }

        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error();
            // Children are disposed before base.Dispose. The null-conditional calls skip zones
            // that are already cleared, and the list and zone fields are nulled to drop references
            // to the disposed zones.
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
    /// @}
}
