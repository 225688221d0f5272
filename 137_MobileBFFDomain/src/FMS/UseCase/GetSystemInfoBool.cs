/*
 * Reads one boolean system value from the FMS service for the key stored with Setkey, emitting it
 * once and completing. The key is read at subscription, after Execute. No null check is made here,
 * so a null key goes straight to the service, and whatever the service throws is forwarded as
 * OnError.
 */
using Ninject;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Tizen;

namespace MobileBFF.Domain.FMS.UseCase
{
    public class GetSystemInfoBool : UseCase<bool>
    {
        private const string Tag = "MobileBFF.Domain";

        private string _key;

        private IFMSService _fmsService;

        public GetSystemInfoBool(IFMSService fmsService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler) : base(subscriberScheduler, observerScheduler)
        {
            Log.Info(Tag, "GetSystemInfoBool UseCase");
            _fmsService = fmsService;
        }

        public void Setkey(string key) {
            _key = key;
        }

        protected override IObservable<bool> CreateUseCase()
        {
            Log.Info(Tag, "GetSystemInfoBool CreateUseCase");

            return Observable.Create<bool>(
            emitter =>
            {
                try
                {
                    emitter.OnNext(_fmsService.GetSystemInfoBoolean(_key));
                    emitter.OnCompleted();
                }
                catch (Exception e)
                {
                    emitter.OnError(e);
                }

                // No-op teardown; the single result has already been sent.
                return () => { };
            });
        }
    }
}
