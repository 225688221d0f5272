/*
 * A view-plugin tile that shows one TileRoundedCard. In work mode, the "addbookmark" instance also
 * gets a horizontal layout with a guide text next to the card. Alloc stores the instance id and
 * builds the tile. Create builds the card, forces a size update, and fills the card from the
 * entity's UI JSON through UpdateView, which Update calls again later. message and bookmarkCnt are
 * static, so values parsed by one instance are shared by all instances, and CreateCard reads them
 * before the next UpdateView refreshes them. Focus changes swap the card images and, for the
 * bookmark-add tile, its plane color chip. Destroy queues disposal of the card and its layouts
 * through FSEventManager.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Newtonsoft.Json.Linq;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.TV.Service.ViewPlugin
{
    public class VPCustomRoundDeviceTile : VPTileView
    {
        public static readonly string CLASS_ID = "CustomRoundDeviceTile";

        /// <summary>
        /// Each Alloc overwrites this static, so it holds the most recently allocated instance id.
        /// </summary>
        public static String instancId = null;
        public static string message = null;

        private const string BOOKMARK_ADD_ID = "addbookmark";
        /// <summary>
        /// Starts at "0", so a newly created bookmark-add tile shows its guide text until the JSON
        /// reports a count.
        /// </summary>
        public static string bookmarkCnt = "0";
        /// <summary>
        /// Each getter returns a new UnitSize, so callers never share one instance.
        /// </summary>
        public static UnitSize bookmarkLayoutSize { get { return new UnitSize(180,14); }}
        public static UnitSize bookmarkLayoutSize_port { get { return new UnitSize(180,12); }}
        public static UnitSize textLayoutSize { get { return new UnitSize(110,8); }}
        public static UnitSize textLayoutSize_port { get { return new UnitSize(53,12); }}

        private Layout addbookmarkLayout = null;
        private Layout dummyLayout = null;
        private Layout textLayout = null;
        private TextBox guideMain = null;

        private TileRoundedCard roundCard;

        public VPCustomRoundDeviceTile(ViewPluginBase parent, String classId, String instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");         
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            instancId = instanceId;
            return new VPCustomRoundDeviceTile(parent, CLASS_ID, instancId);
        }

        /// <summary>
        /// CreateCard must run before UpdateSize and UpdateView because both use roundCard. Passing
        /// true forces the size update even when the orientation has not changed.
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            if(ResourcePConScreen.workMode){
                FocusLine = ViewPluginBase.FocusLineEffect.NONE;
            }

            CreateCard(myView);
            UpdateSize(true);
            UpdateView(entity);
        }

        private void CreateCard(FluxView myView){
            using (new CheckTime("Create " + CLASS_ID)) {
                // CheckTime wraps the card construction in a using block, so the timing covers
                // only this step.
                roundCard = new TileRoundedCard(TileConst.workmode_totalSize, Component_Execute, "C_HorizontalMonitorCard_01");
                if(ResourcePConScreen.workMode){
                    roundCard.DisableTouchForWorkmode(OnTouch);
                }
                roundCard.UpdateLayout();                
            }

            // For the bookmark-add tile, addbookmarkLayout holds dummyLayout, which UpdateView
            // later sizes to the whole tile, followed by textLayout with the guide text.
            if(ResourcePConScreen.workMode && InstanceID == BOOKMARK_ADD_ID){
                FSLogger.Debug("[xyz] Create addbookmark text");
                addbookmarkLayout = new Layout(LayoutTypes.HORIZONTAL){UnitSize=bookmarkLayoutSize};
                addbookmarkLayout.LayoutParam.ItemGap = 2;
                addbookmarkLayout.LayoutParam.Align =  Aligns.VERTICAL_CENTER;

                myView.Add(roundCard);

                dummyLayout = new Layout(LayoutTypes.VERTICAL){Name="textLayout", UnitSize=textLayoutSize};
                dummyLayout.LayoutParam.Align =  Aligns.HORIZENTAL_CENTER;
                addbookmarkLayout.Add(dummyLayout);

                textLayout = new Layout(LayoutTypes.VERTICAL){Name="textLayout", UnitSize=textLayoutSize};
                textLayout.LayoutParam.Align =  Aligns.HORIZENTAL_CENTER;
                addbookmarkLayout.Add(textLayout);

                addbookmarkLayout.UpdateLayout();

                    // guideMain may hold between 0x4 and 110x12 units and ends in an ellipsis when
                    // the text overflows. Its text comes from the static message, which is null
                    // before any UpdateView has parsed it.
                    guideMain = new TextBox("C_TextBoxMultiLine_01"){MultiLine=true};
                    guideMain.MinimumUnitSize = new UnitSize(0,4);
                    guideMain.MaximumUnitSize = new UnitSize(110,12);
                    guideMain.UnitSize = textLayoutSize;
                    guideMain.TextWeight = "QuavilorOneUI_400";
                    guideMain.PointSize = Constant.T20;
                    guideMain.OverflowOption = TextBox.Overflow.ELLIPSIS_END;
                    guideMain.HorizontalAlign = HorizontalAlignment.Begin;
                    guideMain.Text = message;
                    guideMain.ThemeColor["TextColor"].ColorChip = "CC_Basic160";
                    textLayout.Add(guideMain);
                textLayout.UpdateLayout();

                myView.Add(addbookmarkLayout);

                // In RTL the initial offset of -180 matches the bookmark layout width. UpdateView
                // recomputes this position on every update.
                if(SystemProperty.Instance.UIDirection == UIDirection.RTL) {
                    addbookmarkLayout.UnitPosition = new UnitPosition(-180, 0);
                    addbookmarkLayout.UpdateLayout();
                }

                FSLogger.Debug("[xyz] bookmarkCnt " + bookmarkCnt);
                if (bookmarkCnt == "0") {
                    textLayout.Show();
                } else {
                    textLayout.Hide();
                }
                    
            } else {
                myView.Add(roundCard);
            }
            }

        public override void Destroy()
        {
            DestroyCard();
            base.Destroy();
        }

        /// <summary>
        /// Disposal runs inside FSEventManager.Send instead of directly in Destroy. Each field is
        /// passed by ref to the EraseUtil helpers.
        /// </summary>
        private void DestroyCard(){
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            FSEventManager.Send(o => {
                using (new CheckTime("Dispose:" + CLASS_ID))
                {
                    EraseUtil.DisposeAndEraseComponent(ref roundCard);
                    EraseUtil.DisposeAndEraseLayout(ref dummyLayout);
                    EraseUtil.DisposeAndEraseLayout(ref addbookmarkLayout);
                    EraseUtil.DisposeAndEraseComponent(ref guideMain);
                    EraseUtil.DisposeAndEraseLayout(ref textLayout);
                }
            });
        }

        /// <summary>
        /// Both branches call FocusCard with isTest false, so a non-empty bgImage_current is
        /// cleared. The bookmark-add tile also switches its plane color chip.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true){
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);

            if(ResourcePConScreen.workMode && InstanceID == BOOKMARK_ADD_ID){
                roundCard.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Basic1100";
                roundCard.FocusCard(focusedImage, bgImage_current, false);
            } else {
                roundCard.FocusCard(focusedImage, bgImage_current, false);
            }
            roundCard.UpdateLayout();                
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true){
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID);

            // The bookmark-add chip is reset before the base unfocus runs. UnFocusCard then
            // restores bgImage_current.
            if(ResourcePConScreen.workMode && InstanceID == BOOKMARK_ADD_ID){
                roundCard.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Workspace_BG_1";
            }

            base.OnUnfocused(selected, notifyEvent);
            roundCard.UnFocusCard(unfocusedImage, bgImage_current);
        }

        /// <summary>
        /// Only a Down state on the first touch point sends the bookmark-add event. Every state
        /// returns true, which marks the touch as handled.
        /// </summary>
        private bool OnTouch(object source, View.TouchEventArgs e){ 
            FSLogger.Debug("[xyz] ONTouched");

            if(e.Touch.GetState(0) == PointStateType.Down) { 
                Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.PS_EVENT_WORKMODE_BOOKMARKADD_TOUCH, MyEntity);
            }
            return true;
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update [CustomRoundDeviceTile] " + ClassID + " - " + InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// The base UpdateSize compares against the landscape and portrait totals and reports
        /// whether the size changed. Only when it changed is the card resized to MyFluxView's size.
        /// </summary>
        private void UpdateSize(bool forced = false) {
            bool sizeChanged = UpdateSize(TileConst.workmode_totalSize, TileConst.workmode_totalSize_Portrait, forced);
            if(sizeChanged){
                roundCard.UpdateSize(currentPortraitMode, MyFluxView.UnitSize);
            }
        }

        private void UpdateView(Entity entity)
        {
            // The size update runs here so that currentPortraitMode is current before the image
            // size and background are chosen below.
            UpdateBaseView(entity);
            UpdateSize();

          FSLogger.Debug(string.Format("UpdateView MyFluxView.HasFocus() >> {0}",MyFluxView.HasFocus()));
            JObject uiJson;
             uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);
            string title = uiJson["title"]?.ToString();

          FSLogger.Debug(string.Format("UpdateView title : {0}, Focused >> {1} -zq1",title ,Focused));
            UnitSize ImageSize = currentPortraitMode ? TileConst.workmode_imageSize_Portrait : TileConst.workmode_imageSize;

            string imageFouce = Focused ? focusedImage: unfocusedImage;
            if(ResourcePConScreen.workMode)
            {
                // In work mode, a portrait tile with a non-empty domain initial uses the portrait
                // focused image.
                if (!string.IsNullOrEmpty(uiJson["firstCharAtDomain"]?.ToString()))
                    if (currentPortraitMode)
                        imageFouce = MyFluxView.HasFocus() ? focusedImage_portrait : focusedImage_portrait;
            }

            // bgImage_current is kept for OnFocused and OnUnfocused.
            bgImage_current = currentPortraitMode ? bgImage_portrait: bgImage;

            // The focused state or a missing background sends an empty string. For example, "a"
            // stays "a" when unfocused and becomes "" when focused, matching what FocusCard does.
            string bgImageDefailt  =  string.IsNullOrEmpty(bgImage_current) || Focused ? "" : bgImage_current;

            roundCard.UpdateCard(uiJson, ImageSize, ref title, ref imageFouce, ref bgImageDefailt, ref typeText);

            if(ResourcePConScreen.workMode){
                FocusLine = ViewPluginBase.FocusLineEffect.NONE;
                if(InstanceID == BOOKMARK_ADD_ID){
                    message = uiJson["message"]?.ToString();
                    // A missing key gives null, which is not "0", so the guide text is hidden. A
                    // count of "3" hides it too.
                    bookmarkCnt = uiJson["bookmarkCnt"]?.ToString();

                    guideMain.Text = message;
                    if (bookmarkCnt == "0") {
                        textLayout.Show();
                    } else {
                        textLayout.Hide();
                    }

                    if (Focused) {
                        roundCard.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Basic1100";
                    } else {
                        roundCard.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Workspace_BG_1";
                    }

                    guideMain.UnitSize = currentPortraitMode ? textLayoutSize_port : textLayoutSize;
                    textLayout.UnitSize = currentPortraitMode ? textLayoutSize_port : textLayoutSize;
                    dummyLayout.UnitSize = currentPortraitMode ? TileConst.workmode_totalSize_Portrait : TileConst.workmode_totalSize;
                    addbookmarkLayout.UnitSize = currentPortraitMode ? bookmarkLayoutSize_port : bookmarkLayoutSize;
                    // The layout is 180 units wide and starts at the tile width minus 180, so its
                    // right edge lines up with the tile's right edge.
                    if (SystemProperty.Instance.UIDirection == UIDirection.RTL) {
                        addbookmarkLayout.UnitPosition = currentPortraitMode ? new UnitPosition(-bookmarkLayoutSize_port.Width + TileConst.workmode_totalSize_Portrait.Width, 0) 
                            : new UnitPosition(-bookmarkLayoutSize.Width + TileConst.workmode_totalSize.Width, 0);
                    } else {
                        addbookmarkLayout.UnitPosition = new UnitPosition(0, 0);
                    }

                    // Layouts are refreshed from the innermost outward, after all their sizes are
                    // set.
                    guideMain.UpdateLayout();
                    textLayout.UpdateLayout();
                    addbookmarkLayout.UpdateLayout();
                }
            }
        }
    }
}
