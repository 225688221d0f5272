/*
 * Builds a vertical layout from a compiled XAML file, binds three generated children to fields,
 * sets the title's placeholder text and hides the device icon before recomputing the layout.
 * Callers can later supply an icon image through SetDeviceIconPath.
 */
using Tizen.NUI;
using Tizen.NUI.Xaml;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using FluxComponent = Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;


namespace Tizen.TV.Prism.Source {
    [global::Tizen.NUI.Xaml.XamlFilePath("res/layout/Component_L_FlexV_66676ED0.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Component_L_FlexV_66676ED0 : FluxComponent.Layout {

        private FluxComponent.Layout iconLayout;
        private FluxComponent.ImageBox deviceIcon;
        private FluxComponent.TextBox title;

        public Component_L_FlexV_66676ED0(FluxComponent.LayoutTypes param1 = FluxComponent.LayoutTypes.Vertical) : base(param1) {

            // XAML loading runs first because Initialize reads the generated child fields, and
            // SetProperties in turn needs the deviceIcon field that Initialize assigns.
            InitializeComponent();
            Initialize();
            SetProperties();
            InitializeAppLogic();

            UpdateLayout();
        }

        public void Initialize()
        {
            iconLayout = _layoutsL_Frame_70F2344A;
            deviceIcon = _componentsC_ImageBox_01_9B89DB0A;
            title = _componentC_TextBoxSingleLine_01_46C9FB65;

            if(title)
                title.Text = "Scanning for devices...";
        }

        public void SetDeviceIconPath(string strPath)
        {
            // An empty path keeps the current ResourceUrl, while null passes this check and is
            // assigned.
            if (strPath != "") {
                deviceIcon.ResourceUrl = strPath;
            }
        }

        /// <summary>
        /// Empty hook for subclasses, called after the icon is hidden and before UpdateLayout.
        /// </summary>
        protected virtual void InitializeAppLogic()
        {
        }

        void SetProperties() {
            if(deviceIcon)
                deviceIcon.Hide();
        }
    }
}
