/*
 * Runs server API checks on request and writes each raw response as JSON to a USB device. Execute
 * reads the API name and up to five inputs from the received app control's extra data, then picks
 * one of three paths on a worker thread. "test" sweeps a fixed set of APIs for both member types
 * and compares each response with a stored latest copy. "home" runs the four home APIs with the
 * given inputs, and any other name runs the single matching generator. Every request goes through
 * TestServerAPIAsync, and every write is gated by a USB flag set once per Execute, so without a
 * USB device only logs are produced.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public sealed class APITestDefine
    {
        public const string Test = "test";
        public const string SubscriptionList = "subscription_list";
        public const string SubscriptionUser = "subscription_user";
        public const string TagDetail = "tag_detail";
        public const string Home = "home";
        public const string HomeConfig = "home_config";
        public const string HomeBanner = "home_banner";
        public const string HomeFeatured = "home_featured";
        public const string HomePersonal = "home_personal";
        public const string DynamicThumbnail = "dynamic_thumbnail";
        public const string Detail = "detail";
        public const string Contents = "contents";
    }

    public class TestServerCommand : CommandBase
    {
        private ReceivedAppControl arg;
        /// <summary>
        /// Looked up by the "api" extra when it is neither "test" nor "home". Each type must derive
        /// from TestServerAPICommon and have a parameterless constructor; otherwise
        /// TestServerAPIAsync ends with an empty string.
        /// </summary>
        private readonly Dictionary<string, Type> APITestGenerator
            = new Dictionary<string, Type>()
            {
                {APITestDefine.SubscriptionList, typeof(TestSuscriptionList)},
                {APITestDefine.SubscriptionUser, typeof(TestSuscriptionUserList)},
                {APITestDefine.TagDetail, typeof(TestTagDetail)},
                {APITestDefine.HomeConfig, typeof(TestHomeConfig)},
                {APITestDefine.HomeFeatured, typeof(TestHomeFeaturedArtworks)},
                {APITestDefine.HomePersonal, typeof(TestHomeConfigPersonal)},
                {APITestDefine.DynamicThumbnail, typeof(TestDynamicThumbnail)},
                {APITestDefine.Detail, typeof(TestDetail)},
                {APITestDefine.Contents, typeof(TestContents)}
            };
        /// <summary>
        /// The "test" sweep calls these once each with no inputs, after the member loops.
        /// </summary>
        private readonly Dictionary<string, Type> APITestNoInputGenerator
            = new Dictionary<string, Type>()
            {
                {APITestDefine.SubscriptionList, typeof(TestSuscriptionList)},
                {APITestDefine.SubscriptionUser, typeof(TestSuscriptionUserList)},
            };

        /// <summary>
        /// Used by both the "home" path, with the caller's inputs, and the "test" sweep, once per
        /// member type.
        /// </summary>
        private readonly Dictionary<string, Type> APITestHomeAPIType
            = new Dictionary<string, Type>()
            {
                {APITestDefine.HomeConfig, typeof(TestHomeConfig)},
                {APITestDefine.DynamicThumbnail, typeof(TestDynamicThumbnail)},
                {APITestDefine.HomeFeatured, typeof(TestHomeFeaturedArtworks)},
                {APITestDefine.TagDetail, typeof(TestTagDetail)}
            };

        /// <summary>
        /// In the "test" sweep each value is passed as input1, so it becomes the first constructor
        /// argument and part of the file name. input2 stays null, which StringObjectToBool turns
        /// into true.
        /// </summary>
        private readonly List<string> APITestHomeMemberType
            = new List<string>()
            {
                "nonmember",
                "member"
            };

        /// <summary>
        /// The base directory holds all results, and the latest directory holds one reference copy
        /// per base file name across runs.
        /// </summary>
        private const string baseDirectoryName = "server_api_test";
        private const string latestDirectoryName = "latest";

        private string api = string.Empty;
        private string input1 = string.Empty;
        private string input2 = string.Empty;
        private string input3 = string.Empty;
        private string input4 = string.Empty;
        private string input5 = string.Empty;
        /// <summary>
        /// Set once in Execute. SaveFile checks it on every write, so a device plugged in mid-run
        /// is not written to.
        /// </summary>
        private bool isConnectedUSB;
        private TestUtil util;

        public TestServerCommand(ReceivedAppControl arg)
        {
            this.arg = arg;
            this.util = new TestUtil();
        }
        public override void Execute()
        {
            try
            {
                // When ExtraData is null the fields keep their string.Empty initial values. api
                // then matches no path, and only the not-implemented message is logged.
                arg.ExtraData?.TryGet("api", out api);
                arg.ExtraData?.TryGet("in1", out input1);
                arg.ExtraData?.TryGet("in2", out input2);
                arg.ExtraData?.TryGet("in3", out input3);
                arg.ExtraData?.TryGet("in4", out input4);
                arg.ExtraData?.TryGet("in5", out input5);

                ArtLog.E($"[LifeTest][{api}] {input1}/{input2}/{input3}/{input4}/{input5}");

                // Taken once, so every folder and file of this run shares one timestamp.
                string dateTime = util.GetUTCDateTime();
                isConnectedUSB = !String.IsNullOrEmpty(util.GetTestUSBPath());
                if (!isConnectedUSB)
                {
                    ArtLog.E("==================================================================");
                    ArtLog.E("Display only the log. ( If you want to save it as a file, connect usb.)");
                    ArtLog.E("==================================================================");
                }

                // The requests are async, and Wait blocks the caller until the whole run ends. An
                // exception escaping the lambda arrives wrapped in an AggregateException, and only
                // its message is logged below.
                Task.Run(async () =>
                {
                    ArtLog.I("++");

                    if (api == APITestDefine.Test)
                    {
                        await TestAsync(dateTime).ConfigureAwait(false);
                    }
                    else if (api == APITestDefine.Home)
                    {
                        foreach (var item in APITestHomeAPIType)
                        {
                            // For example, with country code "US", key "home_config" and input1
                            // "member", the name is "US_home_config_member_" followed by the
                            // timestamp and ".json".
                            var fileName = GetFileName(item.Key, input1) + "_" + dateTime + ".json";

                            var data = await TestServerAPIAsync(item.Value, input1, input2, input3, input4, input5).ConfigureAwait(false);

                            // Each result goes into a folder built from api, input1 and the
                            // timestamp under the base path, which already ends in a slash.
                            SaveFile(data, GetBasePath() + "/" + api + "/" + input1 + "/" + dateTime + "/", fileName);
                        }
                    }
                    else
                    {
                        if(APITestGenerator.TryGetValue(api, out Type type))
                        {
                            var fileName = GetFileName(api, input1) + "_" + dateTime + ".json";
                            var data = await TestServerAPIAsync(type, input1, input2, input3, input4, input5).ConfigureAwait(false);
                            // A single API result is written straight into the base path, not into
                            // a per-run folder.
                            SaveFile(data, GetBasePath(), fileName);
                        }
                        else
                        {
                            ArtLog.I($"({api}) not implement type api!");
                        }
                    }

                    ArtLog.I("--");
                }).Wait();

            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
        }

        private async Task TestAsync(string dateTime)
        {
            var resultInfoObject = new JObject();
            // All files of one sweep share a folder named after the timestamp. result.json,
            // written at the end, collects one comparison entry per file.
            var sourceFolderPath = GetBasePath() + dateTime + "/";

            foreach (var type in APITestHomeMemberType)
            {
                foreach (var item in APITestHomeAPIType)
                {
                    var baseFileName = GetFileName(item.Key, type);
                    var sourceFileName = baseFileName + "_" + dateTime + ".json";

                    var data = await TestServerAPIAsync(item.Value, type).ConfigureAwait(false);

                    SaveFile(data, sourceFolderPath, sourceFileName);

                    // Keys are the dated file names, which are unique within a run because each
                    // base name differs; JObject.Add throws on a repeated key.
                    resultInfoObject.Add(sourceFileName, CompareLatestFile(data, sourceFolderPath, sourceFileName, baseFileName));
                }
            }

            // The two member types times the four home APIs give eight entries, and these two
            // bring result.json to ten.
            foreach (var item in APITestNoInputGenerator)
            {
                var baseFileName = GetFileName(item.Key);
                var sourceFileName = baseFileName + "_" + dateTime + ".json";

                var data = await TestServerAPIAsync(item.Value).ConfigureAwait(false);

                SaveFile(data, sourceFolderPath, sourceFileName);

                resultInfoObject.Add(sourceFileName, CompareLatestFile(data, sourceFolderPath, sourceFileName, baseFileName));
            }

            SaveFile(resultInfoObject.ToString(), sourceFolderPath, "result.json");
        }

        private async Task<string> TestServerAPIAsync(Type type, object input1 = null,
                                                        object input2 = null, object input3 = null, object input4 = null, object input5 = null)
        {
            try
            {
                ArtLog.I($"[LifeTest][{api}] ({type}) {input1}/{input2}/{input3}/{input4}/{input5}");

                // Created through its parameterless constructor; the "as" cast gives null for a
                // type that is not a TestServerAPICommon.
                TestServerAPICommon serverSync = Activator.CreateInstance(type) as TestServerAPICommon;
                // A null from the generator, as the personal home config returns when logged out,
                // skips the request.
                var syncSetData = (serverSync != null) ? serverSync.GenerateTestInfo(input1, input2, input3, input4, input5) : null;

                if (syncSetData != null)
                {
                    // Set before the request is sent. The returned text comes from
                    // GetServerAPIInfo; the awaited value is only logged.
                    syncSetData.SkipParsing = true;
                    var syncData = await syncSetData.RequestSyncServerDataAsync(false).ConfigureAwait(false);

                    ArtLog.I($"[LifeTest][{api}] ({syncData}) {input1}/{input2}/{input3}/{input4}/{input5}");

                    return syncSetData?.GetServerAPIInfo();
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
            // An empty string stands for any failure or skipped request, and the save helpers
            // write nothing for it.
            return string.Empty;
        }

        private string GetLatestFilePath(string sourceDirectoryPath, string baseFileName)
        {
            try
            {
                ArtLog.I($"sourceDirectoryPath({sourceDirectoryPath}), baseFileName({baseFileName})");
                if (Directory.Exists(sourceDirectoryPath))
                {
                    // Returns the first file whose name starts with baseFileName, in the order
                    // Directory.GetFiles lists them. The directory and file name are joined
                    // directly, so sourceDirectoryPath must end in a slash.
                    foreach (var filePath in Directory.GetFiles(sourceDirectoryPath))
                    {
                        string fileName = Path.GetFileName(filePath);
                        if (fileName.StartsWith(baseFileName))
                        {
                            ArtLog.I($"fileName({fileName})");

                            return sourceDirectoryPath + fileName;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Compares the new response with the stored latest copy by exact string equality. On any
        /// difference or a missing copy, the new response becomes the latest; an empty response
        /// keeps an existing copy. Errors are recorded under "error" instead of being thrown.
        /// </summary>
        private JObject CompareLatestFile(string serverAPIInfo, string sourceDirectoryPath, string sourceFileName, string baseFileName)
        {
            ArtLog.E("[LifeTest] =======================================================");
            JObject compareInfo = new JObject();
            compareInfo.Add("source_path", sourceDirectoryPath + sourceFileName);
            try
            {
                // This folder is shared by every run for the same model, server and country.
                string latestPath = GetBasePath() + latestDirectoryName + "/";
                StorageControl.Instance.CreateDirectory(latestPath);

                string fileName = GetLatestFilePath(latestPath, baseFileName);
                ArtLog.I($"[LifeTest][latestPath({fileName})] ");

                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    compareInfo.Add("latest_path", fileName);

                    string latestFile = File.ReadAllText(fileName, Encoding.UTF8);
                    // Exact, case-sensitive text comparison, so any changed character counts as an
                    // update.
                    if (serverAPIInfo == latestFile)
                    {
                        ArtLog.I($"[LifeTest] same!");
                        compareInfo.Add("result", "same");
                    }
                    else if (string.IsNullOrEmpty(serverAPIInfo))
                    {
                        ArtLog.I($"[LifeTest] empty server response! keep latest file!");
                        compareInfo.Add("result", "empty response");
                    }
                    else
                    {
                        ArtLog.I($"[LifeTest] Change server response! update latest file!  ( sorce({sourceDirectoryPath + sourceFileName})/ dest({latestPath + sourceFileName}) ");
                        compareInfo.Add("result", "update latest!");
                        ArtLog.I($"old:{latestFile}");
                        // The old copy carries an older timestamp in its name, so it is deleted
                        // and the new copy is saved under the new dated name, which the next
                        // prefix lookup then finds.
                        StorageControl.Instance.DeleteFile(fileName);

                        SaveFile(serverAPIInfo, latestPath, sourceFileName);
                    }
                }
                else
                {
                    ArtLog.I($"[LifeTest] no latest file! copy! ( sorce({sourceDirectoryPath + sourceFileName})/ dest({latestPath + sourceFileName}) ");

                    compareInfo.Add("latest_path", "");
                    compareInfo.Add("result", "new latest!");
                    // An empty serverAPIInfo writes nothing here, although the result still reads
                    // "new latest!".
                    SaveFile(serverAPIInfo, latestPath, sourceFileName);
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
                // The error entry is added next to any keys already set, so the caller still gets
                // source_path.
                compareInfo.Add("error", e.Message);
            }

            ArtLog.I($"[LifeTest] {sourceFileName} / {compareInfo.ToString()} ");
            ArtLog.E("[LifeTest]=======================================================");

            return compareInfo;
        }

        private void SaveFile(string saveInfo, string path, string fileName)
        {
            try
            {
                // Gating on the flag skips writing even when a later path lookup would now
                // succeed.
                if (!isConnectedUSB)
                {
                    ArtLog.I($"usb is not connected. Not saved.");
                    return;
                }

                util.SaveFile(saveInfo, path, fileName);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }
        private string GetFileName(string api, string input = null)
        {
            // The country code comes first, so files from different countries never share a base
            // name. The input is appended only when it is non-empty; with code "US",
            // ("subscription_list") gives "US_subscription_list".
            string name = VconfKeyUtil.GetCountryCode() + "_" + api;

            if(!String.IsNullOrEmpty(input))
            {
                name = name + "_" + input;
            }
            return name;
        }

        private string GetBasePath()
        {
            // Empty when no USB device is mounted, and that empty value then flows into every path
            // built from it.
            string testPath = util.GetTestUSBPath();
            if(!string.IsNullOrEmpty(testPath))
            {
                // Results are split by model ID, SmartHub server and country, so runs against
                // different servers keep separate latest copies.
                testPath = testPath + $"{baseDirectoryName}/{VconfKeyUtil.GetModelID()}/{Tizen.TV.Environment.SmartHubConfig.Server}/{VconfKeyUtil.GetCountryCode()}/";
            }
            return testPath;
        }

        public override String ToString()
        {
            return "ServerTestCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
