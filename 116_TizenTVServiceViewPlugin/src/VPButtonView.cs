/*
 * Shows one non-interactive icon button inside a fixed 9×9 unit view. Alloc builds the instance,
 * Create adds the button to the given FluxView and binds it, and Update rebinds later data through
 * the same UpdateView path. UpdateView reads icon paths from the entity's UI JSON and resolves
 * them to local files through the shared ResourceManager. It swaps the button's icon only when the
 * path changes. Create must run before Update, because UpdateView dereferences the button that
 * Create makes.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
	internal class VPButtonView : ViewPluginBase
	{
		public static readonly string CLASS_ID = "ButtonPreview";
		public static readonly string DOXYGEN = "This ViewPlugin is used to display Button in Contents Browser Bottom.";
		protected ResourceManager rmInstance = null;

		protected ButtonBasicIcon button = null;
		/// <summary>
		/// UnfocusedUnitSize reports this size, and every UpdateView applies it to the host view,
		/// so the view stays 9×9 units.
		/// </summary>
		protected UnitSize unfocusedSize = new UnitSize(9, 9);
		public VPButtonView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
		{
			rmInstance = ResourceManager.GetInstance();
		}

		public new static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
		{
			FSLogger.DebugC($"Alloc : {instanceId} {CLASS_ID}");
			return new VPButtonView(parent, CLASS_ID, instanceId);
		}

		public override void Create(FluxView myView, Entity entity)
		{
			FSLogger.DebugC($"Create: {ClassID} - {InstanceID}");
			base.Create(myView, entity);

			using (CheckTime checkTime = new CheckTime("Create ButtonPreview"))
			{
				checkTime.Check();
				NoScale = true;

				button = new ButtonBasicIcon("C_ButtonBasicIcon_01");
				button.Name = "Button";
				button.UnitSize = new UnitSize(9, 9);
				// Touch, tap and focus are all switched off, so the button itself takes no input.
				button.InputEnabler["Touch"] = false;
				button.InputEnabler["Tap"] = false;
				button.Focusable = false;
				myView.Add(button);

				UpdateView(entity);
			}
		}

		public override void Destroy()
		{
			FSLogger.DebugC($"Destroy {ClassID} - {InstanceID}");

			// The button is released before base.Destroy runs.
			EraseUtil.DisposeAndErase(ref button);

			base.Destroy();
		}

		public override void OnFocused(bool notifyEvent = true)
		{
			FSLogger.DebugC($"OnFocused {ClassID} - {InstanceID}");
			base.OnFocused(notifyEvent);
		}

		public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
		{
			FSLogger.DebugC($"OnUnfocused {ClassID} - {InstanceID}");
			base.OnUnfocused(selected, notifyEvent);
		}

		public void UpdateView(Entity entity)
		{
			using (CheckTime checkTime = new CheckTime("BindData ButtonPreview"))
			{

				JObject uiJsonObject = JObject.Parse(entity?.CurrentElement?.UIJson);

				string focusedIconImagePath;
				string unfocusedIconImagePath;
				// Either icon key may be missing; the null-conditional then passes null to
				// GetLocalPath instead of throwing here.
				rmInstance.GetLocalPath(entity, uiJsonObject["focused_icon"]?.ToString(), uiJsonObject["unfocused_icon"]?.ToString(), out focusedIconImagePath, out unfocusedIconImagePath);

				MyFluxView.UnitSize = unfocusedSize;

				// Comparing first avoids a relayout when a repeated Update carries the same icon
				// path.
				if (button.IconResourceURL != focusedIconImagePath)
				{
					button.IconResourceURL = focusedIconImagePath;
					button.UpdateLayout();
				}

			}
		}

		public override void Update(Entity entity)
		{
			FSLogger.DebugC($"Update {ClassID} - {InstanceID}");
			base.Update(entity);
			UpdateView(entity);
		}

		public override UnitSize UnfocusedUnitSize()
		{
			return unfocusedSize;
		}

		public override Tizen.NUI.Size2D FocusedSize()
		{
			return base.FocusedSize();
		}

		public override string Doxygen()
		{
			return DOXYGEN;
		}
	}

}
