/*
 * Reads the saved multiview modes from the multiview service as a list and delivers it as one
 * value followed by completion. The call happens when Execute subscribes, on the subscriber
 * scheduler. If it takes longer than the base class's ten-second timeout, the caller gets a
 * TimeoutException instead, and a thrown exception also ends in onError.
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
    public class GetMultiViewSavedMode : UseCase<List<MultiviewData>>
    {
        private const string Tag = "MobileBFF.Domain";

        private IMultiviewService _multiviewService;

        public GetMultiViewSavedMode(IMultiviewService multiviewService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler) : base(subscriberScheduler, observerScheduler)
        {
            Log.Info(Tag, "GetMultiViewSavedMode UseCase");
            _multiviewService = multiviewService;
        }

        protected override IObservable<List<MultiviewData>> CreateUseCase()
        {
            Log.Info(Tag, "GetMultiViewSavedMode CreateUseCase");

            return Observable.Create<List<MultiviewData>>(
            emitter =>
            {
                try
                {
                    emitter.OnNext(_multiviewService.GetMultiViewSavedMode());
                    emitter.OnCompleted();
                }
                catch (Exception e)
                {
                    emitter.OnError(e);
                }

                // No-op teardown; disposal cannot stop a service call that is already running.
                return () => { };
            });
        }
    }
}
