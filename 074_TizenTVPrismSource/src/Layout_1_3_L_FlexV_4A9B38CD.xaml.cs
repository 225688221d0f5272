/*
 * Builds a layout, vertical by default, that contains a horizontal flex layout and a text button,
 * then reshapes it during construction. Initialize keeps the horizontal layout in the `layout`
 * field, hides the button and detaches it from that layout. SetProperties then sets the item gap
 * of the button's "InfoArea" child to 2. Both steps read fields that InitializeComponent fills, so
 * they must run after it. ExitXaml clears the named references after event removal and disposal.
 */
using System;
using Tizen.TV.UIFW;
using Tizen.TV.FLUX;
using Tizen.NUI.Xaml;
using Tizen.NUI.EXaml;
using Tizen.NUI.Binding;
using Tizen.NUI.Binding.Internals;
using Tizen.TV.FLUX.Component;
namespace Tizen.TV.Prism.Source
{
	[global::Tizen.NUI.Xaml.XamlFilePathAttribute("res/layout/Layout_1_3_L_FlexV_4A9B38CD.xaml")]
	[global::Tizen.NUI.Xaml.XamlCompilationAttribute(global::Tizen.NUI.Xaml.XamlCompilationOptions.Compile)]
	public partial class Layout_1_3_L_FlexV_4A9B38CD : Tizen.TV.FLUX.Component.Layout
	{
		/// <summary>
		/// Alias for the horizontal flex layout, assigned in Initialize.
		/// </summary>
		public global::Tizen.TV.FLUX.Component.Layout layout;
		[global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
		public global::Tizen.TV.FLUX.Component.Layout mLayout_1_3_L_FlexV_4A9B38CD;
		[global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
		public global::Tizen.TV.FLUX.Component.Layout _componentL_FlexH_44D17A13;
		[global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
		public global::Tizen.TV.FLUX.Component.ButtonBasicText _componentC_ButtonBasicText_01_244A9C22;
		[global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
		private object eXamlData;
		private ___Type___For___RemoveEvent___ ___Info_Of_RemoveEvent___;
		/// <summary>
		/// Callers that pass no argument get a Vertical base layout.
		/// </summary>
		public Layout_1_3_L_FlexV_4A9B38CD(global::Tizen.TV.FLUX.Component.LayoutTypes param1 = global::Tizen.TV.FLUX.Component.LayoutTypes.Vertical) : base(param1)
		{
			this.InitializeComponent();
			// Initialize must run before SetProperties. SetProperties still reaches the button
			// through its field, even after Initialize has removed the button from the layout.
			this.Initialize();
			this.SetProperties();
			this.InitializeAppLogic();
			this.UpdateLayout();
		}
		private void Initialize()
		{
			layout = _componentL_FlexH_44D17A13;
			_componentC_ButtonBasicText_01_244A9C22?.Hide();
			// The button stays referenced by its field after removal, so it can be re-added later.
			// Each call is null-conditional, so a missing layout or button skips the step.
			layout?.Remove(_componentC_ButtonBasicText_01_244A9C22);
		}
		protected virtual void InitializeAppLogic()
		{
		}
		private void SetProperties()
		{
			// The `as` cast yields null when the button is missing, has no "InfoArea" element, or
			// that element is not a Layout; in each of those cases the gap is left unchanged.
			var tempObj = _componentC_ButtonBasicText_01_244A9C22?.GetElement("InfoArea") as global::Tizen.TV.FLUX.Component.Layout;
			if (tempObj != null)
			{
				// Mutates the existing LayoutParam in place instead of assigning a new one.
				tempObj.LayoutParam.ItemGap = 2;
			}
		}
		/// <summary>
		/// Turns a focus-gained event into an explicit SetFocus on the sending button. Senders that
		/// are not ButtonBasicText are ignored.
		/// </summary>
		private void button_FocusGained(object sender, EventArgs e)
		{
			var button = sender as ButtonBasicText;
			if (button != null)
			{
				button.SetFocus();
			}
		}
		[global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
		private string GetEXamlPath()
		{
			return null;
		}
		[global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
		private void RemoveEventsInXaml()
		{
			___Info_Of_RemoveEvent___?.Call();
		}
		[global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
		internal void ExitXaml()
		{
			// Same teardown order as construction in reverse: events are removed and elements
			// disposed before the references are nulled.
			RemoveEventsInXaml();
			this.DisposeXamlElements();
			eXamlData = null;
			mLayout_1_3_L_FlexV_4A9B38CD = null;
			_componentL_FlexH_44D17A13 = null;
			_componentC_ButtonBasicText_01_244A9C22 = null;
		}
		private void __InitComponentRuntime()
		{
			eXamlData = this.LoadFromEXamlByRelativePath<global::Tizen.TV.Prism.Source.Layout_1_3_L_FlexV_4A9B38CD>(GetEXamlPath());
			mLayout_1_3_L_FlexV_4A9B38CD = this.FindByName<global::Tizen.TV.FLUX.Component.Layout>("mLayout_1_3_L_FlexV_4A9B38CD");
			_componentL_FlexH_44D17A13 = this.FindByName<global::Tizen.TV.FLUX.Component.Layout>("_componentL_FlexH_44D17A13");
			_componentC_ButtonBasicText_01_244A9C22 = this.FindByName<global::Tizen.TV.FLUX.Component.ButtonBasicText>("_componentC_ButtonBasicText_01_244A9C22");
		}
		private sealed class ___Type___For___RemoveEvent___
		{
			public ___Type___For___RemoveEvent___()
			{
			}
			public void Call()
			{
			}
		}
	}
}
