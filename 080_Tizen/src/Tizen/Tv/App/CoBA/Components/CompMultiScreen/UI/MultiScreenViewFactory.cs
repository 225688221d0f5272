/*
 * Decides from a JSON UI description whether a multiscreen view applies, builds that view, reports
 * its size when focused and unfocused, and passes focus changes on to it. Every method that takes
 * a JSON string parses it again through ParseJson, so no parsed state is shared between calls.
 * Malformed input yields null or false instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Tizen.TV.Service.CoBA.BPI.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.MultiScreen;

namespace Tizen.Tv.App.CoBA.Components.CompMultiScreen.UI
{
    public class MultiScreenViewFactory : IViewFactory<MultiScreenView>
    {
        /// <summary>
        /// Entity ids that CanCreateView accepts even when class_id differs; the size methods still
        /// answer only for a class_id match.
        /// </summary>
        private static readonly HashSet<string> allowedNames = new HashSet<string>
        {
            "d/multiscreen.layer@ratio",
            "d/multiscreen.layer@exception"
        };

        public MultiScreenViewFactory()
        {
            FSLogger.Info("[MVP] Creating MultiScreenViewFactory");
        }

        /// <summary>
        /// Returns null for text JObject.Parse rejects, such as malformed JSON or a top-level
        /// array, so callers test for null rather than catch.
        /// </summary>
        private static JObject ParseJson(string json)
        {
            try
            {
                return JObject.Parse(json);
            }
            catch (JsonException)
            {
                FSLogger.Error("[MVP] Invalid json: " + json);
                return null;
            }
        }

        public MultiScreenView CreateOrUpdateView(string json, MultiScreenView oldView)
        {
            FSLogger.Info("[MVP] CreateOrUpdateView MultiScreenViewFactory");
            JObject uiJson = ParseJson(json);
            if (uiJson == null)
                return null;

            // A fresh view is built on every call, and the result is whatever Update returns for
            // the parsed object.
            return new MultiScreenView()
                .Update(uiJson);
        }

        public string[] GetSupportedUiTypes()
        {
            return new string[] { "MultiScreenLauncher", "MultiScreenPreview" };
        }

        public bool CanCreateView(string json)
        {
            JObject uiJson = ParseJson(json);
            if (uiJson == null)
                return false;

            // If "entity" is absent, the ?. makes id and classId null, and HashSet.Contains(null)
            // returns false rather than throwing.
            string id = uiJson["entity"]?.Value<string>("id");
            string classId = uiJson["entity"]?.Value<string>("class_id");

            return classId == MultiScreen.CompMultiScreen.CLASS_ID || allowedNames.Contains(id);
        }

        public Size? GetUnfocusedSize(string json)
        {
            JObject uiJson = ParseJson(json);
            if (uiJson == null)
                return null;

            string classId = uiJson["entity"]?.Value<string>("class_id");
            if (classId == MultiScreen.CompMultiScreen.CLASS_ID)
            {
                // Smaller than the 245 by 138 focused size; ids matched only through allowedNames
                // get null here.
                return new Size(167, 94);
            }
            return null;
        }

        public Size? GetFocusedSize(string json)
        {
            JObject uiJson = ParseJson(json);
            if (uiJson == null)
                return null;

            string classId = uiJson["entity"]?.Value<string>("class_id");
            if (classId == MultiScreen.CompMultiScreen.CLASS_ID)
            {
                return new Size(245, 138);
            }
            return null;
        }

        public void OnFocused(MultiScreenView view)
        {
            // The null-conditional call lets a null view pass, and the log line still runs.
            view?.OnFocused();
            FSLogger.Info("[MVP] OnFocused MultiScreenViewFactory");
        }

        public void OnUnfocused(MultiScreenView view)
        {
            view?.OnUnfocused();
            FSLogger.Info("[MVP] OnUnfocused MultiScreenViewFactory");
        }

        public void OnClicked(MultiScreenView view)
        {
            FSLogger.Info("[MVP] OnClicked MultiScreenViewFactory");
        }
    }
}
