/*
 * Builds the preview UI JSON for a hotel setup entity. The constructor picks a setup kind from the
 * entity's instance ID, and each Update call regenerates UIJson for that kind; any ID other than
 * the two fixed ones counts as a web app setup, whose preview data comes from the WebAppSetup
 * singleton.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Hotel.Setup
{
    class CompHotelSetupPreviewElement : Element
    {
        private CompHotelSetupPreview parent;
        private ResourceSetup.SetupType SetupType;
        private string instanceId;
        private Dictionary<string, string> uiData = null;
        public CompHotelSetupPreviewElement(Tizen.TV.Service.CoBA.BPI.Entity entity, Dictionary<string, string> uiData = null) : base(entity, null)
        {
            this.uiData = uiData;
            instanceId = entity.InstanceID;
            // Null when the entity is not a CompHotelSetupPreview.
            parent = entity as CompHotelSetupPreview;
            FSLogger.Debug("instanceId(" + instanceId + ") parent.InstanceID.ToUpperInvariant():" + entity.InstanceID.ToUpperInvariant());
            // Matching ignores case, so "tncAgree" also selects TncAgree.
            switch (entity.InstanceID.ToUpperInvariant())
            {
                case "SETUPTV":
                    {
                        SetupType = ResourceSetup.SetupType.SetupCompleted;
                        break;
                    }
                case "TNCAGREE":
                    {
                        SetupType = ResourceSetup.SetupType.TncAgree;
                        break;
                    }
                default:
                    {
                        SetupType = ResourceSetup.SetupType.WebAppSetup;
                        break;
                    }
            }
        }

        ~CompHotelSetupPreviewElement()
        {
        }

        public override void Update()
        {
            FSLogger.Debug($"SetupType:{SetupType}");

            if (SetupType.Equals(ResourceSetup.SetupType.WebAppSetup))
            {
                // This replaces any uiData given to the constructor.
                this.uiData = Singleton<WebAppSetup>.GetInstance().WebAppSetupPreviewData(instanceId);
                // On null data, UIJson keeps its previous value.
                if (uiData != null)
                {
                    // The data must hold a "title" key, or the indexer throws.
                    FSLogger.Debug("uiData:" + uiData["title"]);
                    UIJson = ResourceSetup.GenerateUIJsonPreview(SetupType, uiData);
                }
            }
            else
            {
                // The fixed kinds need no data.
                UIJson = ResourceSetup.GenerateUIJsonPreview(SetupType, null);
            }
        }
    }
}
