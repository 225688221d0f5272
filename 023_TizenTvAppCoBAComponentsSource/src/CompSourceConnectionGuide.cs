/*
 * Exposes the connection guide as a function-type entry in the source list. Run reads its
 * visibility from configuration before the base run. DoSourceChange launches the guide app with
 * relocation and home-return extras. WantToMaintainLastFocus keeps focus only while that app is
 * the current one and has no app control payload.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceConnectionGuide : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.connectionguide";
        public static readonly string CONNECTION_GUIDE = "CONNECTION_GUIDE";

        public CompSourceConnectionGuide(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompSourceConnectionGuideElement(this) };
            CurrentElement = Elements[0];

            SourceChangeFirstMode = false;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            // There is no SourceInfo here, so Alloc calls the constructor directly instead of the
            // shared source factory.
            return new CompSourceConnectionGuide(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            bool visible;

            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.VisibleConnectionGuide, out visible);
            FSLogger.InfoC($"ConnectionGuide visible : {(visible ? "T" : "F")}");

            // Visible must be assigned before base.Run so that run sees the configured value.
            this.Visible = visible;
            base.Run(syncCount);
        }

        public override bool WantToMaintainLastFocus()
        {
            FSLogger.InfoC($"WantToMaintainLastFocus: {Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppId)}");
            if ("org.tizen.connection-guide-app" != Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppId))
            {
                return false;
            }

            var appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);

            FSLogger.InfoC($"AppControlData: {appControlData}");

            // A payload other than null, empty or "{}" returns false. Those three all count as no
            // payload and fall through to true.
            if (appControlData != null && appControlData != "" && appControlData != "{}")
            {
                return false;
            }

            return true;
        }

        public override string AcceleratorType()
        {
            return "function";
        }

        public override void DoSourceChange()
        {
            FSLogger.InfoC("launch Connection Guide !!!");

            Dictionary<string, string> appControlData = new Dictionary<string, string>();
            // Both launchedby and __K_RELOCATE_BELOW carry this package's name, and home return is
            // enabled, before the guide app is launched with these extras.
            appControlData.Add("launchedby", DB.PACKAGE_NAME);
            appControlData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            appControlData.Add("__K_EX_ENABLE_HOME_RETURN", "true");

            CompSourceCommon.LaunchApp("org.tizen.connection-guide-app", appControlData);
        }
    }
}
