using System;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;

namespace EzcalApp.Models
{
    /// <summary>
    /// Snapshot of the picture settings. isEmpty stays true until real values are set by the full
    /// constructor or a successful parse, so callers can tell a default snapshot from a restored
    /// one.
    /// </summary>
    internal class PictureInfo
    {
        /// <summary>
        /// Json.NET creates instances through this parameterless constructor. Without it, Json.NET
        /// would have to pick among the parameterized constructors.
        /// </summary>
        public PictureInfo() { }

        /// <summary>
        /// PictureInfo constructor
        /// </summary>
        public PictureInfo(AIIntelligent aiIntelligent, bool seeColor, Tizen.TV.System.Avoc.LibavocEnum.AvocGameModee gameMode, ExternalLib.AVOC.avoc_eye_saver_mode_e eyeSaver, ExternalLib.AVOC.avoc_setting_on_off_e adaptivePicture, ExternalLib.AVOC.avoc_apply_picture_mode_e applyPicMode, int dicomMode, int directorMode, PictureInfoGroup previousGroup, PictureInfoGroup currentGroup, PictureInfoGroup movieGroup, PictureInfoGroup dynamicGroup, PictureInfoGroup standardGroup)
        {
            this.aiIntelligent = aiIntelligent;
            this.seeColor = seeColor;
            this.gameMode = gameMode;
            this.eyeSaver = eyeSaver;
            this.adaptivePicture = adaptivePicture;
            this.applyPicMode = applyPicMode;
            this.dicomMode = dicomMode;
            this.directorMode = directorMode;
            this.previousGroup = previousGroup;
            this.currentGroup = currentGroup;
            this.movieGroup = movieGroup;
            this.dynamicGroup = dynamicGroup;
            this.standardGroup = standardGroup;
            // Only this constructor and a successful parse clear isEmpty.
            isEmpty = false;
        }

        /// <summary>
        /// PictureInfo deserialize constructor
        /// </summary>
        /// <param name="json">json string that originates from ToJson method of this class</param>
        public PictureInfo(string json)
        {
            try
            {
                // A constructor cannot replace itself, so the text is parsed into a temporary
                // object and its fields are copied over. A JSON null literal yields null here. A
                // null string throws and ends up in the catch.
                PictureInfo temp = JsonConvert.DeserializeObject<PictureInfo>(json);
                if (temp != null)
                {
                    // The parsed values are logged before any field is copied. If Dump throws,
                    // this object keeps all its defaults.
                    temp.Dump();

                    aiIntelligent = temp.aiIntelligent;
                    seeColor = temp.seeColor;
                    gameMode = temp.gameMode;
                    eyeSaver = temp.eyeSaver;
                    adaptivePicture = temp.adaptivePicture;
                    applyPicMode = temp.applyPicMode;
                    dicomMode = temp.dicomMode;
                    directorMode = temp.directorMode;
                    previousGroup = temp.previousGroup;
                    currentGroup = temp.currentGroup;
                    movieGroup = temp.movieGroup;
                    dynamicGroup = temp.dynamicGroup;
                    standardGroup = temp.standardGroup;
                    // The stored isEmpty is never copied. Any text that parses to an object counts
                    // as non-empty, even if it was saved with isEmpty true.
                    isEmpty = false;
                }
                else
                {
                    // Nothing is copied here, so isEmpty keeps its initial true and every field
                    // keeps its default.
                    FSLogger.Error("Fail to Deserialize PictureInfo. picInfo is null");
                }
            }
            catch (Exception ex)
            {
                // This is already true from the initializer. It is set again so a failed parse is
                // explicit.
                isEmpty = true;
                FSLogger.Error($"Fail to Deserialize PictureInfo. err: {ex}");
            }
        }

        /// <summary>
        /// Serialize this info into JSON string
        /// </summary>
        /// <returns>Member serialized JSON string</returns>
        public string ToJson()
        {
            // isEmpty is written too, but the string constructor ignores it on restore.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// AI Intelligent is on or not.
        /// </summary>
        [JsonProperty("aiIntelligent")]
        public AIIntelligent aiIntelligent;
        /// <summary>
        /// True means See-Color is enabled. false means disabled.
        /// </summary>
        [JsonProperty("seeColor")]
        public bool seeColor;
        /// <summary>
        /// Game mode setting.
        /// </summary>
        [JsonProperty("gameMode")]
        public Tizen.TV.System.Avoc.LibavocEnum.AvocGameModee gameMode;
        /// <summary>
        /// Eye Saver mode setting.
        /// </summary>
        [JsonProperty("eyeSaver")]
        public ExternalLib.AVOC.avoc_eye_saver_mode_e eyeSaver;
        /// <summary>
        /// Adaptive picture on/off setting.
        /// </summary>
        [JsonProperty("adaptivePicture")]
        public ExternalLib.AVOC.avoc_setting_on_off_e adaptivePicture;
        /// <summary>
        /// Scope to which the picture mode is applied.
        /// </summary>
        [JsonProperty("applyPicMode")]
        public ExternalLib.AVOC.avoc_apply_picture_mode_e applyPicMode;
        /// <summary>
        /// DICOM mode (Digital Imaging and Communications in Medicine mode) value.
        /// </summary>
        [JsonProperty("dicomMode")]
        public int dicomMode;
        /// <summary>
        /// Director mode value.
        /// </summary>
        [JsonProperty("directorMode")]
        public int directorMode;
        /// <summary>
        /// Previous picture mode values.
        /// </summary>
        [JsonProperty("previousGroup")]
        public PictureInfoGroup previousGroup;
        /// <summary>
        /// Current picture mode values.
        /// </summary>
        [JsonProperty("currentGroup")]
        public PictureInfoGroup currentGroup;
        /// <summary>
        /// Movie picture mode values.
        /// </summary>
        [JsonProperty("movieGroup")]
        public PictureInfoGroup movieGroup;
        /// <summary>
        /// Dynamic picture mode values.
        /// </summary>
        [JsonProperty("dynamicGroup")]
        public PictureInfoGroup dynamicGroup;
        /// <summary>
        /// Standard picture mode values.
        /// </summary>
        [JsonProperty("standardGroup")]
        public PictureInfoGroup standardGroup;
        /// <summary>
        /// True means that this object is default value.
        /// </summary>
        [JsonProperty("isEmpty")]
        public bool isEmpty = true;

        /// <summary>
        /// Dump all fields to log
        /// </summary>
        public void Dump()
        {
            // aiIntelligent and the groups are null on a default instance or after JSON nulls, so
            // each is checked before dumping.
            aiIntelligent?.Dump("[PictureInfo]");
            FSLogger.Error($"[PictureInfo] seeColor: {seeColor}");
            FSLogger.Error($"[PictureInfo] gameMode: {gameMode}");
            FSLogger.Error($"[PictureInfo] eyeSaver: {eyeSaver}");
            FSLogger.Error($"[PictureInfo] adaptivePicture: {adaptivePicture}");
            FSLogger.Error($"[PictureInfo] applyPicMode: {applyPicMode}");
            FSLogger.Error($"[PictureInfo] dicomMode: {dicomMode}");
            FSLogger.Error($"[PictureInfo] directorMode: {directorMode}");
            previousGroup?.Dump("previousGroup");
            currentGroup?.Dump("currentGroup");
            movieGroup?.Dump("movieGroup");
            dynamicGroup?.Dump("dynamicGroup");
            standardGroup?.Dump("standardGroup");
        }
    }
}
