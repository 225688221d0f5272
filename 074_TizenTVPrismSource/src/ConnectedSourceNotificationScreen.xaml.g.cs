// What the XAML build would generate for ConnectedSourceNotificationScreen.xaml: its x:Name fields and InitializeComponent.
// No NUI XAML compiler is served, so the markup (embedded as resource ConnectedSourceNotificationScreen.xaml) is loaded at
// run time by the NUI stand-in's XAML loader and the named elements are found in its name scope.
using Tizen.NUI.Binding;
using Tizen.NUI.Xaml;

namespace Tizen.TV.Prism.Source
{
    public partial class ConnectedSourceNotificationScreen
    {
        private global::Tizen.TV.FLUX.Component.RootLayout mConnectedSourceNotificationScreen;
        private global::Tizen.TV.FLUX.Component.Layout _layout12L_FlexV_82D19B64;
        private global::Tizen.TV.FLUX.Component.Layout _componentL_FlexV_04CADCB8;
        private global::Tizen.TV.FLUX.Component.Layout _componentL_FlexV_585FF5F3;
        private global::Tizen.TV.Prism.Source.Component_L_FlexV_66676ED0 _componentL_FlexV_66676ED0;
        private global::Tizen.TV.FLUX.Component.Layout _componentL_FlexV_6C2F02F4;
        private global::Tizen.TV.FLUX.Component.TextBox _componentC_TextBoxMultiLine_01_28AE3D99;
        private global::Tizen.TV.FLUX.Component.Layout _layout13L_FlexV_5C3BC221;
        private global::Tizen.TV.Prism.Source.Layout_1_3_L_FlexV_4A9B38CD _layout13L_FlexV_4A9B38CD;

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(ConnectedSourceNotificationScreen));
            mConnectedSourceNotificationScreen = this.FindByName<global::Tizen.TV.FLUX.Component.RootLayout>("mConnectedSourceNotificationScreen");
            _layout12L_FlexV_82D19B64 = this.FindByName<global::Tizen.TV.FLUX.Component.Layout>("_layout12L_FlexV_82D19B64");
            _componentL_FlexV_04CADCB8 = this.FindByName<global::Tizen.TV.FLUX.Component.Layout>("_componentL_FlexV_04CADCB8");
            _componentL_FlexV_585FF5F3 = this.FindByName<global::Tizen.TV.FLUX.Component.Layout>("_componentL_FlexV_585FF5F3");
            _componentL_FlexV_66676ED0 = this.FindByName<global::Tizen.TV.Prism.Source.Component_L_FlexV_66676ED0>("_componentL_FlexV_66676ED0");
            _componentL_FlexV_6C2F02F4 = this.FindByName<global::Tizen.TV.FLUX.Component.Layout>("_componentL_FlexV_6C2F02F4");
            _componentC_TextBoxMultiLine_01_28AE3D99 = this.FindByName<global::Tizen.TV.FLUX.Component.TextBox>("_componentC_TextBoxMultiLine_01_28AE3D99");
            _layout13L_FlexV_5C3BC221 = this.FindByName<global::Tizen.TV.FLUX.Component.Layout>("_layout13L_FlexV_5C3BC221");
            _layout13L_FlexV_4A9B38CD = this.FindByName<global::Tizen.TV.Prism.Source.Layout_1_3_L_FlexV_4A9B38CD>("_layout13L_FlexV_4A9B38CD");
        }
    }
}
