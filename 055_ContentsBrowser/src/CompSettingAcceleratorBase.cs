/*
 * Acts as the base for quick-setting accelerator components. It supplies fixed content and
 * accelerator descriptors, keeps an enable flag, and pushes that flag into its elements.
 * SetEnableStatus stores the flag and then refreshes in one of two ways: directly when called on
 * the main thread, or by handing UpdateItemByEnable to FSEventManager.Send from any other thread.
 * UpdateItemByEnable holds autoLock while it passes the flag to each SettingAcceleratorElementBase
 * element and then refreshes the elements and the item. Voice handling collects command ids from
 * the current element's CompSettingMenuBase menu items and selects the item whose id matches an
 * incoming command.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using ContentsBrowser.Common;

namespace ContentsBrowser
{
    /// <summary>
    /// 퀵세팅 기반 컴포넌트
    /// </summary>
    public class CompSettingAcceleratorBase : Component
    {
        // 사용 가능여부
        protected bool settingEnable = true;
        // 일시정지모드 관리객체
        private FSPowerManager powerManager = new FSPowerManager();

        // Isolate
        protected readonly object autoLock = new object();

        /// 생성자
        public CompSettingAcceleratorBase(Component parent, string classId, string instanceId) : base(parent, classId, instanceId) {}

        /// <summary>기본 표시여부값</summary>
        public virtual bool DefaultVisible() { return true; }

        /// <summary>컴포넌트 Info</summary>
        public override string ContentInfo() { return "org.tizen.menu"; }
        /// <summary>컴포넌트 타입</summary>
        public override string ContentType() { return "settings"; }
        /// <summary>어플리케이션 목록 섹션 설명</summary>
        public override string AcceleratorSectionInfo() { return "Quick Settings"; }
        /// <summary>어플리케이션 목록 타입</summary>
        public override string AcceleratorType() { return "function"; }
        /// <summary>음성인식 MENU커맨드</summary>
        public virtual string VoiceSelectCommandSid() { return ""; }

        /// <summary>
        /// 부팅 후 처음 화면 표시시에 호출되는 갱신처리<br />
        /// Called when the initial screen is displayed after booting.<br />
        /// </summary>
        public virtual void UpdateByOnShow() {}

        /// <summary>
        /// 활성화 ＆ 비활성화 갱신<br />
        /// Enable & Disable refreshing
        /// </summary>
        public virtual void UpdateEnable() {}

        /// <summary>
        /// MENU 버튼 입력시 복귀할 앱인지 체크한다
        /// @param checkType 체크할 선택 타입
        /// </summary>
        protected bool CheckMenuReturnType(string checkType)
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.InfoC($"[CBHome] [{FSSystemUtil.AppVersion}]CallerAppId: {callerAppId}, checkType: {checkType}");
            // Only a caller equal to the MENU app id can pass this check; any other value,
            // including null, returns false.
            if (callerAppId != "org.tizen.menu") return false; // MENU 버튼 입력시 복귀할 앱이 MENU앱 시작시에 기억한 앱과 다른 경우 미표시

            string returnData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            FSLogger.InfoC($"[CBHome] AppControlData: {returnData}");
            if (string.IsNullOrEmpty(returnData)) return false; // return값이 없으면 미표시
            // The app-control data must be a JSON object of string pairs, and a null result counts
            // as failure. For example, {"type":"x"} with checkType "x" gives true, while data
            // without a "type" key gives false.
            Dictionary<string, string> dicReturnData = JsonMapper.ToObject<Dictionary<string, string>>(returnData);
            if (dicReturnData == null)
            {
                FSLogger.InfoC($"[CBHome] DeserializeObject: failed {returnData}");
                return false;
            }

            // return 타입이 지정된 종류의 경우 true
            return (dicReturnData.ContainsKey("type") && dicReturnData["type"] == checkType);
        }

        /// <summary>일시정지모드 확인</summary>
        protected bool IsStandByMode()
        {
            FSLogger.InfoC($"[CBHome] [{FSSystemUtil.AppVersion}]Power State: {FSLogger.GetEnumName(powerManager?.PowerState())}");
            // If powerManager is null, the comparison is null against StandBy and yields false
            // instead of throwing.
            return (powerManager?.PowerState() == FSPowerManager.State.StandBy); // 일시정지모드에서는 실행되지 않도록 한다
        }

        /// <summary>퀵세팅 활성화요구</summary>
        protected void SetEnableStatus(bool enable)
        {
            FSLogger.InfoC($"[CBHome] [{FSSystemUtil.AppVersion}]ID: {ID} / enable: {(enable ? "TRUE" : "FALSE")}");
            // The flag is stored before either refresh path runs, so UpdateItemByEnable always
            // reads the new value.
            settingEnable = enable;

            // The current managed thread is compared with the main thread id reported by
            // BPIFactory to choose the refresh path.
            if (System.Threading.Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID())
            {
                FSLogger.InfoC($"[CBHome] Update by Main Thread");
                UpdateItemByEnable(null);
            }
            else
            {
                FSLogger.InfoC($"[CBHome] Update by Worker Thread");
                // The event object wraps this component with a null payload, and the base
                // UpdateItemByEnable ignores its argument.
                FSEventManager.Send((FSEventManager.Object obj) => { UpdateItemByEnable(obj); }, new FSEventManager.Object(this, null));
            }
        }

        /// <summary>퀵세팅 활성화 갱신</summary>
        protected virtual void UpdateItemByEnable(FSEventManager.Object obj)
        {
            // Any exception is logged and swallowed, so a failure on either thread path does not
            // reach the caller.
            try
            {
                // With no elements there is nothing to push the flag into, so the item is not
                // refreshed either.
                if (Elements == null || Elements.Length == 0)
                { FSLogger.InfoC($"[CBHome] Elements is empty"); return; }

                // The lock orders this update against any other code, including subclasses, that
                // locks autoLock.
                lock (autoLock)
                {
                    // Elements that are not SettingAcceleratorElementBase are skipped by the
                    // as-cast.
                    foreach (Element element in Elements)
                        (element as SettingAcceleratorElementBase)?.UpdateEnable(settingEnable);

                    UpdateElements();
                    UpdateItem();
                }
            }
            catch (Exception e)
            { FSLogger.ErrorC($"[CBHome] exception: {e.Message}"); }
        }

        /// <summary>음성인식 커맨드ID 취득</summary>
        public virtual List<string> VoiceMenuCommandSid(bool flagRegister)
        {
            // This returns null rather than an empty list when there is no current element or
            // menu.
            if (CurrentElement == null || CurrentElement.Menu == null) return null;

            List<string> list = new List<string>();
            foreach (MenuItem item in CurrentElement.Menu)
            {
                string id = (item as CompSettingMenuBase)?.VoiceMenuCommandSid();
                // Items with a null or empty id are left out, so the list can be empty.
                if (! string.IsNullOrEmpty(id))
                    list.Add(id);
            }
            return list;
        }

        /// <summary>음성인식 커맨드 입력시 처리</summary>
        public override void OnVoiceCommand(string sid)
        {
            FSLogger.InfoC($"[CBHome] Handle command: {sid}");

            // Voice commands are ignored while a message box is shown or moving mode is active.
            if (BPIFactory.GetInstance().IsMessageBoxVisible())
            { FSLogger.InfoC($"[CBHome] Message Box status do not handle voice command"); return; }

            if (BPIFactory.GetInstance().IsMovingMode())
            { FSLogger.InfoC($"[CBHome] Moving Mode status do not handle voice command"); return; }

            if (CurrentElement?.Menu == null) return;

            foreach (MenuItem item in CurrentElement.Menu)
            {
                string id = (item as CompSettingMenuBase)?.VoiceMenuCommandSid();
                if (string.IsNullOrEmpty(id)) continue;

                // Only the first item whose id equals the command is selected; the loop then
                // stops, so later duplicates are ignored.
                if (sid == id)
                {
                    item.OnSelected();
                    break;
                }
            }
        }
    }
}
