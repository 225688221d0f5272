/*
 * Builds and drives a three-tab screen (favorites, devices, automations) whose tab row swaps the
 * content layout shown as the last child of a root layout. A lazily created shared instance is
 * handed out and is rebuilt once it has been disposed. Construction creates the three tab layouts,
 * wires the tab row and starts on the devices tab. The devices layout's map-load and drawing
 * events each run once: the first starts delayed init of every tab, and the second launches a
 * plugin app five seconds later. Tab selection fades in new content and speaks the tab name, and
 * left/right key presses hand focus to the current tab's first card.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RendaVan.Common;
using MimeVex.ExtraService;
using ZenlaLix.Enum;
using MimeVex.Scene3DMap;
using ZenlaLix.Common;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.STLayout;
using MimeVex.Style;
using MimeVex.Utility;
using static Tizen.TV.FLUX.Component.Tab;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STTemplate
{
    public class STTab : IDisposable
    {
        /// <summary>
        /// Shared instance holder, replaced by a new one when it is null or its instance has been
        /// disposed.
        /// </summary>
        private static Lazy<STTab> instance = null;
        private Tizen.TV.FLUX.Component.Tab tab;
        private Layout layout_1_2;
        private Layout rootLayout;

        private List<ITabLayout> tabViews = new List<ITabLayout>();
        /// <summary>
        /// Starts as Devices to match the item Init marks selected, so ShowTab(Devices) does
        /// nothing until another tab has been shown.
        /// </summary>
        private TabTitle currentTab = TabTitle.Devices;
        private bool disposedValue;
        /// <summary>
        /// Set by the background preload task so the plugin app is launched at most once per
        /// instance.
        /// </summary>
        private bool isPluginPreloaded;

        private readonly DisposeBag disposeBag = new DisposeBag();
        private const int unitPositionY = 16;

        private DevicesTabLayout devicesTabLayout;
        private FavoriteTabLayout favoriteTabLayout;
        private AutomationsTabLayout automationsTabLayout;

        public Tizen.TV.FLUX.Component.Tab Tab => tab;
        public Layout Layout_1_2 => layout_1_2;
        public TabTitle CurrentTab => currentTab;

        public SideBar Sidebar;

        /// <summary>
        /// Init does not use rootLayout, so assigning it afterwards is fine, but LoadTab needs it
        /// before any tab switch.
        /// </summary>
        public STTab(TizenSynchronizationContext context, Layout root)
        {
            Init(context);
            rootLayout = root;
        }

        /// <summary>
        /// context and root are only used when a new instance is built. A later call passing a
        /// different root still gets the instance bound to the first root, until that instance is
        /// disposed.
        /// </summary>
        public static STTab GetInstance(TizenSynchronizationContext context, Layout root = null)
        {
            if (instance == null || instance.Value.disposedValue == true)
            {
                Logger.Info("STTab is disposed. Create new STTab.");
                instance = new Lazy<STTab>(() =>
                {
                    return new STTab(context, root);
                });
            }

            return instance.Value;
        }

        public void Dispose()
        {
            Logger.Start();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Init(TizenSynchronizationContext context)
        {
            Logger.Start();

            // The bag owns the three layouts, so disposing this object disposes them too.
            favoriteTabLayout = new FavoriteTabLayout(context);
            devicesTabLayout = new DevicesTabLayout(context);
            automationsTabLayout = new AutomationsTabLayout(context);

            disposeBag.Add(favoriteTabLayout);
            disposeBag.Add(devicesTabLayout);
            disposeBag.Add(automationsTabLayout);

            tab = new Tizen.TV.FLUX.Component.Tab("P_TabH_03", "C_TextTileSingleLine_04") 
            { 
                Name = "tab", 
                UnitSize = Style.Tab.TabSize,
                UnitPositionY = unitPositionY, 
                TabItemSize = Style.Tab.ItemSize, 
                LayoutParam = new FluxLayoutParam() 
                { 
                    WidthResizePolicy = Style.Tab.WidthResizePolicy, 
                    HeightResizePolicy = Style.Tab.HeightResizePolicy 
                },
                EnablePropagateState = false
            };

            // The order must match the DataList order below and GetTabIndex. Tab events index
            // tabViews directly, so 0 is Favorites, 1 is Devices and 2 is Automations.
            tabViews.Add(favoriteTabLayout);
            tabViews.Add(devicesTabLayout);
            tabViews.Add(automationsTabLayout);

            // Both handlers unsubscribe themselves, so each runs only once per instance.
            devicesTabLayout.MapLoadFinished += OnMapLoadFinished;
            devicesTabLayout.DrawingFinished += OnDrawingFinished;

            Sidebar = devicesTabLayout.SideBar;

            tab.DataList = new List<TabItemData>
            {
                // Favorites
                new TabItemData(null, "", "C_TextTileSingleLine_01")
                {
                    MainTextString = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_HEADER_FAVORITES_ABB2,
                    ResourceURL = GlobalImageResourceManager.GetImageResourcePath("st_tab_icon_favorite.svg"),
                    ThemeIconOverlayColorPreset = "CP_Info1100"
                },

                // Devices
                new TabItemData(null, "", "C_TextTileSingleLine_01")
                {
                    MainTextString = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_HEADER_DEVICES,
                    ResourceURL = GlobalImageResourceManager.GetImageResourcePath("st_tab_icon_device.svg"),
                    ThemeIconOverlayColorPreset = "CP_Info1100"
                },

                // Automations
                new TabItemData(null, "", "C_TextTileSingleLine_01")
                {
                    MainTextString = SmartThingsAppResources.TextResources.Resources.WDS_SAC_TMBODY_AUTOMATIONS,
                    ResourceURL = GlobalImageResourceManager.GetImageResourcePath("st_tab_icon_automation.svg"),
                    ThemeIconOverlayColorPreset = "CP_Info1100"
                }
            };

            // Devices content starts selected. It is exposed through Layout_1_2 rather than added
            // to the root here, and the row item is marked Selected after UpdateLayout has built
            // the items.
            int index = TabTitle.Devices.GetTabIndex();
            layout_1_2 = tabViews[index].Layout;
            tabViews[index].IsSelected = true;

            tab.TabEvent += OnTabEvent;
            tab.KeyEvent += OnKeyEvent;
            tab.EnableFocusOutIndexKeeping(1);
            tab.UpdateLayout();
            tab.SetItemState(index, "Selected", true);

            // The tab row's first item view is registered as a fixed view for the custom focus
            // algorithm and as the target that the 3D map focus moves up to.
            var contentCardFirst = tab.FindChildByName("Item0-1");
            STCustomFocusAlgorithm.Instance.AddConstViews(ConstViewItem.TabLayout1, contentCardFirst);
            Scene3DFocusAlgorithm.Instance.UpFocusableUI = contentCardFirst;
        }

        /// <summary>
        /// Fires when the devices map has loaded, so the other tabs' heavier init is deferred until
        /// then.
        /// </summary>
        private void OnMapLoadFinished(object sender, EventArgs e)
        {
            Logger.Info("START DELAYED INIT FOR ALL OTHER TABS");
            StartDelayedTabLayoutsInit();
            devicesTabLayout.MapLoadFinished -= OnMapLoadFinished;
        }

        private void StartDelayedTabLayoutsInit()
        {
            Logger.Start();

            devicesTabLayout.StartDelayedInit();
            favoriteTabLayout.StartDelayedInit();
            automationsTabLayout.StartDelayedInit();
        }

        private void OnDrawingFinished(object sender, EventArgs e)
        {
            Logger.Start();
            Logger.Info("Drawing Finished !!! Now you can see cards!!");
            PluginAppPreloading();
            devicesTabLayout.DrawingFinished -= OnDrawingFinished;
        }

        /// <summary>
        /// Runs on the thread pool after a 5000 ms delay. If the instance has been disposed by
        /// then, nothing is launched, and the flag skips a second launch.
        /// </summary>
        private void PluginAppPreloading()
        {
            Logger.Start();
            Task.Run(async () =>
            {
                await Task.Delay(5000);

                Logger.Info("Prealoading after delay");

                if (this.disposedValue == true)
                {
                    Logger.Error("ThingsController is disposed.");
                    return;
                }

                if (this.isPluginPreloaded == true)
                {
                    Logger.Info("Plugin is already preloaded.");
                }
                else
                {
                    CommonUtility.LaunchPluginApp(new Dictionary<string, string> { { "cmd_type", "launch" } });
                    Logger.Info("Plugin app is launched.");
                    this.isPluginPreloaded = true;
                }
            });
        }

        /// <summary>
        /// Unlike ShowTab, this reloads even when the tab is already current, which rebuilds and
        /// scrolls its content.
        /// </summary>
        public void RefreshTab()
        {
            LoadTab(this.currentTab);
        }

        public void ShowTab(TabTitle tabTitle)
        {
            Logger.Start();
            if (this.currentTab == tabTitle)
            {
                return;
            }

            LoadTab(tabTitle);
        }

        /// <summary>
        /// Only moves focus in the tab row and does not call LoadTab itself. For the Map3D type, it
        /// also asks the devices layout to show its 3D map.
        /// </summary>
        public void ShowAndFocusTab(TabTitle tabTitle, DeviceComponentType deviceTabType = DeviceComponentType.DeviceList)
        {
            Logger.Info($"state: current [{this.currentTab}] to [{tabTitle}]");

            this.tab.SetFocusTo(tabTitle.GetTabIndex());
            if (deviceTabType == DeviceComponentType.Map3D)
            {
                devicesTabLayout.Show3DMap();
            }
        }

        /// <summary>
        /// Records entering or leaving the devices tab for stay-time tracking, then scrolls the
        /// target to the top before swapping it in.
        /// </summary>
        private void LoadTab(TabTitle tabTitle)
        {
            Logger.Start();
            if (tabTitle == TabTitle.Devices)
            {
                DeviceViewStayTime.GetInstance().EnterDeviceTab();
            }
            else
            {
                DeviceViewStayTime.GetInstance().ExitDeviceTab();
            }

            tabViews[tabTitle.GetTabIndex()].ScrollToTop();
            this.currentTab = tabTitle;
            // The tab content is the root's last child (header, tab row, content), as the settings
            // tab finds its page.
            var childView = rootLayout.GetChildAt(rootLayout.ChildCount - 1);
            var index = tabTitle.GetTabIndex();
            var tranFadeout = new FluxAnimation(100);
            tranFadeout.AnimateTo(childView, "Opacity", 0f);
            tranFadeout.Play();

            rootLayout.Remove(childView);

            // Zero opacity before adding, so the 150 ms animation fades the new content in from
            // invisible instead of flashing it.
            tabViews[index].Layout.Opacity = 0.0f;
            rootLayout.Add(tabViews[index].Layout);

            var tran = new FluxAnimation(150);
            tran.AnimateTo(tabViews[index].Layout, "Opacity", 1f);
            tran.Play();

            // Exactly one layout is left flagged as selected, the one now shown.
            tabViews.ForEach(tab => tab.IsSelected = false);
            tabViews[index].IsSelected = true;
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// e.index holds the lost index first and the gained index second. For example, moving from
        /// Devices to Automations gives [1, 2], so index 2 maps to Automations, is shown and
        /// spoken.
        /// </summary>
        private void OnTabEvent(object sender, TabEventArgs e)
        {
            Logger.Info("Application version : " + Tizen.Applications.Application.Current.Version + ".");

            int focusLostedIndex = e.index[0];
            int focusGainedIndex = e.index[1];

            Logger.Info($"EventType : {e.EventType}, Focus lost : {focusLostedIndex}, Focus gain : {focusGainedIndex}");

            if (e.EventType == EventTypes.ON_TAB_INDEX_SELECTED_EVENT)
            { 
                // Guards the three valid indices. StartDelayedInit is called on every selection,
                // so a tab picked before the map finishes loading still gets initialised.
                if (focusGainedIndex >= 0 && focusGainedIndex < 3)
                {
                    tabViews[focusGainedIndex].StartDelayedInit();

                    tab.SetItemState(focusGainedIndex, "Selected", true);
                    ShowTab(focusGainedIndex.GetTabTitle());

                    // The ?? "" only covers a null resource string, because GetTTSText throws for
                    // a title outside the three cases.
                    TtsService.Instance.Play(GetTTSText(focusGainedIndex.GetTabTitle()) ?? "");
                }

                // Favorites scrolls its list back to the top every time it is selected, even when
                // it was already shown.
                if (focusGainedIndex == 0)
                {
                    if (tabViews[0] is FavoriteTabLayout favoriteTab)
                    {
                        favoriteTab.FavoriteTabList.ListView.ScrollToTop(true);
                    }
                }
            }
        }

        private string GetTTSText(TabTitle tabTitle)
        {
            switch (tabTitle)
            {
                case TabTitle.Favorites:
                    return SmartThingsAppResources.TextResources.Resources.DREAM_SAC_HEADER_FAVORITES_ABB2;
                case TabTitle.Devices:
                    return SmartThingsAppResources.TextResources.Resources.DREAM_SAC_HEADER_DEVICES;
                case TabTitle.Automations:
                    return SmartThingsAppResources.TextResources.Resources.WDS_SAC_TMBODY_AUTOMATIONS;
                default:
                    throw new ArgumentOutOfRangeException($"{tabTitle} is not valid tab index.");
            }
        }

        /// <summary>
        /// Returning true marks the key as consumed. Only a Left or Right key-down is handled, and
        /// it is consumed only when the current tab actually took focus.
        /// </summary>
        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Logger.Start();
            var keystate = e.Key.State;
            var keycommand = e.Key.KeyPressedName.GetKeyCommand();
            Logger.Info($"keystate : {keystate}, keycommand : {keycommand}");

            // LEFT, RIGHT MOVE FOCUS
            if ((keycommand == KeyCommand.Left ||           // Left
                 keycommand == KeyCommand.Right) &&         // Right
                keystate == Key.StateType.Down)             // Down
            {
                return MoveToFirstCard();
            }

            return false;
        }

        /// <summary>
        /// Each tab layout's DoAutomaticFocus result decides the return value. An unknown tab
        /// returns false, so the key passes on.
        /// </summary>
        private bool MoveToFirstCard()
        {
            Logger.Start();
            bool canMove;
            switch (this.currentTab)
            {
                case TabTitle.Favorites:
                    canMove = favoriteTabLayout.DoAutomaticFocus();
                    break;
                case TabTitle.Devices:
                    canMove = devicesTabLayout.DoAutomaticFocus();
                    break;
                case TabTitle.Automations:
                    canMove = automationsTabLayout.DoAutomaticFocus();
                    break;
                default:
                    canMove = false;
                    break;
            }

            return canMove;
        }

        /// <summary>
        /// Unsubscribes the tab row handlers and disposes the three layouts through the bag.
        /// Setting disposedValue makes GetInstance build a fresh instance and makes a pending
        /// preload task stop without launching.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    tab.KeyEvent -= OnKeyEvent;
                    tab.TabEvent -= OnTabEvent;
                    this.disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }
    }
}
