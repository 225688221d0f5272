/*
 * Provides the live TV row component and its cache adapter. CompCacheLiveTVRow reports the child
 * component ids held by an OnNow instance. That OnNow instance calls CompLiveTVRow.OnCacheUpdated
 * when its data changes. Run sets isValid before base.Run and OnExit clears it after base.OnExit,
 * so notifications outside that window do nothing. On a valid notification, recommended PIG layers
 * clear their child lists if the reason includes PreviewUpdate. The children are then reloaded,
 * and every child except the Recent ones refreshes its elements and item.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
	public class CompCacheLiveTVRow : ComponentCache
	{
		/// <summary>
		/// Source of the child component ids; GetItems always reports success.
		/// </summary>
		private OnNow cache;

		public CompCacheLiveTVRow(OnNow cache)
		{
			this.cache = cache;
		}

		public override bool GetItems(out string[] items)
		{
			items = cache.GetComponents().ToArray();
			return true;
		}
	}

	public class CompLiveTVRow : Component
	{
		public const string CLASS_ID = "s/livetv.row";

		private bool isValid = false;

		public CompLiveTVRow(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			// The OnNow instance is created with OnCacheUpdated as its callback, which ties cache
			// changes to this row.
			m_control = new ComponentControl(this, new CompCacheLiveTVRow(new OnNow(OnCacheUpdated)));
			Elements = new Element[] { new LiveTVRowElement(this) };
			CurrentElement = Elements[0];
		}

		public override void Run(int syncCount = 0)
		{
			FSLogger.DebugC(ID);

			isValid = true;
			base.Run(1);
		}

		public override void OnExit()
		{
			FSLogger.DebugC(ID);
			base.OnExit();

			isValid = false;
		}

		public override void OnShow()
		{
			FSLogger.DebugC("%s1 OnShow", ID);
			base.OnShow();

			Singleton<ContentKPIManager>.GetInstance().SetGroup(ID);
		}

		public void OnCacheUpdated(object obj)
		{
			using (new CheckTime($"{ID} OnCacheUpdated {isValid}"))
			{
				if (isValid)
				{
					// The reason is a flag value, so PreviewUpdate is tested with a mask and may
					// arrive combined with other reasons.
					var reason = (OnNow.OnNowUpdateReason)obj;
					if ((reason & OnNow.OnNowUpdateReason.PreviewUpdate) == OnNow.OnNowUpdateReason.PreviewUpdate)
					{
						FSLogger.DebugC("Preview is updated");

						foreach (var comp in m_control.listComponent)
						{
							if (comp.InstanceID.Contains(PIGType.Recommended.ToString()))
							{
								(comp as CompPIGLayer)?.UpdateChildList(null);
							}
						}
					}

					ReloadChild();

					foreach (var comp in m_control.listComponent)
					{
						// Children whose instance id contains Recent are reloaded but not
						// refreshed here.
						if (comp.InstanceID.Contains(PIGType.Recent.ToString()))
						{
							continue;
						}

						comp.UpdateElements();
						comp.UpdateItem();
					}
				}
			}
		}

		public override bool WantToFocus(ref int priority)
		{
			// The row always accepts focus, with a fixed priority of 10.
			priority = 10;
			return true;
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompLiveTVRow(parent, instanceId);
		}
	}
}
