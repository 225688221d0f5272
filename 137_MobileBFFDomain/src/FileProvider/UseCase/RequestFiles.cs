/*
 * Starts a file request through the file provider service and emits the string that the service
 * hands to its callback. Unlike the other use cases, the value arrives through a callback: the
 * emitter is completed inside it. If the callback never fires, the stream ends only through the
 * ten-second timeout of the UseCase base.
 */
using MobileBFF.Domain.FileProvider.Model;
using Ninject;
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Tizen;

namespace MobileBFF.Domain.FileProvider.UseCase
{
    public class RequestFiles : UseCase<string>
    {
        private const string Tag = "MobileBFF.Domain";

        private readonly IFileProviderService _fileProviderService;
        private string _header;

        private List<FilePath> _fileList;
        public RequestFiles(IFileProviderService fileProviderService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler,
            [Named("ObserverScheduler")] IScheduler observerScheduler) : base(subscriberScheduler, observerScheduler)
        {
            Log.Info(Tag, "RequestFiles UseCase");
            _fileProviderService = fileProviderService;
        }

        /// <summary>
        /// Must be called before Execute; a null header makes the subscription fail before the
        /// service is called.
        /// </summary>
        public void SetRequest(string header, List<FilePath> fileList)
        {
            _header = header;
            _fileList = fileList;
        }

        protected override IObservable<string> CreateUseCase()
        {
            Log.Info(Tag, "RequestFiles CreateUseCase");

            return Observable.Create<string>(
            emitter =>
            {
                Log.Info(Tag, "RequestFiles emitter" + _header);

                if (_header == null)
                {
                    emitter.OnError(new Exception("ContentInfo is null."));
                    return () => { };
                }

                try
                {
                    Log.Info(Tag, " headers :: " +_header);
                    // A null file list makes this Count read throw, which the catch below turns
                    // into OnError.
                    Log.Info(Tag," _flielist count :: "+_fileList.Count);
                    _fileProviderService.RequestFiles(_header, _fileList, connection =>
                    {
                        emitter.OnNext(connection);
                        emitter.OnCompleted();
                    });
                }
                catch (Exception e)
                {
                    Log.Info(Tag,$"{e}");
                    emitter.OnError(e);
                }

                // Returned as soon as RequestFiles returns, which may be before the callback has
                // run.
                return () => { };
            });
        }
    }
}
