/*
 * Launches the saved multiview mode whose id was given to SetID and emits the integer result from
 * the multiview service once before completing. The id is read at subscription, so SetID must run
 * before Execute. It is not checked for null here, and any exception from the launch is forwarded
 * to onError.
 */
using Ninject;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Tizen;

namespace MobileBFF.Domain.Multiview.UseCase
{
    public class LaunchSavedMode : UseCase<int>
    {
        private const string Tag = "MobileBFF.Domain";

        /// <summary>
        /// Persists between runs until SetID replaces it.
        /// </summary>
        private string _id;

        private IMultiviewService _multiviewService;

        public LaunchSavedMode(IMultiviewService multiviewService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler) : base(subscriberScheduler, observerScheduler)
        {
            Log.Info(Tag, "LaunchSavedMode UseCase");
            _multiviewService = multiviewService;
        }

        public void SetID(string id)
        {
            _id = id;
        }

        protected override IObservable<int> CreateUseCase()
        {
            Log.Info(Tag, "LaunchSavedMode CreateUseCase");

            return Observable.Create<int>(
            emitter =>
            {
                try
                {
                    emitter.OnNext(_multiviewService.LaunchSavedMode(_id));
                    emitter.OnCompleted();
                }
                catch (Exception e)
                {
                    emitter.OnError(e);
                }

                return () => { };
            });
        }
    }
}
