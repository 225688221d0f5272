/*
 * Routes calls from the backend player, given as a message name plus a JSON text, to static
 * handlers looked up in two string-keyed delegate tables. Video messages become one VideoJob each,
 * added to the shared VideoJobManager, and always answer with an empty string. Extern messages run
 * at once and answer with a JSON result: a crop rectangle, a filter result, a download or ID-check
 * flag, or the app version. Some answer with an empty string instead. The KPI handlers share
 * static state, so PrepareKPI has to come before DescKPI and CommitKPI, which otherwise do
 * nothing. SetApiToBackendPlayer fills both tables before it registers the callbacks, and the
 * mobile photo downloader is set on its own.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.LCC.Common;
using Log = Tizen.TV.LCC.Common.Log;
using Tizen.TV.LCC.LCCPlayer.Common;
using Tizen.TV.LCC.LCCPlayer.Extern;
using Tizen.TV.LCC.LCCPlayer.Photo;
using Tizen.TV.Logger;
using PhotoRect = PhotoCommonLCC.PhotoRect;
using TypeResultInfo = PhotoCommonLCC.TypeResultInfo;

namespace Tizen.TV.LCC.LCCPlayer.Interop
{
    using Log = Tizen.TV.LCC.Common.Log;

    class RemoteFunction
    {
        /// <summary>
        /// Shared job queue for every video handler; this class only adds jobs to it and never runs
        /// them.
        /// </summary>
        static private VideoJobManager jobManager = VideoJobManager.GetInstance;
        /// <summary>
        /// Stays null until SetMobilePhotoDownloader is called; while null, the download and cancel
        /// handlers answer false instead of failing.
        /// </summary>
        static private Downloader mobilePhotoDownloader = null;
        /// <summary>
        /// Message name to Action&lt;JObject&gt;. Entries are called through DynamicInvoke with one
        /// JObject argument, so every delegate must take exactly that one parameter.
        /// </summary>
        static private Dictionary<string, Delegate> VideoMap = new Dictionary<string, Delegate>();
        /// <summary>
        /// Message name to Func&lt;JObject, string&gt;; the string each handler returns is sent
        /// back to the caller.
        /// </summary>
        static private Dictionary<string, Delegate> ExternMap = new Dictionary<string, Delegate>();

        /// <summary>
        /// Created on the first AIStyleTransfer message and reused for later ones.
        /// </summary>
        static private AIFilterApi aiFilter = null;

        static private String kpiServiceName;
        static private String kpiEventName;
        static private String kpiCategory;
        /// <summary>
        /// Set by PrepareKPI and cleared by CommitKPI; DescKPI and CommitKPI return early while it
        /// is false.
        /// </summary>
        static private Boolean isKpiPrepare = false;
        /// <summary>
        /// Null until the first PrepareKPI. Each PrepareKPI replaces the list, so pairs gathered
        /// for a record that was never committed are dropped.
        /// </summary>
        static private List<string> kpiParameters = null;

        /// <summary>
        /// Passing null turns lazy downloads off again; later download and cancel calls then report
        /// false.
        /// </summary>
        static public void SetMobilePhotoDownloader(Downloader downloader)
        {
            mobilePhotoDownloader = downloader;
        }

        /// <summary>
        /// The maps are filled before the callbacks are registered, so a message that arrives right
        /// after registration finds its handler.
        /// </summary>
        static public void SetApiToBackendPlayer()
        {
            InitVideoMap();
            InitExternMap();
            PlayerApi.SetExternFunction(ApiExtern);
            PlayerApi.SetVideoFunction(ApiVideo);
        }

        /// <summary>
        /// Returns the handler's string unchanged. It returns an empty string for unknown messages
        /// and for any exception, including data that will not parse.
        /// </summary>
        static string ApiExtern(string msg, string data)
        {
            try
            {
                string ret = "";
                // The data is parsed before the name is looked up, so every message needs a JSON
                // object text, even ones whose handler ignores it (such as ApplicationVersion,
                // which needs at least "{}").
                JObject obj = JObject.Parse(data);

                if (ExternMap.ContainsKey(msg))
                {
                    // DynamicInvoke returns object; ToString gives back the handler's string
                    // result.
                    ret = ExternMap[msg].DynamicInvoke(obj).ToString();
                }
                else
                {
                    Log.E("RemoveFunction::ExternAPI : Unknown Api : Msg = " + msg);
                }

                return ret;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Same lookup as ApiExtern, but any value a handler produces is dropped, and the result is
        /// always emptyStr, even after an error.
        /// </summary>
        static string ApiVideo(string msg, string data)
        {
            try
            {
                JObject obj = JObject.Parse(data);
                if (VideoMap.ContainsKey(msg))
                {
                    VideoMap[msg].DynamicInvoke(obj);
                }
                else
                {
                    Log.E("RemoveFunction::ApiVideo : Unknown Api : Msg = " + msg);
                }
            }
            catch (Exception e)
            {
                Log.E("Error1 : " + e.ToString());
            }

            return emptyStr;
        }

        /// <summary>
        /// Keys must match the message names the backend sends exactly; calling this again only
        /// overwrites the same entries.
        /// </summary>
        static void InitExternMap()
        {
            ExternMap["SmartCropFunc"] = new Func<JObject, string>(SmartCropFunc);
            ExternMap["AIStyleTransfer"] = new Func<JObject, string>(RunAIFilter);
            ExternMap["PrepareKPI"] = new Func<JObject, string>(PrepareKPIFunc);
            ExternMap["DescKPI"] = new Func<JObject, string>(DescKPIFunc);
            ExternMap["CommitKPI"] = new Func<JObject, string>(CommitKPIFunc);
            ExternMap["ReleaseMobilePhotoFile"] = new Func<JObject, string>(ReleaseMobilePhoto);
            ExternMap["DownloadMobilePhoto"] = new Func<JObject, string>(MobilePhotoLazyDownloadFunc);
            ExternMap["DownloadCancelMobilePhoto"] = new Func<JObject, string>(MobilePhotoLazyDownloadCancelFunc);
            ExternMap["IsMobilePhotoID"] = new Func<JObject, string>(IsValidMobilePhotoID);
            ExternMap["ApplicationVersion"] = new Func<JObject, string>(ApplicationVersion);
        }


        /// <summary>
        /// Runs photo analysis on one file for a crop of the target size, then turns the pixel crop
        /// into fractions of the source size. Example: srcW 1000, srcH 800 and crop Sx 100, Sy 0,
        /// Width 800, Height 800 give left 0.1, top 0, right 0.9, bottom 1.0.
        /// </summary>
        static string SmartCropFunc(JObject data)
        {
            try
            {
                string path = data["path"]?.ToString();
                // An explicit int cast of a missing key throws, which skips to the catch; that
                // catch returns the all-zero rectangle.
                int srcW = (int)data["srcW"];
                int srcH = (int)data["srcH"];
                int targetW = (int)data["targetW"];
                int targetH = (int)data["targetH"];

                // One request rectangle placed at the origin with the target size, matching the
                // single path and the count of 1 passed to Run.
                PhotoRect[] c = new PhotoRect[1];
                string[] path1 = { path };
                c[0].Sx = 0;
                c[0].Sy = 0;
                c[0].Width = targetW;
                c[0].Height = targetH;
                TypeResultInfo resultInfo = new TypeResultInfo();
                PhotoCommonLCC.PhotoAnalysis.Init();
                PhotoCommonLCC.PhotoAnalysis.Run(path1, c, ref resultInfo, 1);
                Log.E("[ApiToPlayer : SmartCrop] TargetSize[" + targetW + "x"
                        + targetH + "] crop[" + resultInfo.Sx[0]
                        + ", " + resultInfo.Sy[0] + ", "
                        + resultInfo.Width[0] + ", " + resultInfo.Height[0]
                        + "] file[" + path + "]");

                // Prevents division by zero. With a size clamped to 1, that axis of the result
                // holds raw pixel values rather than fractions.
                if (srcW < 1) srcW = 1;
                if (srcH < 1) srcH = 1;

                // Right and bottom are computed as origin plus extent, so the result holds two
                // corners, not a width and height.
                CropRect<float, float, float, float> crop = new
                    CropRect<float, float, float, float>((float)resultInfo.Sx[0] / (float)srcW,
                        (float)resultInfo.Sy[0] / (float)srcH,
                        (float)(resultInfo.Sx[0] + resultInfo.Width[0]) / (float)srcW,
                        (float)(resultInfo.Sy[0] + resultInfo.Height[0]) / (float)srcH
                        );

                string ss = JsonConvert.SerializeObject(crop);

                return ss;
            }
            catch (Exception e)
            {
                // The failure result keeps the same JSON shape as success, so the caller can
                // always read four numbers.
                Log.E(e.ToString());
                CropRect<float, float, float, float> crop = new
                    CropRect<float, float, float, float>(
                        0f,
                        0f,
                        0f,
                        0f
                        );

                return JsonConvert.SerializeObject(crop);
            }
        }

        /// <summary>
        /// Deletes the given file through PhotoFileManager. It always returns an empty string,
        /// whether or not the removal did anything.
        /// </summary>
        static string ReleaseMobilePhoto(JObject data)
        {
            try
            {
                string ret = "";

                string path = data["path"]?.ToString();
                Log.E("[ApiToPlayer : ReleaseMobilePhoto] file[" + path + "]");

                PhotoFileManager.RemoveMobilePhotoFile(path, true);

                return ret;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Passes the filter type and input path to the shared AIFilterApi and wraps its string
        /// result in FilterResult for serialization. On an exception it returns an empty string
        /// rather than JSON.
        /// </summary>
        static string RunAIFilter(JObject data)
        {
            try
            {
                string style = data["filterType"]?.ToString();
                string inputFile = data["inputFile"]?.ToString();

                if (aiFilter == null)
                {
                    aiFilter = new AIFilterApi();
                }

                Log.E("[ApiToPlayer : RunAIFilter] style[" + style + "] input[" + inputFile + "]");
                FilterResult<string> res = new FilterResult<string>(aiFilter.RunAIFilter(style, inputFile));
                string json = JsonConvert.SerializeObject(res);

                return json;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Starts a new KPI record. Missing fields become null through the null-conditional
        /// ToString and are logged and later sent as null.
        /// </summary>
        static string PrepareKPIFunc(JObject data)
        {
            try
            {
                string ret = "";

                isKpiPrepare = true;
                kpiServiceName = data["serviceName"]?.ToString();
                kpiEventName = data["eventName"]?.ToString();
                kpiCategory = data["category"]?.ToString();
                kpiParameters = new List<string>();
                Log.E("[ApiToPlayer : PrepareKPIFunc] serviceName[" + kpiServiceName + "] eventName[" + kpiEventName + "] category[" + kpiCategory + "]");

                return ret;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Adds one "key=value" pair to the open record; for example key "mode" and value "auto"
        /// give "mode=auto". A missing key or value turns into an empty side, because null
        /// concatenates as "".
        /// </summary>
        static string DescKPIFunc(JObject data)
        {
            try
            {
                string ret = "";

                // Pairs sent without a PrepareKPI first, or after a commit, are dropped silently.
                if (!isKpiPrepare)
                {
                    return ret;
                }

                string m_key = data["key"]?.ToString();
                string m_value = data["value"]?.ToString();
                kpiParameters.Add(m_key + "=" + m_value);

                return ret;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Sends the gathered record once. The flag is cleared before sending, so a second
        /// CommitKPI without a new PrepareKPI does nothing.
        /// </summary>
        static string CommitKPIFunc(JObject data)
        {
            try
            {
                string ret = "";

                if (!isKpiPrepare)
                {
                    return ret;
                }
                isKpiPrepare = false;

                // Pairs "a=1" and "b=2" give "{a=1;b=2}"; with no pairs the text is "{}".
                string param = "{" + string.Join(";", kpiParameters) + "}";
                Log.E("[ApiToPlayer : CommitKPIFunc]  : " + kpiServiceName + ", " + kpiEventName + ", " + kpiCategory);
                Log.E("[ApiToPlayer : CommitKPIFunc]  : " + param);
                Tizen.TV.Logger.Logger.AddEventLogAsync(kpiServiceName, kpiEventName, kpiCategory, param, null, IntPtr.Zero);
                return ret;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Asks the downloader to fetch the photo with this source type, id and path, and wraps the
        /// bool result in DownloadResult. It reports false when no downloader is set; on an
        /// exception it returns an empty string.
        /// </summary>
        static string MobilePhotoLazyDownloadFunc(JObject data)
        {
            try
            {
                string id = data["id"]?.ToString();
                string sourceType = data["sourceType"]?.ToString();
                string path = data["path"]?.ToString();

                Log.E("[ApiToPlayer : MobilePhotoLazyDownloadFunc : " + sourceType + ", " + id + "] - Start");

                bool ret = false;
                if (mobilePhotoDownloader != null)
                {
                    ret = mobilePhotoDownloader.LazyDownload(sourceType, id, path);
                }

                DownloadResult<bool> res = new DownloadResult<bool>(ret);
                string json = JsonConvert.SerializeObject(res);

                Log.E("[ApiToPlayer : MobilePhotoLazyDownloadFunc : " + sourceType + ", " + id + "] - End : Ret = " + json.ToString());
                return json;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Same pattern as MobilePhotoLazyDownloadFunc, but it calls LazyDownloadCancel.
        /// </summary>
        static string MobilePhotoLazyDownloadCancelFunc(JObject data)
        {
            try
            {
                string id = data["id"]?.ToString();
                string sourceType = data["sourceType"]?.ToString();
                string path = data["path"]?.ToString();

                Log.E("[ApiToPlayer : MobilePhotoLazyDownloadCancelFunc : " + sourceType + ", " + id + "] - Start");

                bool ret = false;
                if (mobilePhotoDownloader != null)
                {
                    ret = mobilePhotoDownloader.LazyDownloadCancel(sourceType, id, path);
                }

                DownloadResult<bool> res = new DownloadResult<bool>(ret);
                string json = JsonConvert.SerializeObject(res);

                Log.E("[ApiToPlayer : MobilePhotoLazyDownloadCancelFunc : " + sourceType + ", " + id + "] - End : Ret = " + json.ToString());
                return json;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Wraps the PhotoFileManager ID check in IdCheckResult. Only a failed check is logged.
        /// </summary>
        static string IsValidMobilePhotoID(JObject data)
        {
            try
            {
                string id = data["id"]?.ToString();

                bool ret = PhotoFileManager.IsMobilePhotoID(id);
                if (!ret)
                    Log.E(string.Format("IsUnValidMobilePhotoID : {0} : Ret = {1}", id, ret));

                IdCheckResult<bool> res = new IdCheckResult<bool>(ret);
                string json = JsonConvert.SerializeObject(res);

                return json;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Splits the application version into four integers. System.Version sets missing parts to
        /// -1, so "1.2.3" gives 1, 2, 3, -1. A version text that will not parse gives 0, 0, 0, 0.
        /// </summary>
        static string ApplicationVersion(JObject data)
        {
            try
            {
                Version ver = Version.Parse(Tizen.Applications.Application.Current.Version);
                VersionResult<int, int, int, int> res = new VersionResult<int, int, int, int>(ver.Major, ver.Minor, ver.Build, ver.Revision);
                Log.E("ApplicationVersion Origin[" + Tizen.Applications.Application.Current.Version + "]   Ret[" + res.ToString() + "]");
                string json = JsonConvert.SerializeObject(res);
                return json;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
                VersionResult<int, int, int, int> res = new VersionResult<int, int, int, int>(0, 0, 0, 0);
                Log.E("ApplicationVersion Error Ret[" + res.ToString() + "]");
                string json = JsonConvert.SerializeObject(res);
                return json;
            }
        }

        /// <summary>
        /// Each video message maps to a handler that queues exactly one job of the matching
        /// JobType.
        /// </summary>
        static void InitVideoMap()
        {
            VideoMap["CreateVideo"] = new Action<JObject>(CreateVideo);
            VideoMap["SetVideoGeometry"] = new Action<JObject>(SetVideoGeometry);
            VideoMap["DeleteVideo"] = new Action<JObject>(DeleteVideo);
            VideoMap["SetVideoSource"] = new Action<JObject>(SetVideoSource);
            VideoMap["SetRepeatVideo"] = new Action<JObject>(SetRepeatVideo);
            VideoMap["PlayVideo"] = new Action<JObject>(PlayVideo);
            VideoMap["StopVideo"] = new Action<JObject>(StopVideo);
            VideoMap["PauseVideo"] = new Action<JObject>(PauseVideo);
            VideoMap["ResumeVideo"] = new Action<JObject>(ResumeVideo);
            VideoMap["ShowVideo"] = new Action<JObject>(ShowVideo);
            VideoMap["HideVideo"] = new Action<JObject>(HideVideo);
        }

        /// <summary>
        /// videoID is required. If it is missing or not an integer, the cast throws, the error is
        /// logged and no job is queued.
        /// </summary>
        static void CreateVideo(JObject data)
        {
            try
            {
                Log.E("[Track Video Start Create] In Remote Function.cs");

                VideoJob job = new VideoJob(JobType.Create, (int)data["videoID"]);
                Log.E(" VideoJob job = new VideoJob(JobType.Create);");

                jobManager.AddJob(job);
                Log.E(string.Format("jobManager.AddJob(job) : {0}", jobManager.GetCount()));
            }
            catch (Exception e)
            {
                Log.E("Error : " + e.ToString());
            }
        }

        static void SetVideoGeometry(JObject data)
        {
            try
            {
                // Without a videoID the message is ignored with no log entry, unlike the other
                // video handlers, which log a cast error.
                if (data["videoID"] != null)
                {
                    VideoJob job = new VideoJob(JobType.SetGeometry,
                        (int)data["videoID"]);
                    Log.E("VideoJob job = new VideoJob(JobType.SetGeometry);");
                    job.SetGeometry((int)Convert.ToDouble(data["posx"]),
                        (int)Convert.ToDouble(data["posy"]),
                        (int)Convert.ToDouble(data["sizex"]),
                        (int)Convert.ToDouble(data["sizey"]),
                        (int)Convert.ToDouble(data["angle"]));
                    Log.E("VideoData data = new VideoData(" + data["posx"]?.ToString() + ", " +
                        data["posy"]?.ToString() + ", " + data["sizex"]?.ToString() + ", " +
                        data["sizey"]?.ToString() + ", " + data["angle"]?.ToString() + ");");
                    jobManager.AddJob(job);
                    Log.E(string.Format("jobManager.AddJob(job) : {0}", jobManager.GetCount()));
                }
            }
            catch (Exception e)
            {
                Log.E("Error : " + e.ToString());
            }
        }

        static void DeleteVideo(JObject data)
        {
            try
            {
                VideoJob job = new VideoJob(JobType.Delete, (int)data["videoID"]);
                Log.E("VideoJob job = new VideoJob(JobType.Delete);");
                jobManager.AddJob(job);
                Log.E(string.Format("jobManager.AddJob(job) : {0}", jobManager.GetCount()));
            }
            catch (Exception e)
            {
                Log.E("Error : " + e.ToString());
            }
        }

        static void SetVideoSource(JObject data)
        {
            try
            {
                VideoJob job = new VideoJob(JobType.SetSource, (int)data["videoID"]);
                // A missing path is passed on as null.
                job.SetSource(data["path"]?.ToString());
                Log.E("  job.SetSource(" + data["path"]?.ToString() + ");");
                jobManager.AddJob(job);
                Log.E(string.Format("jobManager.AddJob(job) : {0}", jobManager.GetCount()));
            }
            catch (Exception e)
            {
                Log.E("Error : " + e.ToString());
            }
        }

        static void SetRepeatVideo(JObject data)
        {
            try
            {
                // A missing repeat field gives false. bool.Parse ignores case, so JSON true
                // ("True") parses, but a value such as "1" throws, and then no job is queued.
                VideoJob job = new VideoJob(JobType.SetRepetition, (int)data["videoID"]);
                bool value = false;
                if (data["repeat"] != null)
                    value = bool.Parse(data["repeat"].ToString());
                job.SetRepetition(value);
                Log.E(string.Format("job.SetRepetition({0});", value));
                jobManager.AddJob(job);
                Log.E(string.Format("jobManager.AddJob(job) : {0}", jobManager.GetCount()));
            }
            catch (Exception e)
            {
                Log.E("Error : " + e.ToString());
            }
        }

        /// <summary>
        /// This handler and the ones below differ only in JobType; each needs an integer videoID
        /// and queues one job per message.
        /// </summary>
        static void PlayVideo(JObject data)
        {
            try
            {
                VideoJob job = new VideoJob(JobType.Play, (int)data["videoID"]);
                Log.E(" VideoJob job = new VideoJob(JobType.Play);");
                jobManager.AddJob(job);
                Log.E(string.Format("jobManager.AddJob(job) : {0}", jobManager.GetCount()));
            }
            catch (Exception e)
            {
                Log.E("Error : " + e.ToString());
            }
        }

        static void StopVideo(JObject data)
        {
            try
            {
                VideoJob job = new VideoJob(JobType.Stop, (int)data["videoID"]);
                Log.E("VideoJob job = new VideoJob(JobType.Stop);");
                jobManager.AddJob(job);
                Log.E(string.Format("jobManager.AddJob(job) : {0}", jobManager.GetCount()));
            }
            catch (Exception e)
            {
                Log.E("Error : " + e.ToString());
            }
        }

        static void PauseVideo(JObject data)
        {
            try
            {
                VideoJob job = new VideoJob(JobType.Pause, (int)data["videoID"]);
                Log.E("VideoJob job = new VideoJob(JobType.Pause);");
                jobManager.AddJob(job);
                Log.E(string.Format("jobManager.AddJob(job) : {0}", jobManager.GetCount()));
            }
            catch (Exception e)
            {
                Log.E("Error : " + e.ToString());
            }
        }

        static void ResumeVideo(JObject data)
        {
            try
            {
                VideoJob job = new VideoJob(JobType.Resume, (int)data["videoID"]);
                Log.E(" VideoJob job = new VideoJob(JobType.Resume);");
                jobManager.AddJob(job);
                Log.E(string.Format("jobManager.AddJob(job) : {0}", jobManager.GetCount()));
            }
            catch (Exception e)
            {
                Log.E("Error : " + e.ToString());
            }
        }

        static void ShowVideo(JObject data)
        {
            try
            {
                VideoJob job = new VideoJob(JobType.Show, (int)data["videoID"]);
                Log.E(" VideoJob job = new VideoJob(JobType.Show);");
                jobManager.AddJob(job);
                Log.E(string.Format("jobManager.AddJob(job) : {0}", jobManager.GetCount()));
            }
            catch (Exception e)
            {
                Log.E("Error : " + e.ToString());
            }
        }

        static void HideVideo(JObject data)
        {
            try
            {
                VideoJob job = new VideoJob(JobType.Hide, (int)data["videoID"]);
                Log.E(" VideoJob job = new VideoJob(JobType.Hide);");
                jobManager.AddJob(job);
                Log.E(string.Format("jobManager.AddJob(job) : {0}", jobManager.GetCount()));
            }
            catch (Exception e)
            {
                Log.E("Error : " + e.ToString());
            }
        }

        /// <summary>
        /// Shared empty reply that ApiVideo returns for every message.
        /// </summary>
        static readonly string emptyStr = "";
    }
}
