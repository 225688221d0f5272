/*
 * Builds a settings tab with an intro text and a vertical list of cards, each of which asks the
 * app with id org.tizen.emanual-app to open a page looked up from the card's name. The constructor
 * only stores the context; StartDelayedInit builds the view tree later, subscribing to window
 * resize first. The tree is a horizontal root holding a divider and a scroll view, with a vertical
 * area inside for the text and the card container. Which cards appear depends on device capability
 * checks. All cards are kept in manualItemList and share the same key, execute and focus handlers.
 * Dispose unsubscribes from resize and releases the views.
 */
using MimeVex.ExtraService;
using MimeVex.Settings.SettingsComponent.CustomCard;
using MimeVex.Settings.Style;
using MimeVex.Settings.Utility;
using RendaVan.Common;
using ZenlaLix.Common;
using SmartThingsAppResources.TextResources;
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.UIComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ScrollView;

namespace MimeVex.Settings.SettingsLayout
{
    internal class GuideTabLayout : IDisposable, ISettingsTabLayout
    {
        private readonly DisposeBag disposeBag = new DisposeBag();

        private Divider divider;

        private Layout layout;
        public Layout Layout => layout;

        private ScrollView scrollView;
        private ScrollItemLayout manualAreaLayout;
        private TextBox topmanualContent;
        private Layout manualTileContainerLayout;
        /// <summary>
        /// Null until UIInit runs, which is why OnWindowResized uses ?. here. Index 0 is read by
        /// CreateEManualLayout and DoAutomaticFocus, so at least one card must pass the filter in
        /// CreateManualTileContainerLayout, or those calls throw ArgumentOutOfRangeException.
        /// </summary>
        private List<SettingsListCard> manualItemList;
        private bool isSelected;
        public bool IsSelected { get => isSelected; set => isSelected = value; }

        private TizenSynchronizationContext context;
        public bool IsUiInited { get; set; } = false;

        public GuideTabLayout(TizenSynchronizationContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The flag is set only after both steps finish, so any later call does nothing. Init runs
        /// first so the resize handler is attached before the views exist.
        /// </summary>
        public void StartDelayedInit()
        {
            if (!IsUiInited)
            {
                Init();
                UIInit();
                IsUiInited = true;
            }
        }

        private void Init()
        {
            Logger.Start();
            Bind();
        }


        public void Bind()
        {
            Window.Instance.Resized += OnWindowResized;
        }

        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            Logger.Start();
            // In landscape a card keeps its own UnitSize (UseSizeSetting); in any other
            // orientation it fills its parent's width. CreatemanualItem applies the same rule to
            // new cards, so both places must change together.
            manualItemList?.ForEach(item => item.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.UseSizeSetting : ResizePolicyTypes.FillToParent);
            layout?.UpdateLayout();
        }

        private void UIInit()
        {
            Logger.Start();
            // Horizontal root with zero padding on every side; the divider and the scroll view are
            // placed in it in the order they are added.
            layout = SettingsUtil.GenerateLayout(LayoutTypes.Horizontal, 0, Aligns.HeaderCenter, new Padding()
            {
                All = 0
            }, 181, 119);

            layout.LayoutParam.WidthResizePolicy = Style.SettingsLayout.WidthResizePolicy;
            layout.LayoutParam.HeightResizePolicy = Style.SettingsLayout.HeightResizePolicy;
            // The order matters: the divider is added before the scroll view, so it comes first in
            // the row. The scroll view must exist before CreateEManualLayout adds to it, and
            // manualItemList must be created before any card is made, because CreatemanualItem
            // appends to it.
            AddDividertoLayout();
            CreateScroller();
            manualItemList = new List<SettingsListCard>();
            CreateEManualLayout();

            layout.UpdateLayout();
        }

        private void AddDividertoLayout()
        {
            divider = new Divider("I_DividerV_Shadow")
            {
                UnitSize = VDivider.Size,
            };
            divider.LayoutParam.WidthResizePolicy = VDivider.WidthResizePolicy;
            divider.LayoutParam.HeightResizePolicy = VDivider.HeightResizePolicy;
            layout.Add(divider);
        }

        private void CreateScroller()
        {
            scrollView = new ScrollView("C_ScrollViewV_01")
            {
                Name = "ScrollViewV_01"
            };
            scrollView.LayoutParam.ExpandWidthToUIArea = true;
            scrollView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExpandToChild;
            scrollView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout.Add(scrollView);
        }

        /// <summary>
        /// Public, but it depends on scrollView and manualItemList, which UIInit creates first.
        /// After the cards are built, the first card is scrolled into view without animation.
        /// </summary>
        public void CreateEManualLayout()
        {
            CreateManualLayout();
            CreateManualTileContainerLayout();
            scrollView.RequestChildOnScreen(manualItemList[0], false);
        }

        private void CreateManualLayout()
        {
            manualAreaLayout = new ScrollItemLayout(LayoutTypes.Vertical)
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.ExpandToChild,
                    HeightResizePolicy = ResizePolicyTypes.ExpandToParent,
                },
                ScrollType = ScrollItemLayout.ScrollTypes.FocusedElement,
            };
            // Padding is uneven: the left side is wider than the right and there is none at the
            // bottom.
            manualAreaLayout.LayoutParam.Padding = new Padding()
            {
                Left = 13,
                Top = 8,
                Right = 5,
                Bottom = 0
            };
            scrollView.Add(manualAreaLayout);
            CreateTopMainText();
        }

        private void CreateTopMainText()
        {
            Logger.Info("CreateTopMainText");
            // {0} is replaced with the text from GetSTNameText and {1} with the e-manual resource
            // string. If the resource is null, the ?. stops the whole Replace chain and the text
            // argument becomes null instead of throwing.
            topmanualContent = SettingsUtil.CreateTextBox("C_TextBoxMultiLine_01", "QuavilorOneUI_400", 100, 5,
                Resources.TV_SID_ST_MIX_CCJUL_TO_LEARN_MORE_VISIT?.Replace("{0}", SettingsUtil.GetSTNameText()).Replace("{1}", Resources.COM_TV_SID_E_MANUAL),
                Constant.T24, 3, HorizontalAlignment.Begin, VerticalAlignment.Top);
            topmanualContent.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
            topmanualContent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            manualAreaLayout.Add(topmanualContent);
        }

        private void CreateManualTileContainerLayout()
        {
            manualTileContainerLayout = SettingsUtil.GenerateLayout(LayoutTypes.Vertical, 1, Aligns.HeaderCenter, new Padding() { Top = 2 }, 100, 142);
            manualTileContainerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            manualTileContainerLayout.Name = "container";

            manualTileContainerLayout.BackgroundColor = Color.Transparent;

            // Cards are added in the order of the enum's underlying values. STHubFeatures is
            // skipped when IsChinaSet is true or the IoT hub is unsupported. TVSensor is skipped
            // without sensor support, and Bixby without voice-assistant support. Every other value
            // always gets a card.
            foreach (SettingsConstant.EManualGuideType index in Enum.GetValues(typeof(SettingsConstant.EManualGuideType)))

                if (!(index == SettingsConstant.EManualGuideType.STHubFeatures && (CommonUtility.IsChinaSet() || !CommonUtility.IsIoTHubSupported())) && (CommonUtility.IsSensorSupport() || (index != SettingsConstant.EManualGuideType.TVSensor)) && !(index == SettingsConstant.EManualGuideType.Bixby && !CommonUtility.IsVoiceAssistantSupported()))
                    manualTileContainerLayout.Add(CreatemanualItem(index));

            manualAreaLayout.Add(manualTileContainerLayout);
        }


        /// <summary>
        /// Name and MainText are both set to the same label. The handlers later use Name as the key
        /// into EManualMap, so the label string also decides which page opens.
        /// </summary>
        public SettingsListCard CreatemanualItem(SettingsConstant.EManualGuideType index)
        {
            var manualCard = new SettingsListCard("C_SettingsListCard_02")
            {
                Name = GetEmanualListItem(index),
                UnitSize = SettingsCard.Size,
                MainText = GetEmanualListItem(index),
            };
            manualCard.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.UseSizeSetting : ResizePolicyTypes.FillToParent;
            manualCard.SetOverFlowOption(4);

            // The arrow points the way the opening key does: left in right-to-left cultures, right
            // otherwise, matching the check in ManualItemKeyEvent.
            ImageBox icon = SettingsUtil.CreateImageBox(5, 5, CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? "st_device_move_arrow_left.svg" : "st_device_move_arrow_right.svg");
            icon.ThemeColor["OverlayColor"].ColorPreset = "CP_Info1100";

            manualCard.ComponentArea.Attach(icon, true);
            manualItemList.Add(manualCard);
            manualCard.KeyEvent += ManualItemKeyEvent;
            manualCard.Execute += ManualItemExecute;
            manualCard.FocusGained += ManualItemFocusGained;

            manualCard.UpdateLayout();
            return manualCard;
        }

        /// <summary>
        /// Maps each enum value to its label constant. Any value not listed becomes "Out of range",
        /// and that string is then used as both the card's text and its lookup key.
        /// </summary>
        private string GetEmanualListItem(SettingsConstant.EManualGuideType index)
        {
            string itemString = "";
            switch (index)
            {
                case SettingsConstant.EManualGuideType.UseSamAccount:
                    itemString += SettingsConstant.EmanualUseSmartThingsAccount;
                    break;
                case SettingsConstant.EManualGuideType.CheckSTPage:
                    itemString += SettingsConstant.EmanualCheckOutPage;
                    break;
                case SettingsConstant.EManualGuideType.STHubFeatures:
                    itemString += SettingsConstant.EmanualUseTheFeature;
                    break;
                case SettingsConstant.EManualGuideType.RegisterandManagethroughST:
                    itemString += SettingsConstant.EmanualRegisterManageDeviceViaST;
                    break;
                case SettingsConstant.EManualGuideType.TVSensor:
                    itemString += SettingsConstant.EmanualUseDeviceSensors;
                    break;
                case SettingsConstant.EManualGuideType.Bixby:
                    itemString += SettingsConstant.EmanualControlWithBixby;
                    break;
                case SettingsConstant.EManualGuideType.TVfromMobileSTApp:
                    itemString += SettingsConstant.EmanualControlFromMobileApp;
                    break;
                default:
                    itemString += "Out of range";
                    break;
            }
            return itemString;
        }

        private void ManualItemFocusGained(object sender, EventArgs e)
        {
            // Speaks the focused card's text. A sender that is not a SettingsListCard passes null
            // to Play.
            TtsService.Instance.Play((sender as SettingsListCard)?.MainText);
        }

        private bool ManualItemKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only key-down is handled. Key-up returns false, so it is not consumed.
            if (e.Key.State != Key.StateType.Down)
                return false;

            string key = e.Key.KeyPressedName;
            bool isRTL = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
            // Return, or the arrow pointing forward for the reading direction, opens the page.
            // true is returned even when no page is found, so the key is still consumed. All other
            // keys return false and pass on.
            if (key == "Return" ||
                (!isRTL && key == "Right") ||
                (isRTL && key == "Left"))
            {
                if (source is SettingsListCard item)
                {
                    // The TryGetValue call that fills value sits inside the log message, so
                    // removing this log line would also remove the lookup. A missing key leaves
                    // value null, and the request is sent only when the check below passes.
                    Logger.Info($"Dic Contains is {SettingsConstant.EManualMap.TryGetValue(item.Name, out string value)}");
                    if (!value.IsNullOrEmpty())
                    {
                        // The request carries a splash-screen option, this app's own id under the
                        // relocate key, and the page value as PAYLOAD.
                        AppControl appControl = new AppControl();
                        appControl.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                        appControl.ExtraData.Add("__K_RELOCATE_BELOW", Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId);
                        appControl.ExtraData.Add("PAYLOAD", value);
                        appControl.ApplicationId = "org.tizen.emanual-app";
                        CommonUtility.SendAppControlRequest(appControl);
                    }
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// Builds the same request as ManualItemKeyEvent for the execute event, so both paths need
        /// to be kept in step.
        /// </summary>
        private void ManualItemExecute(object sender, Component.ExecuteEventArgs e)
        {
            if (sender is SettingsListCard item)
            {
                Logger.Info($"Dic Contains is {SettingsConstant.EManualMap.TryGetValue(item.Name, out string value)}");
                if (!value.IsNullOrEmpty())
                {
                    AppControl appControl = new AppControl();
                    appControl.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                    appControl.ExtraData.Add("__K_RELOCATE_BELOW", Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId);
                    appControl.ExtraData.Add("PAYLOAD", value);
                    appControl.ApplicationId = "org.tizen.emanual-app";
                    CommonUtility.SendAppControlRequest(appControl);
                }
            }
        }

        /// <summary>
        /// Requires StartDelayedInit to have run and at least one card to exist. It focuses the
        /// first card, scrolls it into view and always reports that focus was set.
        /// </summary>
        public bool DoAutomaticFocus()
        {
            FocusManager.Instance.SetCurrentFocusView(manualItemList[0]);
            scrollView.RequestChildOnScreen(manualItemList[0], false);
            return true;
        }

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// The disposedValue flag turns repeat calls into no-ops. The resize handler is removed
        /// first, so it can no longer reach views that are being disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Window.Instance.Resized -= OnWindowResized;
                    SettingsUtil.DisposeAndErase(ref divider);
                    SettingsUtil.DisposeAndErase(ref layout);
                    SettingsUtil.DisposeAndErase(ref scrollView);
                    SettingsUtil.DisposeAndErase(ref manualAreaLayout);
                    SettingsUtil.DisposeAndErase(ref manualTileContainerLayout);
                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because all cleanup runs in the disposing branch.
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Support
    }
}
