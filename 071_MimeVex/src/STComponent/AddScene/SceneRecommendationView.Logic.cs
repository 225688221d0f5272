/*
 * Builds the JSON body for a recommended movie or game scene and submits it. SceneTemplate starts
 * with one action for the screen device itself. PushDevices then appends one action per light,
 * blind and robot cleaner found in the screen's room. Each SceneAction holds a SceneCommands
 * object that fills its command list on the first CreateCommand call and records the device id it
 * applies to. CreateNewSceneAsync returns early when a request is already in flight, or when the
 * scene id stored in the app config still exists in the current location. Otherwise it renames the
 * template so it does not clash with existing names and posts it through the view model. Back on
 * the saved context it stores the returned id, optionally adds a favorite, and closes the view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.Linq;
using Tizen.Applications;

using ZenlaLix.Common;
using ZenlaLix.Enum;
using ZenlaLix.AppCoreData;
using RendaVan.Common;
using RendaVan.Config;
using MimeVex.Utility;

namespace MimeVex.STComponent.AddScene
{
    #region Scene Templates
    internal partial class SceneRecommendationView
    {
        /// <summary>
        /// Root object serialized as the scene request body. Name, actions, sequence and meta
        /// become JSON properties, while SceneType stays out of the output and only steers the
        /// name, the meta product field and the command choice for each device.
        /// </summary>
        private class SceneTemplate
        {
            [JsonIgnore] public ZenlaLix.Enum.CreateSceneType SceneType { get; private set; }
            [JsonProperty("name")] public string Name { get; set; }
            [JsonProperty("actions")] public List<SceneAction> Actions { get; set; }
            /// <summary>
            /// A read-only property that returns a new anonymous object on every read, so it always
            /// serializes as {"type":"Parallel"} whatever the scene type.
            /// </summary>
            [JsonProperty("sequence")] public object Sequence
            {
                get
                {
                    return new
                    {
                        type = "Parallel"
                    };
                }
            }
            /// <summary>
            /// Rebuilt on each serialization. The version is read from the running application, and
            /// the product field is empty for any scene type other than Movie or Game.
            /// </summary>
            [JsonProperty("meta")] public object Meta
            {
                get
                {
                    return new
                    {
                        mimeVex = new
                        {
                            platform = "Tizen TV 7.0",
                            version = Tizen.Applications.Application.Current.Version
                        },
                        vendor = "TV Garvotix",
                        product = SceneType switch
                        {
                            ZenlaLix.Enum.CreateSceneType.Movie => "205",
                            ZenlaLix.Enum.CreateSceneType.Game => "306",
                            _ => string.Empty
                        },
                    };
                }
            }

            /// <summary>
            /// Name starts as the localized movie or game scene name and is later replaced by
            /// ChangeDuplicatedName. The first action always targets the screen device through
            /// self.DeviceId. For a scene type other than Movie or Game, the switch yields null and
            /// Actions holds a single null entry.
            /// </summary>
            public SceneTemplate(Device self, ZenlaLix.Enum.CreateSceneType sceneType)
            {
                SceneType = sceneType;
                Name = SceneType switch
                {
                    ZenlaLix.Enum.CreateSceneType.Movie => SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_MOVIE_SCENE,
                    ZenlaLix.Enum.CreateSceneType.Game => SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_GAME_SCENE,
                    _ => string.Empty
                };

                var action
                    = SceneType switch
                    {
                        ZenlaLix.Enum.CreateSceneType.Movie => new SceneAction(SceneDeviceType.Self, sceneType).CreateCommands(self.DeviceId),
                        ZenlaLix.Enum.CreateSceneType.Game => new SceneAction(SceneDeviceType.Self, sceneType).CreateCommands(self.DeviceId),
                        _ => null
                    };
                Actions = new List<SceneAction>() { action };
            }

            /// <summary>
            /// Returns this so BuildJson can chain one call per device group. An empty list adds no
            /// actions.
            /// </summary>
            public SceneTemplate PushDevices(List<Device> devices)
            {
                Logger.Start();

                devices.ForEach(PushDevice);

                return this;
            }

            /// <summary>
            /// Maps the device's sub-type string to a SceneDeviceType. Any unmatched string becomes
            /// Unknown, which still adds an action with this device id, but CreateCommand then
            /// leaves its command list null, so it serializes as null.
            /// </summary>
            private void PushDevice(Device device)
            {
                Logger.Start();

                SceneDeviceType deviceType = device.SubDeviceType switch
                {
                    "oic.d.light" => SceneDeviceType.Light,
                    "oic.d.blind" => SceneDeviceType.Blind,
                    "oic.d.robotcleaner" => SceneDeviceType.RobotCleaner,
                    _ => SceneDeviceType.Unknown
                };

                // Robot cleaners are skipped for game scenes. In movie scenes they get the homing
                // command from CreateCommandForRobot, which matches the robot row SetDataForMiddle
                // shows only for Movie.
                if (deviceType == SceneDeviceType.RobotCleaner && SceneType == ZenlaLix.Enum.CreateSceneType.Game)
                    return;

                var action = new SceneAction(deviceType, SceneType).CreateCommands(device.DeviceId);
                Actions.Add(action);
            }

            /// <summary>
            /// ChangeDuplicatedName returns this string as the request body passed to
            /// CreateSceneRequestAsync.
            /// </summary>
            public override string ToString()
            {
                return JsonConvert.SerializeObject(this);
            }
        }

        /// <summary>
        /// One scene action of type "command". Its Commands object carries both the command list
        /// and the ids of the devices it applies to.
        /// </summary>
        private class SceneAction
        {
            [JsonIgnore] public SceneDeviceType DeviceType { get; private set; }
            [JsonIgnore] public ZenlaLix.Enum.CreateSceneType SceneType { get; private set; }
            /// <summary>
            /// Omitted from JSON when null, although the constructor always assigns a new
            /// SceneCommands.
            /// </summary>
            [JsonProperty("command", NullValueHandling = NullValueHandling.Ignore)] public SceneCommands Commands { get; set; } = null;
            [JsonProperty("type")] public string Type { get => "command"; }

            public SceneAction(SceneDeviceType deviceType, ZenlaLix.Enum.CreateSceneType sceneType)
            {
                DeviceType = deviceType;
                SceneType = sceneType;
                Commands = new SceneCommands();
            }

            /// <summary>
            /// Returns this so an action can be created and filled in a single expression, as
            /// SceneTemplate and PushDevice do.
            /// </summary>
            public SceneAction CreateCommands(string deviceId)
            {
                Commands.CreateCommand(deviceId, DeviceType, SceneType);
                return this;
            }

            public override string ToString()
            {
                return JsonConvert.SerializeObject(this);
            }
        }

        /// <summary>
        /// Used only to choose a command set. DeviceType is marked JsonIgnore, so these values
        /// never appear in the request.
        /// </summary>
        private enum SceneDeviceType
        {
            Self = 0,
            Light = 1,
            Blind = 2,
            RobotCleaner = 3,
            Unknown = 4,
        }

        /// <summary>
        /// The static strings are keys for the TV settings service. MENU_PICTURE and MENU_SOUND
        /// select which item list to read, and the mode ids select one entry from that list by its
        /// first field.
        /// </summary>
        private class SceneCommands
        {
            public static string MENU_PICTURE = "picturemode";
            public static string MOVIE_MODE = "65537";
            public static string DYNAMIC_MODE = "65536";
            public static string MENU_SOUND = "sound-mode";
            public static string AMPLIFY_MODE = "5";

            [JsonProperty("commands")] public List<SceneCommand> Commands { get; set; } = null;
            [JsonProperty("devices")] public List<string> Devices { get; set; } = null;

            public SceneCommands()
            {
                Devices = new List<string>();
            }

            /// <summary>
            /// The command list is built only while Commands is null. A second call on the same
            /// object would keep the first command set and only append another device id. Every
            /// action in this document calls it once, so each holds one device. An Unknown device
            /// type leaves Commands null.
            /// </summary>
            public void CreateCommand(string deviceId, SceneDeviceType deviceType, ZenlaLix.Enum.CreateSceneType sceneType)
            {
                if (Commands == null)
                {
                    Commands = deviceType switch
                    {
                        SceneDeviceType.Self => CreateCommandForSelf(sceneType),
                        SceneDeviceType.Light => CreateCommandForLight(sceneType),
                        SceneDeviceType.Blind => CreateCommandForBlind(),
                        SceneDeviceType.RobotCleaner => CreateCommandForRobot(),
                        _ => null
                    };
                }
                Devices.Add(deviceId);
            }

            /// <summary>
            /// The screen gets three commands: switch on, set picture mode and set sound mode. The
            /// picture mode argument is a display name read from settings, with Movie and Game
            /// using different mode ids. Any other type, or a mode missing from settings, gives an
            /// empty string argument.
            /// </summary>
            private List<SceneCommand> CreateCommandForSelf(ZenlaLix.Enum.CreateSceneType sceneType)
            {
                return new List<SceneCommand>
                {
                    new SceneCommand("switch", "on"),
                    new SceneCommand("custom.picturemode", "setPictureMode", new StringArguments(sceneType switch
                    {
                        ZenlaLix.Enum.CreateSceneType.Movie => GetMovieModeName(),
                        ZenlaLix.Enum.CreateSceneType.Game => GetDynamicModeName(),
                        _ => string.Empty
                    })),
                    new SceneCommand("custom.soundmode", "setSoundMode", new StringArguments(GetAmplifyModeName()))
                };
            }

            /// <summary>
            /// Reads the picture-mode entries, each a comma-separated string, and returns the
            /// second field of the first entry whose first field equals MOVIE_MODE. An entry
            /// "&lt;id&gt;,&lt;name&gt;" whose id equals MOVIE_MODE yields "&lt;name&gt;". If no
            /// entry matches, an empty string is returned.
            /// </summary>
            private string GetMovieModeName()
            {
                Tizen.TV.Service.Settings.Settings.GetItemDataList(MENU_PICTURE, out List<string> pictureObjectList);
                foreach (var pictureObject in pictureObjectList)
                {
                    if(pictureObject.Split(',')[0] == MOVIE_MODE)
                    {
                        return pictureObject.Split(',')[1];
                    }
                }
                return string.Empty;
            }

            /// <summary>
            /// The same lookup as GetMovieModeName over the picture-mode list, keyed by
            /// DYNAMIC_MODE and used for game scenes.
            /// </summary>
            private string GetDynamicModeName()
            {
                Tizen.TV.Service.Settings.Settings.GetItemDataList(MENU_PICTURE, out List<string> pictureObjectList);
                foreach (var pictureObject in pictureObjectList)
                {
                    if(pictureObject.Split(',')[0] == DYNAMIC_MODE)
                    {
                        return pictureObject.Split(',')[1];
                    }
                }
                return string.Empty;
            }

            /// <summary>
            /// The same lookup over the sound-mode list, keyed by AMPLIFY_MODE. Both movie and game
            /// scenes use this one sound mode.
            /// </summary>
            private string GetAmplifyModeName()
            {
                Tizen.TV.Service.Settings.Settings.GetItemDataList(MENU_SOUND, out List<string> soundObjectList);
                foreach (var soundObject in soundObjectList)
                {
                    if(soundObject.Split(',')[0] == AMPLIFY_MODE)
                    {
                        return soundObject.Split(',')[1];
                    }
                }
                return string.Empty;
            }

            /// <summary>
            /// Lights are switched on and then set to level 20 for Movie or 50 for Game, matching
            /// the 20 and 50 brightness texts shown in SetDataForMiddle. Any other type gets level
            /// 0.
            /// </summary>
            private List<SceneCommand> CreateCommandForLight(ZenlaLix.Enum.CreateSceneType sceneType)
            {
                return new List<SceneCommand>(){
                    new SceneCommand("switch", "on"),
                    new SceneCommand("switchLevel", "setLevel", new IntegerArguments(sceneType switch
                    {
                        ZenlaLix.Enum.CreateSceneType.Movie => 20,
                        ZenlaLix.Enum.CreateSceneType.Game => 50,
                        _ => 0
                    })),
                };
            }

            /// <summary>
            /// Blinds get a single close command with no arguments, whatever the scene type.
            /// </summary>
            private List<SceneCommand> CreateCommandForBlind()
            {
                return new List<SceneCommand>(){
                    new SceneCommand("windowShade", "close")
                };
            }

            /// <summary>
            /// Robot cleaners get one movement command with the string argument "homing".
            /// PushDevice only lets this happen for movie scenes.
            /// </summary>
            private List<SceneCommand> CreateCommandForRobot()
            {
                return new List<SceneCommand>(){
                    new SceneCommand("robotCleanerMovement", "setRobotCleanerMovement", new StringArguments("homing"))
                };
            }

            public override string ToString()
            {
                return JsonConvert.SerializeObject(this);
            }
        }

        /// <summary>
        /// Lets SceneCommand keep string and integer arguments in one list. Each implementation
        /// writes its own value key next to a matching "type" tag.
        /// </summary>
        internal interface IArguments
        {
            [JsonProperty("type")] string Type { get; }
        }

        /// <summary>
        /// Default values are overwritten by the constructor, and Component is always "main".
        /// </summary>
        private class SceneCommand
        {
            [JsonProperty("component")] public string Component { get; set; } = "main";
            [JsonProperty("capability")] public string Capability { get; set; } = "switch";
            [JsonProperty("command")] public string Command { get; set; } = "on";
            /// <summary>
            /// Left out of the JSON when no argument is given, so a switch/on command serializes
            /// without an "arguments" field. When an argument is given, the list holds exactly that
            /// one item.
            /// </summary>
            [JsonProperty("arguments", NullValueHandling = NullValueHandling.Ignore)] public List<IArguments> Arguments { get; set; } = null;

            public SceneCommand(string capability, string command, IArguments argument = null)
            {
                Capability = capability;
                Command = command;
                Component = "main";
                if (argument != null)
                {
                    Arguments = new List<IArguments>() { argument };
                }
            }

            public override string ToString()
            {
                return JsonConvert.SerializeObject(this);
            }
        }

        /// <summary>
        /// Serializes as {"string":&lt;value&gt;,"type":"string"}. An empty mode name from the
        /// settings lookup is still sent as "".
        /// </summary>
        private class StringArguments : IArguments
        {
            [JsonProperty("string")] public string String { get; private set; }
            [JsonProperty("type")] public string Type { get => "string"; }

            public StringArguments(string args)
            {
                String = args;
            }
            public override string ToString()
            {
                return JsonConvert.SerializeObject(this);
            }
        }
        /// <summary>
        /// Serializes as {"integer":&lt;value&gt;,"type":"integer"}, for example
        /// {"integer":20,"type":"integer"} for a movie light level.
        /// </summary>
        private class IntegerArguments : IArguments
        {
            [JsonProperty("integer")] public int Integer { get; private set; }
            [JsonProperty("type")] public string Type { get => "integer"; }

            public IntegerArguments(int args)
            {
                Integer = args;
            }
            public override string ToString()
            {
                return JsonConvert.SerializeObject(this);
            }
        }
        #endregion Scene Templates

        /// <summary>
        /// reqeustedCreate is set before the first await and stays set, so any later Add press on
        /// this view returns at the first check. The flag is checked again after the
        /// already-created test, so a scene that already exists does not set it.
        /// </summary>
        private async Task CreateNewSceneAsync()
        {
            Logger.Start();
            if (reqeustedCreate)
            {
                Logger.Info($"Already Requested to create new scene");
                return;
            }
            var AllScenes = vm.GetAllScenes();
            var AllDevices = vm.GetAllDevices();
            // Only scenes in the selected location count, both for the already-created check and
            // for the name clash check.
            var sceneIds = AllScenes.Where(scene => scene.LocationId.Equals(currentSelectedLocation.LocationId))
                                    .Select(scene => scene.SceneId).ToList();

            var createdSceneId = this.ReadCreatedSceneId();
            // A stored id counts only while a scene with that id still exists in this location. If
            // that scene was deleted, or the id is empty, a new scene is created.
            if (!createdSceneId.IsNullOrEmpty() && sceneIds.Contains(createdSceneId))
            {
                Logger.Info($"Already Created [{this.sceneType}] Scene");
                return;
            }
            reqeustedCreate = true;

            var sceneNames = AllScenes.Where(scene => scene.LocationId.Equals(currentSelectedLocation.LocationId))
                                       .Select(scene => scene.Name).ToList();
            AllScenes.ForEach(scene => Logger.Info($"Scene in account : {scene}"));

            // Builds the actions from the device lists filled when the view was constructed.
            var newSceneTemplate = BuildJson();

            // Sets the final name on the template and returns the serialized JSON with that name.
            string changedJson = ChangeDuplicatedName(newSceneTemplate, sceneNames);

            Logger.Info($"Create new scene type : {sceneType}");
            Logger.Info($"Create new scene json : {changedJson}");

            // The follow-up is posted to the context given to the view's constructor, so saving
            // the id, adding the favorite and Deactivate all run there.
            string sceneId = await vm.CreateSceneRequestAsync(this.currentSelectedLocation.LocationId, changedJson);
            context.Post(async _ =>
            {
                // A null or empty id is treated as failure. The view closes in both cases, and the
                // favorite is added only after a successful create while the checkbox is checked.
                if (!string.IsNullOrEmpty(sceneId))
                {
                    Logger.Info($"Scene Id : {sceneId}");
                    SaveCreatedSceneId(sceneId);
                    if (this.checkboxFavorite.Checked)
                    {
                        var result = await vm.AddFavoriteItemAsync(FavoriteType.Scene, sceneId, currentSelectedLocation.LocationId);
                        Logger.Info($"Add favorite result : {result}");
                    }
                }
                else
                {
                    Logger.Error($"Scene creation failed.");
                }
                Deactivate();
            }, null);
        }

        /// <summary>
        /// Names the scene "&lt;scene&gt; - &lt;room&gt;", where the room is the one holding the
        /// screen. A " (n)" suffix is added when that name or a numbered copy already exists, with
        /// n set to one above the highest number found, or 1 when only the plain name exists. For
        /// example, existing "Movie - Den" and "Movie - Den (3)" give "Movie - Den (4)".
        /// Regex.Escape stops characters in either name from acting as regex syntax.
        /// </summary>
        private string ChangeDuplicatedName(SceneTemplate sceneInfo, List<string> allSceneName)
        {
            var sceneName = sceneInfo.Name;
            var locationName = selfRegisteredRoom.Name;
            var pattern1 = $"^{Regex.Escape(sceneName ?? string.Empty)} - {Regex.Escape(locationName ?? string.Empty)}$";
            var pattern2 = $"^{Regex.Escape(sceneName ?? string.Empty)} - {Regex.Escape(locationName ?? string.Empty)} \\(\\d+\\)$";
            bool existSceneNameSimilar = false;
            bool existSceneNameDuplicate = false;
            Logger.Info($"SceneName : [{sceneName}]");
            Logger.Info($"Pattern1 : [{pattern1}]");
            Logger.Info($"Pattern2 : [{pattern2}]");
            int number = 0;

            foreach (var sceneNameCompared in allSceneName)
            {
                var match1 = Regex.Match(sceneNameCompared, pattern1);
                var match2 = Regex.Match(sceneNameCompared, pattern2);
                Logger.Info($"match1 : {match1}");
                Logger.Info($"match2 : {match2}");

                // pattern1 is anchored at the end, so it cannot match a numbered name, and each
                // existing name falls into at most one branch.
                if (match2.Success) // "xxxxx - yyyyy (1)"
                {
                    Logger.Info($"match2 Success");
                    existSceneNameDuplicate = true;
                    number = ParseNumberFromPattern(match2.Value, number);
                }
                else if (match1.Success) // "xxxxx - yyyyy"
                {
                    Logger.Info($"match1 Success");
                    existSceneNameSimilar = true;
                }
            }
            // When only the plain name exists, number is still 0, which gives the suffix "(1)".
            if (existSceneNameSimilar || existSceneNameDuplicate)
            {
                sceneInfo.Name = $"{sceneName} - {locationName} ({number + 1})";
            }
            else
            {
                sceneInfo.Name = $"{sceneName} - {locationName}";
            }
            return sceneInfo.ToString();
        }

        /// <summary>
        /// Returns the larger of lastNumber and the first parenthesized number in name. For
        /// example, "Movie - Den (7)" with lastNumber 3 returns 7. If the digits do not parse as an
        /// int, for example because they overflow, lastNumber is kept.
        /// </summary>
        private int ParseNumberFromPattern(string name, int lastNumber)
        {
            var pattern = @"\((\d+)\)";
            int matchedNumber;
            if (int.TryParse(Regex.Match(name, pattern).Groups[1].Value, out matchedNumber) && lastNumber < matchedNumber)
                return matchedNumber;

            return lastNumber;
        }

        /// <summary>
        /// Action order in the request is screen, lights, blinds, robot cleaners. Each group comes
        /// from the lists DeviceInitialize filled from the screen's room.
        /// </summary>
        private SceneTemplate BuildJson()
        {
            var newSceneTemplate = new SceneTemplate(self, sceneType)
                .PushDevices(lights)
                .PushDevices(blinds)
                .PushDevices(robotcleaners);

            return newSceneTemplate;
        }

        /// <summary>
        /// Stores the id in the preset slot for the current scene type and sends a preset log. For
        /// any other type nothing is stored, but the config is still saved.
        /// </summary>
        private void SaveCreatedSceneId(string sceneId)
        {
            Logger.Start();
            var config = AppConfig.Instance;
            var currentData = config.Data.GetCurrentConfig();

            switch (this.sceneType)
            {
                case ZenlaLix.Enum.CreateSceneType.Movie:
                    currentData.PresetMovieSceneId = sceneId;
                    PiperLogger.SendPresetLog(PiperLogger.PresetType.movie, sceneId);
                    break;
                case ZenlaLix.Enum.CreateSceneType.Game:
                    currentData.PresetGameSceneId = sceneId;
                    PiperLogger.SendPresetLog(PiperLogger.PresetType.game, sceneId);
                    break;
                default:
                    break;
            }
            config.Save();
        }

        /// <summary>
        /// Reads back the id written by SaveCreatedSceneId for the current type. Other types yield
        /// an empty string, which CreateNewSceneAsync treats as not yet created.
        /// </summary>
        private string ReadCreatedSceneId()
        {
            var currentData = AppConfig.Instance.Data.GetCurrentConfig();
            var sceneId
                = this.sceneType switch
                {
                    CreateSceneType.Movie => currentData.PresetMovieSceneId,
                    CreateSceneType.Game => currentData.PresetGameSceneId,
                    _ => "",
                };
            return sceneId;
        }
    }
}
