using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Prism.Source;
using Tizen.TV.Service.Wizard;

namespace Com.Quavilor.TV.Wizard.Hotplug
{
    /// <summary>
    /// A hotplug wizard of three pages: a guide, the connected-source screen (074) with the source
    /// that was found, and an end page. Each page moves on with Return and back with Back.
    /// </summary>
    public class HotplugActivity : WizardActivity
    {
        public const string ActivityName = "HotplugActivity";

        /// <summary>One activity object for the run: the manager asks the factory each time.</summary>
        public static readonly HotplugActivity Instance = new HotplugActivity();

        private HotplugActivity() : base(ActivityName)
        {
        }

        public override void OnCreate(Layer contentlayer)
        {
            ProdPageList.Add("hotplug_guide", new HotplugPage(ActivityName, "hotplug_guide", contentlayer, root =>
            {
                var text = new TextBox("C_TextBoxMultiLine_01") { Name = "GuideText", Text = "Connect a device to an HDMI port.", UnitSize = new UnitSize(120, 10) };
                root.Add(text);
                return AddButton(root, "Next");
            }));
            ProdPageList.Add("hotplug_connected_source", new HotplugPage(ActivityName, "hotplug_connected_source", contentlayer, null));
            ProdPageList.Add("hotplug_done", new HotplugPage(ActivityName, "hotplug_done", contentlayer, root =>
            {
                root.Add(new TextBox("C_TextBoxMultiLine_01") { Name = "DoneText", Text = "Your device is ready.", UnitSize = new UnitSize(120, 10) });
                return AddButton(root, "Done");
            }));
        }

        internal static ButtonBasicText AddButton(Layout parent, string text)
        {
            var button = new ButtonBasicText("C_ButtonBasicText_01") { Name = text + "Button", Text = text, UnitSize = new UnitSize(40, 9) };
            parent.Add(button);
            return button;
        }
    }
}
