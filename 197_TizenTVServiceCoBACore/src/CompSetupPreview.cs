/*
 * Represents a setup preview entry whose instance ID decides which setup flow Disclaimer launches
 * when the entry is selected. CheckLauncherType resolves the launch type. For IDs other than
 * SETUPTV or TNCAGREE it also fetches preview UI data and action data from WebAppSetup. SetID
 * passes that UI data to the single preview element, and OnSelected resolves the type again before
 * launching.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    class CompSetupPreview : Component
    {
        public new const       string CLASS_ID = "s/setup.layer.preview";

        private Disclaimer.LaunchType launchType;

        private Dictionary<string, string> uiData = null;
        private string actionType = "";
        private string application = null;
        private Dictionary<string, string> payload = null;

        public CompSetupPreview(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            SetID(InstanceID);
        }

        private void CheckLauncherType()
        {
            // The match ignores case because both sides are upper-cased; for example "setupTv"
            // maps to TvSetup without any WebAppSetup lookup.
            if (!InstanceID.ToUpperInvariant().Equals("SETUPTV") && !InstanceID.ToUpperInvariant().Equals("TNCAGREE")){
                FSLogger.Debug("==========> Other Setup");
                launchType = Disclaimer.LaunchType.OtherSetup;
                uiData = Singleton<WebAppSetup>.GetInstance().WebAppSetupPreviewData(InstanceID);
                Singleton<WebAppSetup>.GetInstance().WebAppSetupActionData(InstanceID, out actionType, out application, out payload);
            }
            // A web app whose action type is exactly "TV" or "SMARTHUB" is moved from OtherSetup
            // to the matching built-in setup; any other action type stays OtherSetup.
            if (InstanceID.ToUpperInvariant().Equals("SETUPTV") || "TV".Equals(actionType))
            {
                launchType = Disclaimer.LaunchType.TvSetup;
            }
            else if(InstanceID.ToUpperInvariant().Equals("TNCAGREE") || "SMARTHUB".Equals(actionType))
            {
                launchType = Disclaimer.LaunchType.SmartHubSetup;
            }
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            FSLogger.Debug("instanceID:{0}", instanceID);

            CheckLauncherType();
            this.Elements = new Element[] { new CompSetupPreviewElement(this, uiData) };
            this.CurrentElement = this.Elements[0];
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // Resolving again re-queries WebAppSetup, so the launch uses the action data returned
            // now rather than the values fetched in SetID.
            CheckLauncherType();
            Singleton<Disclaimer>.GetInstance().Launch(launchType, actionType, application, payload);
        }

        new public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSetupPreview(parent, instanceId);
        }

    }
}
