/*
 * Builds a 16 by 16 centered stack layout holding a single image box that shows an icon named
 * "i_icon_device_m_pc.svg". With IsAppResource set to false, the icon file is resolved as a
 * non-app resource. The constructor builds the tree first, then runs the empty property and
 * app-logic hooks, and calls UpdateLayout last, once the child is attached. ExitXaml undoes
 * construction: it runs event removal, disposes the XAML elements and drops the named references.
 */
using System;
using System.Reflection;
using Tizen.TV.UIFW;
using Tizen.TV.FLUX;
using Tizen.NUI.Xaml;
using Tizen.NUI.EXaml;
using Tizen.NUI.Binding;
using Tizen.NUI.Binding.Internals;
using Tizen.TV.FLUX.Component;
namespace Tizen.TV.Prism.Source
{
	[global::Tizen.NUI.Xaml.XamlFilePathAttribute("res/layout/Group_L_Frame_57780AA6.xaml")]
	[global::Tizen.NUI.Xaml.XamlCompilationAttribute(global::Tizen.NUI.Xaml.XamlCompilationOptions.Compile)]
	public class Group_L_Frame_57780AA6 : Tizen.TV.FLUX.Component.Layout
	{
		[global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
		public global::Tizen.TV.FLUX.Component.Layout mGroup_L_Frame_57780AA6;
		[global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
		public global::Tizen.TV.FLUX.Component.ImageBox _componentsC_ImageBox_01_B6F3DE79;
		[global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
		private object eXamlData;
		private ___Type___For___RemoveEvent___ ___Info_Of_RemoveEvent___;
		public Group_L_Frame_57780AA6(global::Tizen.TV.FLUX.Component.LayoutTypes param1) : base(param1)
		{
			this.InitializeComponent();
			this.SetProperties();
			this.InitializeAppLogic();
			// UpdateLayout runs only after InitializeAppLogic, so any children or settings that an
			// override adds are included in the layout pass.
			this.UpdateLayout();
		}
		/// <summary>
		/// Because this is called from the base constructor, a derived override runs before the
		/// derived class's own constructor body and field initializers beyond the base.
		/// </summary>
		protected virtual void InitializeAppLogic()
		{
		}
		private void SetProperties()
		{
		}
		[global::System.CodeDom.Compiler.GeneratedCode("Tizen.NUI.Xaml.Build.Tasks.XamlG", "4.0.0.0")]
		private void InitializeComponent()
		{
#pragma warning disable
			___Info_Of_RemoveEvent___ = new ___Type___For___RemoveEvent___();
			var view = this;
			var componentsC_ImageBox_01 = new global::Tizen.TV.FLUX.Component.ImageBox();
			{
				componentsC_ImageBox_01.IsCreateByXaml = true;
				view.IsCreateByXaml = true;
				var nameScope = new global::Tizen.NUI.Binding.Internals.NameScope();
				global::Tizen.NUI.Binding.Internals.NameScope.SetNameScope(view, nameScope);
				((global::Tizen.NUI.Binding.Internals.INameScope)nameScope).RegisterName("mGroup_L_Frame_57780AA6", view);
				if (view.StyleId == null)
					view.StyleId = "mGroup_L_Frame_57780AA6";
				((global::Tizen.NUI.Binding.Internals.INameScope)nameScope).RegisterName("_componentsC_ImageBox_01_B6F3DE79", componentsC_ImageBox_01);
				if (componentsC_ImageBox_01.StyleId == null)
					componentsC_ImageBox_01.StyleId = "_componentsC_ImageBox_01_B6F3DE79";
				mGroup_L_Frame_57780AA6 = view;
				_componentsC_ImageBox_01_B6F3DE79 = componentsC_ImageBox_01;
				view.Name = "Group_L_Frame_57780AA6";
				view.UnitSize = (Tizen.TV.FLUX.UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("16, 16");
				view.LayoutParam = new global::Tizen.TV.FLUX.Component.FluxLayoutParam(global::Tizen.TV.FLUX.Component.LayoutTypes.Stack) {
					Align = global::Tizen.TV.FLUX.Component.Aligns.Center,
					ItemGap = 0,
					WidthResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.RelevantToAllChildSize,
					HeightResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.RelevantToAllChildSize,
					Weight = 0,
					ExpandWidthToUIArea = false,
					Rearrange = global::Tizen.TV.FLUX.Component.RearrangeRules.x1,
					Omission = global::Tizen.TV.FLUX.Component.OmissionRules.none,
					Padding = new global::Tizen.TV.FLUX.Component.Padding() {
						Top = 0,
						Right = 0,
						Bottom = 0,
						Left = 0
					}
				};
				componentsC_ImageBox_01.Name = "_componentsC_ImageBox_01_B6F3DE79";
				componentsC_ImageBox_01.UnitSize = (Tizen.TV.FLUX.UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("16, 16");
				componentsC_ImageBox_01.MinimumUnitSize = (Tizen.TV.FLUX.UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");
				componentsC_ImageBox_01.MaximumUnitSize = (Tizen.TV.FLUX.UnitSize) new global::Tizen.TV.FLUX.UnitSizeTypeConverter().ConvertFromInvariantString("0, 0");
				componentsC_ImageBox_01.ResourceUrl = ((global::Tizen.NUI.Xaml.IMarkupExtension<string>)new global::Tizen.TV.UIFW.UIConfig.XamlResourceUtility() {
					FileName = "i_icon_device_m_pc.svg",
					IsAppResource = false
				}).ProvideValue(new global::Tizen.NUI.Xaml.XamlServiceProvider() {
					{
						typeof(global::Tizen.NUI.Xaml.IProvideValueTarget),
						new global::Tizen.NUI.Xaml.SimpleValueTargetProvider(new Object[] {
							componentsC_ImageBox_01,
							view,
						}, global::Tizen.TV.FLUX.Component.ImageBox.ResourceUrlProperty)
					},
					{
						typeof(global::Tizen.NUI.Xaml.IReferenceProvider),
						new global::Tizen.NUI.Xaml.SimpleValueTargetProvider(new Object[] {
							componentsC_ImageBox_01,
							view,
						}, global::Tizen.TV.FLUX.Component.ImageBox.ResourceUrlProperty)
					},
					{
						typeof(global::Tizen.NUI.Xaml.IXamlTypeResolver),
						new global::Tizen.NUI.Xaml.XamlTypeResolver(new global::Tizen.NUI.Xaml.XmlNamespaceResolver() {
							{
								"",
								"http://tizen.org/Tizen.NUI/2018/XAML"
							},
							{
								"nui",
								"clr-namespace:Tizen.NUI;assembly=Tizen.NUI"
							},
							{
								"b",
								"clr-namespace:Tizen.NUI.BaseComponents;assembly=Tizen.NUI"
							},
							{
								"bd",
								"clr-namespace:Tizen.NUI.Binding;assembly=Tizen.NUI"
							},
							{
								"fl",
								"clr-namespace:Tizen.TV.FLUX;assembly=Tizen.TV.FLUX"
							},
							{
								"flc",
								"clr-namespace:Tizen.TV.FLUX.Component;assembly=Tizen.TV.FLUX.Component"
							},
							{
								"uic",
								"clr-namespace:Tizen.TV.UIFW.UIConfig;assembly=Tizen.TV.UIFW.UIConfig"
							},
							{
								"l",
								"clr-namespace:Tizen.TV.Prism.Source"
							},
							{
								"scg",
								"clr-namespace:System.Collections.Generic;assembly=mscorlib"
							},
							{
								"x",
								"http://schemas.microsoft.com/winfx/2009/xaml"
							},
						}, typeof(global::Tizen.TV.Prism.Source.Group_L_Frame_57780AA6).GetTypeInfo().Assembly)
					},
					{
						typeof(global::Tizen.NUI.Xaml.IXmlLineInfoProvider),
						new global::Tizen.NUI.Xaml.XmlLineInfoProvider(new global::Tizen.NUI.Xaml.XmlLineInfo(16, 165))
					},
				});
				componentsC_ImageBox_01.ScaleType = default(global::Tizen.TV.FLUX.Component.ImageBox.ScaleTypes);
				componentsC_ImageBox_01.LayoutParam = new global::Tizen.TV.FLUX.Component.LayoutItemParam() {
					WidthResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FitToChildSize,
					HeightResizePolicy = global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FitToChildSize,
					Weight = 0
				};
				view.Add(componentsC_ImageBox_01);
			}
#pragma warning restore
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
			// Events are removed and elements disposed while the fields still reference them; the
			// fields are cleared only afterwards.
			RemoveEventsInXaml();
			this.DisposeXamlElements();
			eXamlData = null;
			mGroup_L_Frame_57780AA6 = null;
			_componentsC_ImageBox_01_B6F3DE79 = null;
		}
		private void __InitComponentRuntime()
		{
			eXamlData = this.LoadFromEXamlByRelativePath<global::Tizen.TV.Prism.Source.Group_L_Frame_57780AA6>(GetEXamlPath());
			// The lookup names match the ones registered in the name scope by InitializeComponent.
			mGroup_L_Frame_57780AA6 = this.FindByName<global::Tizen.TV.FLUX.Component.Layout>("mGroup_L_Frame_57780AA6");
			_componentsC_ImageBox_01_B6F3DE79 = this.FindByName<global::Tizen.TV.FLUX.Component.ImageBox>("_componentsC_ImageBox_01_B6F3DE79");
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
