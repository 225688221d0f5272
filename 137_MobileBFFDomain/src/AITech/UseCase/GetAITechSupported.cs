/*
 * Wraps the AI tech support query as a cold observable use case. Each subscription calls
 * GetAITechSupported on the injected service, emits the string it returns and completes. If the
 * service throws, the exception is emitted as an error instead.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Ninject;

namespace MobileBFF.Domain.AITech.UseCase
{
    public class GetAITechSupported : UseCase<String>
    {
        private const string Tag = "MobileBFF.Domain";
        private readonly IAITechInfoService _aiTechService;

        /// <summary>
        /// Ninject picks the two schedulers by their binding names and hands them to the base use
        /// case.
        /// </summary>
        public GetAITechSupported(IAITechInfoService aiTechService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler)
            : base(subscriberScheduler, observerScheduler)
        {
            Tizen.Log.Info(Tag, "GetAITechSupported UseCase");
            this._aiTechService = aiTechService;
        }

        protected override IObservable<String> CreateUseCase()
        {
            Tizen.Log.Info(Tag, "GetAITechSupported CreateUseCase");

            return Observable.Create<String>(emitter =>
            {
                try
                {
                    // The service string is emitted unchanged; no check or parsing is done here.
                    emitter.OnNext(this._aiTechService.GetAITechSupported());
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
