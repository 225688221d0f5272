/*
 * Implements a bottom-bar button whose instance id decides what selecting it does. UP launches
 * another app with its content browser requested. LOCK opens the country-specific lock menu in the
 * settings app when that menu item is enabled; otherwise it shows a message box explaining why the
 * item is unavailable. Message texts come from ResourceDHCategory, which Factory prepares after
 * loading the resource assemblies. WelrolorBottomUtil supplies the menu id, the enablement check
 * and the multiview check.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;

using System.Collections.Generic;

using Tizen.Tv.App.CoBA.Components.DHCategory;


namespace Tizen.Tv.App.CoBA.Components.WelrolorBottom
{
    public class PrinoRiaBottomItem : Component
    {
        public const string CLASS_ID = "s/welrolor.bottom.item";

        /// <summary>
        /// These are the ids the switch in OnSelected compares against; WelrolorBottomItemElement
        /// and WelrolorBottomLayerCache use the same literals, so renaming one means changing all
        /// of them.
        /// </summary>
        private static class BottemInstanceID
        {
            public const string UP = "UP";
            public const string LOCK = "LOCK";
        };

        public PrinoRiaBottomItem(Component parent, string instanceId)
                : base(parent, CLASS_ID, instanceId)
        {
            this.Elements = new Element[] { new WelrolorBottomItemElement(this) };
            this.CurrentElement = this.Elements[0];
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            FSLogger.ErrorC("Select:: %s1 bottom", s1: InstanceID);

            switch (InstanceID)
            {
                case BottemInstanceID.UP:
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("contentbrowser", "1");
                    AppLauncher.LaunchApp("com.quavilor.tv.csfs", param);
                    break;
                case BottemInstanceID.LOCK:
                    {
                        var menuId = WelrolorBottomUtil.GetChannelLockMenuItemId();

                        // Settings is launched only when the query completed and reported the item
                        // enabled; a settings service that is not ready, a query that threw, or a
                        // disabled item all fall through to the message box.
                        if (WelrolorBottomUtil.CheckMenuItemEnable(menuId, out bool enable) && enable == true)
                        {
                            WelrolorBottomUtil.LaunchSettingApp(menuId);
                        }
                        else
                        {
                            ShowMessageBox();
                        }
                    }
                    break;
                // Any other instance id can be selected but triggers nothing beyond the base
                // handling.
                default:
                    break;

            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new PrinoRiaBottomItem(parent, instanceId);
        }

        /// <summary>
        /// Multiview is checked first; the live-TV-only message appears only when multiview is not
        /// running.
        /// </summary>
        private void ShowMessageBox()
        {
            if (WelrolorBottomUtil.IsMultiviewRunning())
            {
                ShowNotAvailableForMultiviewMessageBox();
            }
            else
            {
                ShowAvailableOnlyLiveTVSourceMessageBox();
            }
        }

        /// <summary>
        /// MessageBox : Not availbe for Multi-View
        /// </summary>
        private void ShowNotAvailableForMultiviewMessageBox()
        {
            string title = ResourceDHCategory.Text(ResourceDHCategory.TextType.UT_WELROLOR_HOME_TITLE_USER_LIST);
            string ok = ResourceDHCategory.Text(ResourceDHCategory.TextType.UT_GLOBAL_BUTTON_OK);
            string itemText = ResourceDHCategory.Text(ResourceDHCategory.TextType.UT_WELROLOR_HOME_KEY_PROGRAM_LOCK);
            string multiviewText = ResourceDHCategory.Text(ResourceDHCategory.TextType.UT_WELROLOR_KEYWORD_MULTIVIEW);
            // The template receives the lock item's label as its first format argument and the
            // multiview keyword as its second, so that order must match the placeholders in the
            // localized string.
            string bodyText = string.Format(ResourceDHCategory.Text(ResourceDHCategory.TextType.UT_WELROLOR_HOME_POP_NOT_AVAILABLE_FOR_MULTIVIEW), itemText, multiviewText);

            MessageBox messageBox = new MessageBox(title,
                                bodyText,
                                new List<MessageBox.Button> { new MessageBox.Button(ok) },
                                0, DimType.FULL);
            messageBox.Show();
        }

        /// <summary>
        /// MessageBox : The item is available only when Source is set as LiveTV(Broadcast).
        /// </summary>
        private void ShowAvailableOnlyLiveTVSourceMessageBox()
        {
            string title = ResourceDHCategory.Text(ResourceDHCategory.TextType.UT_WELROLOR_HOME_TITLE_AVAILABLE_ONLY);

            // These empty starting values are always overwritten below, by one branch or the
            // other.
            string bodyText = "";
            string keyword1 = "";
            string keyword2 = "";

            // MLED and smart monitor devices word the condition as source and live, while other
            // devices use input and broadcasting; both pairs fill the same template in the same
            // order.
            if (FSSystemProperty.IsMLED || FSSystemProperty.IsSmartMonitor)
            {
                keyword1 = ResourceDHCategory.Text(ResourceDHCategory.TextType.UT_WELROLOR_KEYWORD_SOURCE);
                keyword2 = ResourceDHCategory.Text(ResourceDHCategory.TextType.UT_WELROLOR_KEYWORD_LIVE);
            }
            else
            {
                keyword1 = ResourceDHCategory.Text(ResourceDHCategory.TextType.UT_WELROLOR_KEYWORD_INPUT);
                keyword2 = ResourceDHCategory.Text(ResourceDHCategory.TextType.UT_WELROLOR_KEYWORD_BROADCASTING);
            }

            bodyText = string.Format(ResourceDHCategory.Text(ResourceDHCategory.TextType.UT_WELROLOR_HOME_POP_AVAILABLE_ONLY), keyword1, keyword2);

            MessageBox messageBox = new MessageBox(title,
                                bodyText,
                                new List<MessageBox.Button> { new MessageBox.Button(ResourceDHCategory.Text(ResourceDHCategory.TextType.UT_GLOBAL_BUTTON_OK)) },
                                0, DimType.FULL);
            messageBox.Show();
        }
    }
}
