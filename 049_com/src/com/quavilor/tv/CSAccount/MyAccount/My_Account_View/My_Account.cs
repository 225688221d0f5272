/*
 * Builds the My Account page: a grid with one icon tile per IconInfo from
 * MyAccountViewModel.GetMyAccountIcons, under a title area that carries the logged-in account id.
 * Create sets up a MyAccountGridVBridge that binds each IconInfo to an SSOImageTileBottom. Tile
 * clicks go to the item's ClickFunc, and tile focus goes to FocusSet, which updates the subtitle
 * and reads the item aloud. The isFirstIn flag makes the first spoken focus message a longer
 * summary. RenderFinish either focuses the first tile or restores the last focused item.
 * AccountStatusChangeCB leaves the page or the app when the login state changes.
 */
using System;
using System.Collections.Generic;
using CSAccount.Common_Util;
using CSAccount.Common_Util.Views;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using CSAccount.Common_Util.Widget;
using MyAccountTextResources.MyAccountTextResources;
using com.quavilor.tv.CSAccount.MyAccount.My_Account_ViewModel;

namespace com.quavilor.tv.CSAccount.MyAccount.My_Account_View
{
    public enum IconType
    {
        EditProfile,
        PinSetting,
        Payment,
        BackUp,
        TVRegistartion,
        SecurityAndPrivacy,
        SyncInternet,
        AboutQuavilorAccount,
        RemoveAccount,
        LogOut
    }

    /// <summary>
    /// Holds the data for one tile. Index sets the tile order through CompareTo, SID is both the
    /// label and the tile name, and SubInfo2 is the subtitle shown and spoken on focus.
    /// </summary>
    public class IconInfo : IComparable
    {
        public int Index;
        public string SID;
        public string Icon_path;
        /// <summary>
        /// Defaults to empty, so the constructors that omit it leave an empty subtitle instead of
        /// null.
        /// </summary>
        public string SubInfo2 = String.Empty;
        public ActionHandler.ClickHandler ClickFunc { get; set; }
        public ActionHandler.FocusHandler FocusFunc { get; set; }

        public IconInfo(int index, string sid, string icon_path, string subinfo2, ActionHandler.ClickHandler func)
        {
            Index = index;
            SID = sid;
            Icon_path = icon_path;
            SubInfo2 = subinfo2;
            ClickFunc = func;
        }

        /// <summary>
        /// This is the only constructor that sets FocusFunc; the other two leave it null.
        /// </summary>
        public IconInfo(int index, string sid, string icon_path, ActionHandler.ClickHandler func, ActionHandler.FocusHandler focusFunc) {
            Index = index;
            SID = sid;
            Icon_path = icon_path;
            ClickFunc = func;
            FocusFunc = focusFunc;
        }

        public IconInfo(int index, string sid, string icon_path, ActionHandler.ClickHandler func)
        {
            Index = index;
            SID = sid;
            Icon_path = icon_path;
            ClickFunc = func;
        }
        /// <summary>
        /// Sorts by Index in ascending order. Example: Index 3 against Index 5 returns -1, and
        /// equal indexes return 0. A null or non-IconInfo argument returns 1, so it sorts before
        /// this item.
        /// </summary>
        public int CompareTo(object obj)
        {
            if(obj == null)
            {
                return 1;
            }
            IconInfo rhs = obj as IconInfo;
            if(rhs != null)
            {
                if(this.Index > rhs.Index)
                {
                    return 1;
                }
                if(this.Index == rhs.Index)
                {
                    return 0;
                }
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// Account page with a five-line grid of IconInfo tiles; each tile's click and focus call back
    /// into the IconInfo it was bound to.
    /// </summary>
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.eMyAccount, ModuleLauncher.MyAccount, PageTemplateType.StackUp3)]
    public class MyAccountPage : FluxBaseView
    {
        /// <summary>
        /// Created once in the constructor and reused by every Create call. It is disposed in
        /// Dispose_All.
        /// </summary>
        private readonly SSOGridV gridV;
        private MyAccountGridVBridge<IconInfo> gridVBridge;

        /// <summary>
        /// Stays true until the first FocusSet call. Create sets it back to true, so each rebuild
        /// speaks the full summary once.
        /// </summary>
        bool isFirstIn;

        public override void ShowView()
        {
            SSOLogger.Start();
            // Writes "0" to the BNR-shown vconf key every time this page is shown.
            MyAccountViewModuleSub.SetBNRShowVconf(false);
            SSOLogger.End();
        }

        public override void RenderFinish()
        {
            SSOLogger.Start();
            base.RenderFinish();
            // With no stored focus item, focus goes to tile 0. Otherwise the last item is
            // restored; FocusSet records each focused tile through SetFocusItem.
            if(GetFocusItem() == null)
            {
                this.gridV.SetFocusTo(0);
            }
            else
            {
                EnableAndSetLastFocus();
            }
        }

        public MyAccountPage() : base()
        {
            gridV = new SSOGridV("P_GridV_01");
            isFirstIn = true;
        }

        protected override void RenderMainLayout()
        {
            SSOLogger.Start();
            Create();
        }

        protected override void _DestroyView()
        {
            SSOLogger.Start();
            Dispose_All();
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.MyAccountApp, string.Empty);
            SSOLogger.End();
        }

        /// <summary>
        /// navigateInfo is not read here. The whole layout is built through RenderMainLayout, which
        /// calls Create.
        /// </summary>
        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Start();
            RenderMainLayout();
            SSOLogger.End();
        }

        public void Dispose_All()
        {
            SSOLogger.Start();
            gridV?.Dispose();
            SSOLogger.End();
        }
        private const int LINE_COUNT = 5;

        public void Create()
        {
            SSOLogger.Start();
            RenderTitleArea(Resources.COM_TV_SID_MY_ACCOUNT, MyAccountViewModel.LoginAccountId, "");
            // This list sets which tiles appear and in what order. The bridge built from it also
            // supplies the item count spoken in FocusSet.
            List<IconInfo> iconInfos = MyAccountViewModel.GetMyAccountIcons();

            gridVBridge = new MyAccountGridVBridge<IconInfo>(iconInfos,
               new ActionHandler.FocusHandler(FocusSet),
               (object o, View v, ActionHandler.FocusHandler fcAction) => {
                   // This bind callback receives an item, its tile view and the bridge's focus
                   // handler. Items that are not IconInfo, and views that are not
                   // SSOImageTileBottom, are left untouched.
                   IconInfo info = o as IconInfo;
                   if (info != null)
                   {
                       SSOImageTileBottom tile = v as SSOImageTileBottom;
                       if (tile != null)
                       {

                           tile.Name = info.SID;

                           // info is passed to the tile as its extra data, so FocusSet can read it
                           // back through ExtendInfo.
                           tile.UpdatContent(info.SID, info.Icon_path, false, true, false, info,
                               (View obj) => {
                                   // Focus is cleared before the click handler runs. The handler
                                   // receives the grid's focused item for this tile, not the
                                   // clicked view.
                                   FocusManager.Instance.ClearFocus();
                                   info.ClickFunc?.Invoke(gridV.GetFocusedItem(tile));
                               },
                               (View obj) => {
                                   // Focus events go to the handler the bridge supplies; Create
                                   // gave the bridge FocusSet as its focus handler.
                                   fcAction?.Invoke(obj);
                               }
                               );
                       }
                   }
               }
           );

            // Fixed layout whose height ranges from 89 to 170 and whose width ranges from
            // MaxWidth_P to MaxWidth_L. The grid goes into the "GridView" slot.
            SSOLayout layout = new SSOLayout(
              SSOLayoutTypes.FIXED, SSOResizePolicy.FIXED, SSOResizePolicy.FILL_TO_PARENT,
              SSOAlignType.CENTER,
              1, new SSOPadding { Top = 9 }
            )
            {
                Name = "Layout_1_3",
                WidgetSize = new WidgetSize(MaxWidth_L, 89),
                MinWidgetSize = new WidgetSize(MaxWidth_P, 89),
                MaxWidgetSize = new WidgetSize(MaxWidth_L, 170),
                ["GridView"] = gridV,
            };


            gridV.Focusable = true;
            gridV.RowGap = 2;
            gridV.ColumnGap = 3;
            gridV.Padding = new Extents(6, 4, 3, 0);

            gridV.HideScrollBar();
            gridV.SetHeightResizePolicy(SSOResizePolicy.FILL_TO_PARENT);
            gridV.AddGridGroup(5, 2, 33, 30);

            gridV.SetBridge(gridVBridge);

            gridV.UpdateLayout();

            AddLayoutToTemplateBody(layout);

            isFirstIn = true;

            gridV.UpdateLayout();

            SSOLogger.End();
        }

        void FocusSet(View view)
        {
            SSOLogger.Start();
            // Views that are not tiles, and tiles without IconInfo extra data, are ignored, so
            // nothing is shown or spoken for them.
            SSOImageTileBottom tile = view as SSOImageTileBottom;

            if (tile != null)
            {
                IconInfo info = tile.ExtendInfo as IconInfo;
                if (info != null)
                {
                    SetFocusItem(gridV.GetFocusedItem(tile));
                    SubTitle2TextBox?.SetText(info.SubInfo2);
                    string speakerMsg;
                    // Example: the first focus on SubInfo2 "S" and SID "X" in a 6-item grid speaks
                    // the My Account title, the first subtitle text, "S", "6", the items text and
                    // "X". Later focus changes speak only "S, X".
                    if (isFirstIn)
                    {
                        isFirstIn = false;
                        speakerMsg = string.Format("{0}, {1}, {2}, {3}, {4}, {5}",
                            Resources.COM_TV_SID_MY_ACCOUNT,
                            TemplateSubTitle1Text,
                            info.SubInfo2,
                            gridVBridge?.GetItemCount(0),
                            Resources.COM_TV_SID_ITEMS_KR_TTS_ACCESSIBILITY,
                            info.SID
                        );
                    }
                    else
                    {
                        speakerMsg = info.SubInfo2 + ", " + info.SID;
                    }

                    BaseView.TtsReader(speakerMsg);
                }
            }
        }

        protected override void AccountStatusChangeCB(bool isLogin, string accountId)
        {
            SSOLogger.Start(String.Format("isLogin: {0}", isLogin));
            // Logout keeps "XF86Back" as the exit type, and login switches it to "XF86Exit".
            string exitType = "XF86Back";
            if (!isLogin) // logout
            {
                SSOLogger.Info("Get logout report, and exit my account");

                exitType = "XF86Back";
            }
            else // login
            {
                SSOLogger.Info("Get login report, and exit sso and my account");
                exitType = "XF86Exit";
            }

            // When not launched from the account list, the exit type is reported with
            // Common_Data.NONE and the app exits on both login and logout. When launched from the
            // account list, only a login exits, and a logout leaves the page open.
            if (MyAccountViewModel.IsLaunchInAccountListLocal == false)
            {
                // exit my account and back to my account list
                MyAccountViewModel.ReplyMyAccountExitType(Common_Data.NONE, exitType);
                SSOUtil.AppExit(false);
            }
            else {
                if (isLogin)
                {
                    SSOLogger.Info("new account login, then exit");
                    SSOUtil.AppExit(false);
                }

            }
        }
    }
}
