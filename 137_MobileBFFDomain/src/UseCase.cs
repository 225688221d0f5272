/*
 * Base for the use cases: subclasses supply an observable, and Execute runs it under a timeout and
 * two injected schedulers. It keeps each subscription so that Dispose can end them all together.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using Tizen;
using System.Reactive.Linq;

namespace MobileBFF.Domain
{
    public abstract class UseCase<T>
    {
        private const string Tag = "MobileBFF.Domain";

        private readonly IScheduler _subscriberScheduler;
        private readonly IScheduler _observerScheduler;
        private CompositeDisposable _compositeDisposables;

        protected UseCase(IScheduler subscriberScheduler, IScheduler observerScheduler)
        {
            _subscriberScheduler = subscriberScheduler;
            _observerScheduler = observerScheduler;
            _compositeDisposables = new CompositeDisposable();
            Log.Info(Tag, $"UseCase : {GetHashCode()}");
        }

        protected abstract IObservable<T> CreateUseCase();

        public void Execute(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            // If no notification arrives within ten seconds, as with a twelve-second service call,
            // onError receives a TimeoutException. SubscribeOn runs the work on the subscriber
            // scheduler, and ObserveOn delivers the callbacks on the observer scheduler.
            var observable = CreateUseCase()
                .Timeout (TimeSpan.FromSeconds(10))
                .SubscribeOn(_subscriberScheduler)
                .ObserveOn(_observerScheduler);

            var disposable = observable.Subscribe(onNext, onError, onCompleted);
            // After Dispose, any subscription added here is disposed at once.
            _compositeDisposables.Add(disposable);
        }

        public void Dispose()
        {
            Log.Info(Tag, $"Dispose : {GetHashCode()}");
            if (!_compositeDisposables.IsDisposed)
            {
                _compositeDisposables.Dispose();
            }
        }
    }
}
