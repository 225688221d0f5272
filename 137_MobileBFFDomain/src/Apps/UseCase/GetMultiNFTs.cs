/*
 * Requests NFT data for a set of package ids as a cold observable. SetEntryCount and SetPkgIds
 * store the arguments, and each subscription passes both to GetMultiNFTData. The returned list is
 * emitted and the stream completes, or any exception is emitted as an error.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using MobileBFF.Domain.Apps.Model;
using Ninject;

namespace MobileBFF.Domain.Apps.UseCase
{
    public class GetMultiNFTs: MobileBFF.Domain.UseCase<System.Collections.Generic.List<MultiNFTData>>
    {
        private const string Tag = "MobileBFF.Domain";
        private readonly IAppsService _launcherService;
        /// <summary>
        /// Kept as a string and passed through unchanged; it is never parsed here.
        /// </summary>
        private string _entryCount;
        private System.Collections.Generic.List<MultiNFTData> _ListPkgIds;

        public GetMultiNFTs(IAppsService launcherService, [Named("SubscriberScheduler")] IScheduler subscriberScheduler, [Named("ObserverScheduler")] IScheduler observerScheduler)
            : base(subscriberScheduler, observerScheduler)
        {
            Tizen.Log.Info(Tag, "GetMultiNFTs UseCase");
            this._launcherService = launcherService;
        }

        public void SetEntryCount(string entryCount)
        {
            Tizen.Log.Info(Tag, "entryCount :: " +entryCount);
            this._entryCount = entryCount;
        }

        public void SetPkgIds(List<MultiNFTData> lPkgIds)
        {
            // Count is read for the log before the list is stored, so a null list throws here and
            // nothing is stored.
            Tizen.Log.Info(Tag, $"lPkgIds Count :: { lPkgIds.Count}");
                this._ListPkgIds = lPkgIds;       
        }

        protected override IObservable<System.Collections.Generic.List<MultiNFTData>> CreateUseCase()
        {
            Tizen.Log.Info(Tag, "GetMultiNFTs CreateUseCase");
            return Observable.Create<System.Collections.Generic.List<MultiNFTData>>(emitter =>
            {
                try
                {
                    Tizen.Log.Info(Tag, "[TEST]");
                    // Unlike the tile use cases, there is no null guard here. Whatever the setters
                    // stored, including null or nothing at all, goes to the service as it is.
                    emitter.OnNext(this._launcherService.GetMultiNFTData(this._entryCount, this._ListPkgIds));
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
