/*
 * Picks which layer-list creator the quick-setting screen uses. The SDK emulator always gets the
 * emulator creator. On a real TV, an integer from the system config selects a region-specific
 * creator. Any number that matches no known region falls back to the US creator.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListFactory
    {
        /// <summary>
        /// Members take 0 to 4 in declaration order, and the config integer is matched against
        /// these numbers.
        /// </summary>
        private enum LayerType : uint
        {
            Us = 0,
            Eu,
            Kr,
            Emerging,
            Cn
        }

        public LayerListCreator LayerListCreatorInstance()
        {
            if (FSSystemProperty.IsSdkEmulator)
            {
                return new LayerListCreatorEmulator();
            }
            return LayerListCreatorTvInstance();
        }

        private LayerListCreator LayerListCreatorTvInstance()
        {
            FSLogger.DebugC("TV Layout");
            switch (GetLayerType())
            {
                case LayerType.Us:
                    return new LayerListCreatorUs();
                case LayerType.Eu:
                    return new LayerListCreatorEu();
                case LayerType.Kr:
                    return new LayerListCreatorKr();
                case LayerType.Emerging:
                    return new LayerListCreatorEmerging();
                case LayerType.Cn:
                    return new LayerListCreatorCn();
                default:
                    // Reached for any number outside 0 to 4, for example 7 or -1, so unknown
                    // configs get the US layout.
                    return new LayerListCreatorUs();
            }
        }

        private LayerType GetLayerType()
        {
            int settingType  = Config.system_info.GetCustomInt("com.quavilor/featureconf/eden_quick_setting");
            FSLogger.DebugC("settingType: %d1",settingType );

            // The cast does no range check, so an out-of-range number such as 9 stays 9 here and
            // is only handled by the switch's default branch.
            LayerType layerType = (LayerType)settingType ;

            FSLogger.ErrorC("settingType: %d1 /layerType: %s1",settingType, FSLogger.GetEnumName(layerType));
            return layerType;
        }
    }
}
