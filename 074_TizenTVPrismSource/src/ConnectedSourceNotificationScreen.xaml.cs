/*
 * Builds a notification screen that lists detected input sources in a top area and shows either
 * action buttons or a guide in a bottom area. The constructor binds generated XAML components to
 * named fields, attaches the multi-source list, runs the overridable app-logic hook and then lays
 * out. Callers add source entries, which start a loading indicator in the list. Later calls find
 * those entries by source type to update them, hide them or stop their loading. The sources list
 * is the state these lookups share, and most public methods end with UpdateLayout so that each
 * change is laid out.
 */
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Xaml;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using TextResource = Com.Quavilor.TV.Wizard.Hotplug.Text.TextResource;
using System.Collections.Generic;

namespace Tizen.TV.Prism.Source
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectedSourceNotificationScreen :  RootLayout
    {
        public Layout topLayout, bottomLayout;
        private TextBox subtitle;
        /// <summary>
        /// Filled by AddSourceLayout. Lookups match on nSourceType and take the first match, so a
        /// later entry with a duplicate type can never be found.
        /// </summary>
        private List<SourceLayout> sources = new List<SourceLayout>();
        private Component_L_FlexV_66676ED0 loadingLayout = new Component_L_FlexV_66676ED0();
        private Component_L_FlexV_61FF674E multiHDMILayout = new Component_L_FlexV_61FF674E();
        public Layout_1_3_L_FlexV_4A9B38CD buttonLayout = new Layout_1_3_L_FlexV_4A9B38CD();
        private Layout_1_3_L_FlexV_B7456B7B pcGuideLayout = new Layout_1_3_L_FlexV_B7456B7B();

        public ConnectedSourceNotificationScreen(Tizen.NUI.Layer parent, LayoutTypes type, bool enableDefaultBackground) :
            base(parent, type, enableDefaultBackground)
        {
            // Initialize reads the generated component fields, so it must run after
            // InitializeComponent. UpdateLayout runs last so it measures the finished content.
            InitializeComponent();
            Initialize();
            SetProperties();
            InitializeAppLogic();
            UpdateLayout();
        }

        private void Initialize()
        {
            FSLogger.Info("page initialize");
            topLayout = _componentL_FlexV_585FF5F3;
            subtitle = _componentC_TextBoxMultiLine_01_28AE3D99;
            bottomLayout = _layout13L_FlexV_5C3BC221;
            // Starts with the generated loading and button components hidden until a Show method
            // is called.
            _componentL_FlexV_66676ED0?.Hide();
            _layout13L_FlexV_4A9B38CD?.Hide();
            sources?.Clear();
            topLayout?.Add(multiHDMILayout);
        }

        protected virtual void InitializeAppLogic()
        {
        }

        private void SetProperties()
        {
        }

        /// <summary>
        /// Fills the list with two fixed entries, starts loading only on the first and sets a fixed
        /// subtitle. These entries are not added to sources, so the lookup methods cannot reach
        /// them.
        /// </summary>
        public void ShowMultiHDMILayout()
        {
            if (multiHDMILayout != null)
            {
                SourceLayout item_OLTEL = new SourceLayout(13);
                SourceLayout item_SKBROAD = new SourceLayout(14);

                item_OLTEL.setItem(13,
                         "/usr/share/canalysis/Icon/Source/source_icon_ollehtv.png",
                        "Olleh",
                        1);

                item_SKBROAD.setItem(14,
                         "/usr/share/canalysis/Icon/Source/source_icon_skbroadband.png",
                        "SK Broadband",
                        1);

                multiHDMILayout.AddSourceItem(item_OLTEL.baseLayout);
                item_OLTEL.showLoading();
                multiHDMILayout.AddSourceItem(item_SKBROAD.baseLayout);
                subtitle.Text = "Olleh is successfully detected.\n Changing the source to Olleh��";
                topLayout.Add(multiHDMILayout);
            }
        }

        public void ShowButtons()
        {
            FSLogger.Info("ShowButtons();");
            // Buttons and the PC guide share the bottom area, so the guide is taken out before the
            // buttons are added.
            HidePCGuide();
            if (buttonLayout != null)
            {
                FSLogger.Info("buttonLayout is not null ");
                bottomLayout.Add(buttonLayout);
            }
            buttonLayout.Show();
        }

        public void SetSubtitle(string str)
        {
            if (subtitle != null)
            {
                subtitle.Text = str;
            }
            UpdateLayout();
        }

        public void ShowLoadingStatus()
        {
            FSLogger.Info("Show Loading Status");
            SetSubtitle(TextResource.Resources.TV_SID_SOURCE_CAN_EASILY_CONTORL_DETECTED_DEVICES_SMART_REMOTE);
            multiHDMILayout?.SetLoadingTitle(TextResource.Resources.TV_SID_OOBE_CAJUL_REMOTE_SCANNING_DEVICE);
            UpdateLayout();
        }

        public void HideLoadingStatus()
        {
            // An empty title clears the scanning text that ShowLoadingStatus set.
            multiHDMILayout?.SetLoadingTitle("");
            loadingLayout?.Hide();
            UpdateLayout();
            FSLogger.Info("HideLoadingStatus");
        }

        public void ShowPCGuide()
        {
            // Adds to the bottom area on each call. HidePCGuide both hides the guide and removes
            // it again.
            bottomLayout?.Add(pcGuideLayout);
            pcGuideLayout.Show();
            UpdateLayout();
            FSLogger.Info("ShowPCGuide");
        }

        public void HidePCGuide()
        {
            if (pcGuideLayout != null)
            {
                pcGuideLayout.Hide();
                bottomLayout?.Remove(pcGuideLayout);
            }
            FSLogger.Info("HidePCGuide");
        }

        public void AddSourceLayout(SourceLayout item)
        {
            // A null baseLayout is only logged. The item is still stored and passed to the list.
            if (item.baseLayout == null)
            {
                FSLogger.Error("item.baseLayout is null ;; ");
            }
            sources?.Add(item);
            if (multiHDMILayout != null)
            {
                multiHDMILayout.AddSourceItem(item.baseLayout);
                item.showLoading();
            }
            UpdateLayout();
            FSLogger.Info("Add Source Item done");
        }

        public void HideButtonLayout()
        {
            buttonLayout?.Hide();
            FSLogger.Info("HideButtonLayout");
        }

        public void DeleteSourceLayout(SourceLayout item)
        {
            // Matches by source type, not by reference, so any item with the same type deletes the
            // first stored entry. An unknown type returns without a layout pass.
            int itemIndex = sources.FindIndex(x => x.nSourceType == item.nSourceType);
            if (itemIndex == -1)
                return;

            // Only hides the view, which stays in the multi-source list. Only the tracking entry
            // is removed from sources.
            sources[itemIndex].baseLayout?.Hide();
            sources.RemoveAt(itemIndex);

            UpdateLayout();
            FSLogger.Info("Delete Source Item done");
        }

        public void StopLoadingAllSourceLayout()
        {
            // Reaches only entries added through AddSourceLayout, because those are the only ones
            // kept in sources.
            for (int i = 0; i < sources.Count; i++)
            {
                sources[i].baseLayout?.StopLoading();
            }
            UpdateLayout();
            FSLogger.Info("StopLoadingAllSourceLayout");
        }

        public void SetSourceLayout(int nSourceType, string iconPath, string sourceName, int nDeviceType)
        {
            FSLogger.Info("nSourceType : " + nSourceType + ", IconPath : " + iconPath + ", DeviceName : " + sourceName + ", nDeviceType : " + nDeviceType);
            // For example, after AddSourceLayout with an item whose nSourceType is 13, a call with
            // 13 re-fills that item. A type that was never added is logged and returns before
            // UpdateLayout.
            int itemIndex = sources.FindIndex(x => x.nSourceType == nSourceType);
            if (itemIndex == -1)
            {
                FSLogger.Info("There is no Item");
                return;
            }

            sources[itemIndex].setItem(nSourceType, iconPath, sourceName, nDeviceType);

            UpdateLayout();
            FSLogger.Info("SetSourceLayout");

        }
    }
}
