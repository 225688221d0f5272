/*
 * Logs the given feature data and then reports true to the callback synchronously, on the calling
 * thread; no other work is done with the data.
 */
using System;
using Tizen;


namespace MobileBFF.External.FeatureMetrics
{
    public class FeatureUploader
    {

        private const string Tag = "MobileBFF.External";

        public FeatureUploader() {
            Log.Info(Tag, string.Format("FeatureUploader. Create - {0}", this.GetHashCode()));
        }

        public void Upload(string featureData, Action<bool> uploaded) {
						Log.Info(Tag, "Upload. : " + featureData);
            uploaded(true);
        }
    }
}
