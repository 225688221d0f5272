/*
 * Shows the multi-view preset tiles as a layer component. The constructor installs one background
 * element and a control whose list builds child IDs from the shared MVPresetDataControl data. Run
 * initializes that data singleton and subscribes to its events, to menu-language changes, to BPI
 * events and, on the home sidebar only, to Bixby. OnExit terminates the data and removes the same
 * subscriptions. Data events go through FSEventManager.Send and rebuild or refresh the children,
 * while image downloads and a five-minute timer ask each preset tile to update if changed.
 */
using CompMultiScreen.CompMultiScreen.Control;
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public class CompMultiScreenPresetLayer : Component, IConfigStrListener, IBixbyHandler, OnBPIListener
    {

        private const string bixbyItemName = "MultiViewPreview";

        /// <summary>
        /// Minimum number of whole minutes between timer-driven tile refreshes in OnBPIEvent.
        /// </summary>
        private const int UPDATE_TIME_PERIOD = 5;

        private string bixbyActionIdOpen = "tvLauncher.Open";

        private string bixbyActionIdClose = "tvLauncher.Close";

        /// <summary>
        /// Time of the last timer-driven refresh; it starts at construction, so the first timer
        /// refresh can happen only UPDATE_TIME_PERIOD minutes after the component is created.
        /// </summary>
        private DateTime updateTime = DateTime.Now;

        public static readonly string CLASS_ID = "d/multiscreen.preset.layer";

        public CompMultiScreenPresetLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Error("[MVP] Construct CompMultiScreenPresetLayer");

            // The layer has a single element, which also becomes the current element.
            Elements = new Element[] { new CompMultiScreenPresetLayerElement(this) };
            CurrentElement = Elements[0];
            // The control pairs this component with the list whose GetItems supplies the child
            // component IDs.
            m_control = new ComponentControl(this, new CompMultiScreenPresetLayerList());
        }

        public override void Run(int syncCount = 0)
        {
            FSLogger.Error("[MVP] Run");
            base.Run(syncCount);
            // The preset data is initialized after the base run and before the event handlers are
            // attached below.
            Singleton<MVPresetDataControl>.GetInstance().Initialize();
            RegisterCallback();
        }

        public override void OnExit()
        {
            FSLogger.Error("[MVP] OnExit");
            base.OnExit();
            UnregisterCallback();
        }

        private void RegisterCallback()
        {
            FSLogger.Error("[MVP] RegisterCallback");
            // The Bixby handlers are registered under the same home-sidebar condition that
            // UnregisterCallback checks, so registrations and removals stay paired.
            if (Common.IsHomeSidebar)
            {
                Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemName, this);
                Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemName, this);
            }
            Singleton<MVPresetDataControl>.GetInstance().OnCompleteToLoadCacheData += OnCompleteToLoadCacheDataEvent;
            Singleton<MVPresetDataControl>.GetInstance().OnCompleteToGetData += OnCompleteToGetDataEvent;
            Singleton<MVPresetDataControl>.GetInstance().OnCompleteToDownloadImage += OnCompleteToDownloadImageEvent;
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.MenuLanguage, this);
            BPIFactory.GetInstance().RegisterEvent(this);
        }

        private void UnregisterCallback()
        {
            FSLogger.Error("[MVP] UnregisterCallback");
            if (Common.IsHomeSidebar)
            {
                Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemName);
                Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemName);
            }
            // Preset data is terminated before its completion handlers are detached.
            Singleton<MVPresetDataControl>.GetInstance().Terminate();
            Singleton<MVPresetDataControl>.GetInstance().OnCompleteToLoadCacheData -= OnCompleteToLoadCacheDataEvent;
            Singleton<MVPresetDataControl>.GetInstance().OnCompleteToGetData -= OnCompleteToGetDataEvent;
            Singleton<MVPresetDataControl>.GetInstance().OnCompleteToDownloadImage -= OnCompleteToDownloadImageEvent;
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.MenuLanguage, this);
            BPIFactory.GetInstance().UnregisterEvent(this);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreenPresetLayer(parent, instanceId);
        }

        /// <summary>
        /// The handler body is posted through FSEventManager.Send; ReloadChild rebuilds the
        /// children from the list before UpdateAll refreshes them.
        /// </summary>
        private void OnCompleteToLoadCacheDataEvent() {
            FSEventManager.Send(delegate
            {
                FSLogger.Error("[MVP] OnCompleteToLoadCacheDataEvent");
                ReloadChild();
                UpdateAll();
            });
        }

        /// <summary>
        /// Unlike the cache-load event, a failed fetch leaves the current children untouched.
        /// </summary>
        private void OnCompleteToGetDataEvent(bool success) {
            FSEventManager.Send(delegate
            {
                FSLogger.Error(String.Format("[MVP] OnCompleteToGetDataEvent Success:[{0}]", success));
                if(success) {
                    ReloadChild();
                    UpdateAll();
                }
            });
        }

        /// <summary>
        /// The downloaded URL is passed to every preset tile child; children that are not
        /// CompMultiScreenPresetTile, such as the fixed first list entry, are skipped by the
        /// as-cast.
        /// </summary>
        private void OnCompleteToDownloadImageEvent(string srcUrl) {
            FSEventManager.Send(delegate
            {
                FSLogger.Error("[MVP] OnCompleteToDownloadImageEvent srcUrl:" + srcUrl);
                foreach (Component child in this.ChildAll().OrEmptyIfNull())
                {
                    CompMultiScreenPresetTile comtile = child as CompMultiScreenPresetTile;
                    if (comtile != null){
                        comtile.UpdateIfChanged(srcUrl);
                    }
                }
            });
        }

        /// <summary>
        /// The key and value are used only for logging, since this listener is registered only for
        /// MenuLanguage.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Error("[MVP] OnChange MenuLanguage key:[" + key.ToString() + "] changedValue:[" + changedValue + "]");
            Tizen.Tv.App.QuareMex.Components.MultiScreen.Text.TextResources.Resources.Culture = global::System.Globalization.CultureInfo.CurrentCulture;
            // The re-requested cache completes through OnCompleteToLoadCacheDataEvent, which
            // reloads the children with the new culture's text.
            Singleton<MVPresetDataControl>.GetInstance().RequestMVPresetDataCache();
        }

        /// <summary>
        /// Only requests whose item equals bixbyItemName are handled; "open" selects matching
        /// children, "close" does nothing, and any other action is only logged.
        /// </summary>
        public void OnBixbyAction(BixbyActionRequestEventArgs param)
        {
            string item = param.Parameters.GetItem<string>("item");
            string action = param.Parameters.GetItem<string>("action");
            string multiViewPreset = param.Parameters.GetItem<string>("multiViewPreset");
            FSLogger.Error("[MVP] item:" + item + " action:" + action + " multiViewPreset:" + multiViewPreset);
            switch (item)
            {
                case bixbyItemName:
                    switch (action)
                    {
                        case "open":
                            if (ChildAll() != null)
                            {
                                foreach (var component in ChildAll())
                                {
                                    FSLogger.Debug("[MVP] OnSelected conponent.InstanceID:[" + component.InstanceID + "] multiViewPreset:[" + multiViewPreset + "]");
                                    // Every child whose instance ID equals the requested preset is
                                    // selected; if none matches, the request has no effect.
                                    if (component.InstanceID == multiViewPreset)
                                    {
                                        component.OnSelected(component.CurrentElement);
                                    }
                                }
                            }
                            break;
                        case "close":
                            break;
                        default:
                            FSLogger.Debug("[MVP] invalid bixby parameters action:" + action);
                            break;
                    }
                    break;
                default:

                    break;
            }
        }

        public void OnBPIEvent(BPIEvent e) {
            // Only the per-second timer event is handled; all other BPI events are ignored.
            if(e == BPIEvent.ON_TIMER_SECOND) {
                FSEventManager.Send(delegate
                {
                    FSLogger.Error("[MVP] OnBPIEvent");
                    // The cast truncates whole minutes: 4 min 59 s gives 4, so there is no
                    // refresh, while 5 min 1 s gives 5, which triggers one.
                    uint timeDiff = (uint)DateTime.Now.Subtract(updateTime).TotalMinutes;
                    FSLogger.Error(String.Format("[MVP] timeDiff:[{0}mins]",  timeDiff));
                    if (timeDiff >= UPDATE_TIME_PERIOD)
                    {
                        foreach (Component component in this.ChildAll().OrEmptyIfNull())
                        {
                            CompMultiScreenPresetTile comtile = component as CompMultiScreenPresetTile;
                            if (comtile != null)
                            {
                                comtile.UpdateIfChanged();
                            }
                        }
                        // The timestamp is reset only after a refresh, so tiles are refreshed at
                        // most once per period.
                        updateTime = DateTime.Now;
                    }
                });
            }
        }
    }
}
