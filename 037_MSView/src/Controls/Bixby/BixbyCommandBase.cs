/*
 * Shared base for Bixby commands: each subclass implements Execute to act on an
 * ActionRequestEventArgs and return a JSON reply string. String constants are exposed to
 * subclasses and callers. Replies are built by the Make helpers around a result_code property.
 * GetSourcePosition maps a source type to the screen position whose top app shows it.
 */
using MSView.Controls.Screen;
using MSView.Models.Layout;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Tizen.Bixby;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.Bixby
{
    public abstract class BixbyCommandBase
    {
        public const string BIXBY_PARAM_STORE_ID = "storeID";
        public const string BIXBY_PARAM_OTHERSCREENITEM = "otherScreenItem";

        public const string BIXBY_PARAM_APP_ID = "tizenAppId";
        public const string BIXBY_PARAM_SCREEN_APP_ID = "designatedScreenApp";
        public const string BIXBY_PARAM_SCREEN_SOURCE_TYPE = "designatedScreenSourceType";

        public const string BIXBY_PARAM_SCREENPOSITION = "screenPosition";
        public const string BIXBY_PARAM_PIPSCREENTYPE = "PIPScreenType";
        public const string BIXBY_PARAM_PIPSCREENPOSITIONTOPBOTTOM = "PIPScreenPositionTopBottom";
        public const string BIXBY_PARAM_PIPSCREENPOSITIONLEFTRIGHT = "PIPScreenPositionLeftRight";

        public const string BIXBY_PARAM_ACTION = "action";
        public const string BIXBY_VALUE_GET = "get";
        public const string BIXBY_VALUE_MOBILE = "mobile";
        public const string BIXBY_VALUE_OPEN = "open";
        public const string BIXBY_VALUE_LEFT = "left";
        public const string BIXBY_VALUE_RIGHT = "right";
        public const string BIXBY_VALUE_UP = "up";
        public const string BIXBY_VALUE_DOWN = "down";
        public const string BIXBY_VALUE_CLOSE = "close";
        public const string BIXBY_VALUE_BIG = "big";
        public const string BIXBY_VALUE_SMALL = "small";
        public const string BIXBY_VALUE_TOP = "top";
        public const string BIXBY_VALUE_BOTTOM = "bottom";
        public const string BIXBY_VALUE_SAME = "same";
        public const string BIXBY_VALUE_CAMERA = "camera";
        public const string BIXBY_VALUE_ZONE1 = "Zone1";
        public const string BIXBY_VALUE_ZONE2 = "Zone2";
        public const string BIXBY_VALUE_ZONE3 = "Zone3";
        public const string BIXBY_VALUE_ZONE4 = "Zone4";
        public const string BIXBY_VALUE_ZONE5 = "Zone5";

        public abstract string Execute(ActionRequestEventArgs e);

        /// <summary>
        /// Produces a result_code of SUCCESS; JToken.ToString uses indented formatting, so the text
        /// spans several lines.
        /// </summary>
        public string MakeSuccessJson()
        {
            JObject jObject = new JObject();
            jObject.Add("result_code", "SUCCESS");

            return jObject.ToString();
        }

        /// <summary>
        /// Adds each dictionary entry as a top-level array property beside result_code, and an
        /// empty dictionary gives the same reply as MakeSuccessJson. JObject.Add throws on a
        /// duplicate property name, so a key of result_code makes this throw.
        /// </summary>
        public string MakeSuccessJsonWithExtraData(Dictionary<string, JArray> extraDatas)
        {
            JObject jObject = new JObject();
            jObject.Add("result_code", "SUCCESS");

            foreach (KeyValuePair<string, JArray> extraData in extraDatas)
            {
                jObject.Add(extraData.Key, extraData.Value);
            }

            return jObject.ToString();
        }

        /// <summary>
        /// Callers may pass a specific code in place of the default FAILURE, and it becomes the
        /// only property.
        /// </summary>
        public string MakeFailureJson(string resultCode = "FAILURE")
        {
            JObject jObject = new JObject();
            jObject.Add("result_code", resultCode);

            return jObject.ToString();
        }

        /// <summary>
        /// Tries positions from PIP upward by enum value, up to and including the value equal to
        /// the screen count. It returns the first position whose top app has the given source type,
        /// and MAIN when none match.
        /// </summary>
        public MVScreenPosition GetSourcePosition(MVState curState, string sourceType)
        {
            for (MVScreenPosition mvPosition = MVScreenPosition.PIP; (int)mvPosition <= curState.GetScreenCount(); mvPosition++)
            {
                // When a position has no top app info, the ?. chain yields null, so a null
                // sourceType matches that position.
                if (sourceType == Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(mvPosition)?.CurTopApp.SourceType)
                {
                    return mvPosition;
                }
            }
            return MVScreenPosition.MAIN;
        }
    }
}
