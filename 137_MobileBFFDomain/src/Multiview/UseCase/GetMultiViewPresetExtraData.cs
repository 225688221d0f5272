/*
 * Fetches the multiview preset extra data list from the injected multiview service and emits it
 * once, then completes. It needs no input, so Execute can be called directly. Each Execute
 * subscribes again and repeats the service call on the subscriber scheduler, and a thrown
 * exception is routed to onError instead of leaving the subscription.
 */
using MobileBFF.Domain.Multiview.Model;
using Ninject;
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Tizen;

namespace MobileBFF.Domain.Multiview.UseCase
{
    public class GetMultiViewPresetExtraData : UseCase<List<MultiviewData>>
    {
        private const string Tag = "MobileBFF.Domain";

        private IMultiviewService _multiviewService;

        public GetMultiViewPresetExtraData(IMultiviewService multiviewService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler) : base(subscriberScheduler, observerScheduler)
        {
            Log.Info(Tag, "GetMultiViewPresetExtraData UseCase");
            _multiviewService = multiviewService;
        }

        protected override IObservable<List<MultiviewData>> CreateUseCase()
        {
            Log.Info(Tag, "GetMultiViewPresetExtraData CreateUseCase");

            return Observable.Create<List<MultiviewData>>(
            emitter =>
            {
                try
                {
                    // A null list from the service would be emitted as a normal value.
                    emitter.OnNext(_multiviewService.GetMultiViewPresetExtraData());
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
