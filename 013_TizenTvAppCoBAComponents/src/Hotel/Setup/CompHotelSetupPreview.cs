/*
 * Builds the setup-preview tile for one instance ID and, when the tile is selected, launches a
 * target through the Disclaimer singleton. The instance ID picks the path. SETUPTV and TNCAGREE,
 * compared case-insensitively, map straight to fixed launch types. Any other ID asks WebAppSetup
 * for preview UI data and action data. CheckLauncherType runs from SetID before the single element
 * is built with uiData, and runs again on each selection so the launch uses freshly fetched action
 * data.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.Interface;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Hotel.Setup
{
    internal class CompHotelSetupPreview : Component
    {
        public const string CLASS_ID = "s/setup.layer.preview";

        private Disclaimer.LaunchType launchType;

        // needing setup data
        private Dictionary<string, string> uiData = null;  // UI info
        /// <summary>
        /// Stays "" for SETUPTV and TNCAGREE, because only other IDs overwrite it with action data.
        /// </summary>
        private string actionType = "";  // action type
        private string application = null;  // which application to be launched
        private Dictionary<string, string> payload = null;  // application payload

        public CompHotelSetupPreview(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            SetID(InstanceID);
        }

        /// <summary>
        /// Example: an ID "myapp" whose action type is "SMARTHUB" first gets SATP, and the second
        /// check then overrides it to SMARTHUB. Any action type other than "TV" or "SMARTHUB" keeps
        /// SATP.
        /// </summary>
        private void CheckLauncherType()
        {
            if (!InstanceID.ToUpperInvariant().Equals("SETUPTV") && !InstanceID.ToUpperInvariant().Equals("TNCAGREE"))
            {
                FSLogger.Debug("==========> Other Setup");
                // Other Setup Launch
                launchType = Disclaimer.LaunchType.SATP;
                uiData = Singleton<WebAppSetup>.GetInstance().WebAppSetupPreviewData(InstanceID);
                Singleton<WebAppSetup>.GetInstance().WebAppSetupActionData(InstanceID, out actionType, out application, out payload);
            }


            // actionType starts as "" for the built-in IDs; when the app reports no action data,
            // actionType may come back null, so the constant is the receiver of Equals.
            if (InstanceID.ToUpperInvariant().Equals("SETUPTV") || "TV".Equals(actionType))
            {
                launchType = Disclaimer.LaunchType.COBARUN;

            }
            else if (InstanceID.ToUpperInvariant().Equals("TNCAGREE") || "SMARTHUB".Equals(actionType))
            {
                launchType = Disclaimer.LaunchType.SMARTHUB;
            }
        }

        /// <summary>
        /// Runs from the constructor. CheckLauncherType must run before Elements is built, because
        /// the element receives uiData when it is created.
        /// </summary>
        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            FSLogger.Debug($"instanceID:" + instanceID);

            CheckLauncherType();

            Elements = new Element[]
            {
                new CompHotelSetupPreviewElement(this, uiData),
            };

            CurrentElement = Elements[0];
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When the popup check reports true, selection stops here and nothing is launched.
            if (Ziggo.ShowPopup())
            {
                return;
            }

            // Re-resolved on every selection. The element built in SetID keeps the uiData it was
            // given earlier.
            CheckLauncherType();

            Singleton<Disclaimer>.GetInstance().Launch(launchType, actionType, application, payload);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompHotelSetupPreview(parent, instanceId);
        }
    }
}
