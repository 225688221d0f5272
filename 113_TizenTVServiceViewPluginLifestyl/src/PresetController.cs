/*
 * Applies one stored routine preset to the lifestyle view data. It reads the saved assist setting
 * and assist extension, then walks the shared preset handler list and applies the first handler
 * whose preset_id matches the saved one. If the saved setting has no usable preset id, it applies
 * the first handler in the list. If no extension is stored, it writes an empty one first and reads
 * it back. After applying, if the shared invalid-category list is non-empty and the network is up,
 * it sets the refresh flag and runs data configuration again.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CoBAArtCommonUtil;
using Tizen.TV.Service.ViewPlugin.Lifestyle.BusinessLogic;
using static Tizen.TV.Service.ViewPlugin.Lifestyle.ComplimentaryUtil;
using static Tizen.TV.Service.ViewPlugin.Lifestyle.ViewDataConfiguration;
using Tizen.TV.Service.ViewPlugin.Lifestyle.Request;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    /// <summary>
    /// PresetController is used to add the preset plates of LS.
    /// </summary>
    public class PresetController
    {
        /// <summary>
        /// RegisterPresets() is used to add the preset plates. 
        /// </summary>
        public static void RegisterPresets()
        {
            FSLogger.Debug("LS ==> PresetController RegisterPresets()");
            RequestRoutineControlDB requestControlDB = new RequestRoutineControlDB();
            JObject jsonObjectPreset = requestControlDB.RequestAssistSetting();
            JObject jsonExtensionObject = requestControlDB.RequestAssistExtension();
            List<PresetsHandler> PresetsHandlerList = PresetsData.presetsHandlerList;
            foreach (PresetsHandler obj in PresetsHandlerList)
            {
                // The check runs first, so the saved object is never indexed when it is null or
                // lacks an id. For example, a saved preset_id of "" fails the check, and the first
                // handler is applied.
                if (!JsonObjectCheck(jsonObjectPreset) || obj.preset_id.Equals(jsonObjectPreset[AssistConstants.PRESET_ID].ToString()))
                {
                    // The list is cleared before applying, so the count tested below reflects only
                    // this apply.
                    ViewDataConfiguration.InvalidDataCategoryList.Clear();
                    if (jsonExtensionObject == null)
                    {
                        // An empty JSON object is stored and then read back through the original
                        // request object. This lets ApplyPreset get a stored extension rather than
                        // null.
                        new RequestRoutineControlDB().RequestAssistExtenstion("{}");
                        jsonExtensionObject = requestControlDB.RequestAssistExtension();
                        FSLogger.Info("LS ==> PresetController jsonExtensionObject== "+ jsonExtensionObject);
                    }
                    RoutineUtil.ApplyPreset(obj, null, jsonExtensionObject);
                    if (ViewDataConfiguration.InvalidDataCategoryList.Count > 0 && IsNetworkConnected)
                    {
                        FSLogger.Info("LS ==> PresetController Internet is on, retrieving now the invalid data category of: "+ ViewDataConfiguration.InvalidDataCategoryList);
                        ViewDataConfiguration.IsRefreshNeeded = true;

                        DataConfigurationProcess(requestControlDB, false);
                    }
                    // Stops the loop, so at most one preset is applied.
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true only when the object is non-null, contains the preset id key, and that
        /// value's string is non-empty. A missing key falls through to the final false.
        /// </summary>
        private static bool JsonObjectCheck(JObject jsonObject)
        {
            if (jsonObject == null)
            {
                FSLogger.Info("LS ==> PresetController jsonObject==null");
                return false;
            }
            else if (jsonObject.ContainsKey(AssistConstants.PRESET_ID))
            {
                if (string.IsNullOrEmpty(jsonObject[AssistConstants.PRESET_ID]?.ToString()))
                {
                    FSLogger.Info("LS ==> PresetController jsonObject[AssistConstants.PRESET_ID] is === null");
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
    }
}
