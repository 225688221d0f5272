using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;
using Tizen.Tv.App.CoBA.Components.Hotel;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// 와이더 게임뷰 설정 메뉴 컴포넌트 클래스 구현.
    /// </summary>
    public sealed class CompWideGameView : CompSettingAcceleratorBase, IEnableListener, OnBPIListener
    {
        /// <summary>
        /// 와이더 게임뷰 설정 메뉴 컴포넌트 클래스 아이디.
        /// </summary>
        public static readonly string CLASS_ID = "s/hotel.setting.layer.widegameview";

        /// <summary>
        /// 와이더 게임뷰의 enum 타입 정의.
        /// </summary>
        private enum WideGameView
        {
            Off = 0,
            On  = 1,
        }

        /// <summary>
        /// 와이더 게임뷰의 상태 저장 인스턴스.
        /// </summary>
        private WideGameView currentStatus;

        /// <summary>
        /// 현재 입력 소스의 이벤트 핸들러.
        /// </summary>
        SourceManager.CurrentSourceEvent delegateCurrentSourceEvent = null;

        /// <summary>
        /// <see cref="CompWideGameView"/>의 Constructor.
        /// </summary>
        public CompWideGameView(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[]
            {
                new WideGameViewElement(this, ResourceWideGameView.UIType.Off, settingEnable),
                new WideGameViewElement(this, ResourceWideGameView.UIType.On, settingEnable),
            };

            currentStatus = CurrentWideGameView();
            // Elements are listed Off then On, so the status value doubles as the array index;
            // this relies on the status being 0 or 1.
            CurrentElement = Elements[Convert.ToInt32(currentStatus)];
        }

        /// <summary>
        /// 컴포넌트를 생성 함.
        /// </summary>
        /// <param name="parent">상위 컴포넌트.</param>
        /// <param name="instanceId">인스턴스 아이디.</param>
        public static new Component Alloc(Component parent, string instanceId)
        {
            return new CompWideGameView(parent, instanceId);
        }

        /// <summary>
        /// 컴포넌트가 활성화 될 경우 수행됨.
        /// </summary>
        /// <param name="syncCount">동기화 카운트.</param>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            RegisterUpdateHandler();
        }

        /// <summary>
        /// 컴포넌트가 비활성화 될 경우 수행됨.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            // Handlers registered in Run are released here, so repeated Run/OnExit cycles do not
            // stack subscriptions.
            UnregisterUpdateHandler();
        }

        /// <summary>
        /// Lock 단위로 현재 와이더 게임뷰 상태를 반환하는 함수.
        /// </summary>
        /// <return> 와이더 게임뷰 상태.</return>
        private WideGameView CurrentWideGameView()
        {
            using (new CheckDeadlock("CurrentWideGame", "CurrentWideGameView"))
            {
                try
                {
                    Tizen.TV.System.Avoc.LibavocEnum.AvocInputSourcee currentSource;
                    if (WideGameViewCommon.GetAvocSourceType(out currentSource))
                    {
                        int wideStatus;
                        if(Tizen.TV.System.Avoc.Avocd.AvocGetWideGaming(currentSource, out wideStatus) == Tizen.TV.System.Avoc.LibavocEnum.AvocErrore.AvocNone)
                        {
                            FSLogger.Debug($"AvocGetWideGameView: {currentSource}, WideGameView: {(WideGameView)wideStatus}");
                            // The driver value is cast without a range check. Callers index
                            // Elements with it, so only 0 or 1 is expected.
                            return (WideGameView)wideStatus;
                        }
                        else
                        {
                            FSLogger.Error($"AvocGetWideGaming has failed");
                        }
                    }
                }
                catch (Exception exception)
                {
                    FSLogger.Exception(exception);
                }
                // Any failure reads as Off: an unsupported source, a driver error, or an
                // exception. An unreadable input therefore displays Off.
                return WideGameView.Off;
            }
        }

        /// <summary>
        /// BPI 이벤트, 설정 활성화, 현재 입력 소스의 변경을 등록.
        /// </summary>
        private void RegisterUpdateHandler()
        {
            BPIFactory.GetInstance().RegisterEvent(this);
            // The delegate is kept in a field so the same instance can be passed to
            // UnregisterEventHandler in OnExit.
            delegateCurrentSourceEvent = new SourceManager.CurrentSourceEvent(OnCurrentSourceChanged);
            SourceManager.GetInstance().RegisterEventHandler(delegateCurrentSourceEvent);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.WIDE_GAMING, this);
            // This runs once right after registering, so the dim state matches the current source
            // before any change event arrives.
            UpdateEnable();
        }

        /// <summary>
        /// BPI 이벤트, 설정 활성화, 현재 입력 소스의 변경을 해지.
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            BPIFactory.GetInstance().UnregisterEvent(this);
            SourceManager.GetInstance().UnregisterEventHandler(delegateCurrentSourceEvent);
            delegateCurrentSourceEvent = null;
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.WIDE_GAMING, this);
        }

        /// <summary>
        /// 와이더 게임뷰 전용 활성화/비활성화 체크.
        /// </summary>
        public override void UpdateEnable()
        {
            // The cache must be refreshed before FlagMenuEnableCache reads it.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.WIDE_GAMING);

            bool nextEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.WIDE_GAMING, out nextEnable);
            // SetEnableStatus is called only on an actual change, which avoids redundant redraws.
            // OnChange, by contrast, applies every notification.
            if(nextEnable != settingEnable)
                SetEnableStatus(nextEnable);
        }

        /// <summary>
        /// 해당 메뉴를 보여주기 위한 보이스 커맨드 SID 얻기.
        /// </summary>
        /// <returns> SID 문자열 반환.</returns>
        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_SMNT_CASEP_ULTRAWIDE_GAME_VIEW";
        }

        /// <summary>
        /// 와이더 게임뷰 상태 값 획득.
        /// </summary>
        /// <returns> 와이더 게임뷰의 상태값 문자열 스트링.</returns>
        public override string AcceleratorInfo()
        {
            // This reads the driver on each call, yielding "CS_Off" or "CS_On". A failed read
            // yields "CS_Off".
            return "CS_" + CurrentWideGameView().ToString();
        }

        /// <summary>
        /// 와이더 게임뷰 선택의 이벤트를 처리.
        /// </summary>
        /// <param name="element">선택  된 엘리먼트 정보</param>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When the menu is disabled, the only effect of selecting it is the info box. The
            // driver and the displayed state stay untouched.
            if(WideGameViewCommon.ShowDisableInfomation() == true)
                return;

            int PanelType = 0;
            HotelConfigAdapter.GetInstance().GetConfigInt(HotelConfigAdapter.IntKey.PanelType, out PanelType);

            // first, On Item click with 21:9 Panel 
            // then showing a guide message with OK button, 
            // after that apply the Wide Game View
            int launchflag = 0;
            // On panel type 1, an Off-to-On switch is applied to the driver at once, before any
            // guide is shown. The guide only decides when the item's displayed state catches up.
            if(PanelType == 1 && currentStatus == WideGameView.Off)
            {
                FSLogger.Debug("ToggleWideGameView for WideGameView change from Off to On.");
                ToggleWideGameView();
                // UltraWideGameOn is written only on this panel-type-1 Off-to-On path. Toggles
                // through UpdateWideGameView never update it.
                HotelConfigAdapter.GetInstance().SetConfigInt(HotelConfigAdapter.IntKey.UltraWideGameOn, (int)WideGameView.On);

                //launch_flag to specify is 'On after factory reset, then PMW guide message'
                HotelConfigAdapter.GetInstance().GetConfigInt(HotelConfigAdapter.IntKey.UltraWideGameLaunchFlag, out launchflag);

                // The launch flag becomes 1 only in OnOkButtonSelected. Until OK is pressed once,
                // every Off-to-On switch on this panel shows the PC resolution guide again.
                if (launchflag == 1)
                {
                    lock (autoLock)
                    {
                        // The status is re-read from the driver after the set, so a failed
                        // AvocSetWideGaming leaves the item showing the real value.
                        currentStatus = CurrentWideGameView();
                        CurrentElement = Elements[Convert.ToInt32(currentStatus)];
                        UpdateItem();
                    }
                    KPIManager.SendSelect(this);
                }
                else
                {
                    // On this branch currentStatus and CurrentElement are not refreshed here. The
                    // item keeps showing Off until OK is pressed or OnShowFinished resyncs it,
                    // even though the driver was already set On.
                    FSLogger.Debug("First WideGameView change from Off to On, after factory rest, Show PC resolution message");

                    List<Button> buttonlist = new List<Button>()
                    {
                        new Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.Ok), OnOkButtonSelected),
                    };

                    string titleMsg = ResourceHotel.Text(ResourceHotel.TextType.UltraWideEnabled);
                    string innerMsg =  ResourceHotel.Text(ResourceHotel.TextType.UltraWideEnabledinfo1);
                    MessageBox messageBox = new MessageBox(titleMsg, innerMsg, buttonlist, 0, DimType.Char);
                    messageBox.Show();
                }
            }
            else
            {
                // This covers every other case: panels other than type 1, or a switch from On to
                // Off. It toggles without any guide.
                UpdateWideGameView();
            }
        }

        /// <summary>
        /// UltraWideEnabled popup OK button select. To apply the Wide Game View
        /// </summary>
        private void OnOkButtonSelected()
        {
            //launch_flag to specify is 'On button selection after factory reset'.
            HotelConfigAdapter.GetInstance().SetConfigInt(HotelConfigAdapter.IntKey.UltraWideGameLaunchFlag, 1);

            lock (autoLock)
            {
                currentStatus = CurrentWideGameView();
                // This confirms the switch already applied in OnSelected; the driver is not set
                // again here.
                CurrentElement = Elements[Convert.ToInt32(currentStatus)];
                UpdateItem();
            }
            KPIManager.SendSelect(this);
        }

        /// <summary>
        /// 와이더 게임뷰 항목의 갱신.
        /// </summary>
        private void UpdateWideGameView()
        {
            ToggleWideGameView();

            lock (autoLock)
            {
                // The displayed state comes from the driver, not from the toggled index, so a
                // failed set keeps the old element selected.
                currentStatus = CurrentWideGameView();
                CurrentElement = Elements[Convert.ToInt32(currentStatus)];
                UpdateItem();
            }
            KPIManager.SendSelect(this);

        }

        /// <summary>
        /// 와이더 게임뷰의 변경 함수.
        /// </summary>
        private void ToggleWideGameView()
        {
            int index = Convert.ToInt32(currentStatus);
            FSLogger.Debug($"Previous Index: {index}, WideGameView: {(WideGameView)index}");

            // The new value is derived from the cached currentStatus rather than a fresh driver
            // read: 0 becomes 1 and 1 becomes 0. If the cache is stale, the toggle writes the
            // value the driver already has.
            index = (index + 1) % 2; //0/1
            FSLogger.Debug($"Set Index: {index}, Set Mode: {(WideGameView)index}");
            using (new CheckDeadlock("ToggleWideGameView AvocSetWideGameView"))
            {
                try
                {
                    Tizen.TV.System.Avoc.LibavocEnum.AvocInputSourcee currentSource;
                    if (WideGameViewCommon.GetAvocSourceType(out currentSource))
                    {
                        if(Tizen.TV.System.Avoc.Avocd.AvocSetWideGaming(currentSource, index) != Tizen.TV.System.Avoc.LibavocEnum.AvocErrore.AvocNone)
                        {
                            FSLogger.Error($"AvocSetWideGaming has failed");
                        }
                    }
                }
                catch (Exception exception)
                {
                    FSLogger.Exception(exception);
                }
            }
        }

        /// <summary>
        /// OnEnableChangedListener implement function.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.Debug($"key: {key}, changedValue: {changedValue}");
            SetEnableStatus(changedValue);
        }

        /// <summary>
        /// 현재 입력 소스가 변경 시 호출되는 이벤트 핸들러 함수.
        /// </summary>
        /// <param name="sender">이벤트 핸들링을 처리하는 시스템에 대한 참조.</param>
        /// <param name="e">SourceChanged 이벤트에 대한 데이터가 있는 CurrentSourceEventArgs 객체.</param>
        private void OnCurrentSourceChanged(object sender, CurrentSourceEventArgs e)
        {
            FSLogger.Debug("CompWideGameView OnCurrentSourceChanged sourceID: " + e?.sourceID);
            // A new input can change whether wide game view is allowed, so availability is
            // recomputed. The on/off status is not re-read here.
            UpdateEnable();
        }

        /// <summary>
        /// OnBPIListener implement function.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            if (e == BPIEvent.OnShowFinished)
            {
                FSLogger.Debug("GUI ShowFinished");
                WideGameView wideGame = CurrentWideGameView();
                FSLogger.Debug($"wideGame: {wideGame}, currentStatus: {currentStatus}");
                // On OnShowFinished the driver value is re-read, and the item is redrawn only if
                // it differs from the cache. This picks up changes made while the menu was hidden.
                if (!wideGame.Equals(currentStatus))
                {
                    lock (autoLock)
                    {
                        currentStatus = wideGame;
                        CurrentElement = Elements[Convert.ToInt32(currentStatus)];
                        UpdateItem();
                    }
                }

                // Enable state is re-checked on every show, independent of whether the status
                // changed.
                UpdateEnable();
            }
        }
    }

    /// <summary>
    /// 와이더 게임 설정 엘리먼트 클래스 구현.
    /// </summary>
    sealed class WideGameViewElement : SettingAcceleratorElementBase
    {
        /// <summary>
        /// 와이더 게임뷰의 UI 타입의 enum 정의.
        /// </summary>
        private readonly ResourceWideGameView.UIType uiType;

        /// <summary>
        /// 와이더 게임뷰에 대한 활성화/비활성화 상태.
        /// true면 비활성화(판넬이 dim 된 Video), 초기값은 false.
        /// </summary>
        bool flagDim = false;

        /// <summary>
        /// <see cref="WideGameViewElement"/>의 Constructor.
        /// </summary>
        public WideGameViewElement(Entity parent, ResourceWideGameView.UIType type, bool enable) : base(parent)
        {
            uiType = type;
            // Dim is the inverse of enable; a disabled menu renders its elements dimmed.
            flagDim = !enable;
        }

        /// <summary>
        /// 엘리 먼트 업데이트.
        /// </summary>
        public override void Update()
        {
            UIJson = ResourceWideGameView.GetUIResources(this.uiType, flagDim);
        }

        /// <summary>
        /// 설정 상태 활성화/비활성화 변경시 호출.
        /// </summary>
        /// <param name="enable">입력 상태.</param>
        public override void UpdateEnable(bool enable)
        {
            UpdateMenu(enable);
            // flagDim is updated after UpdateMenu, so the new dim value takes effect on the next
            // Update call.
            flagDim = !enable;
        }
    }
}
