/*
 * Builds and runs a vertical option list that pops up from a tile and relays its outcome through
 * callbacks. A subclass constructor fills in the focus type, width and default focus, then calls
 * CreateButtons, which makes the list, attaches it, fills it with titles and prepares the show
 * animation. ShowMenu and HideMenu toggle visibility and invoke each item's Show and Hide
 * callbacks. Clicks go to the item's Selected callback. Key and list focus events are turned into
 * MenuReturned strings such as "none", "Up", "Left", "click" or "focusOut". OnFocusTransition
 * hides and then disposes the menu once focus leaves its type.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Tizen.TV.UIFW;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.TV.Service.ViewPlugin.Page
{
	/// <summary>
	/// This class shows a button list menu
	/// </summary>
	internal partial class BaseMenu
	{
		/// <summary>
		/// destroyed menu
		/// </summary>
		public Action Destroyed { get; set; }

		/// <summary>
		/// menu returned with moved direction
		/// </summary>
		public Action<string> MenuReturned { get; set; }

		/// <summary>
		/// Height of one row in list units. LauncherMenu lowers it to 6, and any value below 7
		/// switches ShowMenu to its compact text layout.
		/// </summary>
		protected virtual int ButtonItemHeight
		{
			get { return 10; }
		}

		protected virtual ushort TopPadding
		{
			get { return 2; }
		}

		protected virtual ushort LeftPadding
		{
			get { return 3; }
		}

		/// <summary>
		/// current show state
		/// </summary>
		public bool FlagShow { get; private set; } = false;

		/// <summary>
		/// Width is set by each subclass constructor, and height is computed in the base
		/// constructor from the row count.
		/// </summary>
		protected UnitSize normalSize = new UnitSize(38, 28);

		protected List<MenuItemData> dataList = null;

		/// <summary>
		/// Chooses which key and focus events produce MenuReturned, and which focus types keep the
		/// menu alive in OnFocusTransition.
		/// </summary>
		protected FocusType currentType = FocusType.list;

		protected ListOption buttonListOption = null;

		/// <summary>
		/// ShowMenu and TrySetFocus start from this row.
		/// </summary>
		protected int defaultFocusIndex = 0;

		private FluxAnimation showMenuAni = null;

		protected TileView parent = null;

		/// <summary>
		/// Row that currently has focus, or -1 while hidden. It is compared with the first and last
		/// row to catch Up and Down at the ends.
		/// </summary>
		private int focusIndex = -1;

		/// <summary>
		/// True until the first spoken announcement after the menu opens or focus leaves it, so
		/// that announcement can add the intro and item count.
		/// </summary>
		private bool isFirst = true;

		// Scale factors for showing/hiding menu
		private static Vector3 hideMenuScaleFactor;
		/// <summary>
		/// These are static, so every constructor overwrites the values for all menus.
		/// </summary>
		private static Vector3 showMenuScaleFactor;

		private List<ListOption.ItemData> itemDataList = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="datas"></param>
		public BaseMenu(List<MenuItemData> datas, TileView parent)
		{
			if (parent == null)
			{
				return;
			}

			this.parent = parent;
			// The constructor stops here when parent is null, so dataList stays null and the menu
			// must not be used.
			dataList = datas;

			// Example: 3 items with ButtonItemHeight 10 and TopPadding 2 give 10*3 + (2+1)*2 = 36.
			normalSize.Height = ButtonItemHeight * dataList.Count + ((TopPadding + 1) * 2);
			// Inverse of the parent's SelectedScale. With SelectedScale 1.2 this gives about
			// 0.833.
			showMenuScaleFactor = new Vector3(1 / parent.Attribute.SelectedScale, 1 / parent.Attribute.SelectedScale, 1);
			// About 5% larger than the show scale (0.833/0.95 ≈ 0.877 in the example above). The
			// show animation starts here and shrinks to the show scale.
			hideMenuScaleFactor = new Vector3(showMenuScaleFactor.X / 0.95f, showMenuScaleFactor.X / 0.95f, 1);
		}

		/// <summary>
		/// Must run once before ShowMenu, TrySetFocus or NeedUpdateMenu, because they dereference
		/// buttonListOption and showMenuAni.
		/// </summary>
		public void CreateButtons()
		{
			FSLogger.Debug("");
			buttonListOption = new ListOption("P_ListOption_01")
			{
				Padding = new Extents(LeftPadding, 0, TopPadding, 0),
			};
			buttonListOption.Name = "bListOption" + currentType.ToString();
			buttonListOption.ItemHeight = ButtonItemHeight;
			if (currentType == FocusType.system)
			{
				buttonListOption.RowGap = 0;
			}

			// Set key event
			var listV = buttonListOption.GetElement("ListV") as ListV;
			// The list's keys reach OnKeyEvent only if the inner ListV element exists.
			if (listV != null)
				listV.KeyEvent += OnKeyEvent;

			// Set event to click
			buttonListOption.ItemClickEvent += OnItemClickEvent;
			buttonListOption.ListEvent += OnListEvent;

			// Set size
			buttonListOption.UnitSize = normalSize;

			buttonListOption.Scale = showMenuScaleFactor;

			// Attach
			(parent ?? anchor)?.Attach(buttonListOption);

			// Make item data
			itemDataList = new List<ListOption.ItemData>();
			for (int i = 0; i < dataList.Count; i++)
			{
				ListOption.ItemData itemData = new ListOption.ItemData
				{
					MainText = dataList[i]?.Title ?? string.Empty,
				};
				// A null entry still gets a row, with empty text, so row i always matches
				// dataList[i].
				itemDataList.Add(itemData);
			}

			// Add data
			buttonListOption.AddData(itemDataList);

			// show animation
			if (showMenuAni == null)
			{
				// Scale eases to its final value over 500 ms, and opacity rises over the first 200
				// ms. StopFinal leaves the list at those end values.
				showMenuAni = new FluxAnimation(500) { Looping = false, EndAction = Animation.EndActions.StopFinal };
				showMenuAni.Clear();
				showMenuAni.AnimateTo(buttonListOption, "Scale", showMenuScaleFactor, 0, 500, VPGUIConfig.ALPHAFUNCTION_FLUX_ELASTIC);
				showMenuAni.AnimateTo(buttonListOption, "Opacity", 1, 0, 200, VPGUIConfig.ALPHAFUNCTION_FLUX_BASIC);
			}
		}

		/// <summary>
		/// Runs each item's Show callback first, so the callback can change Enable before it is
		/// read. A null item counts as enabled.
		/// </summary>
		public void ButtonListOptionDisableItem()
		{
			for (int i = 0; i < dataList.Count; i++)
			{
				dataList[i]?.Show?.Invoke();

				if (dataList[i]?.Enable ?? true)
				{
					buttonListOption.DisableItem(i, false);
				}
				else
				{
					buttonListOption.DisableItem(i, true);
				}
			}
		}

		/// <summary>
		/// Returns false after updating the list in place, when the row count is unchanged. Only
		/// rows whose title differs are rewritten, then the enable states are refreshed. Returns
		/// true when the count differs or no list was built, meaning the caller must rebuild the
		/// menu.
		/// </summary>
		public bool NeedUpdateMenu(List<MenuItemData> datas)
		{
			if (itemDataList != null && itemDataList.Count == datas.Count)
			{
				for (int i = 0; i < itemDataList.Count; i++)
				{
					if ((datas[i]?.Title ?? string.Empty) != itemDataList[i].MainText)
					{
						itemDataList[i].MainText = datas[i]?.Title ?? string.Empty;
						buttonListOption.UpdateData(i, itemDataList[i]);
					}
				}
				dataList = datas;
				ButtonListOptionDisableItem();
				FSLogger.Info(string.Format("buttonListOption.count = {0}", buttonListOption.NumOfItem));
				return false;
			}

			return true;
		}

		/// <summary>
		/// destroy this class
		/// </summary>
		public void Dispose()
		{
			// Stops and releases the animation, then detaches the list and removes its handlers
			// before disposing it. After this, the show, hide and update methods cannot be called.
			FSLogger.Debug("");
			if (showMenuAni != null)
			{
				showMenuAni.Stop();
				showMenuAni.Clear();
				showMenuAni.Dispose();
				showMenuAni = null;
			}

			if (itemDataList != null)
			{
				itemDataList.Clear();
				itemDataList = null;
			}

			if (buttonListOption != null)
			{
				(parent ?? anchor)?.Detach(buttonListOption);
				buttonListOption.ItemClickEvent -= OnItemClickEvent;
				buttonListOption.ListEvent -= OnListEvent;
				var listV = buttonListOption.GetElement("ListV") as ListV;
				if (listV != null)
					listV.KeyEvent -= OnKeyEvent;

				buttonListOption.Dispose();
				buttonListOption = null;
			}
		}

		public void TrySetFocus()
		{
			// With no items, nothing can take focus, so the menu reports "none".
			if (buttonListOption?.NumOfItem > 0)
			{
				// The list is hidden around SetFocusTo and shown again afterwards.
				buttonListOption.Hide();
				buttonListOption.SetFocusTo(defaultFocusIndex);
				buttonListOption.Show();
			}
			else
			{
				MenuReturned?.Invoke("none");
			}
		}

		/// <summary>
		/// Resets focus to the default row and sets FlagShow before showing the list. HideMenu
		/// checks FlagShow, so it does nothing until the menu has been shown.
		/// </summary>
		public void ShowMenu(bool withAni = true)
		{
			FSLogger.Debug(GetType().Name + ".ShowMenu");
			focusIndex = defaultFocusIndex;
			FlagShow = true;
			ButtonListOptionDisableItem();

			if (withAni)
			{
				// Starts half transparent at the enlarged scale. The animation then brings it to
				// full opacity and the show scale.
				buttonListOption.Opacity = 0.5f;
				buttonListOption.Scale = hideMenuScaleFactor;

				buttonListOption.Show();
				showMenuAni.Stop();
				showMenuAni.Play();
			}
			else
			{
				buttonListOption.Opacity = 1.0f;
				buttonListOption.Scale = showMenuScaleFactor;

				buttonListOption.Show();
			}

			for (int i = 0; i < dataList.Count; i++)
			{
				// Only rows that have loaded views are adjusted.
				var textTileBase = (buttonListOption.GetElement("ListV") as ListV)?.GetLoadedItemView(0, i) as TextTileBase;
				if (textTileBase != null)
				{
					var textBox = textTileBase.GetElement("MainText") as TextBox;
					if (textBox != null)
					{
						if (ButtonItemHeight < 7)
						{
							// Compact mode: the tile spans the menu width minus both side
							// paddings. For example, 26 - 1*2 = 24.
							textTileBase.UnitSizeWidth = normalSize.Width - (LeftPadding * 2);
							textBox.PointSize = Constant.T20;
							textBox.TextWeight = "QuavilorOneUI_400";
						}
					}
				}
			}
		}

		/// <summary>
		/// Hide menu
		/// </summary>
		/// <param name="animate">reserved</param>
		public void HideMenu(bool animate)
		{
			FSLogger.Debug(string.Format("{0}.HideMenu animate={1}, FlagShow = {2}", GetType().Name, animate, FlagShow));
			if (!FlagShow)
			{
				return;
			}

			// Each item's Hide callback runs before the list is hidden, and Destroyed is raised
			// before the show state is cleared.
			foreach (MenuItemData d in dataList)
			{
				d?.Hide?.Invoke();
			}

			buttonListOption.Hide();

			Destroyed?.Invoke();
			focusIndex = -1;
			FlagShow = false;
		}

		/// <summary>
		/// Event handler for list click event
		/// </summary>
		/// <param name="sender">Calling object</param>
		/// <param name="e">Clicked event info</param>
		private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
		{
			FSLogger.Error("csm OnItemClickEvent");
			FSLogger.Error($"itemIndex = {e.ItemIndex}, listCount = {dataList.Count}");

			// Clicks on an index beyond dataList are ignored.
			if (dataList.Count > e.ItemIndex)
			{
				dataList[e.ItemIndex]?.Selected?.Invoke();
			}
		}

		private void OnListEvent(object sender, ListBase.ListEventArgs e)
		{
			var listOption = e.data[1] as Component;
			// param holds the previous and new focus positions as X,Y pairs. Y is the row index in
			// this vertical list.
			var (lastFocusedIndexX, lastFocusedIndexY, focusedIndexX, focusedIndexY) = (e.param[0], e.param[1], e.param[2], e.param[3]);
			FSLogger.Debug($"{e.EventType}, Focus from : ({lastFocusedIndexX}, {lastFocusedIndexY})");
			FSLogger.Debug($"{e.EventType}, Focus to : ({focusedIndexX}, {focusedIndexY})");

			switch (e.EventType)
			{
				case ListBase.ListEventType.UpdateCurrentItemUIDone:
					// Every focus update is stored, but a row is read aloud only when it falls
					// inside dataList.
					focusIndex = focusedIndexY;
					if( focusIndex >= 0 && dataList.Count > focusIndex )
					{
						PlayShowTts();
					}
					break;
				case ListBase.ListEventType.FocusMoveIn:
					FSLogger.Debug("csm ListBase.ListEventType.FocusMoveIn");
					if (currentType == FocusType.list)
					{
						FSLogger.Debug($"{e.EventType}, Focus from : ({lastFocusedIndexX}, {lastFocusedIndexY})");
						FSLogger.Debug($"csm currentType : {currentType}, {e.EventType}, Focus to : ({focusedIndexX}, {focusedIndexY})");

						// A previous row of -1 means focus arrived from outside the list, and then
						// "click" is not reported.
						if (CurrentState.MenuDisplayed && lastFocusedIndexY != -1)
						{
							MenuReturned?.Invoke("click");
						}
					}

					break;
				case ListBase.ListEventType.FocusMoveOut:
					// Re-arms the intro announcement for the next time focus enters the list.
					isFirst = true;
					if (CurrentState.MenuDisplayed)
					{
						MenuReturned?.Invoke("focusOut");
					}
					break;
			}
		}

		/// <summary>
		/// Press key event handler
		/// </summary>
		/// <param name="source">Calling object</param>
		/// <param name="keyEventArgs">Events related to key by user interaction.</param>
		/// <returns>If key event is returned, returns true.</returns>
		private bool OnKeyEvent(object source, View.KeyEventArgs keyEventArgs)
		{
			if (keyEventArgs.Key != null)
			{
				if (keyEventArgs.Key.State == Key.StateType.Down)
				{
					FSLogger.Debug("On " + source.GetType().Name + " key pressed, key name is " +
								   keyEventArgs.Key.KeyPressedName);
					switch (keyEventArgs.Key.KeyPressedName)
					{

						case "XF86Back":
							MenuReturned?.Invoke("none");
							return true;

						case "Left":
						case "Right":
							// Only a list-type menu reports the direction. A system menu swallows
							// the key.
							if (currentType == FocusType.list)
							{
								MenuReturned?.Invoke(keyEventArgs.Key.KeyPressedName);
							}

							return true;

						case "Down":
							// Consumes Down at the last row so focus cannot leave the list. A
							// system menu also closes itself there by reporting "none".
							if (focusIndex == buttonListOption.NumOfItem - 1)
							{
								if (currentType == FocusType.system)
								{
									MenuReturned?.Invoke("none");
								}
								return true;
							}

							break;

						case "Up":
							// At the top row, a list-type menu reports "Up" and a system menu only
							// swallows the key.
							if (focusIndex == 0)
							{
								if (currentType == FocusType.list)
								{
									MenuReturned?.Invoke("Up");
								}

								return true;
							}


							break;
						case "Return":
							return true;
					}
				}
			}

			return false;
		}

		public virtual void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
		{
			FSLogger.Debug($"oldFocus {oldFocus}, newFocus {newFocus}");

			// Each menu type closes and releases itself as soon as the new focus is of a different
			// type.
			if ((currentType == FocusType.list && newFocus.Type != FocusType.list))
			{
				HideMenu(animate);
				Dispose();
			}
			else if (currentType == FocusType.system && newFocus.Type != FocusType.system)
			{
				HideMenu(animate);
				Dispose();
			}
		}

		private void PlayShowTts()
		{
			if (!TtsPlayer.FlagEnable())
			{
				return;
			}

			// Guards against a focusIndex past the end. Negative indices are filtered by the
			// caller in OnListEvent.
			if (dataList.Count <= focusIndex)
			{
				FSLogger.Error($"dataCount={dataList.Count}, focusIndex={focusIndex} is wrong!");
				return;
			}

			string str = null;
			// The first announcement speaks the edit-mode phrase, then the item count (one form
			// for a single item, a formatted count otherwise), then the focused title. Later
			// announcements speak only the title.
			if (isFirst)
			{
				isFirst = false;
				str = ResourceTts.Text(ResourceTts.TextType.EditMode) + " ";
				
				if (dataList.Count > 1)
					str += string.Format(ResourceTts.Text(ResourceTts.TextType.MixItems), dataList.Count.ToString());
				else
					str += ResourceTts.Text(ResourceTts.TextType.OneItem);

				str += (" " + dataList[focusIndex]?.Title);
			}
			else
			{
				str = dataList[focusIndex]?.Title ?? string.Empty;
			}

			TtsPlayer.Play(str, TtsPlayer.ContentPosition.focused);
		}

	}
}
