/*
 * Fetches one integer system value from the FMS service for the key given to Setkey, delivered as
 * a single value followed by completion. The key is read only when the subscription runs, so
 * Setkey must come before Execute. The key is passed on unchecked, even when null, and any
 * exception becomes OnError.
 */
using Ninject;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Tizen;

namespace MobileBFF.Domain.FMS.UseCase
{
    public class GetSystemInfoInt : UseCase<int>
    {
        private const string Tag = "MobileBFF.Domain";

        /// <summary>
        /// Stays set between runs, so later Executes reuse it until Setkey changes it.
        /// </summary>
        private string _key;

        private IFMSService _fmsService;

        public GetSystemInfoInt(IFMSService fmsService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler) : base(subscriberScheduler, observerScheduler)
        {
            Log.Info(Tag, "GetSystemInfoInt UseCase");
            _fmsService = fmsService;
        }

        public void Setkey(string key) {
            _key = key;
        }

        protected override IObservable<int> CreateUseCase()
        {
            Log.Info(Tag, "GetSystemInfoInt CreateUseCase");

            return Observable.Create<int>(
            emitter =>
            {
                try
                {
                    emitter.OnNext(_fmsService.GetSystemInfoInt(_key));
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
