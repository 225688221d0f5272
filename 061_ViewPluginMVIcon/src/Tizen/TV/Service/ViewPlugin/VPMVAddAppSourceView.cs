/*
 * Builds a multi-view preview tile: a 16 by 16 image tile with a small add icon in its lower-right
 * corner, centred in an 18 by 26 unit view. Create builds the widgets, nests them in AddLayouts,
 * fills the image from the entity's UI JSON, and then hands the outer layout to the view; Update
 * repeats only the JSON step. The entity ID decides whether the icon is drawn as the tile's main
 * image or as its background plane. Focus changes go to both the tile and the add icon, and
 * Destroy clears focus before disposing each widget.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.UIFW;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using FluxView = Tizen.TV.FLUX.FluxView;

using Newtonsoft.Json.Linq;

using ViewPluginMVIcon.Utils;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This ViewPlugin is used to display icon style Preview in MultiView.
    /// @Required Item : focused_icon, unfocused_icon, title, subtitle
    /// </summary>
    internal class VPMVAddAppSourceView : VPTileView
    {
        public static readonly string CLASS_ID = "MVAddPreview";
        public static readonly string DOXYGEN = @"This ViewPlugin is used to display icon style Preview in MultiView.
@Required Item : focused_icon, unfocused_icon, title, subtitle
";

        private string CLASS_NAME { get; set; } = "MVAddPreview";

        private Layout mainLayout;
        private Layout frameLayout;
        private Layout infoTrayLayout;
        private ImageTileBasic imageTile;
        private ImageBox mainImage;
        private InfoTray addIcon;
        private JObject uiJson;

        /// <summary>
        /// Resource URLs for the add icon; CreateInfoTray appends the one icon path and assigns
        /// this list to the icon.
        /// </summary>
        private List<string> addIconResourceList = new List<string>();

        /// <summary>
        /// Entities whose ID contains this substring take the apps path, which draws the icon as
        /// the background plane instead of the main image.
        /// </summary>
        private const string MULTIVIEW_APPS_TILE = "s/multiscreen.apps.layer.tile";

        public VPMVAddAppSourceView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Error("Create VPMVAddAppSourceView");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Error($"VPMVAddAppSourceView Alloc : {instanceId} {CLASS_ID}");
            return new VPMVAddAppSourceView(parent, CLASS_ID, instanceId);
        }

        public override void Destroy()
        {
            FSLogger.Error($"Destroy {ClassID} - {InstanceID}");
            // Clears focus on the tile and the add icon first; KillFocusAll dereferences both, so
            // this must run before they are disposed.
            OnUnfocused(false, true);

            // Children are disposed before the layouts that hold them. mainImage is an element
            // taken from imageTile and stays null if only the apps path ever ran.
            EraseUtil.DisposeAndErase(ref addIcon);
            EraseUtil.DisposeAndErase(ref mainImage);
            EraseUtil.DisposeAndErase(ref imageTile);
            EraseUtil.DisposeAndErase(ref infoTrayLayout);
            EraseUtil.DisposeAndErase(ref frameLayout);
            EraseUtil.DisposeAndErase(ref mainLayout);

            base.Destroy();
        }

        public override string Doxygen() { return DOXYGEN; }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Error($"Create VPMVAddAppSourceView : {entity.ID}");

            // The base call comes first because every later step works on MyFluxView.
            base.Create(myView, entity);

            MyFluxView.UnitSize = new UnitSize(18, 26);

            // Order matters: AddLayouts needs all four widgets built, UpdateViewByEntityData needs
            // imageTile, and the outer layout is added to the view only once it is filled.
            CreateMainLayout();
            CreateFrameLayout();
            CreateImageTile();
            CreateInfoTrayLayout();
            CreateInfoTray();
            AddLayouts();

            UpdateViewByEntityData(entity);

            MyFluxView.Add(mainLayout);
        }

        private void CreateMainLayout()
        {
            FSLogger.Info("CreateMainLayout");
            mainLayout = new Layout(LayoutTypes.HorizontalBox);
            mainLayout.Name = "MainLayout";
            // Padding of 1 on each side leaves 18 - 1 - 1 = 16 units of width, which is exactly
            // the 16-unit frame it holds.
            mainLayout.UnitSize = new UnitSize(18, 26);
            mainLayout.LayoutParam.Align = Aligns.Center;
            mainLayout.LayoutParam.Padding.Left = 1;
            mainLayout.LayoutParam.Padding.Right = 1;
        }

        private void CreateFrameLayout()
        {
            FSLogger.Info("CreateFrameLayout");
            // Holds both the image tile and the info-tray layout, and all three share the 16 by 16
            // size.
            frameLayout = new Layout(LayoutTypes.Frame);
            frameLayout.Name = "FrameLayout";
            frameLayout.UnitSize = new UnitSize(16, 16);
        }

        private void CreateImageTile()
        {
            imageTile = new ImageTileBasic("C_ImageTileBasic_03");
            imageTile.Name = "ImageTile";
            imageTile.Focusable = true;
            imageTile.UnitSize = new UnitSize(16, 16);
            imageTile.ThemeBackgroundColorPreset = "CP_Plane110";
            imageTile.InputEnabler["Touch"] = false;
            imageTile.InputEnabler["Tap"] = false; // block EvasObject's touch event
        }

        private void CreateInfoTrayLayout()
        {
            FSLogger.Info("CreateInfoTrayLayout");
            infoTrayLayout = new Layout(LayoutTypes.VerticalBox);
            infoTrayLayout.Name = "InfoTrayLayout";
            infoTrayLayout.UnitSize = new UnitSize(16, 16);
            // Right-bottom alignment in this 16 by 16 box puts the 4 by 4 add icon in the
            // lower-right corner of the tile.
            infoTrayLayout.LayoutParam.Align = Aligns.RightBottom;
        }

        private void CreateInfoTray()
        {
            FSLogger.Info("CreateInfoTray");
            addIcon = new InfoTray("C_InfoTray_01");
            addIcon.Name = "InfoTray";
            addIcon.UnitSize = new UnitSize(4, 4);
            // The add icon is a PNG on Tizen Lite and an SVG otherwise, resolved within the
            // multiscreen app's resources.
            addIconResourceList.Add(ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, $"{Resource.ADD_VIEW_IMG}{(FSSystemProperty.IsTizenLite ? ".png" : ".svg")}"));
            addIcon.ResourceUrlList = addIconResourceList;
        }

        private void AddLayouts()
        {
            FSLogger.Info("AddLayouts");
            infoTrayLayout.Add(addIcon);
            frameLayout.Add(imageTile);
            frameLayout.Add(infoTrayLayout);
            mainLayout.Add(frameLayout);
            mainLayout.UpdateLayout();
        }

        public override void Update(Entity entity)
        {
            FSLogger.Error("Update");
            base.Update(entity);
            UpdateViewByEntityData(entity);
        }

        public override void UpdateAttribute(JObject json)
        {
            FSLogger.Error("UpdateAttribute");
            base.UpdateAttribute(json);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            // The children gain focus before the base handler runs; OnUnfocused mirrors this by
            // killing focus before its base call.
            SetFocusAll();
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            KillFocusAll();
            base.OnUnfocused(selected, notifyEvent);
        }

        private void SetFocusAll()
        {
            FSLogger.Error("SetFocusAll");
            imageTile.SetFocus();
            addIcon.SetFocus();
        }

        private void KillFocusAll()
        {
            FSLogger.Error("KillFocusAll");
            imageTile.KillFocus();
            addIcon.KillFocus();
        }

        public override UnitSize UnfocusedUnitSize()
        {
            FSLogger.Info(String.Format("UnfocusedUnitSize Width:[{0}], Height:[{1}]",
                                            MyFluxView.UnitSize.Width,
                                            MyFluxView.UnitSize.Height));

            // Returns the size set in Create, 18 by 26, unless something else changes
            // MyFluxView.UnitSize; focus does not resize it here.
            return MyFluxView.UnitSize;
        }

        private void UpdateViewByEntityData(Entity entity)
        {
            FSLogger.Error("UpdateViewByEntityData");
            // A null entity leaves the current images as they are.
            if (null == entity)
            {
                FSLogger.Error("Entity is null");
                return;
            }

            // The parsed JSON is kept in uiJson because SetAppsResourceURL reads the icon from it
            // again; a missing unfocused_icon key gives a null URL.
            uiJson = JObject.Parse(entity.CurrentElement?.UIJson);

            var resourceURL = uiJson["unfocused_icon"]?.ToString();

            // Example: an ID containing s/multiscreen.apps.layer.tile takes the apps path, and any
            // other ID takes the default path.
            if (entity.ID.Contains(MULTIVIEW_APPS_TILE))
            {
                SetAppsResourceURL(resourceURL);
            }
            else
            {
                SetDefaultResourceURL(resourceURL);
            }
        }

        private void SetDefaultResourceURL(string resourceURL)
        {
            // Each path clears the slot the other one fills, so moving an entity between the two
            // through Update leaves no stale image.
            var background = imageTile.GetElement("Background") as UIPlate;
            if(null != background)
            {
                background.PlaneImageResourceURL = null;
            }

            imageTile.MainImageResourceURL = resourceURL;
            var mainImageTemp = imageTile.GetElement("MainImage") as ImageBox;

            if (null != mainImageTemp)
            {
                // mainImage is fetched again from the tile on each call, then sized to the full
                // tile and masked with the app-icon mask.
                mainImage = mainImageTemp;
                mainImage.UnitSize = new UnitSize(16, 16);
                mainImage.AlphaMaskUrl = ResourceUtility.GetResourcePath(Config.MULTISCREEN_APPID, Resource.APPICON_MASKING);
            }
        }

        private void SetAppsResourceURL(string resourceURL)
        {
            // Clears the main image, the mirror of the default path clearing the background plane.
            imageTile.MainImageResourceURL = null;

            var background = imageTile.GetElement("Background") as UIPlate;
            if (null != background)
            {
                background.PlaneImageResourceURL = uiJson["unfocused_icon"]?.ToString();
            }
        }

        #region Life Cycle

        /// <summary>
        /// Hide and Show only log; they do not call the base class.
        /// </summary>
        public override void Hide()
        {
            FSLogger.Error($"Hide {ClassID} - {InstanceID} ");
        }

        public override void Show()
        {
            FSLogger.Error($"Show {ClassID} - {InstanceID}");
        }

        public override void OnSelected()
        {
            base.OnSelected();

            FSLogger.Error($"OnSelected {ClassID} - {InstanceID} ");
        }

        #endregion
    }
}
