/*
 * A layer component with one element and a child list that yields a single launcher tile. Its
 * visibility follows whether any saved or recent multiview data exists. Run subscribes to the data
 * control's saved-data change event and brings Visible into line before running the base, and
 * OnExit removes that subscription. Change events are posted to the event manager at input
 * priority, where visibility is checked again and the item refreshed.
 */
using Tizen.TV.ScreenOnScreen;
using Tizen.TV.ScreenOnScreen.MVPreviewData;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using static Tizen.TV.Service.CoBA.Core.Manager.SourceManager;
using Control = CompMultiScreen.CompMultiScreen.Control;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
	/// <summary>
	/// "s/multiscreen.launcher.layer" component class
	/// 
	/// explicit layer for reset preview/save panel
	/// </summary>
	internal class CompMultiScreenLauncherLayer : Component
	{
		public static readonly string CLASS_ID = "s/multiscreen.launcher.layer";

		public CompMultiScreenLauncherLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			FSLogger.Debug("[MVP] ");
			Elements = new Element[] { new CompMultiScreenLauncherLayerElement(this) };
			CurrentElement = Elements[0];
			// The control pairs this layer with a child list whose only entry is the launcher
			// tile.
			m_control = new ComponentControl(this, new CompMultiScreenLauncherLayerList());
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompMultiScreenLauncherLayer(parent, instanceId);
		}

		public override void OnExit()
		{
			base.OnExit();
			Singleton<Control.MMODataControl>.GetInstance().OnSavedDataChanged -= OnSaveDataChangedEvent;
		}

		public override void Run(int syncCount = 0)
		{
			FSLogger.Debug("[MVP]");

			// This subscription is paired with the removal in OnExit; calling Run again before
			// OnExit adds the handler once more.
			Singleton<Control.MMODataControl>.GetInstance().OnSavedDataChanged += OnSaveDataChangedEvent;
			// Flips Visible only when it disagrees with the data. HasSavedData() != Visible means
			// the layer shows with no data, or hides with data.
			if (HasSavedData() != Visible)
			{
				Visible = !Visible;
			}

			base.Run(syncCount);
		}

		private void OnSaveDataChangedEvent()
		{
			// The check runs inside the posted callback, so it reads the data state at the time
			// the event is processed. UpdateItem is called only when Visible actually flips.
			FSEventManager.Send(o =>
			{
				if (HasSavedData() != Visible)
				{
					FSLogger.Error($"[MVP] OnSaveDataChangedEvent - Visible:[{Visible} -> {!Visible}]");
					Visible = !Visible;
					UpdateItem();
				}
			}, new FSEventManager.Object(this), FSEventManager.Priority.INPUT, "OnSaveDataChangedEvent");
		}

		private bool HasSavedData()
		{
			bool hasSaved = Singleton<Control.MMODataControl>.GetInstance().GetSavedDataCount() > 0;
			bool hasRecent = Singleton<Control.MMODataControl>.GetInstance().GetRecentData() != null;

			FSLogger.Debug($"[MVP] {hasSaved}|{hasRecent}");
			// The non-short-circuit | evaluates both queries. Example: a saved count of 0 and a
			// null recent entry give false, so the layer hides; one saved entry alone gives true.
			return hasSaved | hasRecent;
		}
	}
}
