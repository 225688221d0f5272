/*
 * Keeps the current broadcast input source in one static enum value shared by all callers. The
 * private constructor reads the stored last-source string from configuration and parses it. If
 * that gives UNKNOWN, it queries the TV service on a background task, which writes the field
 * later. The instance then subscribes to that config key, so OnChange re-parses each new non-empty
 * value into the same field.
 */
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Threading.Tasks;
using Broadcast = Tizen.TV.Broadcast;

namespace MSView.Controls.SourceInfo
{
    public class TVSLastSourceHandler : Singleton<TVSLastSourceHandler>, IConfigStrListener
    {
        private static readonly String SOURCE_TYPE_PREFIX = "SOURCE_TYPE_"; // for delete prefix string "SOURCE_TYPE_ATV" -> "ATV"

        /// <summary>
        /// Starts as UNKNOWN and is written by the constructor, the background query and OnChange.
        /// </summary>
        static Broadcast.TVService.Types.Source sourceType = Broadcast.TVService.Types.Source.UNKNOWN;

        /// <summary>
        /// Each read is logged. A read can still return UNKNOWN while the startup query is pending.
        /// </summary>
        public static Broadcast.TVService.Types.Source SourceType
        {
            get
            {
                FSLogger.Error($"Current TVS SourceType : {sourceType}");

                return sourceType;
            }
        }

        private TVSLastSourceHandler()
        {
            try
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LastSource, out String strSource);

                sourceType = GetSourceType(strSource);
                if (sourceType == Broadcast.TVService.Types.Source.UNKNOWN)
                {
                    // The assignment runs after the constructor returns, so the parsed UNKNOWN
                    // stays visible until the service call finishes.
                    Task.Run(() => sourceType = GetCurrentSourceTypeViaTVServiceAPI());
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception: " + e.Message);
            }

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.LastSource, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.LastSource, this);
        }

        ~TVSLastSourceHandler()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.LastSource, this);
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Error($"Key:[{key}] ChangedValue:[{changedValue}]");

            switch (key)
            {
                case FSConfigAdapter.StrKey.LastSource:
                    {
                        // Null or empty values are ignored, so the last known source is kept
                        // instead of being reset to UNKNOWN.
                        if (String.IsNullOrEmpty(changedValue))
                        {
                            FSLogger.Error("DO NOT handle Null or Empty string");

                            break;
                        }

                        sourceType = GetSourceType(changedValue);
                    }
                    break;
            }
        }

        private Broadcast.TVService.Types.Source GetSourceType(string sourceTypeString)
        {
            FSLogger.Error("GetSourceType : [" + sourceTypeString + "]");
            Broadcast.TVService.Types.Source type = Broadcast.TVService.Types.Source.UNKNOWN;

            try
            {
                // Replace strips the prefix wherever it occurs, and matching ignores case. A null
                // string or an unknown name throws and is caught below, leaving UNKNOWN. A numeric
                // string such as "5" parses to that raw value.
                type = (Broadcast.TVService.Types.Source)Enum.Parse(typeof(Broadcast.TVService.Types.Source), sourceTypeString.Replace(SOURCE_TYPE_PREFIX, ""), true);

                FSLogger.Error($"SourceType:[{sourceTypeString}|{type}]");
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get Source Enum from [" + sourceTypeString + "]. Exception: " + e.Message);

                // Only this one unparsed name gets a fallback, the raw value 33 cast to Source.
                // Every other failure returns UNKNOWN.
                if (sourceTypeString == "SOURCE_TYPE_DISPLAY_PORT")
                {
                    type = (Broadcast.TVService.Types.Source)33;
                }
            }

            return type;
        }

        private Broadcast.TVService.Types.Source GetCurrentSourceTypeViaTVServiceAPI()
        {
            FSLogger.Error("GetCurrentSourceTypeViaTVServiceAPI");
            Broadcast.TVService.Types.Source type = Broadcast.TVService.Types.Source.UNKNOWN;
            int nResult = 0;

            // The control is disposed right after the single query.
            using (ISourceControl SourceControl = TVServiceAPI.Instance().CreateSourceControl())
            {
                nResult = SourceControl.GetCurrentSourceInfo(ref type);
            }

            FSLogger.Error($"GetCurrentSourceInfo source : {type}");

            // A result other than 1 is only logged. The type is returned as the call left it,
            // starting from UNKNOWN.
            if (nResult != 1)
            {
                FSLogger.Error($"Cannot get current source type !!! result : {nResult}");
            }

            FSLogger.Error($"CurrentSourceType:[{type}]");

            return type;
        }
    }
}
