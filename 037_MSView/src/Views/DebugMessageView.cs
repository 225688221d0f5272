/*
 * Shows one magenta line of state-machine debug text on the DebugMessage window layer. The line
 * holds the previous and current state, the status, the screen holding audio focus and, when a
 * memorycheck file exists under DB.PATH_RES, the process working set. The constructor only listens
 * for status changes. An AppLaunchRequest reaching PostCondition calls Init, which builds the text
 * box, may start a 5-second memory timer, seeds the fields from the state machine and subscribes
 * to status and audio-focus events. Those events and the timer ticks rewrite the fields and call
 * m_UpdateDebugText, and Terminate undoes Init while isEnable is set.
 */
using System.IO;
using System.Diagnostics;
using System.Runtime.Loader;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;

using MSView.Common;
using MSView.Controls.StateChange;
using MSView.Controls.Mobile;
using MSView.Controls.Common;
using MSView.Models;
using MSView.Models.Layout;
using MSView.Utils;

namespace MSView.Views
{
    internal class DebugMessageView
    {
        private RootLayout rootLayout = null;
        private TextBox conditionText = null;
        private Timer memoryCheckerTimer = null;
        /// <summary>
        /// Working set in megabytes as formatted text, written only by the memory timer, so it
        /// stays empty until the first tick about five seconds after Init.
        /// </summary>
        private string totalUsedMemory = string.Empty;

        /// <summary>
        /// Text parts of the debug line; soundVSId stays empty until the first audio-focus change.
        /// </summary>
        private string pre = string.Empty;
        private string cur = string.Empty;
        private string status = string.Empty;
        private string soundVSId = string.Empty;
        private bool enableMemoryCheck = false;
        /// <summary>
        /// Set by Init and cleared by m_Terminate; m_Terminate does nothing while it is false, and
        /// the hidden key only calls Init while it is false.
        /// </summary>
        private bool isEnable = false;

        public DebugMessageView()
        {
            FSLogger.Error("Create DebugMessageView");

            // Removing before adding keeps this handler from being attached twice to the
            // singleton's event, so one status change calls Init only once for this instance.
            Singleton<StateMachineControl>.GetInstance().OnChangeStatus -= OnChangeStatusEvent;
            Singleton<StateMachineControl>.GetInstance().OnChangeStatus += OnChangeStatusEvent;
        }

        private void OnChangeStatusEvent(MVState src, MVState dest, Status status, RequestInfo requestInfo)
        {
            // Both conditions must hold; every other reason or status is ignored here.
            if (requestInfo.Reason == RequestReason.AppLaunchRequest && 
                status == Status.PostCondition)
            {
                Init();
            }
        }

        private void m_Terminate()
        {
            if (isEnable)
            {
                // Removal with a new delegate works because delegates compare equal by target and
                // method, so this detaches the handlers Init attached.
                Singleton<ResourceCenterControl>.GetInstance().OnChangeRscAudioFocus -= new ResourceCenterControl.DelegateOnChangeRscAudioFocus(OnChangeAudioFocus);
                Singleton<StateMachineControl>.GetInstance().OnChangeStatus -= new StateMachineControl.OnDelegateChangeStatus(m_OnChangeStatus);
                if (conditionText != null)
                {
                    // rootLayout is disposed only inside this block, so it is kept when
                    // conditionText is null.
                    Tizen.NUI.Window.Instance.GetDefaultLayer().Remove(conditionText);
                    EraseUtil.DisposeAndErase(ref conditionText);
                    EraseUtil.DisposeAndErase(ref rootLayout);
                }

                if (memoryCheckerTimer != null)
                {
                    // Unhooking the handler before Dispose keeps a pending tick from reaching
                    // m_MemoryCheckerOnTimer.
                    memoryCheckerTimer.Tick -= m_MemoryCheckerOnTimer;
                    memoryCheckerTimer.Dispose();
                    memoryCheckerTimer = null;
                }
                isEnable = false;
            }

        }

        private void Init()
        {
            FSLogger.Info("m_Init");

            isEnable = true;

            // The file is checked again on every Init, so adding or removing it takes effect on
            // the next Init.
            if (System.IO.File.Exists(DB.PATH_RES + "memorycheck"))
            {
                enableMemoryCheck = true;
            }
            else
            {
                enableMemoryCheck = false;
            }
            m_MakeConditionText();

            if (enableMemoryCheck)
            {
                memoryCheckerTimer = new Timer(5000);
                memoryCheckerTimer.Tick += new EventHandlerWithReturnType<object, Timer.TickEventArgs, bool>(m_MemoryCheckerOnTimer);
                memoryCheckerTimer.Start();
            }

            var pstate = Singleton<StateMachineControl>.GetInstance().GetCurState();
            var nstate = Singleton<StateMachineControl>.GetInstance().GetNextState();
            var curStatus = Singleton<StateMachineControl>.GetInstance().GetCurStatus();


            // pre comes from the current state and cur from the next state; a null state gives
            // null, which string concatenation later prints as empty brackets.
            pre = pstate?.Name.ToString();
            cur = nstate?.Name.ToString();
            FSLogger.Error(pre + " " + cur);
            status = curStatus.ToString();
            // Handlers are attached only after the fields are seeded, so the first event
            // overwrites known values.
            Singleton<StateMachineControl>.GetInstance().OnChangeStatus += m_OnChangeStatus;
            Singleton<ResourceCenterControl>.GetInstance().OnChangeRscAudioFocus += OnChangeAudioFocus;
        }

        private void m_OnPressHiddenKey(MVConfig.HiddenKeyType hiddenKeyType)
        {
            if (hiddenKeyType == MVConfig.HiddenKeyType.TOGGLE_DEBUG_MESSAGE)
            {
                FSLogger.Info("m_OnPressHiddenKey : TOGGLE_DEBUG_MESSAGE");
                // The key only turns the text on; pressing it again while enabled does nothing.
                if (!isEnable)
                {
                    Init();
                    m_UpdateDebugText();
                    Singleton<ToastPopupControl>.GetInstance().ShowToastPopup("Success to enable Debug message.", 3);
                }
            }
        }

        private void OnChangeAudioFocus(MVScreenPosition pos)
        {
            soundVSId = pos.ToString();
            m_UpdateDebugText();
        }

        private bool m_MemoryCheckerOnTimer(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("m_MemoryCheckerOnTimer");
            if (conditionText == null)
            {
                // Returning true keeps the NUI timer repeating even while there is no text box to
                // update.
                return true;
            }

            using (Process p = Process.GetCurrentProcess())
            {
                // Bytes are divided by 1024*1024. For example, 157286400 bytes gives 150 and
                // prints "150", and 1610612736 bytes gives 1536 and prints "1,536"; fractions keep
                // up to two digits.
                totalUsedMemory = string.Format("{0:#,##0.##}", p.WorkingSet64 / (1024.0f * 1024.0f));
            }

            m_UpdateDebugText();

            return true;
        }

        private void m_MakeConditionText()
        {
            conditionText = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "condition",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Top,
                UnitSize = new UnitSize(ResolutionConfig.MaximumUnitWidth, 15),
                PointSize = Constant.T32,
                TextColor = Color.Magenta,
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = 5,
                Focusable = false,
                BackgroundColor = Color.Transparent,
            };

            if (conditionText == null)
            {
                FSLogger.Error("m_MakeConditionText conditionText is null");
            }

            // The text box is placed in its own root layout on the DebugMessage layer, which is
            // raised above its siblings and shown at once.
            rootLayout = new RootLayout(Singleton<MSWindowLayer>.GetInstance().GetLayer(MSWindowLayer.MSLayerType.DebugMessage));
            rootLayout.Add(conditionText);

            rootLayout.RaiseToTop();
            rootLayout.Show();
        }

        public void m_OnChangeStatus(MVState src, MVState dest, Status _status, RequestInfo info)
        {
            FSLogger.Error("m_OnChangeStatus");

            // Here src and dest come straight from the event, unlike Init, which reads them from
            // the current and next state.
            pre = src.Name.ToString();
            cur = dest.Name.ToString();
            status = _status.ToString();
            m_UpdateDebugText();
        }

        private void m_UpdateDebugText()
        {
            if (conditionText == null)
            {
                FSLogger.Info("conditionText is null");
                return;
            }
            if (enableMemoryCheck)
            {
                // With pre "A", cur "B", status "S", soundVSId "P" and 150 MB this gives "Pre[A]
                // Cur[B]   Status[S]  soundVSId[P]  UsedMemory[150 MB]".
                conditionText.Text = "Pre[" + pre + "]   Cur[" + cur + "]   Status[" + status + "]  soundVSId[" + soundVSId + "]  UsedMemory[" + totalUsedMemory + " MB]";
            }
            else
            {
                conditionText.Text = "Pre[" + pre + "]   Cur[" + cur + "]   Status[" + status + "]  soundVSId[" + soundVSId + "]";
            }
            conditionText.Update();
        }

        public void Terminate()
        {
            FSLogger.Error("Terminate DebugMessageView");
            m_Terminate();
        }
    }

}
