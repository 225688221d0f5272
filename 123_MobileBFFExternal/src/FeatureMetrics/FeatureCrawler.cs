/*
 * Gathers feature-metrics JSON from installed applications and returns it as one JSON string
 * through a callback. The constructor reads the device identifier from a vconf key once and keeps
 * it in a field. Each Crawlering call puts that identifier under "duid", finds installed
 * applications whose metadata matches a given key and value, reads each one's feature_metrics.json
 * from its shared resource path, and collects the parsed objects under "features". Exceptions are
 * logged, not thrown. The callback still receives whatever object was built, which then lacks
 * "features" because that key is added only after every file has been read.
 */
using System;
using System.Text;
using System.IO;
using Newtonsoft.Json.Linq;
using Tizen;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.System;

namespace MobileBFF.External.FeatureMetrics
{
    public class FeatureCrawler {

        private const string Tag = "MobileBFF.External";
        private const string DEVICE_DUID = "db/comss/duid";
        
        private string _duid = "";
        public FeatureCrawler() {
            Log.Info(Tag, string.Format("FeatureCrawlingService. Create - {0}", this.GetHashCode()));
            GetDuid();
        }

        /// <summary>
        /// Returns to the caller at the first await, so the result is available only through
        /// gathered.
        /// </summary>
        public async void Crawlering(Action<string> gathered) {
            
            Log.Info(Tag, "Start Find");
            JObject featureObject = new JObject();
            try {
                SetPrefix(featureObject);
                ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
                filter.Filter.Add("http://quavilor.com/tv/metadata/mobilebff_feature_metrics", "feature_metrics.json");
                
                IEnumerable<ApplicationInfo> listApp = await ApplicationManager.GetInstalledApplicationsAsync (filter);
                JArray featureArray = new JArray();
                foreach (ApplicationInfo app in listApp) {
                    // The file name is appended with no separator, so the path assumes
                    // SharedResourcePath already ends in one.
                    FileInfo file = new FileInfo(new StringBuilder(app.SharedResourcePath).Append("feature_metrics.json").ToString());

                    // FileMode.Open throws when the file is missing, and so does a parse of
                    // malformed content; either ends the whole loop through the catch, and later
                    // applications are skipped.
                    using (FileStream stream = file.Open (FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        Log.Info(Tag, "Find  :" + app.Label + ", " + stream.Name);
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            string cache = reader.ReadToEnd();
                            featureArray.Add(JObject.Parse(cache));
                        }
                    }
                 
                }
                featureObject.Add("features", featureArray);
            } catch(Exception e) {
                Log.Info(Tag, string.Format("{0}", e));
            }
            gathered(featureObject.ToString());
        }
        private void SetPrefix(JObject obj) {
            obj.Add(new JProperty("duid", _duid));
        }
        /// <summary>
        /// Reads vconf only while the field is still empty; since it starts as "" and is called
        /// only from the constructor, each instance reads it once.
        /// </summary>
        private void GetDuid() {
            if (string.IsNullOrEmpty(_duid)) {
                _duid = Vconf.GetString(DEVICE_DUID);
            }
            Log.Info(Tag, "Get DUID - " + _duid);
        }
    }
}
