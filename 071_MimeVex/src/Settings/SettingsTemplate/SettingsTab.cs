/*
 * Builds the vertical settings tab bar and the content layout behind each tab, then swaps that
 * content as focus moves between tab items. Init fills two lists, tabItems and tabViews, in the
 * same order it adds items to the Tab, so one index names the same tab in all three. Which tabs
 * exist depends on the PNSkipped flag and on device support checks. Focus events from the Tab run
 * OnTabEvent, which calls ShowTab to replace the root layout's last child with the chosen layout
 * using a fade. Key events move focus into the shown tab's content and count a hidden key sequence
 * that opens a debug popup.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using SmartThingsAppResources.TextResources;
using TextResources = SmartThingsAppResources.TextResources;
using MimeVex.Settings.Style;
using MimeVex.Settings.SettingsLayout;
using MimeVex.Settings.Utility;
using View = Tizen.NUI.BaseComponents.View;
using System.Collections.Generic;
using RendaVan.Common;
using RendaVan.Config;
using Tizen.Applications;

namespace MimeVex.Settings.SettingsTemplate
{
    class SettingsTab : IDisposable
    {
        private bool disposedValue = false;
        /// <summary>
        /// ShowTab treats the last child of this layout as the shown tab's content and replaces
        /// that child.
        /// </summary>
        private Layout rootLayout = null;
        private Tab tab = null;
        /// <summary>
        /// Layout of the tab chosen at construction; Init sets it once and ShowTab does not update
        /// it.
        /// </summary>
        private Layout layout_1_2 = null;
        /// <summary>
        /// Title of the tab whose content is shown. It is set by the constructor and by ShowTab,
        /// and MoveToFirstCard and the key handling read it.
        /// </summary>
        private SettingsTabTitle currentTab = SettingsTabTitle.FIRST;
        public Tab Tab => tab;
        public Layout Layout_1_2 => layout_1_2;
        public SettingsTabTitle CurrentTab => currentTab;

        /// <summary>
        /// Lets the first focus event show its tab even when the focused title already equals
        /// currentTab. It is cleared after that first switch and set back to true by Dispose.
        /// </summary>
        private bool firstTimeFocused = true;

        /// <summary>
        /// Progress of the hidden key sequence in OnKeyEvent. It counts backward presses up to
        /// DEBUGMODE_PRESS_COUNT, then UP presses until it reaches twice that value.
        /// </summary>
        private int pressNotiButtonCount = 0;

        /// <summary>
        /// Kept parallel to tabViews: entry i holds the title and SettingsTabTitle of Tab item i
        /// and of tabViews[i].
        /// </summary>
        private readonly List<SettingsTabItem> tabItems = new List<SettingsTabItem>();
        private readonly List<ISettingsTabLayout> tabViews = new List<ISettingsTabLayout>();

        /// <summary>
        /// Typed references used by MoveToFirstCard and StartDelayedTabLayoutsInit; a field stays
        /// null when its tab is not created.
        /// </summary>
        FavoritesTabLayout favoritesTabLayout = null;
        NotificationTabLayout notificationTabLayout = null;
        SensorTabLayout sensorTabLayout = null;
        CalmTechTabLayout calmTechTabLayout = null;
        STHubTabLayout stHubTabLayout = null;
        GuideTabLayout guideTabLayout = null;

        /// <summary>
        /// Holds the Tab and every tab layout, so Dispose releases them together.
        /// </summary>
        readonly DisposeBag disposeBag = new DisposeBag();

        public SettingsTab(SettingsTabTitle currentTab, TizenSynchronizationContext context, Layout root)
        {
            this.currentTab = currentTab;
            this.rootLayout = root;
            Init(context);
        }

        private void Init(TizenSynchronizationContext context)
        {
            Logger.Start();
            // When PNSkipped is true, only the guide tab is built, in the else branch below.
            bool isLimited = PPConfig.Instance.Data.PNSkipped;

            tab = new Tab("P_TabV_01", "C_TextTileSingleLine_01")
            {
                Name = "SettingsTab",
                UnitSize = Style.SettingsTab.TabSize,
                TabItemSize = Style.SettingsTab.ItemSize,
                LayoutParam = new FluxLayoutParam()
                {
                    WidthResizePolicy = Style.SettingsTab.WidthResizePolicy,
                    HeightResizePolicy = Style.SettingsTab.HeightResizePolicy,
                },
                EnablePropagateState = false,
                NavigationKeyConsumeEnabled = false,
            };

            disposeBag.Add(Tab);
            // Tabs are added in a fixed order, with the sensor, auto onboarding and hub tabs added
            // only when their checks pass. For example, with no sensor support, a non-China set
            // and hub support, the items are FIRST, SECOND, FOURTH, FIFTH and LAST, so FOURTH sits
            // at index 2.
            if (!isLimited)
            {
                tabItems.Add(new SettingsTabItem() { Title = TextResources.Resources.DREAM_SAC_TMBODY_SYNC_FAVORITES, SettingsTabTitle = SettingsTabTitle.FIRST });
                favoritesTabLayout = new FavoritesTabLayout(context);
                tabViews.Add(favoritesTabLayout);

                tabItems.Add(new SettingsTabItem() { Title = TextResources.Resources.SID_VOICE_NOTIFICATION, SettingsTabTitle = SettingsTabTitle.SECOND });
                notificationTabLayout = new NotificationTabLayout(context);
                tabViews.Add(notificationTabLayout);

                if (CommonUtility.IsSensorSupport())
                {
                    tabItems.Add(new SettingsTabItem() { Title = TextResources.Resources.COM_TV_SID_GARVOTIX_SENSORS, SettingsTabTitle = SettingsTabTitle.THIRD });
                    sensorTabLayout = new SensorTabLayout(context);
                    tabViews.Add(sensorTabLayout);
                }

                if (CommonUtility.IsChinaSet() == false)
                {
                    tabItems.Add(new SettingsTabItem() { Title = TextResources.Resources.TV_SID_ST_CDEC_AUTO_DEVICE_ONBOARDING, SettingsTabTitle = SettingsTabTitle.FOURTH });
                    calmTechTabLayout = new CalmTechTabLayout(context);
                    tabViews.Add(calmTechTabLayout);
                }

                if (CommonUtility.IsIoTHubSupported())
                {
                    tabItems.Add(new SettingsTabItem() { Title = SettingsUtil.STHubText(), SettingsTabTitle = SettingsTabTitle.FIFTH });
                    stHubTabLayout = new STHubTabLayout(context);
                    tabViews.Add(stHubTabLayout);
                }

                tabItems.Add(new SettingsTabItem() { Title = TextResources.Resources.DREAM_SAC_BUTTON_HOW_TO_USE_13, SettingsTabTitle = SettingsTabTitle.LAST });
                guideTabLayout = new GuideTabLayout(context);
                tabViews.Add(guideTabLayout);

                // Every layout goes into the dispose bag before any item is added to the Tab.
                tabViews.ForEach(v =>
                {
                    disposeBag.Add(v);
                });

                // Items are added in tabItems order, which keeps the Tab's item indices equal to
                // the list indices that OnTabEvent uses.
                tabItems.ForEach(tabItem =>
                {
                    Tab.AddTabItem(new Tab.TabItemData(null, "", "C_TextTileSingleLine_01")
                    {
                        MainTextString = tabItem.Title,
                        ThemeIconOverlayColorPreset = ColorPreset.Info1100,
                    });
                });

                // The starting tab's layout is exposed through Layout_1_2, marked selected and
                // given its delayed init.
                layout_1_2 = tabViews[GetTabTitleIndex(CurrentTab)].Layout;
                tabViews[GetTabTitleIndex(CurrentTab)].IsSelected = true;
                tabViews[GetTabTitleIndex(CurrentTab)].StartDelayedInit();
                Tab.TabEvent += OnTabEvent;
                this.Tab.KeyEvent += this.OnKeyEvent;

                Tab.EnableFocusOutIndexKeeping(0);
                Tab.UpdateLayout();
                // Marks the starting item as selected in the tab bar itself, separately from the
                // layout's IsSelected flag.
                Tab.SetItemState(GetTabTitleIndex(CurrentTab), "Selected", true);
            }
            // Limited feature
            else
            {
                Logger.Info("Limited feature mode.");

                // Only the guide item and its layout are created, so each list holds a single
                // entry at index 0.
                tabItems.Add(new SettingsTabItem() { Title = TextResources.Resources.DREAM_SAC_BUTTON_HOW_TO_USE_13, SettingsTabTitle = SettingsTabTitle.LAST });

                guideTabLayout = new GuideTabLayout(context);
                tabViews.Add(guideTabLayout);

                tabViews.ForEach(v =>
                {
                    disposeBag.Add(v);
                });

                tabItems.ForEach(tabItem =>
                {
                    Tab.AddTabItem(new Tab.TabItemData(null, "", "C_TextTileSingleLine_01")
                    {
                        MainTextString = tabItem.Title,
                        ThemeIconOverlayColorPreset = ColorPreset.Info1100,
                    });
                });

                var index = GetTabTitleIndex(CurrentTab);
                layout_1_2 = tabViews[index].Layout;
                tabViews[index].IsSelected = true;
                tabViews[index].StartDelayedInit();
                Tab.TabEvent += OnTabEvent;
                this.Tab.KeyEvent += this.OnKeyEvent;

                Tab.EnableFocusOutIndexKeeping(0);
                Tab.UpdateLayout();
                Tab.SetItemState(index, "Selected", true);
            }
        }

        /// <summary>
        /// Starts delayed init on every layout that was created; the null-conditional calls skip
        /// tabs that were not built.
        /// </summary>
        private void StartDelayedTabLayoutsInit()
        {
            favoritesTabLayout?.StartDelayedInit();
            notificationTabLayout?.StartDelayedInit();
            sensorTabLayout?.StartDelayedInit();
            calmTechTabLayout?.StartDelayedInit();
            stHubTabLayout?.StartDelayedInit();
            guideTabLayout?.StartDelayedInit();
        }


        /// <summary>
        /// Find SettingsTabTitle -> index
        /// </summary>
        /// <param name="tabTitle"></param>
        /// <returns></returns>
        private int GetTabTitleIndex(SettingsTabTitle tabTitle)
        {
            // FindIndex returns the position of the first item with this title, or -1 when none
            // matches.
            int index = tabItems.FindIndex(item => item.SettingsTabTitle.Equals(tabTitle));
            Logger.Debug($"CurrentTab: {CurrentTab}, index: {index}");
            return index;
        }

        public void ShowTab(SettingsTabTitle tabTitle)
        {
            Logger.Start();

            // currentTab is set first because the index below is looked up from CurrentTab.
            currentTab = tabTitle;

            /*************** fadeOut previous tabLayout ************/
            View previousLayout = rootLayout.GetChildAt(rootLayout.ChildCount - 1);
            // The previous content is the root's last child. A fade-out of duration 100 is started
            // on it, and the child is then removed from the root right after Play is called.
            FluxAnimation fadeOutAnimation = new FluxAnimation(100);
            fadeOutAnimation.AnimateTo(previousLayout, "Opacity", 0.0f);
            fadeOutAnimation.Play();
            rootLayout.Remove(previousLayout);

            /*********** fadeIn current tabLayout *********/
            var index = GetTabTitleIndex(CurrentTab);
            // Opacity is set to 0 before the layout is added, so it enters the root hidden and
            // appears only through the fade-in of duration 150.
            tabViews[index].Layout.Opacity = 0.0f;

            rootLayout.Add(tabViews[index].Layout);

            FluxAnimation fadeInAnimation = new FluxAnimation(150);
            fadeInAnimation.AnimateTo(tabViews[index].Layout, "Opacity", 1.0f);
            fadeInAnimation.Play();

            /***************** isSelected **********/
            tabViews.ForEach(tab =>
            {
                // Every layout's selection is cleared here, so after the next step only the shown
                // tab's layout is selected.
                tab.IsSelected = false;
            });
            tabViews[index].IsSelected = true;

            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Runs delayed init and a relayout for the target tab, then moves Tab focus to its item.
        /// It does not change currentTab or the root's children itself.
        /// </summary>
        public void ShowAndFocusTab(SettingsTabTitle tabTitle)
        {
         
            Logger.Debug($"state: current [{CurrentTab}] to[{tabTitle}]");

            /*************** Initialize Focused index ************/
            tabViews[GetTabTitleIndex(tabTitle)].StartDelayedInit();

            /******************* Update SinglelineTab **********************/
            tabViews[GetTabTitleIndex(tabTitle)].Layout.UpdateLayout();
            rootLayout.UpdateLayout();
            this.Tab.SetFocusTo(GetTabTitleIndex(tabTitle));
        }



        /// <summary>
        /// Handles Tab events. index[0] is the item losing focus and index[1] the item gaining it;
        /// only item focus events whose gained index lies inside tabViews take effect.
        /// </summary>
        private void OnTabEvent(object sender, Tab.TabEventArgs e)
        {
            int itemIndex_lost = e.index[0];
            int itemIndex_get = e.index[1];
            Logger.Info($"EventType [{e.EventType}, Focus lost: {itemIndex_lost}, Focus gain: {itemIndex_get}  tabViews.Count: {tabViews.Count}");
            Logger.Info($"Sender [{sender.GetType()}]");


            if (e.EventType == Tab.EventTypes.ItemFocusedEventType)
            {
                if (0 <= itemIndex_get && itemIndex_get < tabViews.Count)
                {
                    // Delayed init is started on every created layout, and again on the focused
                    // one, before it may be shown.
                    StartDelayedTabLayoutsInit();
                    tabViews[itemIndex_get].StartDelayedInit();
                    Tab.SetItemState(itemIndex_get, "Selected", true);

                    #region blocked tab focus navigation 
                    // The switch happens only on the first focus or when focus lands on a
                    // different title, so refocusing the shown tab does not replay the fade or the
                    // speech.
                    if (firstTimeFocused || this.CurrentTab != tabItems[itemIndex_get].SettingsTabTitle)
                    {
                        ShowTab(tabItems[itemIndex_get].SettingsTabTitle);

                        // Speaks the tab name. The ?? only replaces null, since GetTTSText returns
                        // the string None for an unmatched title.
                        ExtraService.TtsService.Instance.Play(GetTTSText(tabItems[itemIndex_get].SettingsTabTitle) ?? "");

                        firstTimeFocused = false;
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Maps each title to the same text its tab item uses; titles with no case give the string
        /// None.
        /// </summary>
        private string GetTTSText(SettingsTabTitle tabTitle)
        {
            string retStr = "None";
            switch (tabTitle)
            {
                case SettingsTabTitle.FIRST:
                    retStr = TextResources.Resources.DREAM_SAC_TMBODY_SYNC_FAVORITES;
                    break;
                case SettingsTabTitle.SECOND:
                    retStr = TextResources.Resources.SID_VOICE_NOTIFICATION;
                    break;
                case SettingsTabTitle.THIRD:
                    retStr = TextResources.Resources.COM_TV_SID_GARVOTIX_SENSORS;
                    break;
                case SettingsTabTitle.FOURTH:
                    retStr = TextResources.Resources.TV_SID_ST_CDEC_AUTO_DEVICE_ONBOARDING;
                    break;
                case SettingsTabTitle.FIFTH:
                    retStr = SettingsUtil.STHubText();
                    break;
                case SettingsTabTitle.LAST:
                    retStr = TextResources.Resources.DREAM_SAC_BUTTON_HOW_TO_USE_13;
                    break;
                default:
                    break;
            }
            return retStr;
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();
            var keyEvent = e.Key.State;
            var command = e.Key.KeyPressedName.GetKeyCommand();

            Logger.Info($"keystate:{keyEvent}, keycommand:{command}");
            
            // Key-down presses navigate or advance the hidden sequence. On key-up only ENTER is
            // handled, and it resets the count.
            if (keyEvent == Key.StateType.Down)
            {
                var isRTL = System.Globalization.CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
                // DOWN in either direction, or forward in reading order (BACKWARD when
                // right-to-left, FORWARD otherwise), resets the count and moves focus into the
                // shown tab's content. MoveToFirstCard's result is returned as whether the key was
                // consumed.
                if ((isRTL && command == KeyCommand.BACKWARD || 
                    (!isRTL && command == KeyCommand.FORWARD || command == KeyCommand.DOWN)))
                {
                    pressNotiButtonCount = 0;
                    return MoveToFirstCard();
                }
                else if ((!isRTL && command == KeyCommand.BACKWARD) || (isRTL && command == KeyCommand.FORWARD))
                {
                    /// Exceptional action
                    if (GetTabTitleIndex(CurrentTab) == 0 && pressNotiButtonCount < SettingsConstant.DEBUGMODE_PRESS_COUNT)
                    {
                        // Counts backward presses on the first tab, capped at
                        // DEBUGMODE_PRESS_COUNT; the key is consumed whether or not it counts.
                        pressNotiButtonCount++;
                    }
                    return true;
                }
                else if (command == KeyCommand.UP)
                {
                    // UP is always consumed. It advances the count only on the first tab, and only
                    // after the backward phase has reached the constant.
                    if (GetTabTitleIndex(CurrentTab) == 0)
                    {
                        if (pressNotiButtonCount >= SettingsConstant.DEBUGMODE_PRESS_COUNT)
                        {
                            pressNotiButtonCount++;

                            // Worked example with a constant of 3: three backward presses bring
                            // the count to 3, then three UP presses bring it to 4, 5 and 6. Six
                            // equals 2 * 3, so the count resets and the debug popup opens on the
                            // source view.
                            if (pressNotiButtonCount == 2 * SettingsConstant.DEBUGMODE_PRESS_COUNT)
                            {
                                pressNotiButtonCount = 0;
                                /// Hidden button
                                var pop = new SettingsComponent.Popup.SettingsDebugPopup(source as View);
                                pop.Activate();
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    // Any other key pressed down restarts the hidden sequence from zero.
                    pressNotiButtonCount = 0;
                }
            }
            else if(keyEvent == Key.StateType.Up)
            {
                if(command == KeyCommand.ENTER)
                {
                    pressNotiButtonCount = 0;
                }
            }
            // Returning false marks the key as not consumed, so other handlers can still receive
            // it.
            return false;
        }

        /// <summary>
        /// Gives focus to the first card of the shown tab's layout through DoAutomaticFocus and
        /// returns its result. A title with no case returns false.
        /// </summary>
        private bool MoveToFirstCard()
        {
            Logger.Start();
            Logger.Info($"currentTab: {CurrentTab}");
            
            switch (CurrentTab)
            {
                case SettingsTabTitle.FIRST:
                    return favoritesTabLayout.DoAutomaticFocus();
                case SettingsTabTitle.SECOND:
                    return notificationTabLayout.DoAutomaticFocus();
                case SettingsTabTitle.THIRD:
                    return sensorTabLayout.DoAutomaticFocus();
                case SettingsTabTitle.FOURTH:
                    return calmTechTabLayout.DoAutomaticFocus();
                case SettingsTabTitle.FIFTH:
                    return stHubTabLayout.DoAutomaticFocus();
                case SettingsTabTitle.LAST:
                    return guideTabLayout.DoAutomaticFocus();
                default:
                    break;
            }

            return false;
        }

        #region IDisposable Support
        public void Dispose()
        {
            Logger.Start();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only once. The key and tab handlers are removed before the dispose bag releases the
        /// Tab and the layouts, and firstTimeFocused is reset to true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    firstTimeFocused = true;
                    this.Tab.KeyEvent -= this.OnKeyEvent;
                    Tab.TabEvent -= OnTabEvent;

                    disposeBag.Dispose();

                }
                disposedValue = true;
            }
        }
        #endregion
    }

    /// <summary>
    /// Title and SettingsTabTitle link a tab bar item to its layout in SettingsTab. ToString gives,
    /// for example, {Title:Tips, SettingsTabTitle: LAST ResourceUrl:} when ResourceUrl is null.
    /// </summary>
    public class SettingsTabItem
    {
        public string Title { get; set; }
        public string ResourceUrl { get; set; }
        public SettingsTabTitle SettingsTabTitle { get; set; }

        public override string ToString()
        {
            return $"{{Title:{Title}, SettingsTabTitle: {SettingsTabTitle} ResourceUrl:{ResourceUrl}}}";
        }
    }
}
