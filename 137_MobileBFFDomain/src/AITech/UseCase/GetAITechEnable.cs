/*
 * Wraps the AI tech enabled query as a cold observable use case. Each subscription calls
 * GetAITechEnabled on the injected service, emits the one bool it returns and completes. If the
 * service throws, the exception is emitted as an error instead.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Ninject;

namespace MobileBFF.Domain.AITech.UseCase
{
    public class GetAITechEnable : UseCase<bool>
    {
        private const string Tag = "MobileBFF.Domain";
        private readonly IAITechInfoService _aiTechService;

        /// <summary>
        /// Ninject picks the two schedulers by their binding names and hands them to the base use
        /// case.
        /// </summary>
        public GetAITechEnable(IAITechInfoService aiTechService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler)
            : base(subscriberScheduler, observerScheduler)
        {
            Tizen.Log.Info(Tag, "GetAITechEnable UseCase");
            this._aiTechService = aiTechService;
        }

        protected override IObservable<bool> CreateUseCase()
        {
            Tizen.Log.Info(Tag, "GetAITechEnable CreateUseCase");

            return Observable.Create<bool>(emitter =>
            {
                try
                {
                    emitter.OnNext(this._aiTechService.GetAITechEnabled());
                    emitter.OnCompleted();
                }
                catch (Exception e)
                {
                    emitter.OnError(e);
                }

                // Nothing runs on unsubscribe, because the value was already emitted synchronously
                // before this returns.
                return (Action)null;
            });
        }
    }
}
