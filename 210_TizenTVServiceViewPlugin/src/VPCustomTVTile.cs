/*
 * Defines two tile view plugins and a table of layout sizes. VPCustomTVTile builds a TileCard
 * whose template and size depend on ResourcePConScreen.workMode. It refreshes the card from the
 * entity's UI JSON on Create and Update, swaps focused and unfocused images when focus changes,
 * and sends FULLHOME_TILE_SELECTED when a touch goes down. Unless the tile is the "device" tile,
 * it also subscribes to PS events so UI_ENABLE and UI_DISABLE can toggle the view's input flags,
 * and it unsubscribes in Destroy. VPCustomTVTileRoundTest follows the same Create/Update/Destroy
 * path with a TileRoundedCard at the square "personal" sizes. TileConst supplies the landscape and
 * portrait unit and font sizes for both.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics.CodeAnalysis;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.NUI.BaseComponents.VisualView;
//using static Tizen.TV.Service.ViewPlugin.Common.Utils; // (not declared by any part, and the file uses nothing of it)
using Tizen.Tv.App.CoBA.Components.PConScreen;
//using static Tizen.Tv.App.CoBA.Components.PConScreen.PCUtils; // (not declared by any part, and the file uses nothing of it)
namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Tile plugin whose card field is filled in CreateCard and then read by every focus, size and
    /// update method, so Create must run before any of them.
    /// </summary>
    public class VPCustomTVTile : VPTileView, IPSEventChanged
    {
        public static readonly string CLASS_ID = "CustomTVTile";
        /// <summary>
        /// The new modifier hides the base member rather than overriding it, so code in VPTileView
        /// that reads TileSize still gets the base value. The 53x14 size here only affects this
        /// class's own non-work-mode card and MyFluxView.UnitSize.
        /// </summary>
        new protected UnitSize TileSize => new UnitSize(53, 14);
        new protected UnitSize ImageSize => new UnitSize(10, 10);
        new protected UnitSize ImageSmallSize => new UnitSize(8, 8);
        /// <summary>
        /// Null until CreateCard runs. DestroyCard hands it by reference to EraseUtil.
        /// </summary>
        protected TileCard card = null;
        /// <summary>
        /// Set only by UpdateView's first pass when the listener is registered, so Destroy
        /// unregisters only a listener that was actually added.
        /// </summary>
        private bool isRegistPSEvent = false;

        public VPCustomTVTile(ViewPluginBase parent, string classId, string instanceId)
: base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        /// <summary>
        /// Factory that creates the tile with CLASS_ID as its class id, so every tile made here
        /// reports "CustomTVTile".
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
{
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPCustomTVTile(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// The card must exist before UpdateSize and UpdateView, because both call into it. In work
        /// mode a forced size pass runs before the first view update so the card starts at the
        /// right orientation.
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);
            CreateCard(myView);

            if (ResourcePConScreen.workMode)
            {
                UpdateSize(true);
            }

            UpdateView(entity, true);
        }

        private void CreateCard(FluxView myView)
        {
            using (new CheckTime("Create " + CLASS_ID))
            {
                // Outside work mode the card is 53x14 with touch enabled. In work mode it is
                // TileConst.workmode_totalSize (46x14) with a different template, and it gets the
                // same OnTouch handler through DisableTouchForWorkmode.
                if (!ResourcePConScreen.workMode)
                {
                    card = new TileCard(TileSize, Component_Execute, "C_HorizontalCard_01");
                    card.EnableTouch(OnTouch);
                }
                else
                {
                    card = new TileCard(TileConst.workmode_totalSize, Component_Execute, "C_HorizontalMonitorCard_01");
                    card.DisableTouchForWorkmode(OnTouch);
                }
                card.UpdateLayout();
            }
            myView.Add(card);
        }

        public override void Destroy()
        {
            // The flag is cleared before unregistering, so a second Destroy call does not
            // unregister again.
            if (isRegistPSEvent)
            {
                isRegistPSEvent = false;
                Singleton<PSEventManager>.GetInstance().UnRegisterPSEventListener(this);
            }

            // The card is released before base.Destroy runs.
            DestroyCard();
            base.Destroy();
        }

        private void DestroyCard()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            // Disposal runs inside a callback handed to FSEventManager.Send instead of inline. The
            // field is passed by reference so the helper can act on the field itself.
            FSEventManager.Send<FSEventManager.Object>((o) =>
            {
                using (new CheckTime("Dispose:" + CLASS_ID))
                {
                    EraseUtil.DisposeAndEraseComponent<TileCard>(ref card);
                }
            });
        }

        private bool OnTouch(object source, View.TouchEventArgs e)
        {
            FSLogger.Debug("[usr1] ONTouched");
            // Only the Down state of the first touch point sends the selection event. Every other
            // state still returns true, so the touch counts as handled.
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.FULLHOME_TILE_SELECTED, MyEntity);
            }

            return true;
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);

            // Work mode passes the portrait focus image, the background picked by the last
            // UpdateView and the current orientation. Otherwise lastButtonName is cleared and the
            // card gets no portrait image, the landscape background and false.
            if (ResourcePConScreen.workMode)
            {
                card.FocusCard(focusedImage, focusedImage_portrait, bgImage_current, currentPortraitMode);
            }
            else
            {
                ResourcePConScreen.lastButtonName = null;
                card.FocusCard(focusedImage, "", bgImage, false);
            }

            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID);
            // Unlike OnFocused, the base handler runs before the card is restyled.
            base.OnUnfocused(selected, notifyEvent);

            if (ResourcePConScreen.workMode)
            {
                card.UnFocusCard(unfocusedImage, focusedImage_portrait, bgImage_current, currentPortraitMode);
            }
            else
            {
                card.UnFocusCard(unfocusedImage, "", bgImage, false);
            }
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// Calls the base overload with the work-mode landscape (46x14) and portrait (38x12) sizes.
        /// The card is resized only when that call reports a change, so repeated calls with no
        /// change leave the card untouched.
        /// </summary>
        private void UpdateSize(bool forced = false)
        {
            bool isSizeChanged = UpdateSize(TileConst.workmode_totalSize, TileConst.workmode_totalSize_Portrait, forced);

            if (isSizeChanged)
            {
                card.UpdateSize(currentPortraitMode, MyFluxView.UnitSize);
            }
        }

        private void UpdateView(Entity entity, bool isFirst = false)
        {
            UpdateBaseView(entity);

            FSLogger.Debug($"UpdateView MyFluxView.HasFocus() >> {MyFluxView.HasFocus()}");

            // Every card field is read from this parsed copy of the entity's UIJson.
            JObject mapping = JObject.Parse(entity?.CurrentElement?.UIJson);

            // Registration happens only on the call from Create, so later Updates never register
            // again. Tiles whose JSON list_instanceId is "device", or whose InstanceID is
            // "device", are never registered. A null InstanceID logs and returns before the card
            // is updated.
            if (isFirst)
            {
                if (!(mapping["list_instanceId"]?.ToString() == "device"))
                {
                    if (InstanceID == null)
                    {
                        FSLogger.Error("InstanceID is null, please check InstanceID : " + InstanceID);
                        return;
                    }
                    else if (!InstanceID.Equals("device"))
                    {
                        isRegistPSEvent = true;
                        Singleton<PSEventManager>.GetInstance().RegisterPSEventListener(this);
                    }
                }
            }

            // The default image follows the view's real focus state at the time of the update.
            string m_imgFile = MyFluxView.HasFocus() ? focusedImage : unfocusedImage;

            if (ResourcePConScreen.workMode)
            {
                UpdateSize();

                // When firstCharAtDomain has text and the tile is in portrait,
                // focusedImage_portrait is used whatever the focus state.
                if (!string.IsNullOrEmpty(mapping["firstCharAtDomain"]?.ToString()))
                {
                    if (currentPortraitMode)
                    {
                        m_imgFile = MyFluxView.HasFocus() ? focusedImage_portrait : focusedImage_portrait;
                    }
                }

                // Portrait uses 8x8 and 6x6 images; landscape uses 10x10 and 8x8.
                var selected_imageSize = currentPortraitMode ? TileConst.workmode_imageSize_Portrait :
                TileConst.workmode_imageSize;

                var selected_imageSize_small = currentPortraitMode ? TileConst.workmode_imageSize_Small_Portrait :
                TileConst.workmode_imageSize_Small;

                // Kept in a field because OnFocused and OnUnfocused reuse it in work mode.
                bgImage_current = currentPortraitMode ? bgImage_portrait : bgImage;

                // The background shows only while unfocused and only if one is set; otherwise ""
                // is passed. In work mode the last argument is also "", so typeText is not shown.
                var selected_backImage = (!(String.IsNullOrEmpty(bgImage_current)) && !MyFluxView.HasFocus()) ?
                    bgImage_current : "";

                card.UpdateCard(
                mapping,
                selected_imageSize,
                selected_imageSize_small,
                m_imgFile,
                selected_backImage,
                "");
            }
            else
            {
                // Outside work mode the background is dropped while focused. UnitSize is reset to
                // 53x14 after every update.
                string backgroundImage = MyFluxView.HasFocus() ? "" : bgImage;

                card.UpdateCard(mapping, ImageSize, ImageSmallSize, m_imgFile, backgroundImage, typeText);
                MyFluxView.UnitSize = TileSize;
            }
        }

        /// <summary>
        /// Returns true for the event kinds listed below, including those it ignores, and false for
        /// any other. UI_ENABLE and UI_DISABLE set Sensitive, DisallowInterceptTouchEvent and
        /// Focusable together. If the view is null they change nothing but still return true.
        /// </summary>
        public bool OnPSEventChanged(PSEvent e, PSEventArgs args)
        {
            FSLogger.Debug(string.Format("OnPSEventChanged event = {0}", e), nameof(OnPSEventChanged));
            bool ret = true;

            switch (e)
            {
                case PSEvent.AGENT_START_NOTI:
                    break;

                case PSEvent.UI_ENABLE:
                    {
                        if (MyFluxView != null)
                        {
                            MyFluxView.Sensitive = true;
                            MyFluxView.DisallowInterceptTouchEvent = true;
                            MyFluxView.Focusable = true;
                        }
                    }
                    break;

                case PSEvent.UI_DISABLE:
                    {
                        if (MyFluxView != null)
                        {
                            MyFluxView.Sensitive = false;
                            MyFluxView.DisallowInterceptTouchEvent = false;
                            MyFluxView.Focusable = false;
                        }
                    }
                    break;

                case PSEvent.GAS_LIST_INFORM_CHANGE_NOTI:
                    break;

                case PSEvent.GAS_SENDCALLPC_INFORM_NOTI:
                    break;

                case PSEvent.GAS_INFORM_DEVICE_JOIN_NOTI:
                    break;

                default:
                    ret = false;
                    break;
            }

            FSLogger.Debug(string.Format("ret = {0}", ret), nameof(OnPSEventChanged));
            return ret;
        }
    }

    /// <summary>
    /// Round-card variant. It always uses the 22x22 personal size whatever the mode, hooks touch
    /// only in work mode, and never registers for PS events.
    /// </summary>
    public class VPCustomTVTileRoundTest : VPTileView
    {
        public static readonly string CLASS_ID = "CustomRoundDeviceTileTest";
        private TileRoundedCard roundCard;

        public VPCustomTVTileRoundTest(ViewPluginBase parent, string classId, string instanceId)
: base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPCustomTVTileRoundTest(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            if (ResourcePConScreen.workMode)
            {
                // The focus line is turned off in work mode here, and again on every UpdateView.
                base.FocusLine = FocusLineEffect.NONE;
            }

            CreateCard(myView);
            // Unlike VPCustomTVTile, the forced size pass runs in both modes.
            UpdateSize(true);
            UpdateView(entity);
        }

        private void CreateCard(FluxView myView)
        {
            using (new CheckTime("Create " + CLASS_ID))
            {
                // Created at the landscape personal size. UpdateSize then adjusts it for portrait.
                roundCard = new TileRoundedCard(TileConst.workmode_personal_totalSize, Component_Execute, "C_HorizontalMonitorTestCard_01");

                if (ResourcePConScreen.workMode)
                {
                    roundCard.DisableTouchForWorkmode(OnTouch);
                }

                roundCard.UpdateLayout();
            }
            myView.Add(roundCard);
        }

        public override void Destroy()
        {
            DestroyCard();
            base.Destroy();
        }

        private void DestroyCard()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            FSEventManager.Send<FSEventManager.Object>((o) =>
            {
                using (new CheckTime("Dispose:" + CLASS_ID))
                {
                    EraseUtil.DisposeAndEraseComponent<TileRoundedCard>(ref roundCard);
                }
            });
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            // The background passed here is whatever the last UpdateView left in bgImage_current.
            roundCard.FocusCard(focusedImage, bgImage_current, true);
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID);
            base.OnUnfocused(selected, notifyEvent);
            // The card is restyled after the base handler, as in the other tile.
            roundCard.UnFocusCard(unfocusedImage, bgImage_current);
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update [CustomRoundDeviceTile] " + ClassID + " - " + InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        private void UpdateSize(bool forced = false)
        {
            // The round card switches between 22x22 in landscape and 18x18 in portrait, and its
            // resize call passes an extra true.
            bool isSizeChanged = UpdateSize(TileConst.workmode_personal_totalSize, TileConst.workmode_personal_totalSize_Portrait, forced);

            if (isSizeChanged)
            {
                roundCard.UpdateSize(currentPortraitMode, MyFluxView.UnitSize, true);
            }
        }

        private void UpdateView(Entity entity)
        {
            UpdateBaseView(entity);
            // Each update first runs a non-forced size check, so an orientation change is applied
            // before the card is refilled.
            UpdateSize();

            FSLogger.Debug($"UpdateView MyFluxView.HasFocus() >> {MyFluxView.HasFocus()}");

            JObject mapping = JObject.Parse(entity?.CurrentElement?.UIJson);

            // The title, image, background and typeText are passed by ref, so UpdateCard can
            // replace them. Because typeText is a field, a replacement there lasts beyond this
            // call.
            string ltcornerText = mapping["title"]?.ToString();
            FSLogger.Debug($"UpdateView title : {ltcornerText}, Focused >> {Focused} -usr3");

            UnitSize unitSize = currentPortraitMode ? TileConst.workmode_personal_totalSize_Portrait :
                TileConst.workmode_personal_totalSize;

            // Uses the plugin's Focused property, where VPCustomTVTile asks MyFluxView.HasFocus().
            string fcImg = Focused ? focusedImage : unfocusedImage;

            bgImage_current = currentPortraitMode ? bgImage_portrait : bgImage;

            // Unlike VPCustomTVTile, the background is kept whether or not the tile is focused.
            var selected_backImage = (!String.IsNullOrEmpty(bgImage_current)) ?
                bgImage_current : "";

            roundCard.UpdateCard(mapping, unitSize, ref ltcornerText, ref fcImg, ref selected_backImage, ref typeText);
            // HideItem runs after every card update, not only the first.
            roundCard.HideItem();

            if (ResourcePConScreen.workMode)
            {
                base.FocusLine = FocusLineEffect.NONE;
            }
        }

        private bool OnTouch(object source, View.TouchEventArgs e)
        {
            FSLogger.Debug("[usr2] ONTouched");
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.FULLHOME_TILE_SELECTED, MyEntity);
            }

            return true;
        }
    }

    /// <summary>
    /// Grid-unit sizes and font sizes for work-mode tiles. The plain entries are landscape, the
    /// _Portrait entries are the portrait set, and the _personal entries are the square round-card
    /// sizes.
    /// </summary>
    public static class TileConst
    {
        /// <summary>
        /// The outer tile size. Its portrait counterpart is 38x12.
        /// </summary>
        public static readonly UnitSize workmode_totalSize = new UnitSize(46, 14);

        public static readonly UnitSize workmode_padLayoutSize = new UnitSize(42, 10);
        public static readonly UnitSize workmode_imageFrameLayoutSize = new UnitSize(10, 10);
        public static readonly UnitSize workmode_imageSize = new UnitSize(10, 10);
        public static readonly UnitSize workmode_imageSize_Small = new UnitSize(8, 8);
        public static readonly UnitSize workmode_imageTextBoxSize = new UnitSize(8, 6);
        public static readonly UnitSize workmode_textLayoutSize = new UnitSize(31, 10);
        public static readonly UnitSize workmode_deviceTextLayoutSize = new UnitSize(31, 5);
        public static readonly UnitSize workmode_deviceTextBoxSize = new UnitSize(31, 4);
        public static readonly UnitSize workmode_mainTextLayoutSize = new UnitSize(31, 5);

        /// <summary>
        /// Font sizes come from Constant's type-scale values rather than raw numbers.
        /// </summary>
        public static readonly int workmode_mainTextFontSize = Constant.T24;
        public static readonly int workmode_deviceTextFontSize = Constant.T16;
        public static readonly int workmode_imageTextBoxFontSize = Constant.T40;
        public static readonly int workmode_deviceTextLayoutTopPadding = 1;

        /// <summary>
        /// Square sizes that fill the whole tile: 22x22 in landscape.
        /// </summary>
        public static readonly UnitSize workmode_personal_totalSize = new UnitSize(22, 22);
        public static readonly UnitSize workmode_padLayoutSize_personal = new UnitSize(22, 22);
        public static readonly UnitSize workmode_imageFrameLayoutSize_personal = new UnitSize(22, 22);
        public static readonly UnitSize workmode_imageSize_personal = new UnitSize(22, 22);

        /// <summary>
        /// The portrait square shrinks to 18x18 at every level.
        /// </summary>
        public static readonly UnitSize workmode_personal_totalSize_Portrait = new UnitSize(18, 18);
        public static readonly UnitSize workmode_padLayoutSize_personal_Portrait = new UnitSize(18, 18);
        public static readonly UnitSize workmode_imageFrameLayoutSize_personal_Portrait = new UnitSize(18, 18);
        public static readonly UnitSize workmode_imageSize_personal_Portrait = new UnitSize(18, 18);

        /// <summary>
        /// The portrait set shrinks each landscape size, for example the outer tile from 46x14 to
        /// 38x12 and the main image from 10x10 to 8x8.
        /// </summary>
        public static readonly UnitSize workmode_totalSize_Portrait = new UnitSize(38, 12);
        public static readonly UnitSize workmode_padLayoutSize_Portrait = new UnitSize(34, 8);
        public static readonly UnitSize workmode_imageFrameLayoutSize_Portrait = new UnitSize(8, 8);
        public static readonly UnitSize workmode_imageSize_Portrait = new UnitSize(8, 8);
        public static readonly UnitSize workmode_imageSize_Small_Portrait = new UnitSize(6, 6);
        public static readonly UnitSize workmode_imageTextBoxSize_Portrait = new UnitSize(6, 6);
        public static readonly UnitSize workmode_textLayoutSize_Portrait = new UnitSize(25, 8);
        public static readonly UnitSize workmode_deviceTextLayoutSize_Portrait = new UnitSize(25, 4);
        public static readonly UnitSize workmode_deviceTextBoxSize_Portrait = new UnitSize(25, 4);
        public static readonly UnitSize workmode_mainTextLayoutSize_Portrait = new UnitSize(25, 4);

        public static readonly int workmode_mainTextFontSize_Portrait = Constant.T20;
        public static readonly int workmode_deviceTextFontSize_Portrait = Constant.T16;
        public static readonly int workmode_imageTextBoxFontSize_Portrait = Constant.T28;
        /// <summary>
        /// Portrait drops the device-text top padding from 1 to 0.
        /// </summary>
        public static readonly int workmode_deviceTextLayoutTopPadding_Portrait = 0;
    }
}
