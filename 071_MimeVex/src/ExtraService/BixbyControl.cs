/*
 * Registers the voice-assistant action handlers with the Bixby singleton and answers its
 * application-state queries. The private constructor runs on first use of Instance: it stores the
 * Bixby instance, then maps the public static methods of three handler classes to action IDs read
 * from their attributes. GetCurrentDefaultAssistantAppID reads the default assistant app from
 * vconf.
 */
using System;
using System.Reflection;
using ZenlaLix.Common;
using Tizen.Bixby;
using Tizen.TV.System;

namespace MimeVex.ExtraService
{
    internal class BixbyActionID : Attribute
    {
        public string ActionID { get; set; }
        public BixbyActionID(string id)
        {
            this.ActionID = id;
        }
    }

    internal class BixbyControl
    {
        private BixbyControl()
        {
            Logger.Info("Constructor");

            // Must be set before the registration calls below, because they write into bxbInst's
            // handler table.
            bxbInst = Bixby.Instance;

            //Set ActionExecutionRequested functions
            SetActionExecutionRequestedEventHandler(typeof(BixbyActionHandlerTVLauncher));
            SetActionExecutionRequestedEventHandler(typeof(BixbyActionHandlerTVSettings));
            SetActionExecutionRequestedEventHandler(typeof(BixbyActionHandlerIOTDashboard));

            //Set StateRequested functions
            bxbInst.ApplicationStateRequestedEventHandler = (se, args) => {
                // The reported state is null, and that same value is passed to both the event args
                // and the completion call.
                String currentState = null;
                Logger.Info(String.Format("bxb state {0} {1}", args.AppStateHandlerKey, currentState));
                args.ApplicationState = currentState;

                bxbInst.CompleteApplicationStateRequestHandler(args.AppStateHandlerKey, currentState);
            };
        }

        public static BixbyControl Instance { get; } = new BixbyControl();

        private static Bixby bxbInst;

        public static String GetCurrentDefaultAssistantAppID()
        {
            string appId = string.Empty;
            try
            {
                appId = Vconf.GetString("db/multi-assistant/default_assistant_appid");
                // The legacy voice-app ID and an empty value both map to voice-client, which is
                // also the fallback when the vconf read throws.
                if (appId == "org.tizen.voice-app" || (string.IsNullOrEmpty(appId)))
                {
                    appId = "org.tizen.voice-client";
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception " + e.Message);
                appId = "org.tizen.voice-client";
            }
            return appId;
        }

        static private void SetActionExecutionRequestedEventHandler(Type bxbActionHandler)
        {
            Logger.Info(String.Format("BixbyActionHandler : {0}", bxbActionHandler));
            // Without FlattenHierarchy, this returns only the public static methods declared on
            // the given type itself.
            var mInfos = bxbActionHandler.GetMethods(BindingFlags.Public | BindingFlags.Static);
            foreach (var mInfo in mInfos)
            {
                var keyString = "";
                //Some function may have multiple Handler to handle
                foreach (var attr in mInfo.GetCustomAttributes(false))
                {
                    // If a method has several attributes, the last one read supplies the key, and
                    // a method with none is stored under the empty key.
                    keyString = ((BixbyActionID)attr).ActionID;
                }
                bxbInst.ActionExecutionRequestedEventHandler[keyString] = mInfo.CreateDelegate(typeof(EventHandler<ActionRequestEventArgs>)) as EventHandler<ActionRequestEventArgs>;
            }
        }
    }
}
