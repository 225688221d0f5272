/*
 * Looks up one string system value in the FMS service for the key set through Setkey and emits it
 * once before completing. The lookup happens at subscription time on the subscriber scheduler, so
 * the key must be set before Execute. It is forwarded without a null check, and failures reach the
 * caller's onError.
 */
using Ninject;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Tizen;

namespace MobileBFF.Domain.FMS.UseCase
{
    public class GetSystemInfoString : UseCase<string>
    {
        private const string Tag = "MobileBFF.Domain";

        private string _key;

        private IFMSService _fmsService;

        public GetSystemInfoString(IFMSService fmsService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler) : base(subscriberScheduler, observerScheduler)
        {
            Log.Info(Tag, "GetSystemInfoString UseCase");
            _fmsService = fmsService;
        }

        public void Setkey(string key) {
            _key = key;
        }

        protected override IObservable<string> CreateUseCase()
        {
            Log.Info(Tag, "GetSystemInfoString CreateUseCase");

            return Observable.Create<string>(
            emitter =>
            {
                try
                {
                    // A null result from the service is still emitted as an ordinary value.
                    emitter.OnNext(_fmsService.GetSystemInfoString(_key));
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
