/*
 * Registers itself as a BPI listener when constructed. When the browse-search tile intent arrives
 * and the root component is still valid, it moves focus. It walks the root's child layers, records
 * the first visible child of each layer, and focuses the first one recorded. If none is found, the
 * root component itself gets focus. The finalizer unregisters the listener and drops the root.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
	internal class MultiViewKeyEventHandler : OnBPIListener
	{
		private Component rootComponent = null;

		public void OnBPIEvent(BPIEvent e)
		{
			if (e == BPIEvent.TILE_INTENT_BROWSE_SEARCH)
			{						
				if(Common.IsValidComponent(rootComponent.ID, rootComponent))
				{
					FSLogger.Error("[MVP] MultiView key pressed");
					OnProcessMultiViewKey();
				}
			}
		}

		public MultiViewKeyEventHandler(Component multiscreenComponent)
		{
			using (new CheckTime("[MVP] MultiViewKeyEventHandler:Constructor"))
			{
				rootComponent = multiscreenComponent;
				BPIFactory.GetInstance().RegisterEvent(this);
			}
		}

		~MultiViewKeyEventHandler()
		{
			FSLogger.Debug("[MVP]");
			BPIFactory.GetInstance().UnregisterEvent(this);
			rootComponent = null;
		}

		private void OnProcessMultiViewKey()
		{
			// The root is the fallback focus when no layer has a visible child or ChildAll returns
			// null.
			Component focus = rootComponent;
			using (new CheckTime("[MVP] MultiViewKeyEventHandler:OnProcessMultiViewKey"))
			{
				// Get coba layers
				List<Component> layers = rootComponent.ChildAll();
				if (layers != null)
				{
					// Keyed by ClassID, so a later layer with the same ClassID overwrites the
					// earlier layer's entry.
					Dictionary<string, Component> visibleMap = new Dictionary<string, Component>();
					foreach (Component layer in layers)
					{
						// Layers without a visible child are left out of the map entirely.
						if (GetFirstVisibleChild(layer, out Component visible))
							visibleMap[layer.ClassID] = visible;
					}

					// Priority is same as the index
					foreach (KeyValuePair<string, Component> pair in visibleMap)
					{
						if (pair.Value != null)
						{
							FSLogger.Info("[MVP] Found: [" + pair.Key + "|" + pair.Value.ID + "]");
							focus = pair.Value;
							break;
						}
					}
				}
				SetFocus(focus);
			}
		}

		private bool GetFirstVisibleChild(Component layer, out Component visibleChild)
		{
			// Children are scanned in ChildAll order, and only the first visible one is returned.
			List<Component> childList = layer.ChildAll();
			if (childList != null)
			{
				foreach (Component child in childList)
				{
					if (child.Visible)
					{
						FSLogger.Info("[MVP] Visible Child : [" + layer.ID + "|" + child.ID + "]");
						visibleChild = child;
						return true;
					}
				}
			}
			visibleChild = null;
			return false;
		}

		private void SetFocus(Component component)
		{
			// An exception from the component's ID or SetFocus is logged and not rethrown, so the
			// key event ends quietly.
			try
			{
				FSLogger.Error("[MVP] SetFocus to " + component.ID);
				component.SetFocus();
			}
			catch (Exception e)
			{
				FSLogger.Error($"[MVP] Cannot do SetFocus() - Exception : {e}");
			}
		}
	}
}
