/*
 * Requests a string that the FMS service builds from a numeric header and a list of key entries.
 * SetRequest parses the header text into an int and stores both inputs. CreateUseCase later
 * refuses to call the service while the header is still zero, whether it was never set, parsed
 * from "0", or left unchanged by a failed parse.
 */
using Ninject;
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Tizen;
using System.Globalization ;
using MobileBFF.Domain.FMS.Model;

namespace MobileBFF.Domain.FMS.UseCase
{
    public class GetSystemInfoValues : UseCase<string>
    {
        private const string Tag = "MobileBFF.Domain";
        private readonly IFMSService _fMSService;

        private int _header;
        private List<SystemInfoValues> _fileList;

        public GetSystemInfoValues(IFMSService fileProviderService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler) : base(subscriberScheduler, observerScheduler)
        {
            Log.Info(Tag, "GetSystemInfoValues UseCase");
            _fMSService = fileProviderService;
        }

        /// <summary>
        /// Parsing uses the invariant culture, so "12" and " 12 " both give 12 and "-3" gives -3.
        /// On any failure the list is not assigned either, so both fields keep their earlier
        /// values.
        /// </summary>
        public void SetRequest(string header, List<SystemInfoValues> fileList)
        {
            try
            {
                _header = Int32.Parse(header, CultureInfo.InvariantCulture);
                _fileList = fileList;

                Log.Info(Tag, $"header {_header}");
            }
            catch (FormatException e)
            {
                Log.Info(Tag, "FormatException Thrown:  " + e.Message);
            }
            catch (Exception e)
            {
                // Overflow, such as "99999999999", or a null header lands here and is only logged.
                Log.Info(Tag, $"Exception: {e}");
            }
        }

        protected override  IObservable<string> CreateUseCase()   
        {
            Log.Info(Tag, "GetSystemInfoValues CreateUseCase");

            return Observable.Create<string>(
                emitter =>
                {
                Log.Info(Tag, $"GetSystemInfoValues emitter{_header}");
                    // Zero doubles as the unset marker, since the field starts at 0.
                    if (_header == 0)
                    {
                        emitter.OnError(new Exception(""));
                        return () => { };
                    }   
                    try
                    {
                        

                        emitter.OnNext(_fMSService.GetSystemInfoValues(_header, _fileList));
                        emitter.OnCompleted();

                    }
                    catch (Exception e)
                    {
                Log.Info(Tag, $"{e}");
                        emitter.OnError(e);
                    }

                    return () => { };
                });

        }
    }
}
