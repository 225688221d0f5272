/*
 * Builds and runs the music player screen: a background with a thumbnail and play-control column
 * beside a list panel, tied to the player, the content view model and a set of named events.
 * RenderView is the entry point. It reads the launch parameters, subscribes to events and builds
 * the layouts, and a one-shot timer then creates the thumbnail area and raises UrlChange when the
 * launch carried a url. UrlChange goes through the player status machine to SetUrl, and the
 * prepare, error and stream-complete callbacks update the slider, the list and the item support
 * flags. When no list exists yet, those callbacks call checkCalledApp, which either builds a
 * one-item list from the launch parameters or requests the full data that onContentDataReady turns
 * into the list. DestroyView undoes RenderView, writes the playing item to the shared play-info
 * vconf, releases the player and disposes the views and layouts from the innermost out.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using System.Collections;
using System.Collections.Generic;

using Tizen.Multimedia;
using TextResources;
using LitJson;

namespace Tizen.TV.Service.MyContents
{
    public class MPMusicPlayerView : FluxView, IBaseView
    {
        /// <summary>
        /// Root container taken from the navigation info in RenderView. CreateBgView adds bgLayout
        /// to it and subscribes to its Relayout, so it must be set before InitializeComponents
        /// runs, and DestroyView unsubscribes from it again.
        /// </summary>
        private RootLayout parentView = null;

        /// <summary>
        /// Layout tree built by CreateBgView: bgLayout holds leftLayout and listBgLayout side by
        /// side, leftLayout stacks thumbLayout over playLayout, and DestroybgLayout disposes them
        /// innermost first.
        /// </summary>
        private Layout bgLayout;
        private Layout leftLayout;
        private Layout listBgLayout;
        private Layout thumbLayout;
        private Layout playLayout;

        /// <summary>
        /// Child views rendered into thumbLayout, playLayout and listBgLayout. DestroyView destroys
        /// and disposes each one that is not null and sets the field back to null.
        /// </summary>
        private MPThumbAreaView thumbareaView;
        private MPPlayControlView playControlView;
        private MPMusicListView musicListView;

        /// <summary>
        /// Created fresh in SetLaunchParameters. It holds the music data list that the indexes used
        /// by the list view, the play control and the callbacks refer to.
        /// </summary>
        private MCContentViewModel contentViewModel;
        /// <summary>
        /// Launch parameters cast from the current view info. They are also handed to the content
        /// panel in RenderView and to setUsbLaunchItem when checkCalledApp builds a single-item
        /// list.
        /// </summary>
        private JsonData param;
        /// <summary>
        /// Folder scanned for music. The default applies unless the launch parameters carry a
        /// non-empty content_path.
        /// </summary>
        private string scanPath = "/opt/media/USBDriveA";
        /// <summary>
        /// Compared against "SOURCE_DLNA" to decide whether folder_id is read, whether the data
        /// request carries a folder id and which thumbnail source type is used.
        /// </summary>
        private string deviceType = "";
        /// <summary>
        /// Launch content_id. GetPageIndex turns it into a list position in onContentDataReady,
        /// errorCB and playerPrepareCB.
        /// </summary>
        private string contentId = "";
        private string folderId = "";
        private string SortType = "";
        /// <summary>
        /// Set by errorCB (disable) and playerPrepareCB (enable) while no list exists yet.
        /// CreateMusicListView then forces the starting item's Available flag to false or true and
        /// writes -1 or 0 through SetItemValueForMusic.
        /// </summary>
        private bool disable = false;
        private bool enable = false;
        /// <summary>
        /// Sent as param_prepare_data. It holds the launch value when select_play is "SELECTED"
        /// with a non-empty prepare_data, and "musicplayer" otherwise.
        /// </summary>
        private string prepareData = "";
        /// <summary>
        /// True only for a SELECTED launch. While it is true, onUrlChange skips the InitPlayerAsync
        /// and PlayerPrepareCB shortcuts and, unless the status is Predecode_Error, starts playback
        /// through the init timer.
        /// </summary>
        private bool select_play = false;
        /// <summary>
        /// Becomes true whenever an item's supported state is written back. SetPlayingItemVconf
        /// copies it into need_update except for DLNA devices.
        /// </summary>
        private bool support_change = false;
        /// <summary>
        /// Start and end of the page visit. onExit turns their difference into the whole-second du
        /// field of the MP_HOME event log.
        /// </summary>
        private DateTime pageStartTime;
        private DateTime pageEndTime;
        /// <summary>
        /// One-shot timer created by StartTimer and torn down by StopTimer. Its tick calls
        /// InitPlayMusic.
        /// </summary>
        private Timer timerInitPlayer;
        /// <summary>
        /// Whether the error popup offers skip. Each showErrMsgPopup call resets it to true, and
        /// only the network errors clear it.
        /// </summary>
        private bool showSkip;

        private string startTimeStr = "";
        /// <summary>
        /// One-shot 10 ms timer from InitializeComponents that defers ShowMusicplayerBgUI until
        /// after InitializeComponents has returned.
        /// </summary>
        private Timer timerShowBg;

        private ViewInfo localViewInfo;
        /// <summary>
        /// Guards makeDataSource. Once it is true, later calls return before clearing the data list
        /// or setting a new request option.
        /// </summary>
        private bool isRequestingData = false;
        /// <summary>
        /// Last url received by onUrlChange, or "" when none was given. InitPlayMusic reads it when
        /// the init timer fires, so a newer UrlChange arriving before the tick replaces what gets
        /// played.
        /// </summary>
        string url = "";
        /// <summary>
        /// Parsed from the play_index launch parameter with the invariant culture. It stays 0 when
        /// the key is absent.
        /// </summary>
        public int playIndex = 0;
        /// <summary>
        /// Records the page start time for the exit event log and marks the content music player as
        /// present. DestroyView clears that flag, and SetLaunchParameters clears it again for
        /// launches from the three listed external callers.
        /// </summary>
        public MPMusicPlayerView()
        {
            pageStartTime = DateTime.Now.ToLocalTime();
            startTimeStr = pageStartTime.ToString();
            MCLogger.I(" pageStartTime = [" + pageStartTime + "]");
            MCLogger.I(" startTimeStr = [" + startTimeStr + "]");
            MCAppStatus.GetInstance().IsContentMusicPlayerExist = true;
        }

        /// <summary>
        /// Builds the layout tree and play controls synchronously and forces a layout update. The
        /// thumbnail area and the launch url are left to the deferred ShowMusicplayerBgUI. It
        /// requires parentView to be set, which RenderView does first.
        /// </summary>
        public void InitializeComponents(ViewInfo viewInfo = null)
        {
            MCLogger.E("Initial component : [1.23.0614]");
            Tracer.TraceValue(0, "MYCONTENTS:InitializeComponents start");
            localViewInfo = viewInfo;

            CreateBgView();
            CreatePlayView(viewInfo);
            MCCommonFunction.UpdateLayout(parentView);
            StopShowBgTimer();
            // Any earlier timer is stopped just above, so only one background tick is ever
            // pending.
            timerShowBg = new Timer(10);
            timerShowBg.Tick += ShowMusicplayerBgUI;
            timerShowBg.Start();
        }

        /// <summary>
        /// Can be called repeatedly: after the first call the field is null and nothing happens.
        /// Tick is unhooked before Dispose so the handler is detached from the timer being
        /// released.
        /// </summary>
        public void StopShowBgTimer()
        {
            MCLogger.E("Stop timer for Show musicplayer bg! ");
            if (timerShowBg != null)
            {
                timerShowBg.Stop();
                timerShowBg.Tick -= ShowMusicplayerBgUI;
                timerShowBg.Dispose();
                timerShowBg = null;
            }
        }

        /// <summary>
        /// Timer handler. Returning false stops the NUI timer, so it runs once. It creates the
        /// thumbnail area and raises UrlChange when the launch parameters carry a non-empty url, so
        /// onUrlChange starts playback with it. Last, it shows MPArkWheelView on the right when the
        /// wheel is supported.
        /// </summary>
        public bool ShowMusicplayerBgUI(object source, EventArgs e)
        {
            //set sealayer url
            MCLogger.E("ShowMusicplayerBgUI");
            // The thumbnail area is created here rather than in InitializeComponents, so
            // thumbareaView stays null until this tick has run.
            CreateThumbnailView(localViewInfo);
            JsonData extraParam = null;
            if (localViewInfo != null)
            {
                extraParam = (JsonData)localViewInfo.currentViewInfo.Parameter;
            }
            // UrlChange is raised only when all three checks pass: the key exists, its value is
            // non-null and the string is non-empty. A launch with url "" therefore starts nothing
            // here.
            if (extraParam != null && (extraParam.ContainsKey("url") && extraParam["url"] != null) && (string)extraParam["url"] != "")
            {
                var url = (string)extraParam["url"];
                MCLogger.E("url is not null, url = [" + url + "], to set sealayer url");
                EventMediator.Trigger("UrlChange", url);
            }
            if (MCUtility.GetInstance().IsWheelSuppot())
            {
                MPArkWheelView.Instance.ShowView("right");
            }
            return false;
        }

        /// <summary>
        /// Creates the four nested layouts under parentView. bgLayout is linear and splits its
        /// width between leftLayout (weight 120) and listBgLayout (weight 99). leftLayout stacks
        /// thumbLayout over playLayout, weighted by THUMB_BG_HEIGHT and PLAYBG_HEIGHT. Only
        /// bgLayout gets the key handler, and HighContrast runs last because it colours
        /// listBgLayout.
        /// </summary>
        private void CreateBgView()
        {
            MCLogger.E("start");
            // Subscribed here and removed in DestroyView. OnRootLayoutRelayout resizes the list
            // panel whenever the root changes size.
            parentView.Relayout += OnRootLayoutRelayout;
            bgLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "backgroundLayout",
                UnitSizeHeight = 135
            };
            bgLayout.LayoutParam.ExpandWidthToUIArea = true;
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentWithRatio;
            bgLayout.LayoutParam.ItemGap = 0;
            bgLayout.Focusable = false;
            bgLayout.KeyEvent += onKeyPressedEvent;
            parentView.Add(bgLayout);

            // Width follows its 120-unit spec but can shrink to the 110-unit minimum. Its height
            // of 135 is what the list panel height is computed against.
            leftLayout = new Layout(LayoutTypes.Stack)
            {
                Name = "musicplayerLeftBg",
                UnitSize = new UnitSize(120, 135),
                MinimumUnitSize = new UnitSize(110, 135)
            };
            leftLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseMinimumOrLayoutParamSpec;
            leftLayout.LayoutParam.Weight = 120;

            leftLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentWithRatio;
            leftLayout.LayoutParam.ItemGap = 0;
            leftLayout.Focusable = false;
            leftLayout.LayoutParam.Rearrange = RearrangeRules.Vertical;
            bgLayout.Add(leftLayout);

            MCLogger.E(string.Format(" CreatebgLayout leftLayout.UnitSizeWidth = [{0}]", leftLayout.UnitSizeWidth));

            // Sized from MCOSDDefines at first, with a minimum of 89 by 105. Its height is
            // recomputed just below and again in OnRootLayoutRelayout.
            listBgLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "musicplayerRightBg",
                MinimumUnitSize = new UnitSize(89, 105),
                UnitSize = new UnitSize(MCOSDDefines.MUSICLIST_BG_WIDTH, MCOSDDefines.MUSICLIST_BG_HEIGHT)
            };
            // The list panel takes whatever height the root has beyond the left column. For
            // example, a root of 200 units and a left column of 135 give 65. At 135 or less, the
            // height from MCOSDDefines stays.
            if (parentView.UnitSizeHeight > 135)
            {
                listBgLayout.UnitSizeHeight = parentView.UnitSizeHeight - leftLayout.UnitSizeHeight;
            }
            MCLogger.E(string.Format("listBgLayout.UnitSizeHeight = [{0}]", listBgLayout.UnitSizeHeight));
            listBgLayout.LayoutParam.Padding.Left = MCOSDDefines.MUSICLIST_BG_PADDING;
            listBgLayout.LayoutParam.Padding.Right = MCOSDDefines.MUSICLIST_BG_PADDING;
            listBgLayout.LayoutParam.Padding.Top = 7;
            listBgLayout.LayoutParam.Weight = 99;

            listBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseMinimumOrLayoutParamSpec;
            listBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentWithRatio;
            listBgLayout.Focusable = false;
            listBgLayout.LayoutParam.ItemGap = 0;
            MCLogger.E(string.Format("listBgLayout.UnitSizeWidth = [{0}]", listBgLayout.UnitSizeWidth));
            bgLayout.Add(listBgLayout);
            MCLogger.E("create thumbLayout");
            // thumbLayout and playLayout fill the column width, and their heights come from their
            // weights inside the vertical stack.
            thumbLayout = new Layout(LayoutTypes.Stack)
            {
                Name = "thumbnailAreaLayout",
            };
            thumbLayout.Focusable = false;
            thumbLayout.LayoutParam.Padding.Left = 5;
            thumbLayout.LayoutParam.Padding.Right = 5;
            thumbLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            thumbLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseMinimumOrLayoutParamSpec;
            thumbLayout.LayoutParam.Weight = MCOSDDefines.THUMB_BG_HEIGHT;
            thumbLayout.LayoutParam.ItemGap = 0;
            thumbLayout.LayoutParam.Rearrange = RearrangeRules.Vertical;
            leftLayout.Add(thumbLayout);

            MCLogger.E("create playLayout");
            playLayout = new Layout(LayoutTypes.Stack)
            {
                Name = "progressBarAndBtnBg",
            };
            playLayout.LayoutParam.ItemGap = 0;
            playLayout.Focusable = false;
            playLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            playLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseMinimumOrLayoutParamSpec;
            playLayout.LayoutParam.Weight = MCOSDDefines.PLAYBG_HEIGHT;
            leftLayout.Add(playLayout);
            // Colours listBgLayout, so it must come after that layout exists.
            HighContrast();
            MCLogger.E(string.Format("listbgLayout.UnitPosition x = [{0}], y = [{1}]",
                listBgLayout.UnitPositionX, listBgLayout.UnitPositionY));
        }

        /// <summary>
        /// Keeps the list panel sized to the root. A root taller than 135 gives listBgLayout the
        /// root height minus the left column height, for example 240 - 135 = 105. Otherwise the
        /// height is pinned to 135. A sender that is not a FluxView is ignored.
        /// </summary>
        private void OnRootLayoutRelayout(object sender, EventArgs e)
        {
            MCLogger.E("");
            FluxView root = sender as FluxView;
            if (null == root)
            {
                MCLogger.E(" null obj, return");
                return;
            }
            int width = root.UnitSize.Width;
            int height = root.UnitSize.Height;
            string rootName = root.Name;
            MCLogger.E(string.Format(" root name = [{0}],  width = [{1}], height = [{2}]", rootName, width, height));
            {
                if (height > 135)
                {
                    listBgLayout.UnitSizeHeight = height - leftLayout.UnitSizeHeight;
                }
                else
                {
                    listBgLayout.UnitSizeHeight = 135;
                }
                MCCommonFunction.UpdateLayout(listBgLayout);
                MCLogger.E(string.Format("listBgLayout.UnitSizeHeight =  [{0}]", listBgLayout.UnitSizeHeight));
            }
        }

        /// <summary>
        /// Wraps thumbLayout in a new MPThumbAreaView and renders it with the launch view info.
        /// </summary>
        private void CreateThumbnailView(ViewInfo viewInfo = null)
        {
            MCLogger.E("start");
            thumbareaView = new MPThumbAreaView(thumbLayout);
            if (null == thumbareaView)
            {
                MCLogger.E("... new thumb area view failed, return");
                return;
            }
            thumbareaView.RenderView(viewInfo);
        }

        /// <summary>
        /// Renders the play controls into playLayout. It is called from InitializeComponents before
        /// the thumbnail area exists.
        /// </summary>
        private void CreatePlayView(ViewInfo viewInfo = null)
        {
            playControlView = new MPPlayControlView(playLayout);
            if (null == playControlView)
            {
                MCLogger.E("... new play control view failed, return");
                return;
            }
            playControlView.RenderView(viewInfo);
        }

        /// <summary>
        /// Builds or reuses the music list for the data list and starts it at index. A new
        /// MPMusicListView is assigned before any check, so even when the index is invalid or the
        /// item is null, musicListView is non-null and later callbacks take their list-exists
        /// branches.
        /// </summary>
        private void CreateMusicListView(int index)
        {
            MCLogger.E("start!");
            musicListView = new MPMusicListView(listBgLayout);
            if (null == musicListView)
            {
                MCLogger.E("new musiclist view failed, return!");
                return;
            }

            if (!IsIndexValid(index))
            {
                MCLogger.E("... Invalid data or index, return!");
                return;
            }

            MCContentBaseModel itemBase = (MCContentBaseModel)contentViewModel.GetDataList()[index];
            if (null == itemBase)
            {
                MCLogger.E("null itemBase, return");
                return;
            }
            MCLogger.E(string.Format("index in list in itemBase = [{0}]", itemBase?.IndexInList));
            // Items whose data has not been loaded yet are fetched with GetItem before ItemData is
            // read below.
            if (!itemBase.DataFlag)
            {
                MCLogger.E("GetItemView item.DataFlag == false");
                contentViewModel.GetItem(index);
            }

            MCContentModel musicItem = itemBase.ItemData;

            // The item is marked as played before the availability checks, whatever their outcome.
            itemBase.Played = true;
            MCLogger.E(string.Format("GetItemView musicItem.Available: [{0}]", musicItem.Available));
            // Applies the supported state that playerPrepareCB recorded through enable while the
            // list did not exist: the item is forced available and 0 is written back.
            if (!musicItem.Available && enable)
            {
                MCLogger.E("change available state to true!");
                musicItem.Available = true;
                contentViewModel.SetItemValueForMusic(index, 0);
                support_change = true;
            }

            // Mirrors the enable case for errorCB's disable flag: an available item is forced
            // unavailable and -1 is written back.
            if (musicItem.Available && disable)
            {
                MCLogger.E("change available state to false!");
                musicItem.Available = false;
                contentViewModel.SetItemValueForMusic(index, -1);
                support_change = true;
            }


            // A list already held by MPMusicPlayerUtility is reset with the new data, re-added
            // under listBgLayout and scrolled to index. Otherwise createList builds a new one.
            if (MPMusicPlayerUtility.Instance.listView != null)
            {
                MCLogger.E("music list exist, to reuse");
                musicListView.ResetInitialStatu(contentViewModel.GetDataList(), index);

                MCLogger.E("...... to add list");
                listBgLayout.Add(musicListView.listView);
                musicListView.HighContrast();
                musicListView.updateListBridgeInReuse();
                listBgLayout.UpdateLayout();
                musicListView.checkIfScroll(index);
            }
            else
            {
                MCLogger.E("null list, to create list");
                musicListView.createList(contentViewModel.GetDataList(), index);
            }
            // Refreshes the starting row with the Available value left by the flag handling above.
            musicListView.ItemUpdate(index, musicItem.Available, true);
        }

        /// <summary>
        /// Entry point for showing the player. The content panel controller is started even when
        /// the method returns early for a null view info or a parent that is not a RootLayout.
        /// After that the order matters: parameters first, because they create contentViewModel and
        /// may initialize the player. Listeners come next, before InitializeComponents, whose
        /// deferred tick raises UrlChange. The auto power-off disable key is set to this app's id
        /// while the player is shown.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            StreamLineLog.Start(100, Interop.Streamline.AnnotateColor.Red, "MusicPlayerView.RenderView");
            MCLogger.E("start!");
            MPContentPanelController.GetInstance().Start();
            if (null == viewInfo)
            {
                MCLogger.E("null musicplayer infor, return");
                return;
            }
            // The parent must be a RootLayout. Any other type casts to null and stops rendering.
            parentView = viewInfo.navigateViewInfo.ParentView as RootLayout;
            if (null == parentView)
            {
                MCLogger.E("null parent , return");
                return;
            }
            else
            {
                MCLogger.E("parentView is not null !");
                SetLaunchParameters(viewInfo);
                AddListener();
                InitializeComponents(viewInfo);
                Vconf.SetString(MCCommonDefine.DB_MEMORY_AUTO_POWEROFF_DISABLE, "com.quavilor.tv.mycontents");
                MCLogger.E("Enter music player poweroffdisable : [" + Vconf.GetString(MCCommonDefine.DB_MEMORY_AUTO_POWEROFF_DISABLE) + "]");
                MPContentPanelController.GetInstance().setContentPanelMetaDataWithJason(param);
                MCLogger.E("RenderView end!");
                StreamLineLog.End(100);
            }
        }

        /// <summary>
        /// Keep this list and RemoveListener in step: each On here has a matching Remove with the
        /// same handler, and DestroyView calls RemoveListener.
        /// </summary>
        private void AddListener()
        {
            EventMediator.On("MusicPlayerDataReady", onContentDataReady);
            EventMediator.On("MusicPlayerRequestThumbnail", onRequestThumbnail);
            EventMediator.On("MusicPlayerThumbnailDone", onThumbnailDone);
            EventMediator.On("UpdateThumbnail", onUpdateThumbnail);
            EventMediator.On("UrlChange", onUrlChange);
            EventMediator.On("ExitMusicplayer", onExit);
            EventMediator.On("MusicplayerResume", onUpdatePlayIcon);
            EventMediator.On("MusicPlayerGetItem", onGetItem);
            EventMediator.On("EventTypeHighcontrastChange", onHighContrast);
            EventMediator.On("prepareCB", playerPrepareCB);
            EventMediator.On("streamcompleteCB", streamCompletedCB);
            EventMediator.On("errorCB", errorCB);
            EventMediator.On("resourceconflict", resourceConflict);
            EventMediator.On("leftBgRaiseToTop", raiseLayout);
            EventMediator.On("stopMusicUiOperation", stopUiInPauseStatus);
        }

        private void RemoveListener()
        {
            EventMediator.Remove("MusicPlayerDataReady", onContentDataReady);
            EventMediator.Remove("MusicPlayerRequestThumbnail", onRequestThumbnail);
            EventMediator.Remove("MusicPlayerThumbnailDone", onThumbnailDone);
            EventMediator.Remove("UpdateThumbnail", onUpdateThumbnail);
            EventMediator.Remove("UrlChange", onUrlChange);
            EventMediator.Remove("ExitMusicplayer", onExit);
            EventMediator.Remove("MusicplayerResume", onUpdatePlayIcon);
            EventMediator.Remove("MusicPlayerGetItem", onGetItem);
            EventMediator.Remove("EventTypeHighcontrastChange", onHighContrast);
            EventMediator.Remove("prepareCB", playerPrepareCB);
            EventMediator.Remove("streamcompleteCB", streamCompletedCB);
            EventMediator.Remove("errorCB", errorCB);
            EventMediator.Remove("resourceconflict", resourceConflict);
            EventMediator.Remove("leftBgRaiseToTop", raiseLayout);
            EventMediator.Remove("stopMusicUiOperation", stopUiInPauseStatus);
        }

        /// <summary>
        /// Handler for leftBgRaiseToTop. It raises the left column above the list panel, so
        /// anything the column draws past its bounds, such as the shuffle tooltip, is not covered.
        /// </summary>
        private void raiseLayout(object o)
        {
            MCLogger.E("Raise left bg to top, for showing shuffle tootip in the top in language : nl_NL.utf8");
            leftLayout.RaiseToTop();
        }

        /// <summary>
        /// Stops the play control's next timer and any pending init-player timer, so no queued
        /// InitPlayMusic runs. The Home key path also uses it.
        /// </summary>
        public void stopUiInPauseStatus(object o)
        {
            MCLogger.E("stop music UI");
            if (playControlView != null)
            {
                playControlView?.StopNextTimer();
            }
            StopTimer();
        }

        /// <summary>
        /// Reads the launch JsonData into fields and prepares the player. Each optional key must be
        /// present and non-null, and most must also be non-empty, to override the defaults.
        /// contentViewModel is created before any key is read. Any exception is only logged, so the
        /// fields after the failing key keep their defaults.
        /// </summary>
        private void SetLaunchParameters(ViewInfo viewInfo)
        {
            MCLogger.E("check and set parameters");
            try
            {
                param = (JsonData)viewInfo.currentViewInfo.Parameter;
                MCLogger.E(string.Format("param = [{0}]", param));

                contentViewModel = new MCContentViewModel();
                // Selective play needs select_play equal to "SELECTED" and a non-empty
                // prepare_data. Any other launch requests data with the prepare data
                // "musicplayer".
                if (param != null
                    && (param.ContainsKey("select_play") && param["select_play"] != null)
                    && (string)param["select_play"] == "SELECTED"
                    && !String.IsNullOrEmpty(param["prepare_data"].ToString()))
                {
                    prepareData = (string)param["prepare_data"];
                    select_play = true;
                }
                else
                {
                    prepareData = "musicplayer";
                }
                // Device disconnections go to onDeviceDisconnect. DestroyView unregisters the same
                // handler.
                MCDeviceProvider.GetInstance().RegisterListener(null, onDeviceDisconnect, null);
                // Without a category_type, the list is sorted as "CATEGORY-FOLDER-TITLE".
                if (param != null && (param.ContainsKey("category_type") && param["category_type"] != null) && (string)param["category_type"] != "")
                {
                    SortType = (string)param["category_type"];
                }
                else
                {
                    SortType = "CATEGORY-FOLDER-TITLE";
                }

                if (param != null && (param.ContainsKey("play_index") && param["play_index"] != null))
                {
                    playIndex = int.Parse(param["play_index"].ToString(), CultureInfo.InvariantCulture);
                    MCLogger.E(" search played index ...... " + playIndex.ToString());
                }

                // A non-empty called_app is stored for checkCalledApp. An absent or empty one is
                // stored as "", which sends checkCalledApp down the full data request path.
                if (param != null && (param.ContainsKey("called_app") && param["called_app"] != null) && (string)param["called_app"] != "")
                {
                    MPMusicPlayerUtility.Instance.SetCalledAppName((string)param["called_app"]);

                    //to set exist app state
                    MCLogger.E("called app ...... " + param["called_app"]?.ToString());

                    //if USBLauncher or AVControl launch
                    if (param["called_app"].Equals("org.tizen.usb-launcher-tv")
                        || param["called_app"].Equals("org.tizen.avcontrol-app")
                        || param["called_app"].Equals("com.quavilor.tv.searchall"))
                    {
                        // Launches from these three callers do not count as the in-app content
                        // music player. Each one sets its own app-present flag instead.
                        MCAppStatus.GetInstance().IsContentMusicPlayerExist = false;

                        if (param["called_app"].Equals("org.tizen.usb-launcher-tv"))
                        {
                            MCAppStatus.GetInstance().IsMusicPlayerAppExist = true;
                        }
                        else if (param["called_app"].Equals("org.tizen.avcontrol-app"))
                        {
                            MCLogger.E("AVControl exist");
                            MCAppStatus.GetInstance().IsAVControlAppExist = true;
                        }
                        else if (param["called_app"].Equals("com.quavilor.tv.searchall"))
                        {
                            MCLogger.E("search musicplayer exist");
                            MCAppStatus.GetInstance().IsSearchMusicPlayerExist = true;
                        }
                        MCLogger.E("search musicplayer exist ...... " + MCAppStatus.GetInstance().IsSearchMusicPlayerExist.ToString());

                        //player may already be initialized, need reset when called by other app.
                        if (MCAppStatus.GetInstance().IsAVControlAppExist || MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
                        {
                            // When the AV control or search flag is set, a player that was already
                            // initialized is reset through the status machine before it is reused.
                            if (MPMmplayerApi.instance.FirstInit)
                            MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.Reset);
                        }

                        //if player not  init, init the player
                        if (!MPMmplayerApi.instance.FirstInit)
                        {
                            MCLogger.E(" player not init, begin init");
                            MPMmplayerApi.instance.Initialize();
                        }

                    }
                }
                else
                {
                    MPMusicPlayerUtility.Instance.SetCalledAppName("");
                }
                if (param != null && (param.ContainsKey("content_path") && param["content_path"] != null) && (string)param["content_path"] != "")
                {
                    scanPath = (string)param["content_path"];
                }
                MCLogger.E(" scanPath = " + scanPath);
                if (param != null && (param.ContainsKey("content_id") && param["content_id"] != null) && (string)param["content_id"] != "")
                {
                    contentId = (string)param["content_id"];
                    MCLogger.E("contentId = [" + contentId + "]");
                }
                if (param != null && (param.ContainsKey("device_type") && param["device_type"] != null))
                {
                    deviceType = (string)param["device_type"];
                    MCLogger.E("deviceType = [" + deviceType + "]");
                    if (deviceType == "SOURCE_DLNA" && param != null && (param.ContainsKey("folder_id") && param["folder_id"] != null))
                    {
                        folderId = (string)param["folder_id"];
                        MCLogger.E("folderId = [" + folderId + "]");
                    }
                }
                MCLogger.E("deviceType = " + deviceType);

                //if player is not exist, init it

                if (!MPMmplayerApi.instance.FirstInit)
                {
                    // Initializes the player for every launch that reaches this point without one,
                    // not only for the listed callers.
                    MCLogger.E(" ...... player is not exist, to init it");
                    MPMmplayerApi.instance.Initialize();
                }
            }
            catch (Exception e)
            {
                MCLogger.E("SetLaunchParameters error: [" + e.Message + "]");
            }

        }

        /// <summary>
        /// Shows the background tree and disables the music player menu. HideView re-enables the
        /// menu.
        /// </summary>
        public void ShowView(ViewInfo viewInfo = null)
        {
            MCAppControl.DisableMusicPlayerMenu();
            bgLayout.Show();
        }

        /// <summary>
        /// Reverses what showing set up. It hides the toast popup and destroys the ark wheel, and
        /// restores the normal picture unless a power-off is in progress. It then clears the auto
        /// power-off disable key and re-enables the menu before hiding the background.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E(" To set memory/screensaver/autopoweroffdisable");
            MCToastPopupView.Instance.HideView();
            MPArkWheelView.Instance.DestroyView();
            if (!MCGlobal.GetInstance().PowerOff)
            {
                MCSealStaticApi.SetPictureNormal();
            }

            Vconf.SetString(MCCommonDefine.DB_MEMORY_AUTO_POWEROFF_DISABLE, "");
            MCLogger.E("Enter music player poweroffdisable" + Vconf.GetString(MCCommonDefine.DB_MEMORY_AUTO_POWEROFF_DISABLE));
            MCLogger.E("Need to enable menu first when return to browser, or the Picture will be disabled!");
            MCAppControl.EnableMenu();
            bgLayout.Hide();
        }

        /// <summary>
        /// Tears down everything RenderView built. SetPlayingItemVconf runs before the data list is
        /// cleared and before the list view is disposed, because it reads both. If the content
        /// browser exists, ShowMain is raised and the menu disabled; otherwise the AV control flag
        /// is cleared. Subscriptions and the device listener are dropped, the player is released
        /// and the equalizer removed. The child views and then the layouts are disposed, and an
        /// error in the child views is logged without stopping the layout disposal.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            // blockPlay is raised before teardown. Within this class, onUrlChange, errorCB and
            // resourceConflict are what clear it.
            MPMusicPlayerUtility.Instance.blockPlay = true;
            // parentView must still be non-null here, so DestroyView requires RenderView to have
            // got past its null checks.
            parentView.Relayout -= OnRootLayoutRelayout;
            //remove timer
            StopShowBgTimer();

            //set vconf value when player exit , for pass video playing item to the menu in home panel

            SetPlayingItemVconf();

            MCAppStatus.GetInstance().IsMusicPlayerAppExist = false;
            if (MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
                MCAppStatus.GetInstance().IsSearchMusicPlayerExist = false;
            MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.None;
            MCLogger.E("clear musicplayer datelist!");
            contentViewModel.ClearDataList();
            MPMusicPlayerUtility.Instance.SetCalledAppName("");

            if (MCAppStatus.GetInstance().IsContentBrowserExist)
            {
                EventMediator.Trigger("ShowMain", null);
                MCLogger.E(" to disable menu when return to browser from musicplayer!");
                MCAppControl.DisableMenu();
            }
            else
                MCAppStatus.GetInstance().IsAVControlAppExist = false;

            RemoveListener();
            MCDeviceProvider.GetInstance().UnregisterListener(null, onDeviceDisconnect, null);
            MCAppStatus.GetInstance().IsContentMusicPlayerExist = false;

            //handle the system call case : after using power key
            if (MCLaunchParamters.GetInstance().CalledApp.Equals("org.tizen.usb-launcher-tv") || MCLaunchParamters.GetInstance().CalledApp.Equals("org.tizen.avcontrol-app"))
            {
                // Launches from the USB launcher or the AV control app clear the music player app
                // flag again. This check reads MCLaunchParamters, not the name stored by
                // SetLaunchParameters.
                MCAppStatus.GetInstance().IsMusicPlayerAppExist = false;
            }

            MCLogger.E("DestroyView sealplayer in music player");
            MPMmplayerApi.GetInstance().ReleasePlayer();
            MPMusicPlayerUtility.Instance.adapter.RemoveEqualize();
            try
            {
                if (thumbareaView != null)
                {
                    thumbareaView.DestroyView();
                    thumbareaView.Dispose();
                    thumbareaView = null;
                }

                MCLogger.E("Destroy play control view");
                if (playControlView != null)
                {
                    playControlView.DestroyView();
                    playControlView.Dispose();
                    playControlView = null;
                }

                MCLogger.E("Destroy musiclist View");
                if (musicListView != null)
                {
                    musicListView.DestroyView();
                    musicListView.Dispose();
                    musicListView = null;
                }

                MCLogger.E("DestroyView remove each view finish");
            }
            catch (Exception ex)
            {
                MCLogger.E("remove each view error: [" + ex.ToString() + "]");
            }
            DestroybgLayout();

            MCLogger.E(" DestroyView end !!!");
        }

        /// <summary>
        /// Moves focus to the control named by focusWidgetID. An unknown id leaves focus unchanged,
        /// and "musicPlayerListView" needs musicListView to exist.
        /// </summary>
        public void ResumeView(ViewInfo viewInfo)
        {
            MCLogger.E("ResumeView focusWidgetID: [" + viewInfo.currentViewInfo.focusWidgetID + "]");
            switch (viewInfo.currentViewInfo.focusWidgetID)
            {
                case "preButton":
                    MCLogger.E("ResumeView set focus on previous button");
                    FocusManager.Instance.SetCurrentFocusView(playControlView.preiconBtn);
                    break;
                case "pauseButton":
                    MCLogger.E("ResumeView set focus on pause button");
                    FocusManager.Instance.SetCurrentFocusView(playControlView.pauseiconBtn);
                    break;
                case "nextButton":
                    FocusManager.Instance.SetCurrentFocusView(playControlView.nexticonBtn);
                    break;
                case "pictureButton":
                    FocusManager.Instance.SetCurrentFocusView(playControlView.screeniconBtn);
                    break;
                case "shuffleButton":
                    FocusManager.Instance.SetCurrentFocusView(playControlView.shuffleiconBtn);
                    break;
                case "repeatButton":
                    FocusManager.Instance.SetCurrentFocusView(playControlView.repeaticonBtn);
                    break;
                case "musicplayerSlide":
                    FocusManager.Instance.SetCurrentFocusView(playControlView.slider);
                    break;
                case "musicPlayerListView":
                    musicListView.setListViewFocus();
                    break;
            }
        }

        /// <summary>
        /// Only logs. Pausing stops no timer and no player here.
        /// </summary>
        public void PauseView(ViewInfo viewInfo = null)
        {
            MCLogger.E("PauseView in musicplayer!");
        }

        /// <summary>
        /// Disposes the inner layouts before their parents: thumbLayout and playLayout, then
        /// leftLayout, then listBgLayout and bgLayout.
        /// </summary>
        private void DestroybgLayout()
        {
            MCLogger.E("start");
            MCUtility.GetInstance().ComponentDispose(thumbLayout);
            MCUtility.GetInstance().ComponentDispose(playLayout);
            MCUtility.GetInstance().ComponentDispose(leftLayout);
            MCUtility.GetInstance().ComponentDispose(listBgLayout);
            MCUtility.GetInstance().ComponentDispose(bgLayout);
            MCLogger.E("end");
        }

        /// <summary>
        /// Reads the track length from the player and broadcasts it as DurationDone. errorCB
        /// broadcasts 0 through the same event to reset the slider.
        /// </summary>
        private void getDuration()
        {
            int totalTime = 0;
            totalTime = MPMmplayerApi.GetInstance().GetDuration();
            MCLogger.E(string.Format("totalTime = [{0}]", totalTime));
            EventMediator.Trigger("DurationDone", totalTime);
        }

        /// <summary>
        /// Maps a player error string to a popup text. PLAY_FAILED and InvalidUri, NoSuchFile, the
        /// two network values and the two unsupported values each have their own text. Any other
        /// value, null included, gets the unsupported-format text. Only the network case hides skip
        /// and sets contentready to true. When nothing has focus, HidePopup is raised right after
        /// the popup is shown.
        /// </summary>
        private void showErrMsgPopup(string param)
        {
            MCLogger.E("param = [" + param + "]");

            string titleStr = "";
            //to show error popup
            showSkip = true;
            if (param == "PLAY_FAILED" || param == "InvalidUri")
            {
                MCLogger.E("Unable to play this track");
                titleStr = TextResources.TextResources.Resources.TV_SID_UNABLE_TO_PLAY_THIS_TRACK;
            }
            else if (param == "NoSuchFile")
            {
                MCLogger.E("Can not find the file you are looking for");
                titleStr = TextResources.TextResources.Resources.COM_CANNOT_FIND_THE_FILE_YOURE_LOOKING_FOR;
            }
            else if (param == "NOT_STABLE" || param == "NETWORK_DISCONNECTED")
            {
                MCLogger.E("network not stable or network is disconnected");
                titleStr = TextResources.TextResources.Resources.COM_TV_PLEASE_CHECK_NETWORK_CONNECTION;
                showSkip = false;
                //contentready is true, prevent to show other error
                MPMusicPlayerUtility.Instance.contentready = true;
            }
            else if (param == "UNSUPPORTED_FORMAT" || param == "UNSUPPORTED_CONTAINER")
            {
                MCLogger.E("This file format not supported");
                titleStr = TextResources.TextResources.Resources.COM_SID_THIS_FILE_FORMAT_NOT_SUPPORTED;
            }
            else
            {
                MCLogger.E("Defaule case : this file format not supported");
                titleStr = TextResources.TextResources.Resources.COM_SID_THIS_FILE_FORMAT_NOT_SUPPORTED;
            }
            MCLogger.E("Show error Popup");
            bool focuseLose = false;
            if (null == FocusManager.Instance.GetCurrentFocusView())
            {
                focuseLose = true;
                MCLogger.E("focus component is null");
            }
            MPMusicPlayerUtility.Instance.ShowErrorPopup(titleStr, showSkip);
            if (focuseLose)
            {
                MCLogger.E("focus out, hide popup in mycontents");
                EventMediator.Trigger("HidePopup", null);
            }
        }

        /// <summary>
        /// Decides how list data arrives when a player callback finds no list. For the browser, USB
        /// launcher and AV control callers, one item is built from the launch parameters,
        /// contentready unblocks keys, and the list is created at index 0. Any other caller clears
        /// contentready, cancels pending folder and item thumbnail requests, clears the data list
        /// and asks for the full data, which onContentDataReady later turns into the list.
        /// </summary>
        private void checkCalledApp()
        {
            string callerApp = MPMusicPlayerUtility.Instance.GetCalledAppName();
            MCLogger.E("called app name is: [" + callerApp + "]");
            if (callerApp == "org.tizen.browser" || callerApp == "org.tizen.usb-launcher-tv" || callerApp == "org.tizen.avcontrol-app")
            {
                MCLogger.E("USB Launch ");
                //to setmedia data directly
                MPMusicPlayerUtility.Instance.contentready = true;

                contentViewModel.setUsbLaunchItem(param);

                List<object> datalist = contentViewModel.GetDataList();
                if (datalist == null)
                {
                    MCLogger.E("dataList is null !!! return");
                    return;
                }
                playControlView.UpdateView(datalist);
                playControlView.InitPlayView(0);
                MCLogger.E("to create single item for usb launcher");
                CreateMusicListView(0);
            }
            else
            {
                MCLogger.E("Normal MakeDataSource!");
                MPMusicPlayerUtility.Instance.contentready = false;
                StreamLineLog.Start(90, Interop.Streamline.AnnotateColor.Red, "MusicPlayerView.MakeDataSource");
                MCLogger.E("to cancel all thumbnail request before reqesting music datas");
                contentViewModel.CancelRequestFolderThumb();
                contentViewModel.CancelAllThumbnailRequest();
                MCLogger.E(" to clear data");
                contentViewModel.ClearDataList();
                //CSF - get data and paly first music
                makeDataSource();
            }

        }

        /// <summary>
        /// Player error callback. It always clears blockPlay. It then stops if a popup is already
        /// showing or if the status machine has left MusicPlayer_InitPlayerError, for example after
        /// a newer key press. Otherwise it shows the error, resets the slider with duration 0,
        /// makes sure the right-hand buttons exist and marks the current item unsupported.
        /// </summary>
        private void errorCB(object retValue)
        {
            MCLogger.E(string.Format(" retValue: [{0}]", retValue));
            if (MPMusicPlayerUtility.Instance.blockPlay)
            {
                MCLogger.E("release block");
                MPMusicPlayerUtility.Instance.blockPlay = false;
            }

            if (MPMusicPlayerUtility.Instance.GetPopupShow())
            {
                MCLogger.E("Popup is Showing!");
                return;
            }

            // A value that is not a string becomes null through as, and showErrMsgPopup then uses
            // the default unsupported-format text.
            string rsp = "";
            if (retValue != null)
            {
                rsp = retValue as string;
            }

            MCLogger.E("rsp : [" + rsp + "]");

            if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError)
            {
                MCLogger.E("Not error status, maybe new key is pressed, return");
                return;
            }

            //to show error Popup
            showErrMsgPopup(rsp);

            //to update slider view 

            EventMediator.Trigger("DurationDone", 0);

            if (playControlView != null)
            {
                if (null == playControlView.shuffleiconBtn)
                {
                    MCLogger.E(" ....  to create right area Btn");
                    playControlView.createRightAreaBtn();
                }
            }

            MCLogger.E("SetItemValue");
            // Without a list, the data is loaded first and disable is recorded, so
            // CreateMusicListView forces the item unsupported. The item found by contentId also
            // gets -1 now, unless GetPageIndex returned -1.
            if (null == musicListView)
            { 
            //only changed focused item; not update the available property in db!
            checkCalledApp();
            MCLogger.E("ErrorCB, MusicListView = null");
            disable = true;
            int errornum = contentViewModel.GetPageIndex(contentId);
            MCLogger.E(string.Format("ErrorCB index : [{0}]", errornum));
            if (errornum != -1)
                {
                    contentViewModel.SetItemValueForMusic(errornum, -1);
                }
            }
            else
            {
                // With a list, the playing row is written back as unsupported only when its loaded
                // view is not already Disabled, and support_change records the write. The row is
                // then refreshed and given the unsupported icon even if its view was not loaded.
                int currentFocusIndex = musicListView.GetPlayingIndex();
                MCLogger.E(string.Format("MusicListView GetPlayingIndex, index = [{0}]", currentFocusIndex));
                TextTileSingleLine playingItemView = musicListView.listView.GetLoadedItemView(0, currentFocusIndex) as TextTileSingleLine;
                if (playingItemView != null)
                {
                    if (!playingItemView.Disabled)
                    {
                        MCLogger.E("Change to unsupported music");
                        contentViewModel.SetItemValueForMusic(currentFocusIndex, -1);
                        support_change = true;
                    }
                    
                }
                else
                {
                    MCLogger.E("ErrorCB itemView is null");
                }
                musicListView.ItemUpdate(currentFocusIndex, false, false);
                musicListView.SetUnsupportIcon(currentFocusIndex, Color.White);
            }
        }

        /// <summary>
        /// Builds the music request from the launch fields and hands it to contentViewModel through
        /// RequestListOption. The JSON form is built only for the log. The folder id is added only
        /// for DLNA sources.
        /// </summary>
        private void makeDataSource()
        {
            MCLogger.E("start");

            // default() starts every option field at its default value before the fields below are
            // filled in.
            MCRequestOption requestParam = default(MCRequestOption);
            requestParam.param_scan_path = scanPath;
            requestParam.param_sort_category = SortType;
            requestParam.param_content_type = "CONTENT-MUSIC";
            requestParam.param_is_uhd = false;
            requestParam.param_selected = select_play;
            requestParam.param_prepare_data = prepareData;
            requestParam.param_source_name = deviceType;
            requestParam.param_type = "requestDataForMusicplayer";
            if (deviceType == "SOURCE_DLNA")
            {
                requestParam.param_folder_id = folderId;
            }
            string para = Tizen.TV.Service.Flux.SAF.JsonHelper.Convert2Json<MCRequestOption>(requestParam);
            MCLogger.E("para: [" + para + "]");
            MCLogger.E(string.Format("isRequestingData: [{0}]", isRequestingData));
            // Checked after the request is built but before anything changes, so a repeated call
            // leaves the current list and request untouched.
            if (isRequestingData)
            {
                MCLogger.E("player is requesting data, no need to request again");
                return;
            }
           

            //to prevent repeat request for data from player native

            isRequestingData = true;

            contentViewModel.ClearDataList();
            contentViewModel.RequestListOption = requestParam;
            MCLogger.E("end");
        }

        /// <summary>
        /// Runs when the requested music data is ready. contentready is set before the views are
        /// built and put back to false if the list is null. The launch contentId picks the starting
        /// position; an id that is not found gives -1, which becomes 0, so the first track is used.
        /// The controls and the list are then built at that index.
        /// </summary>
        private void onContentDataReady(object o)
        {
            StreamLineLog.End(90);
            MCLogger.E("start ");
            StreamLineLog.Start(91, Interop.Streamline.AnnotateColor.Red, "MusicPlayerView.onContentDataReady");
            //prevent progress msg is sent to player when updating player data
            MPMusicPlayerUtility.Instance.contentready = true;

            List<object> datalist = contentViewModel.GetDataList();
            if (datalist == null)
            {
                MCLogger.E("dataReady dataList == null, return");
                MPMusicPlayerUtility.Instance.contentready = false;
                return;
            }

            // The play control gets the whole list before InitPlayView picks the index.
            playControlView.UpdateView(datalist);
            //to init index to playing index for music list
            int index = 0;

            //to get item by Id from player 

            index = contentViewModel.GetPageIndex(contentId);

            MCLogger.E("index:" + index.ToString());
            if (index < 0) index = 0;
            playControlView.InitPlayView(index);

            CreateMusicListView(index);

            MCLogger.E("end");
            StreamLineLog.End(91);
        }

        /// <summary>
        /// Builds the save path by appending the media id and ".jpg" straight to the base path: id
        /// 42 gives the base path followed by "42.jpg". It is virtual, so a subclass can choose
        /// another location.
        /// </summary>
        protected virtual String getThumbnailSavePath(String mediaId)
        {
            string savePath = "";
            savePath = MCThumbStorageUtil.GetMusicPlayerThumbnailBasePath() + mediaId + ".jpg";
            MCLogger.E("..... savePath = " + savePath);
            return savePath;
        }

        /// <summary>
        /// Maps the device type to the thumbnail source type. "SOURCE_DLNA" gives
        /// CSF_EX_FACEBOOK_ID; anything else, including an empty string, gives CSF_EX_USB_ID.
        /// </summary>
        private MCCommonDefine.CSFSourceType getCurrentSourceInt(string deviceType)
        {
            MCCommonDefine.CSFSourceType type = MCCommonDefine.CSFSourceType.CSF_EX_USB_ID;
            if (deviceType == "SOURCE_DLNA")
            {
                type = MCCommonDefine.CSFSourceType.CSF_EX_FACEBOOK_ID;
            }
            return type;
        }

        /// <summary>
        /// Writes the playing item into DB_PLAYER_SHAREINFO as JSON during DestroyView. It does
        /// nothing without a list, with an invalid playing index, a null item or an empty content
        /// id. need_update is false for DLNA devices and otherwise copies support_change.
        /// </summary>
        private void SetPlayingItemVconf()
        {
            MCLogger.E("set play item vconf start");
            if (null == musicListView)
            {
                MCLogger.E("SetPlayingItemVconf, null musicList, return");
                return;
            }
            int playingIndex = musicListView.GetPlayingIndex();
            MCLogger.E("playingIndex = " + playingIndex.ToString());
            if (!IsIndexValid(playingIndex))
            {
                MCLogger.E("Invalid playingIndex, return");
                return;
            }

            MCContentBaseModel itembase = (MCContentBaseModel)contentViewModel.GetDataList()[playingIndex];
            if (itembase == null)
            {
                MCLogger.E("itembase is null, return");
                return;
            }
            MCLogger.E(" get item");
            MCContentModel musicItem = itembase.ItemData;
            if (musicItem != null)
            {
                if (musicItem.ContentId != null && musicItem.ContentId != "")
                {
                    MCLogger.E("set vconf");
                    VconfPlayInfoParam vconfParam = default(VconfPlayInfoParam);
                    vconfParam.app_name = "musicplayer";
                    vconfParam.media_id = musicItem.ContentId ;
                    MCLogger.E("set musicItem.ContentId: " + musicItem.ContentId);
                    if(MCLaunchParamters.GetInstance().DeviceType==MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA)
                    {
                        vconfParam.need_update = false;
                    }
                    else
                    {
                        vconfParam.need_update = support_change;
                    }
                    MCLogger.E("Save VconfPlayInfoParam :" + vconfParam.ToString());
                    string jsonParam = JsonHelper.Convert2Json<VconfPlayInfoParam>(vconfParam);
                    Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, jsonParam);
                }
            }
            else
            {
                MCLogger.E("musicItem = null");
            }
        }

        public void onHighContrast(object o)
        {
            HighContrast();
        }

        /// <summary>
        /// Sets the list panel background. With high contrast on, the colour is "#161616" at
        /// opacity 255; otherwise it is "#000000" at opacity 0. The four floats returned become the
        /// Color channels in order. The local enable shadows the field of the same name and leaves
        /// that field unchanged.
        /// </summary>
        public void HighContrast()
        {
            //change bg
            MCLogger.E("");
            float[] color = new float[4];
            bool enable = MCCommonFunction.IsHighContrast();
            string paraStrHigh = enable ? "#161616" : "#000000";
            int paraOpacityHigh = enable ? 255 : 0;

            color = MPMusicPlayerUtility.Instance.GetHighContrast(paraStrHigh, paraOpacityHigh);
            listBgLayout.BackgroundColor = new Color(color[0], color[1], color[2], color[3]);
        }

        /// <summary>
        /// Exits the player when the disconnected device's mount path equals MountPathForMusic.
        /// Other devices, null input and objects that are not an MCDeviceModel are ignored.
        /// </summary>
        private void onDeviceDisconnect(object obj)
        {
            MCLogger.E("");

            MCDeviceModel disconnectedDevice = null;
            if (obj != null)
            {
                disconnectedDevice = obj as MCDeviceModel;
            }
            else return;

            if(disconnectedDevice==null)
            {
                MCLogger.E("null device, return");
                return;
            }

            string devicepath = disconnectedDevice.MountPath;
            MCLogger.E(" deviceMountPath: [" + devicepath + "]");
            MCLogger.E(" mountPathForMusic: [" + MCLaunchParamters.GetInstance().MountPathForMusic + "]");
            if (devicepath == MCLaunchParamters.GetInstance().MountPathForMusic)
            {
                MCLogger.E(" current play device");
                MCStatusMachine.ChangeStatus(StatusMachine_Action.DISCONNECT_CURRENT_PLAY_DEVICE);
                //exit music player
                onExit(null);
            }
        }

        /// <summary>
        /// Handler for UpdateThumbnail when the playing track changes. It shows the item's
        /// thumbnail, or the default image plus a MusicPlayerRequestThumbnail request if none is
        /// ready. It fills an empty title or artist with Unknown and sets the playing index on the
        /// controls and the list. Last, it hides the toast and raises UrlChange with the file path,
        /// so playback follows the same onUrlChange route as the launch url.
        /// </summary>
        private void onUpdateThumbnail(object o)
        {
            // The unboxing cast throws for a null or non-int argument, so senders must pass an int
            // index.
            int index = (int)o;
            MCLogger.E(string.Format("start index = [{0}]", index));
            MCContentBaseModel itemBase = contentViewModel.GetItem(index);
            if (itemBase == null)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }
            MCContentModel itemData = itemBase.ItemData;
            if (itemData == null)
            {
                MCLogger.E("Itemdata is null");
                return;
            }

            if (itemData.ThumbDone)
            {
                MCLogger.E("UpdateMaskView");
                try
                {
                    thumbareaView.UpdateMaskView(itemData.ThumbnailPath);
                }
                catch (Exception e)
                {
                    MCLogger.E("update mask view error : [" + e.Message + "]");
                }
            }
            else
            {
                MCLogger.E("itemData.ThumbDone = false");
                try
                {
                    thumbareaView.UpdateMaskView(MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png");
                    //request thumb
                    EventMediator.Trigger("MusicPlayerRequestThumbnail", index);
                }
                catch (Exception e)
                {
                    MCLogger.E("Update mask view with default thumbnail error: [" + e.Message + "]");
                }
            }
            //update thumbnail view's text
            if (itemData.ContentTitle != null && itemData.ContentTitle != "")
            {
                thumbareaView.titleText.Text = itemData.ContentTitle;
            }
            else
            {
                MCLogger.E("title unknown!!");
                thumbareaView.titleText.Text = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
            }
            if (itemData.Artist != null && itemData.Artist != "")
            {
                thumbareaView.artistText.Text = itemData.Artist;
            }
            else
            {
                MCLogger.E("artist unknown!!");
                thumbareaView.artistText.Text = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
            }

            thumbareaView.UpdateThumbLayout();
            MCLogger.E(string.Format("titleText LineCount : [{0}]", thumbareaView.titleText.LineCount));
            MCLogger.E("to update thumbnail text line weight");
            // A one-line title and a wrapped title use different weight pairs for the title and
            // the bottom padding. A LineCount of 0 keeps the current weights. The layout is
            // updated again after the weights change.
            if (thumbareaView.titleText.LineCount == 1)
            {
                thumbareaView.titleText.LayoutParam.Weight = MCOSDDefines.TITLE_WEIGHT;

                thumbareaView.bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOM_PADDING_WEIGHT;

            }
            else if (thumbareaView.titleText.LineCount > 1)
            {
                thumbareaView.titleText.LayoutParam.Weight = MCOSDDefines.TITLE_MULTILINE_WEIGHT;
                thumbareaView.bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOMPADDING_MULTILINE_WEIGHT;
            }
            MCCommonFunction.UpdateLayout(thumbareaView.textLayout);
            thumbareaView.UpdateThumbLayout();
            MCLogger.E(string.Format("after update weight, the thumbnail title height = [{0}]", thumbareaView.titleText.UnitSizeHeight));
            MCLogger.E("prepare_play itemData.FilePath: [" + itemData.FilePath + "]");
            playControlView.InitPlayView(index);

            if (musicListView != null)
            {
                musicListView.SetPlayingIndex(index);
                MCLogger.E(string.Format("playing index: [{0}]", index));
            }

            MCToastPopupView.Instance.HideView();

            //to play new content
            if (!string.IsNullOrEmpty(itemData.FilePath))
            {
                MCLogger.E("To init url");
                EventMediator.Trigger("UrlChange", itemData.FilePath);
            }
            else
            {
                MCLogger.E("error: null filePath, can not set url");
            }
            MCLogger.E("end");
        }

        //need to check current state if can set url 
        private void onUrlChange(object o)
        {
            // Stores the new url and picks how to start it from the player status. Predecode_Error
            // is cleared and the url is played at once. Outside selective play, a pending
            // InitPlayerAsync is marked failed, and a player already in PlayerPrepareCB is handled
            // by calling playerPrepareCB directly. Every other case schedules InitPlayMusic
            // through the 100 ms timer. blockPlay is cleared, and an empty or null url is stored
            // as "" without starting anything.
            StreamLineLog.Start(101, Interop.Streamline.AnnotateColor.Red, "MusicPlayerView.onUrlChangeToPlayerPrepareCB");
            url = o as string;
            MCLogger.E("Url Change to : [" + url + "]");

            if (MPMusicPlayerUtility.Instance.blockPlay)
            {
                MCLogger.E(" to unblock");
                MPMusicPlayerUtility.Instance.blockPlay = false;
            }

            if (string.IsNullOrEmpty(url))
            {
                MCLogger.E("Null url string");
                url = "";
            }
            else
            {
                MusicPlayerStatusMachine_Status currentStatus = MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus();
                MCLogger.E(string.Format(" current status: [{0}]", currentStatus));
                var dt = DateTime.Now.ToLocalTime();
                String now = dt.ToString("yyyy-MM-dd hh:mm:ss fff");
                //check current machine state
                if (currentStatus == MusicPlayerStatusMachine_Status.Predecode_Error)
                {
                    MCLogger.E(" current status is predecode error");
                    MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.ReturnFrom_PredecodeError);
                    InitPlayMusic();
                }
                else if(currentStatus == MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync&&!select_play)
                {
                    MCLogger.E(" current status is in initialPlayerAsync status");
                    //set error flag , to tell callback , prepare failed
                    MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail);
                }
                else if (currentStatus == MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB&&!select_play)
                {
                    Tracer.TraceValue(0, "MYCONTENTS:IsPlayerPrepareComplete");
                    MCLogger.E(" current status is : playerPrepareCB!");
                    playerPrepareCB(0);
                }
                else
                {
                    MCLogger.E("To init player manully");
                    MCLogger.E("to add timer to intialize the interface");
                    //set 100ms timer for init player, make the application more quick.
                    StartTimer();
                }

            }
        }

        /// <summary>
        /// Replaces any pending init timer with a new one-shot timer of millisecond ms, 100 by
        /// default. The seek machine is first moved to playing, so a pause timer set during a seek
        /// does not pause the new track.
        /// </summary>
        public void StartTimer(uint millisecond = 100)
        {
            MCLogger.E("Start init player timer");
            // resume seek status machine prevent pause when set pause timer in seek
            MCLogger.E(" ... change seekMachine to playing status, if it is in set pause timer in seek");
            MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_PLAY);
            StopTimer();
            MCLogger.E("Create init timer! ");
            timerInitPlayer = new Timer(millisecond);
            timerInitPlayer.Tick += InitTimerTick;
            timerInitPlayer.Start();
        }

        public void StopTimer()
        {
            MCLogger.E("Stop init player Timer! ");
            if (timerInitPlayer != null)
            {
                timerInitPlayer.Stop();
                timerInitPlayer.Tick -= InitTimerTick;
                timerInitPlayer.Dispose();
                timerInitPlayer = null;
            }
        }

        /// <summary>
        /// Returning false ends the timer after this single tick.
        /// </summary>
        public bool InitTimerTick(object source, EventArgs e)
        {
            MCLogger.E("Init TimerTick");
            InitPlayMusic();
            return false;
        }
        
        /// <summary>
        /// Hands url to the player. It returns without a change while the app is paused or the url
        /// is empty. The status moves to InitPlayerAsync before the seek check, so during a seek it
        /// stays there and SetUrl is skipped. Otherwise the url goes through HttpChangeToDlna
        /// before SetUrl, and the status then moves to success.
        /// </summary>
        private void InitPlayMusic()
        {
            MCLogger.E(" Init play music url = [" + url + "]");
            if (MCAppControl.currentState == MCAppControl.AppState.Stat_Pause)
            {
                MCLogger.E("current pause status, return");
                return;
            }
            Tracer.TraceValue(0, "MYCONTENTS:onUrlChange");
            if (string.IsNullOrEmpty(url))
            {
                MCLogger.E(" null url, return");
                return;
            }
            MCLogger.E(" change to status: MusicPlayer_InitPlayerAsync");
            MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync);
            if (MPMusicPlayerSeekStatusMachine.getStatus() == SeekMachineStatus.STATUS_DO_SEEK)
            {
                MCLogger.E("In seek status, not playing status, wait seek complete back, return");
                return;
            }
            MPMmplayerApi.GetInstance().SetUrl(MCUtility.GetInstance().HttpChangeToDlna(url));
            MCLogger.E(" after set url, if success, to update machine status");
            MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.InitPlayerAsync_Success);
        }

        /// <summary>
        /// Closes the player. It sends the status machine to exit and stops the content panel, then
        /// logs an MP_HOME event with the caller, playlist count, start and end times and duration.
        /// The duration is rounded up to whole seconds: 12.3 s gives 13, and exactly 12.0 s gives
        /// 12. If the app is not terminating, the router goes back. Otherwise ExitMycontentsProcess
        /// is raised, after going back first when the search player is present.
        /// </summary>
        private void onExit(object o)
        {
            MCLogger.E("start");
            MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.ExitMusicPlayer);
            MCLogger.E("CalledApp: [" + MCLaunchParamters.GetInstance().CalledApp + "]");
            MCLogger.E("GetCalledAppName(): [" + MPMusicPlayerUtility.Instance.GetCalledAppName() + "]");

            //set STOP state
            MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.Stopped);
            MCLogger.E("to stop content panel");
            MPContentPanelController.GetInstance().Stop();

            int playlistcount = 0;
            if (contentViewModel.GetDataList() != null)
            {
                playlistcount = contentViewModel.GetDataList().Count;
            }
            int duration = 4;

            MCLogger.I(string.Format("pl: [{0}]", playlistcount));
            pageEndTime = DateTime.Now.ToLocalTime();
            MCLogger.I(string.Format("pageEndTime = [{0}]", pageEndTime));
            MCLogger.I("endTimeStr = [" + pageEndTime.ToString() + "]");
            double seconds = (pageEndTime - pageStartTime).TotalSeconds;
            int sec = (int)seconds;
            MCLogger.I(string.Format("seconds = [{0}], sec = [{1}]", seconds, sec));

            if (seconds > sec)
            {
                duration = sec + 1;
            }
            else
            {
                duration = sec;
            }
            MCLogger.I(string.Format("du = [{0}]", duration));

            JsonData contentObject = new JsonData();
            contentObject["pp"] = MCLaunchParamters.GetInstance().CalledApp;
            contentObject["pl"] = playlistcount.ToString();
            contentObject["st"] = startTimeStr;
            contentObject["et"] = pageEndTime.ToString();
            contentObject["du"] = duration.ToString();

            MCKpiLogger.AddEventLog("MP_HOME", contentObject);

            if (!MCGlobal.GetInstance().GetTerminateStatus())
            {
                MCLogger.E("to EXIT_MUSICPLAYER");
                EventMediator.Trigger("HidePopup", null);
                MCRouter.GetInstance().Back();
            }
            else
            {
                MCLogger.E("to EXIT_MYCONTENTS_PROCESS");
                if (MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
                {
                    MCLogger.E("search musicplayer exist, to exit musicplayer");
                    MCRouter.GetInstance().Back();
                }
                EventMediator.Trigger("ExitMycontentsProcess", null);
            }
        }

        /// <summary>
        /// Handler for MusicplayerResume. It resumes the player, reports Playing to the content
        /// panel and switches the button icon.
        /// </summary>
        private void onUpdatePlayIcon(object o)
        {
            MCLogger.E("start");

            MPMmplayerApi.GetInstance().Resume();
            
            MCLogger.E("to set contentpanel play state");
            MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.Playing);

            playControlView.UpdateButtonPlayIcon();
        }

        /// <summary>
        /// Runs when the player reports it is prepared, or from onUrlChange when the status is
        /// already PlayerPrepareCB. It starts playback and stops there if the player is still Idle.
        /// Otherwise it sets the slider focus rule and the duration, creates the right-hand buttons
        /// if they are missing, marks the item supported and speaks the focused control's
        /// description.
        /// </summary>
        private void playerPrepareCB(object RetValue)
        {
            Tracer.TraceValue(0, "MYCONTENTS:playerPrepareCB");
            MCLogger.E("");

            if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() == MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync)
            {
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.InitPlayerAsync_Success);
            }

            MPMmplayerApi.GetInstance().Start();

            if (MPMmplayerApi.GetInstance().player.State == PlayerState.Idle)
            {
                MCLogger.E("Invalid player status, return");
                return;
            }

            // After prepare player, init the focus rule with 'MusicPlayerSlider'
            playControlView?.SetSliderFocusRule();

            //to update total time of slider
            MCLogger.E("to update total time of slider");
            getDuration();

            if (playControlView != null)
            {
                if (null == playControlView.shuffleiconBtn)
                {
                    MCLogger.E(" ....  to create right area Btn");
                    playControlView.createRightAreaBtn();
                }
            }
            // Without a list, the data is loaded first and enable is recorded, so
            // CreateMusicListView marks the starting item supported. An invalid contentId index
            // records nothing.
            if (null == musicListView)
            {
                //only changed focused item; not update the available property in db!
                checkCalledApp();
                MCLogger.E("... null musiclist , music list not exit now, write the status of current index to CSF");
                int index = contentViewModel.GetPageIndex(contentId);
                MCLogger.E(string.Format("index : [{0}]", index));
                if (IsIndexValid(index))
                {
                    MCLogger.E(" Valid index, to write item status into CSF");
                    enable = true;
                }
            }
            else
            {
                // With a list, a row whose loaded view is Disabled is written back as supported
                // (0). A row whose view is not loaded returns before the refresh and before
                // speech.
                int currentFocusIndex = musicListView.GetPlayingIndex();
                MCLogger.E(string.Format("... musiclist exist, current playing musicListView index : [{0}]", currentFocusIndex));
                TextTileSingleLine playingItemView = musicListView.listView.GetLoadedItemView(0, currentFocusIndex) as TextTileSingleLine;
                if (playingItemView == null)
                {
                    MCLogger.E("itemView is null , return");
                    return;
                }
                if (playingItemView.Disabled)
                {
                    MCLogger.E("Change to supported music");
                    contentViewModel.SetItemValueForMusic(currentFocusIndex, 0);
                    support_change = true;
                }

                musicListView.ItemUpdate(currentFocusIndex, true, true);
            }

            playVoice();

        }

        /// <summary>
        /// Speaks the title, the artist and the focused control's name only when focus is on one of
        /// the six control buttons; otherwise an empty text is passed to MCTts.Play. It reads each
        /// button's Name, so those buttons must already exist. playerPrepareCB creates the
        /// right-area ones when shuffleiconBtn is null.
        /// </summary>
        private void playVoice()
        {
            MCLogger.E("");
            string voiceTest = "";
            String currentFocusName = SAFFocusMgr.GetInstance().GetFocus()?.Name;
            MCLogger.E("...... currentFocusName = [" + currentFocusName + "]");
            if (currentFocusName == playControlView.preiconBtn.Name
                || currentFocusName == playControlView.nexticonBtn.Name
                || currentFocusName == playControlView.pauseiconBtn.Name
                || currentFocusName == playControlView.repeaticonBtn.Name
                || currentFocusName == playControlView.shuffleiconBtn.Name
                || currentFocusName == playControlView.screeniconBtn.Name
                )
            {
                voiceTest = thumbareaView.titleText.Text + ", " + thumbareaView.artistText.Text + ", " + currentFocusName;
            }

            MCLogger.I(" ...... music playing voiceText: [" + voiceTest + "]");
            MCTts.Play(voiceTest);
        }

        /// <summary>
        /// At the end of a track, AutoPlayNext decides whether another track follows. When it
        /// returns false, the status machine records the finish and ExitMusicplayer is raised,
        /// which reaches onExit through its subscription.
        /// </summary>
        private void streamCompletedCB(object o)
        {
            MCLogger.E("start");
            EventMediator.Trigger("HidePopup", null);
            if (!playControlView.AutoPlayNext())
            {
                MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                //exit music player
                EventMediator.Trigger("ExitMusicplayer", null);
            }
        }

        /// <summary>
        /// On a resource conflict, the status machine gets RETURN_KEY, blockPlay is cleared and the
        /// player exits through onExit.
        /// </summary>
        private void resourceConflict(object RetValue)
        {
            MCLogger.E("resource conflict");
            MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
            if (MPMusicPlayerUtility.Instance.blockPlay)
            {
                MPMusicPlayerUtility.Instance.blockPlay = false;
            }
            onExit(null);
        }

        /// <summary>
        /// Runs when a thumbnail is finished. The list icon is refreshed for any finished item, but
        /// the large thumbnail changes only when the item is the one playing, so results for other
        /// rows leave it alone.
        /// </summary>
        private void onThumbnailDone(object o)
        {
            StreamLineLog.Start(79, Interop.Streamline.AnnotateColor.Red, "MusicPlayerView.onThumbnailDone");
            int index = (int)o;
            MCLogger.E(string.Format("start index: [{0}]", index));
            MCContentBaseModel itemBase = contentViewModel.GetItem(index);
            if (itemBase == null)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }
            MCContentModel itemData = itemBase.ItemData;

            MCLogger.E("the item display name is : [" + itemData?.DisplayName + "]");

            if (itemData != null)
            {
                if (itemData.ThumbDone)
                {
                    //to show thumb icon
                    EventMediator.Trigger("UpdateListIcon", index);
                    if (musicListView != null && index == musicListView.GetPlayingIndex())
                    {
                        MCLogger.E(string.Format("GetPlayingIndex: [{0}]", index));
                        thumbareaView.UpdateMaskView(itemData.ThumbnailPath);
                    }
                }
            }
            StreamLineLog.End(79);
        }

        /// <summary>
        /// Loads the item at the boxed int index into the data list. Null input is ignored.
        /// </summary>
        private void onGetItem(object o)
        {
            MCLogger.E("start");
            if (o == null)
            {
                MCLogger.E("input object is null ");
                return;
            }
            int index = 0;
            index = (int)o;
            MCLogger.E(string.Format("index : [{0}]", index));
            contentViewModel.GetItem(index);
        }
    	//for thumbnail
        private void onRequestThumbnail(object o)
        {
            // Requests a thumbnail for the item at the boxed int index. It is saved under
            // getThumbnailSavePath of the content id, with the source type chosen from deviceType.
            // Ids containing '/', '\' or '.' are refused, so the id is used only as a plain file
            // name. For example, "a/b" is rejected, while "123" becomes the base path plus
            // "123.jpg".
            StreamLineLog.Start(78, Interop.Streamline.AnnotateColor.Red, "MusicPlayerView.onRequestThumbnail");
            int index = (int)o;
            string mediaId = "";
            MCLogger.E("start index:" + index.ToString());
            MCCommonDefine.CSFSourceType source = getCurrentSourceInt(deviceType);
            MCContentBaseModel itemBase = contentViewModel.GetItem(index);
            if (itemBase == null)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }
            MCContentModel itemData = itemBase.ItemData;

            if (itemData != null)
            {
                mediaId = itemData.ContentId;
                if (mediaId.Contains("/") || mediaId.Contains("\\") || mediaId.Contains("."))
                {
                    MCLogger.E("mediaId has illegal character ： [" + mediaId + "]");
                    return;
                }
            }
            MCLogger.E("item display name is : " + itemData?.DisplayName);
            String thumbnailPath = getThumbnailSavePath(mediaId);
            MCLogger.E("...... thumbnailPath = " + thumbnailPath);
            contentViewModel.requestThumbnail(index, thumbnailPath, source);
            StreamLineLog.End(78);
        }

        /// <summary>
        /// Key handler on bgLayout, where returning true means the key is handled. Until
        /// contentready is true, only arrow keys get through. On wheel devices, a Down event from
        /// the detent device turns Left and Right into previous and next. Home releases the player
        /// and stops the UI timers but returns false, so the key still propagates. Other Down keys
        /// go to the play control. Of the Up keys, only XF86AudioNext and XF86AudioRewind are
        /// forwarded, to finish their seek.
        /// </summary>
        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            MCLogger.E(string.Format("KeyPressedName = [{0}], e.Key.State = [{1}]", e.Key.KeyPressedName, e.Key.State));

            if (!MPMusicPlayerUtility.Instance.contentready)
            {
                MCLogger.E("contentReady false");
                if (!e.Key.KeyPressedName.Equals("Right") && !e.Key.KeyPressedName.Equals("Left")
                    && !e.Key.KeyPressedName.Equals("Up") && !e.Key.KeyPressedName.Equals("Down"))
                {
                    MCLogger.E("musicItem data not ready no handle key!");
                    return true;
                }
            }
            try
            {
                if (MCUtility.GetInstance().IsWheelSuppot())
                {

                    MCLogger.E("e.Key.DeviceName  : [" + e.Key.DeviceName + "]");
                    if (e.Key.State == Key.StateType.Down)
                    {
                        if ("detent_key_device" == e.Key.DeviceName)
                        {
                            MCLogger.E("wheel left or right event");
                            if (e.Key.KeyPressedName.Equals("Left"))
                            {
                                MCLogger.E("show ark wheel left");
                                MPArkWheelView.Instance.InitState = false;
                                MPArkWheelView.Instance.ShowView("left");
                                //change to playright after prev / next button in INIT mode, when default focus is prev
                                playControlView.onButtonClick(playControlView.preiconBtn);
                            }
                            else if (e.Key.KeyPressedName.Equals("Right"))
                            {
                                MCLogger.E("show ark wheel right");
                                MPArkWheelView.Instance.InitState = false;
                                MPArkWheelView.Instance.ShowView("right");
                                //change to playright after prev / next button in INIT mode , when default focus is prev
                                playControlView.onButtonClick(playControlView.nexticonBtn);
                            }
                            else
                                return false;
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in the wheel handling is only logged, and the key falls through to the
                // normal handling below.
                MCLogger.E("wheel behavior error  : [" + ex.Message + "]");

            }

            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E("key down e.KeyPressedName = [" + e.Key.KeyPressedName + "]");
                if(e.Key.KeyPressedName.Equals("XF86Home"))
                {
                    MCLogger.E("home key pressed, to release player");
                    MPMmplayerApi.GetInstance().ReleasePlayer();
                    MPMusicPlayerUtility.Instance.adapter.RemoveEqualize();
                    stopUiInPauseStatus(null);
                    musicListView?.GetCurrenPlayingIndex();
                    return false;
                }
                else
                return playControlView.OnKeyPressedEvent(source, e);
            }
            else if (e.Key.State == Key.StateType.Up)
            {
                if (e.Key.KeyPressedName == "XF86AudioNext" || e.Key.KeyPressedName == "XF86AudioRewind")
                {
                    MCLogger.E("key up e.KeyPressedName = XF86AudioNext/XF86AudioRewind up need seek");
                    return playControlView.OnKeyPressedEvent(source, e);
                }
            }
            MCLogger.E("return false");
            return false;
        }

        /// <summary>
        /// True only when the index is at least 0 and below the data list count. With 5 items, -1
        /// and 5 are invalid and 0 to 4 are valid. A null view model or list makes every index
        /// invalid.
        /// </summary>
        public bool IsIndexValid(int itemIndex)
        {
            MCLogger.E(string.Format("IsIndexValid itemIndex = [{0}]", itemIndex));
            if (itemIndex < 0)
            {
                MCLogger.E("itemIndex  is negative, invalid");
                return false;
            }
            if (contentViewModel != null && contentViewModel.GetDataList() != null)
            {
                if (itemIndex < contentViewModel.GetDataList().Count)
                {
                    MCLogger.E(" valid index");
                    return true;
                }
            }
            else
            {
                MCLogger.E("contentViewModel.GetDataList() is null, invalid data");
            }

            MCLogger.E("invalid index return false");
            return false;
        }
    }
}
