/*
 * Coordinates MultiView layout changes through the shared StateMachine singleton. The constructor
 * seeds the machine with a full-screen initial state and registers the default layout, and
 * Initialize subscribes to the machine's status events and to DelayJobControl change requests.
 * RequestChange attaches the right return state to a request, sets the screen type and asks the
 * machine to change state unless a change is already running. Each status event is re-raised to
 * this class's subscribers and written as JSON to a vconf key; at PostCondition the current layout
 * and return states are recorded, and once completion is signalled any delayed jobs run. OnDone
 * reports the machine's current status as finished so the transition can move on.
 */
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Models.Screen;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using MSView.Common;
using MSView.Controls.Effector;
using MSView.Controls.MVLayout;
using MSView.Controls.Screen;
using MSView.Controls.VirtualScreen;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.BPI;
namespace MSView.Controls.StateChange
{
    /// <summary>
    /// This class manages the state machine and figures out the next settings in MultiView
    /// <para>
    /// you can have 4 context.
    /// 1. State : determines whether the screen layout is a PIP or FS
    /// 2. Status : showing currneltly process status : (Prev selection / Current performing / Done / Post Condition)
    /// </para>
    /// </summary>
    internal class StateMachineControl : Singleton<StateMachineControl>
	{
		//=============== define main public function==========================
		//---------------------------------------------------------------------

		/// <summary>
		/// normal custom function
		/// </summary>
		/// <param name="src"></param>
		/// <param name="dest"></param>
		/// <param name="status"></param>
		public delegate void OnDelegateChangeStatus(MVState src, MVState dest, Tizen.TV.ScreenOnScreen.StateMachine.Status status, RequestInfo requestInfo);
		/// <summary>
		/// Starts with a no-op handler, so raising it with no subscribers does nothing; it is
		/// raised from OnChangeStatusEvent before the PostCondition bookkeeping and the vconf
		/// broadcast.
		/// </summary>
		public event OnDelegateChangeStatus OnChangeStatus = (src, dest, status, requestInfo) => { };

		/// <summary>
		/// special function for calling after change status
		/// </summary>
		/// <param name="src"></param>
		/// <param name="dest"></param>
		/// <param name="status"></param>
		public delegate void OnDelegateCompleteStatus(MVState src, MVState dest, Tizen.TV.ScreenOnScreen.StateMachine.Status status, RequestInfo requestInfo);
		/// <summary>
		/// Raised from OnCompleteStatusEvent; at PostCondition its handlers run before
		/// DelayJobControl processes queued jobs.
		/// </summary>
		public event OnDelegateCompleteStatus OnCompleteStatus = (src, dest, status, requestInfo) => { };

		/// <summary>
		/// Layout a PIP request returns to; RequestChange copies it into RequestInfo.ReturnState,
		/// and SetReturnState only updates it for states that are neither control mode nor PIP.
		/// </summary>
		public MVState ReturnStateFromPIP { get; private set; } = new MVState(MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());
		/// <summary>
		/// Layout a control-mode request returns to; SetReturnState updates it for every state that
		/// is not control mode, PIP included.
		/// </summary>
		public MVState ReturnStateFromControl { get; private set; } = new MVState(MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());
		/// <summary>
		/// Set by the first OnDone call that finds a pending next state; cleared again only by
		/// Terminate.
		/// </summary>
		public bool IsFirstOnDone { get; private set; } = false;

		//--------------------------------------------------------------------

		private global::System.Collections.Generic.Dictionary<string, MVState> dicState = new global::System.Collections.Generic.Dictionary<string, MVState>();
		private MVState preStateForKPI = new MVState(MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());
		/// <summary>
		/// While set, GetCurMVState returns it instead of the machine's current state during
		/// delay-job processing or device rotation.
		/// </summary>
		private MVState delayedState = null;

		//--------------------------------------------------------------------
        StateMachineControl()
        {
            FSLogger.Info("Constructor");
            // Runs once per instance, so the machine holds its initial state before Initialize
            // subscribes anything.
            PreInitialize();
        }

        void PreInitialize()
        {
            // Emptied first so the Add below cannot hit a duplicate key.
            dicState.Clear();
            
            // Full screen is the machine's starting state, while the default layout is what the
            // return states start from.
            MVState fullscreen = new MVState(MVLayoutFactory.LayoutDataManager.GetMVFullScreenLayout());
            StateMachine.GetInstance().SetInitialState(fullscreen);

            // Keyed by state name; Dictionary.Add throws on a repeated name.
            MVState preferences = new MVState(MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());
            dicState.Add(preferences.Name, preferences);

            // Registers every collected state with the machine; with the code above that is the
            // default layout alone.
            foreach (global::System.Collections.Generic.KeyValuePair<string, MVState> item in dicState)
            {
                StateMachine.GetInstance().AddState(item.Value);
            }
        }

        public void Initialize()
		{
            // Both return states are reset to the default layout before the callbacks can start
            // updating them.
            ReturnStateFromControl = ReturnStateFromPIP = new MVState(MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());
            RegisterCallback();
		}

        public void Terminate()
        {
            // Reports any pending status as finished before the handlers are detached, so the
            // machine is not left waiting on this class.
            OnDone();
            UnregisterCallback();
            IsFirstOnDone = false;
            // Resets per-session state so a later Initialize starts as fresh as the constructor
            // left it.
            preStateForKPI = new MVState(MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());
            delayedState = null;
        }

        /// <summary>
        /// state machine call backs
        /// </summary>
        private void RegisterCallback()
        {
            // Fresh delegate instances work with the removals in UnregisterCallback because
            // delegates compare equal by target and method.
            StateMachine.GetInstance().OnChangeStatus += new OnChangeStatus(OnChangeStatusEvent);
            StateMachine.GetInstance().OnCompleteStatus += new OnCompleteStatus(OnCompleteStatusEvent);
            
            // Change requests queued by DelayJobControl come back through OnRequestChange.
            DelayJobControl.GetInstance().OnRequestChange += OnRequestChange;
        }

        private void UnregisterCallback()
        {
            StateMachine.GetInstance().OnChangeStatus -= new OnChangeStatus(OnChangeStatusEvent);
            StateMachine.GetInstance().OnCompleteStatus -= new OnCompleteStatus(OnCompleteStatusEvent);
            
            DelayJobControl.GetInstance().OnRequestChange -= OnRequestChange;
        }
        
		/// <summary>
		/// Here is ScreenOnScreen
		/// </summary>
		private void OnChangeStatusEvent(Tizen.TV.ScreenOnScreen.StateMachine.State src, Tizen.TV.ScreenOnScreen.StateMachine.State dest, Tizen.TV.ScreenOnScreen.StateMachine.Status status, RequestInfo requestInfo)
		{
            MVLogger.Error(
                MVLogger.MVScenario.SC,
                $"[ChangeStatusEvent] Status:[{status}]");
		        
			MVState mvsource = null;
			MVState mvdest = null;

			// A source that is not an MVState is rebuilt from the layout style registered under
			// its name.
			if (src is MVState)
			{
				mvsource = (MVState)src;
			}
			else
			{
				FSLogger.Error("");
				mvsource = new MVState(MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle(src.Name));
			}

			// Direct cast: a destination that is not an MVState throws InvalidCastException here.
			mvdest = (MVState)dest;

			// CheckTime brackets the subscribers and the PostCondition bookkeeping; the
			// measurement ends when the using block disposes it.
			using (new CheckTime("MSprofileMajor Status Change " + status.ToString() + " Total"))
			{
				OnChangeStatus?.Invoke(mvsource, mvdest, status, requestInfo);

				// Only at PostCondition does the destination become the current layout and get
				// recorded as a return state.
				if (status == Tizen.TV.ScreenOnScreen.StateMachine.Status.PostCondition)
				{
                    MVLayoutFactory.LayoutDataManager.CurrentLayout = mvdest.GetLayoutData();
                    SetReturnState(mvdest);
				}
            }
            
            // Runs for every status, after the subscribers, with the source and destination
            // resolved above.
            BroadcastVconf(mvsource, mvdest, status);
		}

		/// <summary>
		/// After end changing status.
		/// </summary>
		private void OnCompleteStatusEvent(Tizen.TV.ScreenOnScreen.StateMachine.State src, Tizen.TV.ScreenOnScreen.StateMachine.State dest, Tizen.TV.ScreenOnScreen.StateMachine.Status status, RequestInfo requestInfo)
		{
            MVLogger.Error(
                MVLogger.MVScenario.SC,
                $"[OnCompleteStatusEvent] Status:[{status}]");
		        
            // At PostCondition a background task collects garbage after 100 ms; it is not awaited,
            // so this handler carries on at once.
            if(status == Tizen.TV.ScreenOnScreen.StateMachine.Status.PostCondition)
            {
                //WORKAROUND: to skip flickering when transition MFS to PIP
                FSLogger.Debug("do GC.Collect()!!!");
                Task.Factory.StartNew(async () =>
                {
                    // Wait a bit to finish animation
                    await Task.Delay(100);
                    GC.Collect();

                }).ConfigureAwait(false);
            }

            FSLogger.CheckTime("MSprofileMajor0 Status Change " + status.ToString() + " Completed Total Start");

			using (new CheckTime("MSprofileMajor Status Change " + status.ToString() + " Completed Total"))
			{
				// Both states are cast directly; a non-MVState argument throws
				// InvalidCastException.
				OnCompleteStatus?.Invoke((MVState)src, (MVState)dest, status, requestInfo);

                if (status == Tizen.TV.ScreenOnScreen.StateMachine.Status.PostCondition)
                {
                     // Queued delay jobs start only after PostCondition completes and the
                     // subscribers have run, so they see the finished layout.
                     Singleton<DelayJobControl>.GetInstance().ProcessDelayJob();
                }
			}

			FSLogger.CheckTime("MSprofileMajor0 Status Change " + status.ToString() + " Completed Total End");
        }

        // for full screen
        public void SetReturnState(string layoutID, LayoutChangeAction layoutChangeAction)
		{
			FSLogger.Error("SetReturnState:[" + layoutID + " , " + layoutChangeAction+ "]");

			MVLayoutStyleJson nextMVState = null;
			
			// Works out the next layout from the given layout ID and action, then applies the same
			// mode rules as SetReturnState(MVState), so a control-mode result changes neither
			// return state.
			MVLayoutFactory.LayoutDataManager.GetNextLayout(layoutID, layoutChangeAction, out nextMVState);

			Singleton<StateMachineControl>.GetInstance().SetReturnState(new MVState(nextMVState));
        }

		// for PIP
		public void SetReturnStateOfPIP(LayoutChangeAction layoutChangeAction)
		{
			// Starts from the stored PIP return layout, not the layout on screen, so repeated
			// calls keep stepping from the last result.
			string oldLayout = Singleton<StateMachineControl>.GetInstance().ReturnStateFromPIP.GetLayoutData().LayoutID;

            FSLogger.Error("SetReturnStateOfPIP:[" + oldLayout + " , " + layoutChangeAction + "]");

			MVLayoutStyleJson nextMVState = null;

            MVLayoutFactory.LayoutDataManager.GetNextLayout(oldLayout, layoutChangeAction, out nextMVState);

			this.ReturnStateFromPIP = new MVState(nextMVState);
        }

		// for Control Mode
		public void SetReturnStateOfControl(LayoutChangeAction layoutChangeAction)
		{
			// Like SetReturnStateOfPIP, but steps from the stored control-mode return layout.
			string oldLayout = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl.GetLayoutData().LayoutID;

            FSLogger.Error("SetReturnStateOfControl:[" + oldLayout + " , " + layoutChangeAction + "]");

            MVLayoutStyleJson nextMVState = null;

            MVLayoutFactory.LayoutDataManager.GetNextLayout(oldLayout, layoutChangeAction, out nextMVState);

            this.ReturnStateFromControl = new MVState(nextMVState);
        }

        // for Control Mode
        public void SetReturnStateOfControl(MVLayoutStyleJson ReturnState)
        {
            FSLogger.Error("SetReturnStateOfControl:[" + ReturnState.LayoutID + "]");

            // Overwrites the control-mode return state with no mode check, unlike SetReturnState.
            this.ReturnStateFromControl = new MVState(ReturnState);
        }

        /// <summary>
        /// This method will be called only when state is changed && dest state is postcondition.
        /// </summary>
        /// <param name="dest"></param>
        public void SetReturnState(MVState dest)
        {
            FSLogger.Error("SetReturnState:[" + dest.Name + "]");
            
            // Example: a PIP destination updates only ReturnStateFromControl, a control-mode
            // destination updates neither, and any other destination updates both.
            bool bIsControlMode = dest.IsControlMode();

            if (!bIsControlMode)
			{
                this.ReturnStateFromControl = dest;
            }

            if (!bIsControlMode && !dest.IsPIPMode())
			{
				this.ReturnStateFromPIP = dest;
			}
        }
        
        private string CheckPIPLegacyStyle(MVState mvState)
        {
            // The sub position is checked first, so when both PIP screens show Mobile content the
            // result is "PIM_1_REVERSE"; non-PIP states use their own legacy style.
            if(mvState.IsPIPMode())
            {
                if(Singleton<ScreenManager>.GetInstance().GetContentType(mvState.GetPIPSubPosition()) == Models.Screen.Screen.ScreenContentType.Mobile)
                {
                    return "PIM_1_REVERSE";
                }
                else if(Singleton<ScreenManager>.GetInstance().GetContentType(mvState.GetPIPMainPosition()) == Models.Screen.Screen.ScreenContentType.Mobile)
                {
                    return "PIM_1";
                }
            }
            
            return mvState.GetLegacyStyle();
        }

        private void BroadcastVconf(MVState src, MVState dest, Tizen.TV.ScreenOnScreen.StateMachine.Status status)
        {
            // The JSON carries the source style, destination style and status name, with PIP
            // styles adjusted by CheckPIPLegacyStyle.
            var multiviewStateJson = new MVStateJson(CheckPIPLegacyStyle(src), CheckPIPLegacyStyle(dest), status.ToString());
            var multiviewStateString = JsonConvert.SerializeObject(multiviewStateJson);

            FSLogger.CheckTime($"==== Set VCONF START memory/multiscreen/state {multiviewStateString}====");

            var ret = Tizen.TV.System.Vconf.SetString("memory/multiscreen/state", multiviewStateString);

            // Only a -1 return is logged; a failed write does not stop or change the transition.
            if (ret == -1)
            {
                FSLogger.Error($"==== Fail to set vconf Error = {ret}");
            }
        }

		private void OnRequestChange(Tizen.TV.ScreenOnScreen.StateMachine.State dest, RequestInfo requestinfo)
		{
			FSLogger.Error("OnRequestChange");
            // Requests replayed from DelayJobControl run with the wind full-screen animation set
            // before RequestChange.
            new Effector.EffectorManagerHandler().SetEffectMode(Effector.EffectType.FullScreenAnimation_Wind);
            RequestChange(dest, requestinfo);
        }


		/// <summary>
		/// onDone must be called after completing someting
		/// </summary>
		public void OnDone()
        {
			FSLogger.Error($"MSprofileMajor Finish Status {StateMachine.GetInstance().CurStatus}, Go Next");

			// With no pending next state there is nothing to advance, and IsFirstOnDone stays
			// unchanged.
			if (StateMachine.GetInstance().NextState == null) return;

			if (!IsFirstOnDone)
			{
                IsFirstOnDone = true;
            }

            // Only PreCondition, SetVirtualScreen and Done are reported as finished; at any other
            // status the call only sets IsFirstOnDone.
            if (StateMachine.GetInstance().CurStatus == Tizen.TV.ScreenOnScreen.StateMachine.Status.PreCondition)
			{
				FSLogger.Info("");
				StateMachine.GetInstance().StatusDone(StateMachine.GetInstance().NextState, Tizen.TV.ScreenOnScreen.StateMachine.Status.PreCondition);
			}
			else if (StateMachine.GetInstance().CurStatus == Tizen.TV.ScreenOnScreen.StateMachine.Status.SetVirtualScreen)
			{
				FSLogger.Info("");
				StateMachine.GetInstance().StatusDone(StateMachine.GetInstance().NextState, Tizen.TV.ScreenOnScreen.StateMachine.Status.SetVirtualScreen);
			}
			else if (StateMachine.GetInstance().CurStatus == Tizen.TV.ScreenOnScreen.StateMachine.Status.Done)
			{
				FSLogger.Info("");
				StateMachine.GetInstance().StatusDone(StateMachine.GetInstance().NextState, Tizen.TV.ScreenOnScreen.StateMachine.Status.Done);
			}
		}

		public void RequestChange(Tizen.TV.ScreenOnScreen.StateMachine.State dest, RequestInfo requestinfo)
		{
			// dest.Name is read before the MVState check, so a null dest throws here.
			FSLogger.Error("[OnChangeStatus] MVState.Name : " + dest.Name.ToString());
			FSLogger.Info($"{dest.Name} [{requestinfo.Reason}]");

			MVState mvState = dest as MVState;

			// A destination that is not an MVState gets no return state and falls through to the
			// ignore branch below.
			if (mvState != null && mvState.IsPIPMode())
            {
                if(requestinfo.Reason == RequestReason.ScreenRelaunch)
                {
                    FSLogger.Error("relaunch case");
                    
                    // On relaunch the PIP return state is rebuilt from the new state's screen
                    // orientations rather than the stored one.
                    this.ReturnStateFromPIP = GetPIPRelaunchReturnState(mvState);
                }
            
				requestinfo.ReturnState = ReturnStateFromPIP;
			}
			else if (mvState != null && mvState.IsControlMode())
			{
                requestinfo.ReturnState = ReturnStateFromControl;
            }

			if (mvState != null)
			{
                // While the device rotates, a layout request queues a DeviceRotate delay job; the
                // request itself still continues to the check below.
                if(requestinfo.Reason == RequestReason.MVLayout && Singleton<MSView.Controls.System.AutoRotationControl>.GetInstance().CheckRotatingState())
                {
                    FSLogger.Error("Rotating now. Change state after rotating is complete.");
                    Singleton<DelayJobControl>.GetInstance().AddDelayJob(DelayJobControl.DelayJobType.DeviceRotate, null, null, Models.Multiview.MultiViewOffReason.OTHERS);
                }
            }
            
			// Requests that arrive while the machine is mid-transition are logged and dropped, not
			// queued.
			if (mvState != null && !StateMachine.GetInstance().IsChangingStatus)
			{
				// Full screen gets ScreenType.Invalid, control mode takes the type of its return
				// layout and any other state uses its own.
				Singleton<ScreenTypeControl>.GetInstance().SetScreenType(
                    mvState.IsFullScreenMode() ? ScreenType.Invalid :
                    mvState.IsControlMode() ? ReturnStateFromControl.GetScreenType() :
                    mvState.GetScreenType(), false);

				// The destination is registered with the machine before it is requested.
				StateMachine.GetInstance().AddState(dest);

				StateMachine.GetInstance().RequestChangeState(dest, requestinfo);
			}
			else
			{
                FSLogger.Error("********************************************************************");
				FSLogger.Error("Current[" + StateMachine.GetInstance().CurStatus.ToString() + "] it is not PostCondition or Init. Ignore this request");
				FSLogger.Error("********************************************************************");
			}
		}

		/// <summary>
		/// Returns the machine's own next-state object, or null when no transition is pending.
		/// </summary>
		public State GetNextState()
		{
			FSLogger.Info("[" + StateMachine.GetInstance().NextState?.ToString() + "]");
			return StateMachine.GetInstance().NextState;
		}

		public MVState GetNextMVState()
		{
			// Unlike GetNextState, this builds a new MVState from the layout style registered
			// under the next state's name.
			if (StateMachine.GetInstance().NextState == null) return null;
			FSLogger.Error("[" + StateMachine.GetInstance().NextState?.ToString() + "]");
			return new MVState(MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle(StateMachine.GetInstance().NextState.Name));
		}

		public State GetCurState()
		{
			FSLogger.Error("[" + StateMachine.GetInstance().CurState?.ToString() + "]");
			return StateMachine.GetInstance().CurState;
		}

		public MVState GetCurMVState()
		{
			// With no current state, a new default-layout state is returned rather than null.
			if (StateMachine.GetInstance().CurState == null) return new MVState(MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());

            // While a delay job runs or the device rotates, a delayed state set by SetDelayedState
            // is returned instead of the machine's current state.
            if(Singleton<DelayJobControl>.GetInstance().IsProcessingDelayJob() && delayedState != null)
            {
                FSLogger.Error("DelayJob is processing now. Return delayed state:[" + delayedState.Name + "]");
                
                return delayedState;
            }
            else if(Singleton<MSView.Controls.System.AutoRotationControl>.GetInstance().CheckRotatingState() && delayedState != null)
            {
                FSLogger.Error("Rotating now. Return delayed state:[" + delayedState.Name + "]");
                
                return delayedState;
            }
            
            FSLogger.Error("[" + StateMachine.GetInstance().CurState.ToString() + "]");
            // Otherwise a new MVState is built from the layout style registered under the current
            // state's name.
            return new MVState(MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle(StateMachine.GetInstance().CurState.Name));
		}

		public State GetPreState()
		{
			FSLogger.Error("[" + StateMachine.GetInstance().PrevState?.ToString() + "]");
			return StateMachine.GetInstance().PrevState;
		}

		/// <summary>
		/// Returns null when there is no previous state, unlike GetCurMVState.
		/// </summary>
		public MVState GetPreMVState()
		{
			if (StateMachine.GetInstance().PrevState == null) return null;
			FSLogger.Error("[" + StateMachine.GetInstance().PrevState.ToString() + "]");
			return new MVState(MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle(StateMachine.GetInstance().PrevState.Name));
		}

		public Tizen.TV.ScreenOnScreen.StateMachine.Status GetCurStatus()
		{
			FSLogger.Error("[" + StateMachine.GetInstance().CurStatus.ToString() + "]");
			return StateMachine.GetInstance().CurStatus;
		}

        public RequestInfo GetRequestInfo()
        {
            // Returns the RequestInfo the machine holds for its change request.
            return StateMachine.GetInstance().ChangeRequestInfo;
        }

        public void SetDelayedState(MVState state)
        {
            FSLogger.Error("SetDelayedState");
            delayedState = state;
            
            // The current layout switches to the delayed state at once; a null state throws here.
            MVLayoutFactory.LayoutDataManager.CurrentLayout = delayedState.GetLayoutData();
        }

        public void ClearDelayedState()
        {
            FSLogger.Error("ClearDelayedState");
            // Clearing does not restore the current layout that SetDelayedState changed.
            delayedState = null;
        }

        /// <summary>
        /// return tv is currently on PIP multiview state
        /// </summary>
        /// <returns></returns>
        public bool IsPIPMode()
        {
            bool bIsPIPMode = false;

            // A pending transition takes priority, so this reports the mode being entered;
            // otherwise it uses GetCurMVState, which may be the delayed state.
            MVState curMVState = GetNextMVState();
            if(curMVState == null)
            {
                curMVState = GetCurMVState();
            }

            if(curMVState.IsPIPMode())
            {
                bIsPIPMode = true;
            }

            FSLogger.Error($"cur : {curMVState.Name}, PIP is {bIsPIPMode}");
            return bIsPIPMode;
        }

        public bool IsChangingStatus()
        {
            FSLogger.Info($"IsChangingStatus : {StateMachine.GetInstance().IsChangingStatus}");
            return StateMachine.GetInstance().IsChangingStatus;
        }

        MVState GetPIPRelaunchReturnState(MVState nextState)
        {
            // Only the first two screens decide the style, e.g. "LPL" becomes "LP"; Substring
            // throws ArgumentOutOfRangeException if fewer than two letters are produced.
            String ScreenCombination = GetScreenCombinationString(nextState).Substring(0, 2);

            String relaunchStyle = null;
            
            // Example: landscape then portrait gives "LP" and "L_Screen2_SL_LP"; any pair not
            // listed, such as "LL", uses "L_Screen2_DEFAULT_LL".
            switch(ScreenCombination)
            {
                case "LP":
                    relaunchStyle = "L_Screen2_SL_LP";
                    break;

                case "PL":
                    relaunchStyle = "L_Screen2_LS_PL";
                    break;

                case "PP":
                    relaunchStyle = "L_Screen2_DEFAULT_PP";
                    break;

                default:
                    relaunchStyle = "L_Screen2_DEFAULT_LL";
                    break;
            }

            MVLayoutStyleJson mvLayoutJson = MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle(relaunchStyle);
            
            // On a portrait device the chosen style is replaced by its Device_Rotate counterpart
            // from GetNextLayout.
            if(nextState.GetDeviceRotationType() == DeviceRotationType.Portrait)
            {
                MVLayoutFactory.LayoutDataManager.GetNextLayout(relaunchStyle, LayoutChangeAction.Device_Rotate, out mvLayoutJson);
            }

            MVState returnState = new MVState(mvLayoutJson);

            FSLogger.Error(ScreenCombination + " : " + returnState.ToString());

            return returnState;
        }

        String GetScreenCombinationString(MVState nextState)
        {
            String combinationString = "";

            // Builds one letter per screen, "P" for a portrait screen and "L" otherwise, walking
            // positions from MVScreenPosition_1 while the enum's integer value is at most
            // GetScreenCount().
            for(MVScreenPosition position = MVScreenPosition.MVScreenPosition_1; (int)position <= nextState.GetScreenCount() ; position++)
            {
                combinationString += (nextState.GetScreenRotationType(position) == ScreenRotationType.Portrait) ? "P" : "L";
            }

            FSLogger.Error("combination string : " + combinationString);

            return combinationString;
        }
    }
}
