/*
 * Draws one square tile of the add/delete strip, working in one of two modes fixed by the SetData
 * overload used: add, whose picture comes from the focused_icon field of the entity's UI JSON, or
 * delete, whose picture is the entry's icon path. Gaining focus puts the mode's small icon over
 * the picture and losing focus removes it. Selection, whether by the strip's Return key through
 * OnItemSelected or by the Execute event, and speech are both routed by the stored mode to the add
 * or delete handler with that mode's data.
 */
using System;
using MSView.Models.MVLayout;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.NUI;
using Newtonsoft.Json.Linq;
using MSView.Controls.AddView;
using MSView.Models.CoBAComponent;
using MSView.Utils;
using Tizen.TV.UIFW.UIConfig;
using MSView.Controls.Voice;

namespace MSView.Views.AddView
{
    internal partial class AddDeleteScreenView : ImageTileBasic
    {
        /// <summary>
        /// Set by SetData; OnItemSelected and PlayTTS use it to choose which data field to pass on,
        /// and only the field for the current mode is filled by SetData.
        /// </summary>
        private AddDeleteScreenViewType addDeleteScreenViewType;

        private string resourceURL = null;

        private AddViewData addViewData = null;
        private DeleteViewData deleteViewData = null;

        private ImageBox icon = null;

        private Layout iconLayout = null;
        /// <summary>
        /// Add or delete overlay icon chosen by SetData; it is put on the image box only while the
        /// tile has focus.
        /// </summary>
        private string iconResourceUrl = null;

        public AddDeleteScreenView() : base("C_ImageTileBasic_03")
        {
            Init();
        }

        public void SetData(AddViewData data)
        {
            FSLogger.Error("SetData");

            // The entity's instance ID becomes the view name, while a delete tile is named after
            // its screen.
            Name = data.EntityData.Entity.InstanceID;

            iconResourceUrl = MVLayoutConfig.AddScreenIcon;
            addDeleteScreenViewType = AddDeleteScreenViewType.Add;
            addViewData = data;

            resourceURL = ExtractResourceURLFromUIJson(data.EntityData.Entity.CurrentElement.UIJson);

            SetContentImage();
        }

        public void SetData(DeleteViewData data)
        {
            Name = data.Screen.ToString();

            iconResourceUrl = MVLayoutConfig.DeleteScreenIcon;
            addDeleteScreenViewType = AddDeleteScreenViewType.Delete;
            deleteViewData = data;

            resourceURL = data.IconPath;

            SetContentImage();
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            FSLogger.Error("View OnFocusGained");
            ShowIconImage();
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            FSLogger.Error("View OnFocusLost");
            HideIconImage();
        }

        public void OnItemSelected()
        {
            if (addDeleteScreenViewType == AddDeleteScreenViewType.Add)
            {
                Singleton<AddScreenButtonControl>.GetInstance().OnAddButtonSelected(addViewData);
            }
            else if (addDeleteScreenViewType == AddDeleteScreenViewType.Delete)
            {
                Singleton<AddScreenButtonControl>.GetInstance().OnDeleteButtonSelected(deleteViewData);
            }
        }

        public void PlayTTS(bool isFirstEnter = false)
        {
            if (addDeleteScreenViewType == AddDeleteScreenViewType.Add)
            {
                Singleton<TTSControl>.GetInstance().NotifyAddScreenViewSelected(addViewData.EntityData, isFirstEnter);
            }
            else if (addDeleteScreenViewType == AddDeleteScreenViewType.Delete)
            {
                Singleton<TTSControl>.GetInstance().NotifyDeleteScreenViewSelected(deleteViewData.AppName);
            }
        }

        /// <summary>
        /// Returns the focused_icon value of the JSON, null when the key is absent, and an empty
        /// string when parsing throws; SetData uses the result as the tile's main image URL.
        /// </summary>
        private string ExtractResourceURLFromUIJson(string UIJson)
        {
            try
            {
                var jObject = JObject.Parse(UIJson);
                return jObject["focused_icon"]?.ToString();
            }
            catch (Exception e)
            {
                FSLogger.Error("fail to get ExtractResourceURLFromUIJson error = " + e.Message);
                return string.Empty;
            }
        }

        /// <summary>Builds the tile and listens for its focus and its selection.</summary>
        private void Init()
        {
            CreateUI();
            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;
            Execute += OnClick;
        }

        private void CreateImageTile()
        {
            Name = "ImageTile";
            Focusable = true;
            UnitSize = new UnitSize(9, 9);
            ThemeBackgroundColorPreset = "CP_Plane110";

            // Touch and tap input is enabled on the tile; OnClick turns its Execute event into a
            // selection.
            InputEnabler["Touch"] = true;
            InputEnabler["Tap"] = true;
        }

        private void OnClick(object sender, Component.ExecuteEventArgs e)
        {
            OnItemSelected();
        }

        private void CreateIconLayout()
        {
            iconLayout = new Layout(LayoutTypes.NONE);
            iconLayout.Name = "IconLayout";
            iconLayout.UnitSize = new UnitSize(9, 9);
            iconLayout.LayoutParam.Align = Aligns.Center;
        }

        private void CreateIcon()
        {
            icon = new ImageBox();
            icon.Name = "addIcon";
            icon.UnitSize = new UnitSize(3, 3);
        }

        private void CreateUI()
        {
            FSLogger.Error("$Create UI");
            CreateImageTile();
            CreateIconLayout();

            CreateIcon();

            AddLayouts();
        }

        /// <summary>
        /// The 3x3 icon is centered in a 9x9 layer the size of the tile, so the overlay sits in the
        /// middle of the picture.
        /// </summary>
        private void AddLayouts()
        {
            iconLayout.Add(icon);

            Add(iconLayout);
            UpdateLayout();
        }

        /// <summary>
        /// Clears the background plate image so only the content picture shows, then sizes the main
        /// image to the full 9x9 tile and masks it with the app icon mask.
        /// </summary>
        private void SetContentImage()
        {
            var element = GetElement("Background") as UIPlate;
            if (element != null)
            {
                element.PlaneImageResourceURL = null;
            }

            MainImageResourceURL = resourceURL;

            var test = GetElement("MainImage") as ImageBox;
            if (test != null)
            {
                test.UnitSize = new UnitSize(9, 9);
                test.AlphaMaskUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "appicon_masking/multiview_appicon_masking_448.png");
            }
        }

        private void ShowIconImage()
        {
            icon.ResourceUrl = iconResourceUrl;
            iconLayout.UpdateLayout();
        }

        private void HideIconImage()
        {
            icon.ResourceUrl = null;
            iconLayout.UpdateLayout();
        }
    }

    /// <summary>
    /// Wraps the entity an add tile is built from; the entity is set only by the constructor.
    /// </summary>
    internal class AddViewData
    {
        public EntityData EntityData { get; private set; }

        public AddViewData(EntityData entityData)
        {
            EntityData = entityData;
        }
    }
}
