/*
 * Chains crawling and uploading: each updateFeatureMetrics call has the crawler gather the feature
 * JSON, passes that string to the uploader, and forwards the uploader's boolean to the caller's
 * callback. Both helpers are created once per service instance.
 */
using System;
using Tizen;
using MobileBFF.Domain.FeatureMetrics;

namespace MobileBFF.External.FeatureMetrics
{
    public class FeatureMetricsService : IFeatureMetricsService
    {
        private const string Tag = "MobileBFF.External";
        private FeatureCrawler _crawler;
        private FeatureUploader _uploader;
        public FeatureMetricsService() {
            _crawler = new FeatureCrawler();
            _uploader = new FeatureUploader();
            Log.Info(Tag, string.Format("FeatureMetricsService. Create - {0}", this.GetHashCode()));
        }
        public void updateFeatureMetrics(Action<bool> updated) {
					_crawler.Crawlering(res => {
						_uploader.Upload(res, b => {
							updated(b);
						});
					});
        }
    }
}
