/*
 * Gathers product capability flags from system_info into one singleton. Most flags are wrapped in
 * Lazy<bool>, so each key is read at most once, on first access. The matching property then logs
 * and returns the cached value. The constructor fixes LifeStyleType and IsAmbientEditable at
 * creation. IsHotelTVEditableOff and IsAmbientLuxoSupport combine those stored values with the
 * lazy flags. The static members lazyLifestyleSupport and IsIgnoreLightsensor work without an
 * instance.
 */
using System;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.System.Config;
using Tizen.TV.Service.LifestyleHome.Util;


namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// Provides a service interface with basic information of the product
    /// </summary>
    internal class ProductUtil : Singleton<ProductUtil>
    {
        /// <summary>
        /// Set once in the constructor from GetAmbientEditable, so later changes to the system_info
        /// value are not seen here.
        /// </summary>
        public bool IsAmbientEditable { get; private set; }
        /// <summary>
        /// Copied from TVLifestyleType in the constructor, so the FRAME checks below use the value
        /// read at creation.
        /// </summary>
        public LifeStyleTypes LifeStyleType { get; private set; }

        public bool IsEnergyRegulation
        {
            get
            {
                FSLogger.DebugC("Energy Regulation ? %s1", CommonUtil.Bool2String(lazyEnergyRegulation.Value));
                return lazyEnergyRegulation.Value;
            }
        }

        public bool IsB2BSupport
        {
            get
            {
                FSLogger.DebugC("B2B support ? %s1", CommonUtil.Bool2String(lazyB2BSupport.Value));
                return lazyB2BSupport.Value;
            }
        }

        /// <summary>
        /// True only for a non-Frame product with B2B support whose ambient editing is off. For
        /// example, a B2B ambient model with IsAmbientEditable false gives true, while the same
        /// model with B2B off gives false.
        /// </summary>
        public bool IsHotelTVEditableOff
        {
            get
            {
                // Frame TV Case, no need to check
                if (LifeStyleType == LifeStyleTypes.FRAME) return false;

                if (!IsB2BSupport) return false;

                if (!IsAmbientEditable)
                {
                    FSLogger.ErrorC("Hotel TV Editable is Off!");
                    return true;
                }
                return false;
            }
        }

        public bool IsAmbientLuxoSupport
        {
            get
            {
                // Frame products return false without touching lazyAmbientLuxoSupport, so the luxo
                // key is not read through this property on them.
                if (LifeStyleType == LifeStyleTypes.FRAME)
                {
                    FSLogger.DebugC("Frame TV case, no need to check AmbientLuxo!");
                    return false;
                }

                FSLogger.DebugC("AmbientLuxo support : %s1", CommonUtil.Bool2String(lazyAmbientLuxoSupport.Value));
                return lazyAmbientLuxoSupport.Value;
            }
        }

        public bool IsAmbientLightWarp
        {
            get
            {
                FSLogger.DebugC("AmbientLightWarp Support : %s1", CommonUtil.Bool2String(lazyAmbientLightwarpSupport.Value));
                return lazyAmbientLightwarpSupport.Value;
            }
        }

        public bool IsAmbientLiteSupport
        {
            get
            {
                FSLogger.DebugC("AmbientLite Support : %s1", CommonUtil.Bool2String(lazyAmbientLiteSupport.Value));
                return lazyAmbientLiteSupport.Value;
            }
        }

        public bool IsAutoBrightnessSupport
        {
            get
            {
                // Auto brightness needs both flags false. Optimization-disable false and
                // buried-installation false give true; either one true gives false.
                var isAutoBrightnessSupport = !lazyBrightnessOptimizationDisable.Value && !lazyBuriedInstallation.Value;
                FSLogger.DebugC("EcoBrightnessOptimizationDisable : %s1 , BuriedInstallation : %s2 -> IsAutoBrightnessSupport : %s3", CommonUtil.Bool2String(lazyBrightnessOptimizationDisable.Value), CommonUtil.Bool2String(lazyBuriedInstallation.Value), CommonUtil.Bool2String(isAutoBrightnessSupport));
                return isAutoBrightnessSupport;
            }
        }

        public bool IsANDROIDTV
        {
            get
            {
                FSLogger.DebugC("ANDROIDTV  : %s1", CommonUtil.Bool2String(lazyandroidTV.Value));
                return lazyandroidTV.Value;
            }
        }

        public bool IsSupportedArtAppChinaService
        {
            get
            {
                FSLogger.ErrorC("lazyChinaServiceSupported(%s1)", CommonUtil.Bool2String(lazyChinaServiceSupported.Value));
                return lazyChinaServiceSupported.Value;
            }
        }

        public LifeStyleTypes TVLifestyleType
        {
            get
            {
                // Not cached here: each access reads TVCommonUtil.TVLifestyleType again, unlike
                // the stored LifeStyleType.
                FSLogger.DebugC("TVLifestyleType ? %s1", FSLogger.GetEnumName(TVCommonUtil.TVLifestyleType));
                return TVCommonUtil.TVLifestyleType;
            }
        }

        #region Lazy Feature Support

        // => from FMS Energy Regulation
        private Lazy<bool> lazyEnergyRegulation = new Lazy<bool>(() =>
        {
            // An exception from system_info is logged and becomes false, and Lazy then returns
            // that false on every later access.
            try
            {
                bool energyRegulation = system_info.GetCustomBoolean(CommonFMSKeys.FMSEuEnergyRegulation);
                FSLogger.DebugC("Energy Regulation ? %s1", CommonUtil.Bool2String(energyRegulation));
                return energyRegulation;
            } 
            catch (Exception e) 
            { 
                FSLogger.ErrorC(e.Message);
            }
            return false;
        });

        // => from FMS B2B Option Support
        private Lazy<bool> lazyB2BSupport = new Lazy<bool>(() =>
        {
            return system_info.GetCustomBoolean(CommonFMSKeys.FMSB2BOptionSupport);
        });

        private Lazy<bool> isSupportOcfTvThing = new Lazy<bool>(() =>
        {
            return system_info.GetCustomBoolean(CommonFMSKeys.FMSOcfTVThingSupport);
        });

        // => from FMS Ambient Luxo Support
        private Lazy<bool> lazyAmbientLuxoSupport = new Lazy<bool>(() =>
        {
            return system_info.GetCustomBoolean(CommonFMSKeys.FMSAMBIENT_LUXO_SUPPORT);
        });

        private Lazy<bool> lazyAmbientLightwarpSupport = new Lazy<bool>(() =>
        {
            return system_info.GetCustomBoolean(CommonFMSKeys.FMSAMBIENT_LIGHTWARP_SUPPORT);
        });

        // => from FMS Ambient Lite Support
        private Lazy<bool> lazyAmbientLiteSupport = new Lazy<bool>(() =>
        {
            return system_info.GetCustomBoolean(CommonFMSKeys.FMSAMBIENT_LITE_SUPPORT);
        });

        // => from FMS Brightness Optimization Disable
        private Lazy<bool> lazyBrightnessOptimizationDisable = new Lazy<bool>(() =>
        {
            return system_info.GetCustomBoolean(CommonFMSKeys.FMS_BRIGHTNESS_OPTIMIZATION_DISABLE);
        });

        private Lazy<bool> lazyBuriedInstallation = new Lazy<bool>(() =>
        {
            return system_info.GetBoolean(SystemInfoKeye.BuriedInstallation);
        });
        
        private Lazy<bool> lazyChinaServiceSupported = new Lazy<bool>(() =>
        {
            return system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv.artapp_china_service_supported");
        });

        // => from FMS AndroidTV
        private Lazy<bool> lazyandroidTV = new Lazy<bool>(() =>
        {
            return system_info.GetCustomBoolean(CommonFMSKeys.FMS_AOT_TV);
        });
        /// <summary>
        /// Field initializers run before this body, so the Lazy fields that GetAmbientEditable
        /// reads already exist.
        /// </summary>
        private ProductUtil()
        {
            LifeStyleType = TVLifestyleType;
            IsAmbientEditable = GetAmbientEditable();
        }

        /// <summary>
        /// Everyone could edit ambient but B2B model. B2B model could not edit ambient.
        /// If B2B, ambient editable depends on system_info value.
        /// If B2B Support Off -> Default ON.
        /// </summary>
        private bool GetAmbientEditable()
        {
            var ambientEditable = true;
            // Only B2B products read the editable key; every other product counts as editable.
            if (IsB2BSupport)
            {
                ambientEditable = system_info.GetBoolean(SystemInfoKeye.IsAmbientEditable);
            }

            FSLogger.DebugC("B2B support : %s1 , Ambient editable : %s2", CommonUtil.Bool2String(IsB2BSupport), CommonUtil.Bool2String(ambientEditable));

            return ambientEditable;
        }

        /// <summary>
        /// Static, so it can be checked without creating the singleton. A Frame model that is not
        /// art-mode-only gives true, as does any model with ambient screen support. Otherwise the
        /// result is false, and a read that throws also gives false; the result is cached.
        /// </summary>
        public static Lazy<bool> lazyLifestyleSupport = new Lazy<bool>(() =>
        {
            try
            {
                FSLogger.ErrorC("CoBA.ART Version :  %s1", CommonUtil.LifestyleHomeModuleVersion);

                // The Frame check comes first. A Frame model limited to art mode falls through to
                // the ambient-screen check rather than returning false at once.
                if (system_info.GetCustomBoolean(CommonFMSKeys.FMSFrameTV) && !system_info.GetCustomBoolean(CommonFMSKeys.FMSArtModeOnlySupport))
                {
                    FSLogger.ErrorC("Current TV Model Support Lifestyle Art Page!");
                    return true;
                }
                else if (system_info.GetCustomBoolean(CommonFMSKeys.FMSAmbientScreenSupport))
                {
                    FSLogger.ErrorC("Current TV Model Support Lifestyle Ambient Page!");
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }

            return false;
        });

        /// <summary>
        /// Static accessor that logs and returns the cached light-sensor flag.
        /// </summary>
        public static bool IsIgnoreLightsensor
        {
            get
            {
                FSLogger.DebugC("IsIgnoreLightsensor ? %s1", CommonUtil.Bool2String(lazyIsIgnoreLightsensor.Value));
                return lazyIsIgnoreLightsensor.Value;
            }
        }

        /// <summary>
        /// IS_IGNORE_LIGHTSENSOR
        /// </summary>
        public static Lazy<bool> lazyIsIgnoreLightsensor = new Lazy<bool>(() =>
        {
            // A failed read is logged and gives false, which stays cached for later reads.
            try
            {
                return system_info.GetCustomBoolean(CommonFMSKeys.FMSIgnoreLightsensor);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
            return false;
        });
        #endregion
    }
}
