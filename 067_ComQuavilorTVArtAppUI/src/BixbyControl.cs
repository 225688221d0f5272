/*
 * Routes voice-assistant action IDs to handler objects. A singleton holds one dictionary from
 * action ID to handler instance, and its constructor registers each handler's ActionHandler on
 * Bixby.Instance under that ID. Because of this, handlers are wired as soon as Instance is first
 * touched. A static helper reads the default assistant app ID from vconf and falls back to
 * "org.tizen.voice-client".
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Bixby;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class BixbyControl
    {
        public static BixbyControl Instance { get; } = new BixbyControl();

        private Bixby bxbInst = null;
        private readonly Dictionary<string, string> dicColor = new Dictionary<string, string>();
        /// <summary>
        /// Uses indexer initializers, so a repeated key would silently replace the earlier handler
        /// rather than throw. The Backlight keys reuse the Brightness handler classes but get
        /// separate instances.
        /// </summary>
        private readonly Dictionary<string, BixbyActionBase> dicBixbyActionHandler = new Dictionary<string, BixbyActionBase>()
        {
            ["tvLauncher.Open"] = new BixbyActionOpen(),
            ["tvLauncher.Close"] = new BixbyActionClose(),
            ["tvMoodExpression.SetColor"] = new BixbyActionSetColor(),
            ["tvMoodExpression.SetFeeling"] = new BixbyActionSetFeeling(),
            ["tvMoodExpression.SetFeelingRandom"] = new BixbyActionSetFeelingRandom(),
            ["tvPhotoGallery.ViewPhotos"] = new BixbyActionViewPhotos(),
            ["tvSettings.OpenSettings"] = new BixbyActionOpenSettings(),
            ["tvSettings.BrightnessUp"] = new BixbyActionBrightnessUp(),
            ["tvSettings.BrightnessDown"] = new BixbyActionBrightnessDown(),
            ["tvSettings.BacklightUp"] = new BixbyActionBrightnessUp(),
            ["tvSettings.BacklightDown"] = new BixbyActionBrightnessDown(),
            ["tvSettings.SetArtStoreAutoTimerValue"] = new BixbyActionAutoTimerValue(),
            ["tvSettings.OffArtStoreAutoTimer"] = new BixbyActionOffAutoTimer(),
            ["tvMoodExpression.SetColorRandom"] = new BixbyActionSetColorRandom(),
            ["tvMoodExpression.SetSound"] = new BixbyActionSetSound(),
            ["tvMoodExpression.SetSoundRandom"] = new BixbyActionSetSoundRandom(),
            ["tvMoodExpression.ChangeIntensity"] = new BixbyActionChangeIntensity(),
            ["tvAmbient.IsSupportsAmbientMode"] = new BixbyActionIsSupportsAmbientMode(),
            ["tvAmbient.IsAmbientMode"] = new BixbyActionIsAmbientMode(),
            ["tvAmbient.OpenAmbientMode"] = new BixbyActionOpenAmbientMode(),
            ["tvAmbient.OpenAmbientContent"] = new BixbyActionOpenAmbientContent(),
            ["tvAmbient.CloseAmbientMode"] = new BixbyActionCloseAmbientMode(),
            ["tvAmbient.DeleteAllMyAmbientPhoto"] = new BixbyActionDeleteAllMyAmbientPhoto(),
            ["tvAmbient.IsExistsAmbientPhoto"] = new BixbyActionIsExistsAmbientPhoto(),
            ["tvAmbient.OpenAmbientPhoto"] = new BixbyActionOpenAmbientPhoto(),
            ["tvAmbient.AmbientBrightnessUp"] = new BixbyActionAmbientBrightnessUp(),
            ["tvAmbient.AmbientBrightnessDown"] = new BixbyActionAmbientBrightnessDown(),
            ["tvAmbient.OnAmbientAutoBrightness"] = new BixbyActionOnAmbientAutoBrightness(),
            ["tvAmbient.OffAmbientAutoBrightness"] = new BixbyActionOffAmbientAutoBrightness(),
            ["tvAmbient.IsNeedEnergyRegulationPopUp"] = new BixbyActionIsNeedEnergyRegulationPopUp(),
            ["tvAmbient.SetAmbientAutoTimerValue"] = new BixbyActionSetAmbientAutoTimerValue(),
            ["tvAmbient.OffAmbientAutoTimer"] = new BixbyActionOffAmbientAutoTimer(),
            ["tvAmbient.AmbientColorToneUp"] = new BixbyActionAmbientColorToneUp(),
            ["tvAmbient.AmbientColorToneDown"] = new BixbyActionAmbientColorToneDown(),
            ["tvAmbient.OpenAmbientSettings"] = new BixbyActionOpenAmbientSettings(),
            ["tvAmbient.OpenAmbientBackgroundSettings"] = new BixbyActionOpenAmbientBackgroundSettings(),
            ["tvAmbient.OpenAmbientShadowEffectsSetting"] = new BixbyActionOpenAmbientShadowEffectsSetting()
        };

        public BixbyControl()
        {
            ArtLog.E("");
            bxbInst = Bixby.Instance;
            foreach (var item in dicBixbyActionHandler)
            {
                // Field initializers run before the constructor body, so the dictionary is already
                // filled here. Each key is registered with the ActionHandler of the one instance
                // stored under it.
                bxbInst.ActionExecutionRequestedEventHandler[item.Key] = item.Value.ActionHandler;
            }
        }

        /// <summary>
        /// Returns the vconf value as is, except that "org.tizen.voice-app", null and empty all
        /// become "org.tizen.voice-client". Any exception while reading also yields that fallback,
        /// so the result is never empty. For example, a stored "org.tizen.voice-app" returns
        /// "org.tizen.voice-client", while any other non-empty ID passes through unchanged.
        /// </summary>
        public static string GetCurrentDefaultAssistantAppID()
        {
            string appID = string.Empty;
            try
            {
                string value;
                // The return value is ignored, and value itself is checked below.
                VconfKeyUtil.GetVconfString("db/multi-assistant/default_assistant_appid", out value);

                // To fix bug : org.tizen.voice-app does not treat
                if (value == "org.tizen.voice-app" || string.IsNullOrEmpty(value))
                {
                    value = "org.tizen.voice-client";
                }
                appID = value;
            }
            catch (Exception e)
            {
                ArtLog.E($"Exception " + e.Message);
                appID = "org.tizen.voice-client";
            }
            return appID;
        }
    }
}
