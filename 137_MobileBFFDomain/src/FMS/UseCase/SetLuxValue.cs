/*
 * Sends the lux value stored by SetValue to the FMS service and emits the boolean the service
 * returns, then completes. The value is read at subscription, so SetValue goes before Execute. It
 * is passed on as text without checks, and an exception from the service arrives at onError with
 * no value emitted.
 */
using Ninject;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Tizen;

namespace MobileBFF.Domain.FMS.UseCase
{
    public class SetLuxValue : UseCase<bool>
    {
        private const string Tag = "MobileBFF.Domain";

        /// <summary>
        /// Kept exactly as given; no parsing happens here.
        /// </summary>
        private string _value;

        private IFMSService _fmsService;

        public SetLuxValue(IFMSService fmsService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler) : base(subscriberScheduler, observerScheduler)
        {
            Log.Info(Tag, "SetLuxValue UseCase");
            _fmsService = fmsService;
        }

        public void SetValue(string val) {
            _value = val;
        }

        protected override IObservable<bool> CreateUseCase()
        {
            Log.Info(Tag, "SetLuxValue CreateUseCase");

            return Observable.Create<bool>(
            emitter =>
            {
                try
                {
                    emitter.OnNext(_fmsService.SetLuxInfo(_value));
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
