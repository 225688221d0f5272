/*
 * Keeps one shared controller that, once run, starts a weather provider outside the China and
 * Japan settings and passes weather updates on to subscribers. GetInstance returns the shared
 * instance and builds a fresh one after disposal. Close cancels the provider, and Dispose disposes
 * it.
 */
using RendaVan.Common;
using RendaVan.Event;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using System;
using System.Reactive.Subjects;

namespace RendaVan.STModel
{
    public class ServiceController : IDisposable
    {
        private static Lazy<ServiceController> instance = new Lazy<ServiceController>(() => new ServiceController());
        private readonly DisposeBag disposeBag = new DisposeBag();
        private WeatherProvider weatherProvider = null;

        private bool disposedValue = false;


        public bool IsDisposed { get { return disposedValue; } }

        public bool IsRun { get; private set; } = false;
        public ISubject<Event<UpdatedWeather>> WeatherUpdated { get; set; }

        public static ServiceController GetInstance()
        {
            // Reading Value creates the first instance if none exists, so a disposed controller is
            // replaced instead of returned.
            if (instance.Value.IsDisposed)
            {
                Logger.Info("ServiceController is disposed. Create new ServiceController..");
                instance = new Lazy<ServiceController>(() => new ServiceController());
            }
            return instance.Value;
        }

        public void Run()
        {
            Logger.Start();
            IsRun = true;
            Bind();
        }
        public void Close()
        {
            Logger.Start();
            weatherProvider?.Cancel();
        }

        public void Dispose()
        {
            Logger.Start();
            // Do not change this code. Put cleanup code in 'Dispose (bool disposing)' method
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Bind()
        {
            Logger.Start();
            if (!CommonUtility.IsChinaSet() && CommonUtility.GetLocalSet() != "JAPAN")
            {
                weatherProvider = new WeatherProvider();
                // Added to the bag so Dispose(true) disposes the provider.
                disposeBag.Add(weatherProvider);
                weatherProvider.Init();
            }

            // Clears the disposed flag, so a later Dispose call runs its cleanup again.
            disposedValue = false;
        }

        public void UpdateWeather(UpdatedWeather changed)
        {
            Logger.Start();
            // If no subject is assigned, the update is dropped.
            WeatherUpdated?.OnNext(new Event<UpdatedWeather>(changed));
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // When disposing is false the bag is left alone, but the instance is still marked
                // disposed.
                if (disposing)
                {
                    disposeBag.Dispose();
                }
                disposedValue = true;
            }
        }
    }
}
