/*
 * Base for builders of the setting layer's child class-ID list. Subclasses implement ComponentList
 * and assemble the list from the protected Add helpers. Each helper appends zero or more class IDs
 * to the list passed in, depending on device properties, config values or feature flags. The order
 * of helper calls fixes the order of items. The manufacturer check behind color space and game
 * mode is cached per instance after its first read.
 */
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using Tizen.TV.System.Config;
using System;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public abstract class LayerListCreator
    {

        protected readonly string AITECH_CLASS_ID = "s/setting.layer.aitech";
        public static readonly string MULTIVIEW_CLASS_ID = "s/setting.layer.multiview";
        public static readonly string NETWORK_CLASS_ID = "s/setting.layer.network";

        public abstract List<string> ComponentList();

        /// <summary>
        /// Front of every list built through this helper: on light-home devices the focus and
        /// keystone items come first, then multiview and sound output.
        /// </summary>
        protected void AddPrefixComponent(List<string> componentList)
        {
            AddLuxo(componentList, true);
            componentList.Add(MULTIVIEW_CLASS_ID);
            componentList.Add(CompSettingSoundOutput.CLASS_ID);
        }
        /// <summary>
        /// Tail of the list: support (unless the feature flag suppresses it), then more, then store
        /// demo last.
        /// </summary>
        protected void AddPostfixComponent(List<string> componentList)
        {
            AddSupport(componentList);
            componentList.Add(CompSettingMore.CLASS_ID);
            componentList.Add(CompSettingStoreDemo.CLASS_ID);
        }
        protected void AddInputDevice(List<string> componentList)
        {
            // Input device is added except when FSSystemProperty.IsTheWall is true.
            if (!FSSystemProperty.IsTheWall)
            {
                componentList.Add(CompSettingInputDevice.CLASS_ID);
            }
        }
        protected void AddPictureMode(List<string> componentList)
        {
            // Picture mode and picture setup share the same support flag, so they are added or
            // skipped together.
            if (PictureModeCommon.FlagSupportPictureMode())
            {
                componentList.Add(CompSettingPictureMode.CLASS_ID);
            }
        }
        protected void AddPictureSetup(List<string> componentList)
        {
            if (PictureModeCommon.FlagSupportPictureMode())
            {
                componentList.Add(CompSettingPictureSetup.CLASS_ID);
            }
        }

        protected void AddBTDevice(List<string> componentList)
        {
            componentList.Add(CompSettingBTDeviceList.CLASS_ID);
        }

        protected void AddAutoMotion(List<string> componentList)
        {
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.CONFIG_BOOL_AUTO_MOTION_MODE_SUPPORT, out bool isSupportVal);
            FSLogger.DebugC("KEY_AUTO_MOTION_MODE_SUPPORT: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, isSupportVal ? "T" : "F");

            // Auto motion is added only when the config reports the mode as supported.
            if (isSupportVal)
            {
                componentList.Add(CompSettingAutoMotion.CLASS_ID);
            }
        }

        /// <summary>
        /// Returns whether PIP was added. Only a display count of exactly 1 skips it, so a count of
        /// 2 or any other value still appends CompSettingPip.
        /// </summary>
        protected bool AddPip(List<string> componentList)
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CONFIG_INT_MAX_NUM_DISPLAY, out int numberOfDisplay);
            FSLogger.DebugC("numberOfDisplay: %d1", numberOfDisplay);

            if (numberOfDisplay == 1)
            {
                FSLogger.DebugC("PIP func does not supported");
                return false;
            }

            componentList.Add(CompSettingPip.CLASS_ID);

            return true;
        }

        protected void AddProjector(List<string> componentList)
        {
            // Projector screen-fit is added only on projectors that are not light-home devices.
            if (FSSystemProperty.IsProjector == false || FSSystemProperty.IsLightHome) return;

            FSLogger.DebugC("AddProjector");
            componentList.Add(CompSettingPremireScreenfit.CLASS_ID);
        }

        /// <summary>
        /// front selects which light-home items are added: true appends focus and keystone, false
        /// appends scale move. Devices that are not light-home get neither.
        /// </summary>
        protected void AddLuxo(List<string> componentList, bool front)
        {
            if (FSSystemProperty.IsLightHome == false) return;

            if (front == true)
            {
                componentList.Add(CompSettingLuxoFocus.CLASS_ID);
                componentList.Add(CompSettingLuxoKeystone.CLASS_ID);
            }
            else
            {
                componentList.Add(CompSettingLuxoScaleMove.CLASS_ID);
            }
        }

        protected void AddColorSpace(List<string> componentList)
        {
            if (IsQuavilorTv)
            {
                componentList.Add(CompSettingColorSpace.CLASS_ID);
            }
        }

        protected void AddGameMode(List<string> componentList)
        {
            if (IsQuavilorTv)
            {
                componentList.Add(CompSettingGameMode.CLASS_ID);
            }
        }

        protected void AddEnergySaving(List<string> componentList)
        {
            // When this custom feature flag is true, the energy-saving item is left out.
            if(system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support"))
            {
                return;
            }
            componentList.Add(CompSettingEnergySaving.CLASS_ID);
        }

        void AddSupport(List<string> componentList)
        {
            if (system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support"))
            {
                return;
            }
            componentList.Add(CompSettingSupport.CLASS_ID);
        }

        private bool? isQuavilorTv = null;
        private bool IsQuavilorTv
        {

            get
            {
                try
                {
                    if (!isQuavilorTv.HasValue)
                    {
                        // The cache is set to true before reading, so if GetCustomString throws,
                        // later reads return the cached true without querying again, matching the
                        // catch path's result.
                        isQuavilorTv = true;
                        string manufacturer = system_info.GetCustomString("com.quavilor/featureconf/product.manufacturer");
                        FSLogger.ErrorC("manufacturer: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, manufacturer);
                        // Exact, case-sensitive match; a null manufacturer also counts as not
                        // Quavilor.
                        if (manufacturer != "Quavilor")
                        {
                            isQuavilorTv = false;
                        }
                    }
                    FSLogger.ErrorC("isQuavilorTv: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, isQuavilorTv == true ? "T" : "F");
                    return isQuavilorTv.Value;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }

                // Any exception counts as a Quavilor TV, so color space and game mode stay in the
                // list.
                return true;
            }
        }
    }
}
