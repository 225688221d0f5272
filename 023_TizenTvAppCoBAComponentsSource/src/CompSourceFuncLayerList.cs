/*
 * Computes the child function IDs of a function layer. The layer type parsed from the component's
 * instance ID selects a fixed candidate list. UHDBD keeps all of them, while other types keep only
 * those that the MBR key map for the layer's parent source reports as supported.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using System;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    internal class CompSourceFuncLayerList : ComponentCache
    {
        private CompSourceFuncLayer funcLayerComponent;

        /// <summary>
        /// Candidate names must match CompSourceFunction.Type members exactly, because the filter
        /// parses them case-sensitively. There is no entry for Unknown, so the layer's ID must
        /// resolve to one of these four types.
        /// </summary>
        private static readonly Dictionary<CompSourceFuncLayer.Type, List<string>> FunctionList = new Dictionary<CompSourceFuncLayer.Type, List<string>>
        {
            { CompSourceFuncLayer.Type.UHDBD, new List<string> { "UHDBDPlayDisc", "UHDBDDiscMenu", "UHDBDTitleMenu", "UHDBDTools", "UHDBDSettings", "UHDBDConnectedDevice", "UHDBDOpenCloseTray", "UHDBDPower" } },
            { CompSourceFuncLayer.Type.BD, new List<string> { "DiskTray", "Tools" } },
            { CompSourceFuncLayer.Type.HTS, new List<string> { "Source", "SoundMode", "DiskTray", "Tools" } },
            { CompSourceFuncLayer.Type.STB, new List<string> { "Record" } }
        };

        public CompSourceFuncLayerList(CompSourceFuncLayer component)
        {
            funcLayerComponent = component;
        }

        public override bool GetItems(out string[] items)
        {
            CompSourceFuncLayer.Type layerType = CompSourceFuncLayer.FunctionLayerType(funcLayerComponent.InstanceID);
            items = FunctionList[layerType].Where(function =>
            {
                if (layerType == CompSourceFuncLayer.Type.UHDBD)
                {
                    return true;
                }

                SourceInfo sourceInfo;
                // The source is looked up by the function layer's parent instance ID, once for
                // each candidate name.
                SourceManager.GetInstance().GetSourceInfo(funcLayerComponent.Parent.InstanceID, out sourceInfo);
                if (sourceInfo == null)
                {
                    FSLogger.DebugC("sourceInfo is null");
                    return false;
                }

                var type = (CompSourceFunction.Type)Enum.Parse(typeof(CompSourceFunction.Type), function);
                var supportedKeyMap = Singleton<MbrManager>.GetInstance().GetSupportedKeyMap(sourceInfo.SourceType, (int)sourceInfo.MbrActivityIndex);
                if (supportedKeyMap == null)
                {
                    FSLogger.DebugC("supportedKeyMap is null");
                    return false;
                }

                // Example: for an HTS layer, "SoundMode" survives only if the key map holds true
                // at the index of CompSourceFunction.Type.SoundMode. The names that survive become
                // IDs under CompSourceFunction.CLASS_ID.
                return supportedKeyMap[(int)type];
            }).Select(function => ComponentID(CompSourceFunction.CLASS_ID, function)).ToArray();
            return true;
        }
    }
}
