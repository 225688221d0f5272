using System;
using System.Net.Http;
using Tizen;
using Newtonsoft.Json.Linq;

namespace LiveRecommendDownloader
{
    /// <summary>
    /// The start of the live recommendation downloader: downloads the recommendation list from the
    /// address in the setting db/liverecommend/url, reads each item of rsp.data into a
    /// LiveResponse_Recommendation, and prints one line for each.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string url = Tizen.TV.System.Vconf.GetString("db/liverecommend/url");
            if (string.IsNullOrEmpty(url))
            {
                Log.Fatal("liverecommend", "no list address: db/liverecommend/url");
                return 1;
            }

            string dataChunk;
            using (HttpClient client = new HttpClient())
            {
                dataChunk = client.GetStringAsync(url).Result;
            }

            JObject objInput = JObject.Parse(dataChunk);
            if ("ok" != objInput["rsp"]["stat"].ToString())
            {
                Log.Fatal("liverecommend", "return stat is not OK");
                return 1;
            }

            foreach (JObject item in (JArray)objInput["rsp"]["data"])
            {
                LiveResponse_Recommendation recommendation;
                if (LiveResponse_Recommendation.FromJson(item, out recommendation))
                {
                    Console.WriteLine("recommendation: {0} [{1}-{2}] channel {3} {4}x{5} position {6} {7}",
                        recommendation.str_title, recommendation.start, recommendation.end, recommendation.virtual_channel,
                        recommendation.width, recommendation.height, recommendation.position, recommendation.image_url);
                }
            }
            return 0;
        }
    }
}
