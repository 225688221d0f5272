/*
 * Represents one input source, described by its SourceInfo, as a selectable entry. The constructor
 * installs one element and makes it current. DoSourceChange combines the SourceInfo, a resource
 * lookup by source type, and that element's icon path and title prefix into one call to
 * CompSourceCommon.ChangeSource. HasMbrAbility answers true only when the source manager supports
 * MBR and the source's activity index equals a fixed value. The nested cache supplies a SetupTV
 * child ID only for the matching layer type.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Newtonsoft.Json.Linq;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceComponent : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.comp";

        public CompSourceComponent(Component parent, string instanceId, SourceInfo sourceInfo)
            : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            // Make PAT Entity
            Elements = new Element[] { new CompSourceComponentElement(this) };
            // The element array holds exactly one element, so the current element is always index
            // 0. DoSourceChange relies on it being a CompSourceComponentElement for the icon path
            // and prefix.
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// It is a function to create Source class instance only (not Source's Child class instance). 
        /// </summary>
        /// <param name="parent">Parent component object</param>
        /// <param name="instanceId">instance id</param>
        /// <returns>Generated component object</returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            // Alloc has no SourceInfo to pass, so construction goes through CreateSourceInstance
            // with this class's type instead of calling the constructor directly.
            return CreateSourceInstance(typeof(CompSourceComponent), parent, instanceId);
        }

        public override void DoSourceChange()
        {
            // The source type, the detected name and the instance change all depend on SourceInfo,
            // so a missing one fails with the component ID in the message.
            if (SourceInfo == null)
            {
                throw new Exception("Invalid Source Info : [" + ID + "]");
            }

            var elem = CurrentElement as CompSourceComponentElement;
            var resourceInfo = new Tuple<string, string, string, string, string>("", "", "", "", "");
            // The resource lookup is keyed by the source type's enum name. Item1 gives the
            // fallback display name and Item2 the fallback icon path used below.
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.Src, SourceInfo.SourceType.ToString(), out resourceInfo);

            string id = base.InstanceID;
            // With no detected name, the resource display name is used; once a device name has
            // been detected, the detected name is passed instead.
            string name = (SourceInfo.DetectedName == null) ? resourceInfo.Item1 : SourceInfo.DetectedName;
            // The element's icon path is used when present. The resource icon is used when the
            // element is missing or has no path, and without the element the prefix is null.
            string iconPath = elem?.sourceIconPath ?? resourceInfo.Item2;
            string prefix = elem?.prefixTitle;

            CompSourceCommon.ChangeSource(id, new Tuple<string, string>(name, iconPath), prefix, IsSupportMSLayer);
        }

        public override bool HasMbrAbility()
        {
            if (!SourceManager.GetInstance().IsMbrSupported())
            {
                return false;
            }

            // With no SourceInfo the nullable cast yields null, which never equals -2, so the
            // method returns false rather than throwing.
            return ((int?)SourceInfo?.MbrActivityIndex == -2);
        }

        public override bool IsEditable()
        {
            return true;
        }

        private class CompSourceComponentList : ComponentCache
        {
            private CompSourceComponent componentComponent;

            public CompSourceComponentList(CompSourceComponent component)
            {
                componentComponent = component;
            }

            public override bool GetItems(out string[] items)
            {
                bool ret = false;
                List<string> itemTemp = new List<string>();

                // Only the SetupTV layer produces a child ID. Every other layer type yields an
                // empty array, and both paths report success.
                Globals.SourceLocation sourceLocation = componentComponent.GetLayerType();

                switch (sourceLocation)
                {
                    case Globals.SourceLocation.AppLayerForSetupTV:
                        FSLogger.InfoC($"[{componentComponent.ID}] has SetupTV Layer.");
                        itemTemp.Add(ComponentID(Globals.SETUP_LAYER_CLASS_ID, "SetupTV"));
                        ret = true;

                        break;
                    default:
                        ret = true;

                        break;
                }

                items = itemTemp.ToArray();

                foreach (string item in items)
                {
                    FSLogger.DebugC($"[{componentComponent.ID}] : {item}");
                }

                return ret;
            }
        }
    }
}
