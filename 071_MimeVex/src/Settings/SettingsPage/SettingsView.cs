/*
 * Shows a full-screen settings screen on its own top layer and removes it again when Back is
 * pressed. The constructor picks the tab to open, then Init sets up notifications, builds the
 * layout and starts two asynchronous view-model queries. InitLayout fills a "VTab" template with a
 * header, a tab component and its skin, then focuses the chosen tab and speaks an entry
 * announcement. Pressing Back takes the layer off the window, disposes the view and hands focus
 * back to the main screen.
 */
using RendaVan.Common;
using SmartThingsAppResources.TextResources;
using RendaVan.SettingsViewModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using System.Collections.Generic;
using MimeVex.Settings.SettingsTemplate;
using MimeVex.Settings.Utility;
using ZenlaLix.Common;
using System.Text;
using MimeVex.ExtraService;
using RendaVan.Config;
using ZenlaLix.Enum;
using MimeVex.Utility;
using System;
using Tizen.Applications;

namespace MimeVex.Settings.SettingsPage
{
    class SettingsView
    {
        private readonly TizenSynchronizationContext context;
        /// <summary>
        /// Touch-consuming layer that holds the whole screen; it stays on the window until Back is
        /// pressed.
        /// </summary>
        Layer loadingLayer;
        public Template mainTemplate;
        private SettingsHeader settingsHeader;
        private SettingsTab settingsTab;

        private SettingsTabTitle tabToLaunch;
        public bool IsDisposed
        {
            get { return disposedValue; }
        }

        /// <summary>
        /// Starts as true, so a new instance counts as not shown; Init sets it to false and
        /// Dispose(bool) sets it back to true.
        /// </summary>
        private bool disposedValue = true;
        /// <summary>
        /// Holds the header and the tab so that Dispose(bool) releases them together.
        /// </summary>
        readonly DisposeBag disposeBag = new DisposeBag();
        public SettingsView(SettingsTabTitle tabToLaunch, View caller, TizenSynchronizationContext context)
        {
            this.context = context;

            // When PNSkipped is true, the requested tab is ignored and the push notification tab
            // opens instead.
            if (PPConfig.Instance.Data.PNSkipped == false)
            {
                this.tabToLaunch = tabToLaunch;
            }
            else
            {
                this.tabToLaunch = SettingsTabTitle.Push_notification;
            }

            Init();
        }

        private void Init()
        {
            // Init runs only from the constructor, and the field starts true, so this early return
            // is not reached on a new instance.
            if (IsDisposed == false)
            {
                Logger.Info("Already Settings Exists");
                return;
            }
            disposedValue = false;
            NotificationManager.Instance.Initialize();
            InitLayout();
            SettingsViewModel.GetInstance().GetFavoriteMigrationStatusAsync();
            SettingsViewModel.GetInstance().GetWifiLockerUserSettingAsync();
        }

        public void InitLayout()
        {
            Logger.Start();
            loadingLayer = new Layer()
            {
                Name = "Settings"
            };

            loadingLayer.SetTouchConsumed(true);
            Window.Instance.AddLayer(loadingLayer);
            loadingLayer.RaiseToTop();
            Window.Instance.SetTransparency(false);
            mainTemplate = new Template(loadingLayer, "VTab");
            settingsHeader = new SettingsHeader(context);
            disposeBag.Add(settingsHeader);
            settingsTab = new SettingsTab(tabToLaunch, context, mainTemplate.GetAreaLayout("SKIN"));
            // Must follow creation of settingsTab, because the announcement reads the tab's child
            // count.
            TTSPlayForSettingsEnter();
            disposeBag.Add(settingsTab);


            settingsTab.Tab.KeyEvent += OnKeyEvent;
            settingsTab.Tab.UpdateLayout();
            FocusManager.Instance.SetCurrentFocusView(settingsTab.Tab);

            mainTemplate.TopAreaContent = new List<ComponentBase>
            {
                settingsHeader.Header
            };

            mainTemplate.BodyAreaContent = new List<ComponentBase>
            {
                settingsTab.Tab
            };

            mainTemplate.SkinAreaContent = new List<ComponentBase>
            {
				settingsTab.Layout_1_2
            };
            // The area contents are assigned first and applied together by this call; only then is
            // the launch tab shown and focused.
            mainTemplate.Update();
            settingsTab.ShowAndFocusTab(tabToLaunch);
            Logger.Info("Current Tab selected " + tabToLaunch);
        }

        private void TTSPlayForSettingsEnter()
        {
            StringBuilder sb = new StringBuilder();
            // If the resource string is null, the ?. makes Append add nothing, so the speech is
            // only the count, for example "5 items" for five children.
            sb.Append(Resources.COM_SID_MIX_SETTINGS?.Replace("{0}",SettingsUtil.GetSTNameText())).Append(settingsTab.Tab.ChildCount.ToString()).Append(" ").Append("items");
            TtsService.Instance.Play(sb.ToString());
            Logger.Info("TTS On SettingsEnter => " + sb.ToString());
        }
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();

            Key.StateType state = e.Key.State;
            KeyCommand keyCommand = e.Key.KeyPressedName.GetKeyCommand();
            Logger.Info(String.Format("keystate:{0}, keycommand:{1}", state, keyCommand));
            // Only a Back key press is handled; key releases and all other keys return false so
            // other handlers still get them.
            if (state == Key.StateType.Down && keyCommand == KeyCommand.BACK)
            {
                //To hide Settings View
                loadingLayer.SetTouchConsumed(false);
                Window.Instance.RemoveLayer(loadingLayer);
                Dispose();
                // With no current view, the focus search moves downward on the main screen, where
                // the debug message says it reaches the settings button.
                var v = STCustomFocusAlgorithm.Instance.GetNextFocusableView(null, null, View.FocusDirection.Down);
                FocusManager.Instance.SetCurrentFocusView(v);
                Logger.Debug("Disposed and Set Focus on Settings Button on Main View");
                return true;
            }
            return false;
        }
        public void Dispose()
        {
            Logger.Start();
            // Runs on every call, while the guarded Dispose(bool) below releases the template and
            // bag only once.
            NotificationManager.Instance.Dispose();
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    mainTemplate?.Dispose();
                    disposeBag.Dispose();
                }
                disposedValue = true;
            }
        }
    }
}
