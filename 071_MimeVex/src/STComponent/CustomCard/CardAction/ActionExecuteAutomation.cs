/*
 * Starts a SmartThings routine toggle or scene run from a card and shows the outcome on that card.
 * Each Invoke reads the id from the card's data context and refuses an id that already has a
 * pending request. It then starts the asynchronous view-model call on a new-thread scheduler, with
 * results delivered on the Tizen synchronization context. Pending subscriptions sit in one
 * dictionary keyed by id, and each is removed when its result arrives. Routine runs drive a shared
 * loading popup, while scene runs play progress, success or fail animations on the card.
 */
using MimeVex.STComponent.Popups;
using MimeVex.STComponent.ViewModels.Items;
using RendaVan.STViewModel;
using ZenlaLix.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Tizen.Applications;

namespace MimeVex.STComponent.CustomCard.CardAction
{
    internal class ActionExecuteAutomation : IDisposable
    {
        /// <summary>
        /// Result callbacks are observed on this context, so card and popup updates happen there
        /// and not on the scheduler thread.
        /// </summary>
        private TizenSynchronizationContext context;
        private InitLoading loading;

        private IScheduler scheduler = new NewThreadScheduler();
        /// <summary>
        /// One entry per id with an outstanding request, shared by routines and scenes; an entry
        /// lives from just after Subscribe until its result callback removes it.
        /// </summary>
        private Dictionary<string, IDisposable> requests = new Dictionary<string, IDisposable>();
        private bool disposedValue;

        public ActionExecuteAutomation(TizenSynchronizationContext context)
        {
            this.context = context;

            // One loading popup serves every routine request, so overlapping routine runs start
            // and stop the same instance.
            loading = new InitLoading(Style.Popup.BackgroundColor);
        }

        public void Invoke(STRoutineCard card)
        {
            if (card == null)
            {
                Logger.Error("try to execute routine with null");
                return;
            }

            // The handler and spinner are started before the id checks, so a duplicate request
            // returns with both still active; an invalid id stops both before returning.
            card.DataContext.PropertyChanged += OnPropertyChanged;
            loading.Start();

            var routineId = GetBindedId(card);
            if (routineId.IsNullOrEmpty())
            {
                Logger.Error("invalid routine data context");
                card.DataContext.PropertyChanged -= OnPropertyChanged;
                loading.Stop();
                return;
            }

            if (requests.ContainsKey(routineId))
            {
                Logger.Info($"request on execute toggle routine");
                return;
            }

            // Because of SubscribeOn and ObserveOn, the lambda below runs on the context thread
            // once the toggle task yields its bool.
            var request = SmartThingsViewModel.GetInstance().RoutineStateToggleAsync(routineId).ToObservable()
                .SubscribeOn(scheduler)
                .ObserveOn(context)
                .Subscribe(result =>
                {
                    // The card may have been rebound to another routine while the request ran. In
                    // that case nothing is applied to the card, but the entry is still removed so
                    // the old id can be retried.
                    if (GetBindedId(card) != routineId)
                    {
                        Logger.Info("context bind to card is changed");
                        requests.Remove(routineId);
                        loading.Stop();
                        return;
                    }

                    Logger.Info($"routine id:{routineId}, toggle state result:{result}");

                    // Only failure stops the spinner here; on success it keeps running until the
                    // view model reports an Enabled change through OnPropertyChanged.
                    if (result == false)
                    {
                        card.ForceEnable();
                        loading.Stop();
                        Logger.Error($"toggle request failed.");
                    }

                    // Disposing the finished subscription and dropping the entry lets the same id
                    // be invoked again.
                    if (requests.TryGetValue(routineId, out IDisposable disposable))
                    {
                        disposable.Dispose();
                        requests.Remove(routineId);
                    }
                });

            requests.Add(routineId, request);
        }

        /// <summary>
        /// A change to any other property, or a sender that is not a RoutineItemViewModel, leaves
        /// the spinner running; the null-conditional call covers events that arrive after Dispose
        /// cleared the popup.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((sender is RoutineItemViewModel) && (e.PropertyName == "Enabled"))
            {
                loading?.Stop();
            }
        }

        public void Invoke(STSceneCard card)
        {
            if (card == null)
            {
                Logger.Error("try to execute scene with null");
                return;
            }

            // Unlike the routine path, no handler or spinner has been started yet, so invalid or
            // duplicate ids just return.
            var sceneId = GetBindedId(card);
            if (sceneId.IsNullOrEmpty())
            {
                Logger.Error("invalid scene data context");
                return;
            }

            if (requests.ContainsKey(sceneId))
            {
                Logger.Info($"request on execute");
                return;
            }

            Logger.Info("executing scene action  [" + sceneId + "]");
            var request = SmartThingsViewModel.GetInstance().SceneMainActionRequestAsync(sceneId).ToObservable()
                .SubscribeOn(scheduler)
                .ObserveOn(context)
                .Subscribe(result =>
                {
                    if (GetBindedId(card) != sceneId)
                    {
                        Logger.Info("context bind to card is changed");
                        requests.Remove(sceneId);
                        return;
                    }

                    if (result == true)
                    {
                        card.PlayActionAnimation("success");
                    }
                    else
                    {
                        card.PlayActionAnimation("fail");
                        // The localized text may be null, and then null is passed to Show;
                        // otherwise its {0} placeholder gets the scene name, or an empty string
                        // when the view model has none.
                        ToastPopup.Instance.Show(SmartThingsAppResources.TextResources.Resources.TV_SID_SMARTTHINGS_MIX_RAN_BUT_SOME_DONNOT_WORK?.Replace("{0}", GetBindedName(card)));
                    }

                    if (requests.TryGetValue(sceneId, out IDisposable disposable))
                    {
                        disposable.Dispose();
                        requests.Remove(sceneId);
                    }
                });

            requests.Add(sceneId, request);
            // Played after the request is registered; the success or fail animation from the
            // callback replaces it.
            card.PlayActionAnimation("progress");
        }

        /// <summary>
        /// Turns every unusable case (other card type, unexpected data context, empty id) into
        /// string.Empty, so callers need one IsNullOrEmpty test and the result callbacks can
        /// compare ids directly.
        /// </summary>
        private static string GetBindedId(STRoundedCard card)
        {
            if (card is STSceneCard sceneCard)
            {
                return (sceneCard.DataContext is SceneViewModel sceneViewModel && !sceneViewModel.SceneId.IsNullOrEmpty()) ?
                       sceneViewModel.SceneId : string.Empty;
            }
            else if (card is STRoutineCard routineCard)
            {
                return (routineCard.DataContext is RoutineItemViewModel routineViewModel && !routineViewModel.RoutineId.IsNullOrEmpty()) ?
                       routineViewModel.RoutineId : string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        private static string GetBindedName(STSceneCard card)
        {
            return (card.DataContext is SceneViewModel sceneViewModel && !sceneViewModel.Name.IsNullOrEmpty()) ?
                       sceneViewModel.Name : string.Empty;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Disposing each pending subscription stops its result callback from running,
                    // so no card is updated after disposal.
                    requests.ForEach(kv => kv.Value.Dispose());
                    requests.Clear();
                    loading = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
