/*
 * Provides the language row of the hotel settings layer. Its single element shows the name of the
 * configured locale. Selecting it asks the ServiceManager to launch the language popup service.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Component = Tizen.TV.Service.CoBA.Core.Component;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompHotelSettingLanguage : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/hotel.setting.layer.language";
        /// <summary>
        /// Service key checked for readiness and then invoked on selection.
        /// </summary>
        private static readonly string LAUNCH_LANGUAGE_POPUP = "launch_language_popup";

        public CompHotelSettingLanguage(Component parent, string instanceId) :
            base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new LanguageElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompHotelSettingLanguage(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            FSLogger.DebugC("CompHotelSettingLanguage OnSelected");
            base.OnSelected(element);

            // The service is invoked with an empty argument map only when reported ready;
            // otherwise the selection only logs an error.
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady(LAUNCH_LANGUAGE_POPUP))
            {
                var args = new Dictionary<string, string>();
                Singleton<ServiceManager>.GetInstance().InvokeService(LAUNCH_LANGUAGE_POPUP, args);
            }
            else
            {
                FSLogger.ErrorC("LAUNCH_LANGUAGE_POPUP service is not ready");
            }

        }
    }

    internal sealed class LanguageElement : SettingAcceleratorElementBase
    {
        public LanguageElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            string strLocale;
            // The configured locale string is turned into a display name, and that name alone
            // feeds the UI resources.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.Language, out strLocale);
            string strLanguageName;
            LanguageUtil.GetLanguageNameFromLocale(strLocale, out strLanguageName);
            UIJson = ResourceHotelLanguage.GetUIResources(strLanguageName);
        }
    }
}
