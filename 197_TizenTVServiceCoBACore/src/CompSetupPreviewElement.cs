using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    using Newtonsoft.Json.Linq;
    using Tizen.Applications;
    using Tizen.TV.UIFW.UIConfig;

    /// <summary>
    /// An SetupPreview for the users to tune the system
    /// </summary>
    ///
    internal class CompSetupPreviewElement : Element
    {
        /// <summary>
        /// Initialize an <see cref="CompSetupPreviewElement" /> with all the provided values
        /// </summary>
        /// <param name="entity"> The Entity of this element. If the entity had already been removed from memory, this argument is null.</param>
        /// <param name="uiData"> ui data </param>
        /// <returns> None </returns>
        public CompSetupPreviewElement(Entity entity, Dictionary<string, string> uiData = null) : base(entity, null)
        {
            // uiData passed in is only a starting value; for OtherSetup, Update replaces it with
            // whatever WebAppSetupPreviewData returns, including null.
            this.uiData      = uiData;
            instanceId       = entity.InstanceID;
            // parent is null when the entity is not a CompSetupPreview; nothing in this class
            // reads it.
            parent           = entity as CompSetupPreview;
            FSLogger.DebugC("instanceId(%s1) parent.InstanceID.ToUpperInvariant():%s2", instanceId, entity.InstanceID.ToUpperInvariant());
            // The match ignores case, so "setuptv" and "SetupTV" both select SetupTV; any other id
            // is treated as an app-provided setup and resolved by its instance id in Update.
            switch(entity.InstanceID.ToUpperInvariant())
            {
            case "SETUPTV":
                {
                    SetupType = ResourceSetup.SetupType.SetupTV;
                } break;
            case "TNCAGREE":
                {
                    SetupType = ResourceSetup.SetupType.TnCAgree;
                } break;
            default:
                {
                    SetupType = ResourceSetup.SetupType.OtherSetup;
                } break;
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~CompSetupPreviewElement()
        {
        }

        /// <summary>
        /// Called when the element has to be updated.
        /// </summary>
        /// <param> None </param>
        /// <returns> None </returns>
        public override void Update()
        {
            FSLogger.DebugC("SetupType:%s1", FSLogger.GetEnumName(SetupType));
            // Only OtherSetup needs per-app data; SetupTV and TnCAgree build their preview from
            // fixed resources with null data.
            if(SetupType.Equals(ResourceSetup.SetupType.OtherSetup))
            {
                // readup setup preview data
                uiData = Singleton<WebAppSetup>.GetInstance().WebAppSetupPreviewData(instanceId);
                // When no preview data is found, UIJson keeps its previous value instead of being
                // cleared.
                if(uiData != null)
                {
                    // The indexer throws KeyNotFoundException if the plugin data has no "title"
                    // entry, so the key must be present before the JSON is generated.
                    FSLogger.DebugC("uiData:%s1", uiData["title"]);
                    UIJson = ResourceSetup.GenerateUIJsonPreview(SetupType, uiData);
                }
            }
            else
            {
                UIJson = ResourceSetup.GenerateUIJsonPreview(SetupType, null);
            }
        }

        private CompSetupPreview parent;
        private ResourceSetup.SetupType SetupType;
        private string instanceId;
        private Dictionary<string, string> uiData = null;
    }
}
