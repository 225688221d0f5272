// What the XAML build would generate for Component_L_FlexV_66676ED0.xaml: its x:Name fields and InitializeComponent.
// No NUI XAML compiler is served, so the markup (embedded as resource Component_L_FlexV_66676ED0.xaml) is loaded at
// run time by the NUI stand-in's XAML loader and the named elements are found in its name scope.
using Tizen.NUI.Binding;
using Tizen.NUI.Xaml;

namespace Tizen.TV.Prism.Source
{
    public partial class Component_L_FlexV_66676ED0
    {
        private global::Tizen.TV.FLUX.Component.Layout mComponent_L_FlexV_66676ED0;
        private global::Tizen.TV.FLUX.Component.Layout _componentL_FlexV_77DD81A2;
        private global::Tizen.TV.FLUX.Component.Layout _layoutsL_Frame_70F2344A;
        private global::Tizen.TV.FLUX.Component.Loading _loadingC_Loading_01_C1A59DE6;
        private global::Tizen.TV.FLUX.Component.ImageBox _componentsC_ImageBox_01_9B89DB0A;
        private global::Tizen.TV.FLUX.Component.TextBox _componentC_TextBoxSingleLine_01_46C9FB65;

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(Component_L_FlexV_66676ED0));
            mComponent_L_FlexV_66676ED0 = this.FindByName<global::Tizen.TV.FLUX.Component.Layout>("mComponent_L_FlexV_66676ED0");
            _componentL_FlexV_77DD81A2 = this.FindByName<global::Tizen.TV.FLUX.Component.Layout>("_componentL_FlexV_77DD81A2");
            _layoutsL_Frame_70F2344A = this.FindByName<global::Tizen.TV.FLUX.Component.Layout>("_layoutsL_Frame_70F2344A");
            _loadingC_Loading_01_C1A59DE6 = this.FindByName<global::Tizen.TV.FLUX.Component.Loading>("_loadingC_Loading_01_C1A59DE6");
            _componentsC_ImageBox_01_9B89DB0A = this.FindByName<global::Tizen.TV.FLUX.Component.ImageBox>("_componentsC_ImageBox_01_9B89DB0A");
            _componentC_TextBoxSingleLine_01_46C9FB65 = this.FindByName<global::Tizen.TV.FLUX.Component.TextBox>("_componentC_TextBoxSingleLine_01_46C9FB65");
        }
    }
}
