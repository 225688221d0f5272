/*
 * Fetches one resource as a cold observable. SetResource stores the request, and each subscription
 * passes it to the apps service and emits the ResourceResponse it returns, then completes. A
 * missing request, or any exception from the service, is emitted as an error.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using MobileBFF.Domain.Apps.Model;
using Ninject;

namespace MobileBFF.Domain.Apps.UseCase
{
    public class GetResource : UseCase<ResourceResponse>
    {
        private const string Tag = "MobileBFF.Domain";
        private readonly IAppsService _launcherService;
        /// <summary>
        /// Null until SetResource runs. It is read when the observable is subscribed, not when it
        /// is created.
        /// </summary>
        private Resource _res;

        public GetResource(IAppsService launcherService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler)
            : base(subscriberScheduler, observerScheduler)
        {
            Tizen.Log.Info(Tag, "GetResources UseCase");
            this._launcherService = launcherService;
        }

        public void SetResource(Resource resource)
        {
            this._res = resource;
        }

        protected override IObservable<ResourceResponse> CreateUseCase()
        {
            Tizen.Log.Info(Tag, "GetResource CreateUseCase");
            return Observable.Create<ResourceResponse>(emitter =>
            {
                // Fails fast without calling the service when no resource was set.
                if (this._res == null)
                {
                    emitter.OnError(new Exception("resource is null."));
                    return (Action)null;
                }

                try
                {
                    emitter.OnNext(this._launcherService.GetResource(this._res));
                    emitter.OnCompleted();
                }
                catch (Exception e)
                {
                    emitter.OnError(e);
                }

                return (Action)null;
            });
        }
    }
}
