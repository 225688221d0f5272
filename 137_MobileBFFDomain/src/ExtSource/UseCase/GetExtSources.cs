/*
 * Reads the ExtSource list from the injected service and emits it as one value followed by
 * completion, through the scheduling and ten-second timeout that the UseCase base adds in Execute.
 * Any exception from the service call is caught and forwarded as OnError instead of escaping the
 * subscription.
 */
using MobileBFF.Domain.ExtSource.Model;
using Ninject;
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Tizen;

namespace MobileBFF.Domain.ExtSource.UseCase
{
    public class GetExtSources : UseCase<List<ExtSources>>
    {
        private const string Tag = "MobileBFF.Domain";

        private IExtSourceService _extSourceService;

        public GetExtSources(IExtSourceService extSourceService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler) : base(subscriberScheduler, observerScheduler)
        {
            Log.Info(Tag, "GetExtSources UseCase");
            _extSourceService = extSourceService;
        }

        protected override IObservable<List<ExtSources>> CreateUseCase()
        {
            Log.Info(Tag, $"ExtSource CreateUseCase");

            return Observable.Create<List<ExtSources>>(
            emitter =>
            {
                try
                {
                    // Runs on the subscriber scheduler each time Execute subscribes, so every
                    // Execute queries the service again.
                    emitter.OnNext(_extSourceService.GetExtSource());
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
