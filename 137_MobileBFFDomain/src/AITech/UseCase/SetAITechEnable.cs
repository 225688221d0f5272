/*
 * Turns setting the AI tech enabled state into a cold observable use case. SetAIValue stores the
 * wanted state, and each later subscription passes it to SetAITechEnabled. The bool the service
 * returns is emitted and the stream completes, and any exception becomes an error.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using MobileBFF.Domain.Apps.Model;
using Ninject;

namespace MobileBFF.Domain.AITech.UseCase
{
    public class SetAITechEnable : UseCase<bool>
    {
        private const string Tag = "MobileBFF.Domain";
        /// <summary>
        /// Defaults to false, so subscribing without calling SetAIValue first asks the service for
        /// false.
        /// </summary>
        private bool _value;
        private readonly IAITechInfoService _aiTechService;

        public SetAITechEnable(IAITechInfoService aiTechService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler)
            : base(subscriberScheduler, observerScheduler)
        {
            Tizen.Log.Info(Tag, "SetAITechEnable UseCase");
            this._aiTechService = aiTechService;
        }

        public void SetAIValue(bool value)
        {
            this._value = value;
        }

        protected override IObservable<bool> CreateUseCase()
        {
            Tizen.Log.Info(Tag, "GetAITechEnable CreateUseCase");

            return Observable.Create<bool>(emitter =>
            {
                try
                {
                    // The field is read at subscription time, not when CreateUseCase runs, so the
                    // last SetAIValue before subscribing wins.
                    emitter.OnNext(this._aiTechService.SetAITechEnabled(this._value));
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
