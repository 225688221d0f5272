using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MimeVex.Settings.Utility;
using MimeVex.STComponent.Popups;
using RendaVan.Common;
using RendaVan.Config;
using RendaVan.Config.Data;
using RendaVan.Contract;
using RendaVan.Event;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.Sso;
using static MimeVex.STComponent.Popups.SmartThingsPNGuide;
using static RendaVan.Config.Data.PPConfigData;

namespace MimeVex.STPage
{
    /// <summary>
    /// Helper class for privacy and service policy guide.
    /// Helper class for "pp skip" state.
    /// </summary>
    internal class PPGuideHelper : IDisposable
    {
        private static Lazy<PPGuideHelper> instance;
        private readonly DisposeBag disposeBag = new DisposeBag();

        private TizenSynchronizationContext context;
        private readonly Subject<Event<(Dictionary<PPType, bool>, bool)>> ppAgreedInternal;
        private readonly Subject<Event> ppSkippedInternal;
        private readonly ReplaySubject<Event> ppAgreedEvent;
        private readonly ReplaySubject<Event> ppSkippedEvent;

        public IObservable<Event> PPAgreedEvent => ppAgreedEvent;
        public IObservable<Event> PPSkippedEvent => ppSkippedEvent;


        public static PPGuideHelper GetInstance(TizenSynchronizationContext context)
        {
            // A disposed instance is replaced on the next request, and the new one uses the
            // context passed in this call. While the instance is alive, later context arguments
            // are ignored.
            if (instance == null || instance.Value.disposedValue)
            {
                instance = new Lazy<PPGuideHelper>(() =>
                {
                    return new PPGuideHelper(context);
                });
            }
            return instance.Value;
        }

        private PPGuideHelper(TizenSynchronizationContext context)
        {
            this.context = context;
            NewThreadScheduler newThreadScheduler = new NewThreadScheduler();
            ppAgreedInternal = new Subject<Event<(Dictionary<PPType, bool>, bool)>>();
            ppSkippedInternal = new Subject<Event>();
            // Buffer size 1 replays the latest agreed or skipped signal to late subscribers, so a
            // page that subscribes after the decision still learns the outcome.
            ppAgreedEvent = new ReplaySubject<Event>(1);
            ppSkippedEvent = new ReplaySubject<Event>(1);

            disposeBag.Add(ppAgreedInternal);
            disposeBag.Add(ppSkippedInternal);
            disposeBag.Add(ppAgreedEvent);
            disposeBag.Add(ppSkippedEvent);

            // Agreement and skip handling run on a new thread, off the UI context that raised
            // them, because they save the config and await the notice manager.
            disposeBag.Add(ppAgreedInternal.ObserveOn(newThreadScheduler).Subscribe(PPAgreeStateChangedAsync));
            disposeBag.Add(ppSkippedInternal.ObserveOn(newThreadScheduler).Subscribe(PPSkipRequested));
        }

        /// <summary>
        /// Get pp agreed state for all available urls.
        /// </summary>
        /// <returns></returns>
        public bool IsPPAgreedFromConfig()
        {
            Logger.Start();
            PPManager manager = PPManager.GetInstance();
            DateTime currentDate = DateTime.Now;
            IEnumerable<(PPType pp, string url)> availableUrls = manager.GetAvailablePPUrls();
            if (availableUrls == null)
            {
                return false;
            }
            // This is an AND over the per-type results, so any notice not agreed by the current
            // date makes the result false. Aggregate without a seed throws when the sequence is
            // empty.
            return availableUrls.Select(tuple => manager.IsPPAgreedInConfig(tuple.pp, currentDate)).Aggregate((agreeState, next) => agreeState & next);
        }

        /// <summary>
        /// Check total pp agreed state and show guide popup.
        /// If any of pp agree state is not agreed, start pp process (check is needed to show guide popup).
        /// Otherwise terminate.
        /// </summary>
        /// <returns></returns>
        public async Task CheckPPAgreeStateAsync()
        {
            Logger.Start();
            await Task.Run(async () =>
            {
                // When the user skipped earlier, the skip flag routes startup straight to limited
                // mode without asking again. ShowPNPopup offers the notices again from there.
                if (!PPConfig.Instance.Data.PNSkipped)
                {
                    await ShowPNGuidePageAsync();
                }
                else
                {
                    Logger.Info("PN is skipped. Start app with limited feature mode.");
                    ppSkippedInternal.OnNext(null);
                }
            });
        }

        public void ShowPNPopup()
        {
            Logger.Start();
            // The notices can be re-offered only while the skip flag is set. The popup's close
            // handler raises agreement only when all notices are accepted.
            if (PPConfig.Instance.Data.PNSkipped)
            {
                var availablePPUrls = PPManager.GetInstance().GetAvailablePPUrls()?.Select(tuple => new PNData
                {
                    Type = tuple.ppType,
                    PPUrl = tuple.ppUrl
                })?.ToList();
                STPoliciesPopup popup = new STPoliciesPopup(FocusManager.Instance.GetCurrentFocusView(), SmartThingsPNType.Policies, availablePPUrls);
                popup.PoliciesPopupClosed += OnPoliciesPopupClosed;
                popup.Activate();
            }
            else
            {
                Logger.Error("Not in limited mode.");
            }
        }

        private void OnPoliciesPopupClosed(object sender, STComponent.Popups.PNGuide.PNEventArgs e)
        {
            Logger.Start();
            var states = e.AgreeStates;
            // This is an AND over all agree states, so true means every notice was agreed.
            // Aggregate without a seed throws on an empty dictionary.
            bool interrupted = states.Select(kv => kv.Value).Aggregate((agreeState, next) => agreeState & next);
            if (!interrupted)
            {
                Logger.Info("PP is not agreed. Close policy popup only.");
                return;
            }
            else
            {
                // The false second item records the ambient-display consent as not checked when
                // agreeing from limited mode, and the handler writes that value to config and
                // file.
                ppAgreedInternal.OnNext(new Event<(Dictionary<PPType, bool>, bool)>((states, false)));
            }
        }

        /// <summary>
        /// Open guide popup for privacy and service policy(pp).
        /// First check has pp guide popup launched within 2 weeks.
        /// Pp state or guide popup launching flag is needed to be checked.
        /// Guide popup is launched within two weeks, each pp state is changed to agreed state automatically again.
        /// First time to execute app, show guide popup always.
        /// </summary>
        /// <returns></returns>
        public async Task ShowPNGuidePageAsync()
        {
            Logger.Start();
            bool successed = await ShowPNGuidePageInternalAsync();
            if (!successed)
            {
                Logger.Info("Do not need show guide popup.");
                // Clearing the skip flag before raising the agreed event lets the next startup
                // check again instead of entering limited mode.
                PPConfig.Instance.Data.PNSkipped = false;
                PPConfig.Instance.Save();
                ppAgreedEvent.OnNext(null);
            }
        }
        /// <summary>
        /// Returns true only when the guide popup was posted to the UI context. False covers no
        /// signed-in user, no notice URLs, an unknown notice type, or nothing left to agree, and
        /// the caller then treats consent as complete.
        /// </summary>
        private async Task<bool> ShowPNGuidePageInternalAsync()
        {
            Logger.Start();
            string userName = Sso.GetLoginUid();
            if (userName.IsNullOrEmpty())
            {
                Logger.Info("User is not logined. Can't show pp guide popup.");
                return false;
            }
            PPConfigData configData = PPConfig.Instance.Data;
            var firstLaunching = !configData.IsUserExist(userName);
            Logger.Info($"First launching : {firstLaunching}");

            PPManager ppManager = PPManager.GetInstance();
            bool needShowGuidePopup = false;
            bool calmTechAgreed = false;

            var availableUrls = ppManager.GetAvailablePPUrls()?.Select(tuple => new PNData
                                {
                                    Type = tuple.ppType,
                                    PPUrl = tuple.ppUrl
                                })?.ToList();
            if (availableUrls == null)
            {
                Logger.Error("There is no pp urls. Can't show PP guide popup.");
                return false;
            }

            string country = VconfTool.GetCurrentCountryInfo();

            Logger.Info($"current country : {country}");
            // Outside "tr" and "cn", every available notice type is checked and the first one not
            // agreed triggers the guide. In those two countries only PPType.PP is checked.
            if (!country.Equals("tr") && !country.Equals("cn"))
            {
                foreach (var data in availableUrls)
                {
                    Logger.Info($"pp type : {data.Type} | pp url : {data.PPUrl}");
                    if (!await ppManager.IsPPAgreedAsync(data.Type))
                    {
                        Logger.Info("Need to show PN Guide popup.");
                        needShowGuidePopup = true;
                        break;
                    }
                    Logger.Info($"NeedSetPPAgreeAsync returns false. pp type : {data.Type}.");
                }
            }
            else
            {
                if (!await ppManager.IsPPAgreedAsync(PPType.PP))
                {
                    Logger.Info("Need to show PN Guide popup.");
                    needShowGuidePopup = true;
                }
                else
                {
                    Logger.Info($"NeedSetPPAgreeAsync returns false. pp type : {PPType.PP}.");
                }
            }


            SmartThingsPNType pnType = ppManager.GetPNType();
            if (pnType == SmartThingsPNType.Unknown)
            {
                Logger.Error("PN Type is Unknown. Can't show PP guide popup.");
                return false;
            }

            if (!needShowGuidePopup)
            {
                // Check calmtech agreed state
                if (firstLaunching && !configData.GetCurrentPPConfig().CalmTechAgree && !CommonUtility.IsChinaSet())
                {
                    calmTechAgreed = true;

                    pnType = SmartThingsPNType.None;
                    Logger.Warn("CalmTech is not agreed. Need to show PP guide popup.");
                }
                else
                {
                    Logger.Info(
                        $"Don't need to show PP guide popup. isFirstLaunching : {firstLaunching} | CalmTechAgree in config : {!configData.GetCurrentPPConfig().CalmTechAgree}");
                }
            }
            // The first-launch term is redundant here, because calmTechAgreed can only be set on a
            // first launch.
            if (needShowGuidePopup || (firstLaunching && calmTechAgreed))
            {
                // The popup is built on the UI synchronization context, since this method runs
                // from Task.Run. The method returns true before the popup is actually created.
                context.Post(_ =>
                {
                    Logger.Info("Open guide popup.");
                    SmartThingsPNGuide guidePopup = new SmartThingsPNGuide(pnType, availableUrls)
                    {
                        PPAgreeStateChanged = ppAgreedInternal,
                        PPSkipRequested = ppSkippedInternal
                    };
                    guidePopup.Create();
                }, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Because this is async void, an exception after the first await cannot be observed by the
        /// subject and is raised on the thread pool.
        /// </summary>
        private async void PPAgreeStateChangedAsync(Event<(Dictionary<PPType, bool>, bool)> e)
        {
            Logger.Start();
            Logger.Info("Guide popup closed.");
            bool calmTechChecked = e.Args.Item2;
            var agreeDic = e.Args.Item1;
            PPManager ppManager = PPManager.GetInstance();

            // Set calm technology agreed value
            SetCalmTechAgree(calmTechChecked);
            // The ambient-display choice is stored in config and in the calm-data file before any
            // notice agreement is set. A failure setting an agreement does not undo it.
            CalmTechFileUtils.WriteCalmData(calmTechChecked, false);

            string country = VconfTool.GetCurrentCountryInfo();

            Logger.Info("current country : " + country);

            if (!country.Equals("tr") && !country.Equals("cn"))
            {
                foreach (var kv in agreeDic)
                {
                    if (await ppManager.SetPPAgreeAsync(kv.Key, kv.Value))
                    {
                        Logger.Info($"Set pp agree state is success. type : {kv.Key} | agree : {kv.Value}");
                    }
                    else
                    {
                        Logger.Error($"pp agree state is failed. type : {kv.Key} | agree : {kv.Value}");
                    }
                }
            }
            else
            {
                // This indexer throws KeyNotFoundException when the popup result has no PPType.PP
                // entry.
                if (await ppManager.SetPPAgreeAsync(PPType.PP, agreeDic[PPType.PP]))
                {
                    Logger.Info($"Set pp agree state is success. type : {PPType.PP} | agree : {agreeDic[PPType.PP]}");
                }
                else
                {
                    Logger.Error($"pp agree state is failed. type : {PPType.PP} | agree : {agreeDic[PPType.PP]}");
                }
            }

            // The agreed event is decided from the user's answers, not from whether each
            // SetPPAgreeAsync call succeeded.
            if (IsPPAgreed(agreeDic))
            {
                PPConfig.Instance.Data.PNSkipped = false;
                PPConfig.Instance.Save();

                Logger.Info("All PP is agreed. Send PPAgreed event.");
                ppAgreedEvent.OnNext(null);
            }
            else
            {
                Logger.Warn("PP is not agreed.");
            }
        }

        /// <summary>
        /// Store calm tech agreed state.
        /// </summary>
        /// <param name="agree"></param>
        private void SetCalmTechAgree(bool agree)
        {
            Logger.Start();
            Logger.Info($"Calm tech agree : {agree}");
            PPConfig.Instance.Data.GetCurrentPPConfig().CalmTechAgree = agree;
            PPConfig.Instance.Save();
        }

        private bool IsPPAgreed(Dictionary<PPType, bool> ppAgree)
        {
            return ppAgree.Select(data => data.Value).Aggregate((agreeState, next) => agreeState & next);
        }

        private void PPSkipRequested(Event c)
        {
            Logger.Start();
            Logger.Info("User requests PP skip. Send PPSkipRequested");
            // The skip flag is saved before the event is sent, so subscribers and the next startup
            // see limited mode consistently.
            PPConfig.Instance.Data.PNSkipped = true;
            PPConfig.Instance.Save();

            ppSkippedEvent.OnNext(null);
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Disposing the bag completes nothing. It ends the subjects and the background
                    // subscriptions, so later OnNext calls on this instance may throw.
                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }

        private bool disposedValue;
        // 삭제 가능한 패턴을 올바르게 구현하기 위해 추가된 코드입니다.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
