/*
 * Tracks when the lifestyle home category is on screen and reports enter and leave KPI events for
 * it. It combines three inputs: the current-category vconf key, the home-visible config integer
 * and power state changes. HomeCurrentPageChangedCallback, OnChange and OnPowerChange share
 * currentShowCategoryId, homeShowState and currentPWState. An enter KPI stamps
 * lifestyleWakeUpTime, and the matching out KPI reports the seconds since that stamp. While power
 * is not On, the two UI callbacks only record state and send no KPIs. On ambient-lite products,
 * leaving the lifestyle category arms a timer whose OnTimer wakes the art app for a server sync,
 * unless the user is back on that category by then.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.KPI;
using Tizen.TV.Service.LifestyleHome;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class LifestyleLifeCycle : Singleton<LifestyleLifeCycle>, IConfigIntListener, FSPowerManager.IListener, ITimer
    {
        private const string LifestyleHomeId = "d/art.category";
        /// <summary>
        /// Last category id seen from the vconf key; it starts empty, so the first lifestyle
        /// category event counts as an enter.
        /// </summary>
        private string currentShowCategoryId = "";
        /// <summary>
        /// Set by SendHomeEnterKPI and read by SendHomeOutKPI to compute how long the lifestyle
        /// home was displayed.
        /// </summary>
        private DateTime lifestyleWakeUpTime;
        private FSPowerManager powerManager;
        private CSTimer servesyncTimer;
        private bool homeShowState;
        /// <summary>
        /// Set once the FrameTV cold-boot terms check has run, so that check runs at most once per
        /// instance.
        /// </summary>
        private bool frameTermsCheckTag;
        /// <summary>
        /// True after the lifestyle category was shown, so the next switch to another category arms
        /// the server sync timer.
        /// </summary>
        private bool homeArtPageFocus;
        /// <summary>
        /// Interval handed to GetTimer when the server sync timer is first created.
        /// </summary>
        private const int WaitingTimeOfAmbientServerSynchronization = 300000;
        /// <summary>
        /// Starts as On; OnPowerChange replaces it, and both UI callbacks skip KPI work while it
        /// holds any other state.
        /// </summary>
        private FSPowerManager.State currentPWState = FSPowerManager.State.FS_POWER_MANAGER_STATE_ON;

        /// <summary>
        /// Private because the instance comes from Singleton; registers for home-visible config
        /// changes and current-category key changes, and listens for power changes.
        /// </summary>
        private LifestyleLifeCycle()
        {
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.CONFIG_INT_HOME_VISIBLE, this);
            Vconf.NotifyKeyChanged(CommonVconfKeys.HOME_CURRENT_CATEGORY, HomeCurrentPageChangedCallback, IntPtr.Zero);
            powerManager = new FSPowerManager();
            powerManager.SetListener(this);
        }

        /// <summary>
        /// Stamps the start time before dispatching: FrameTV goes to the frame KPI manager and
        /// every other lifestyle type goes to the ambient one.
        /// </summary>
        private void SendHomeEnterKPI()
        {
            lifestyleWakeUpTime = DateTime.Now;
            if (Singleton<ProductUtil>.GetInstance().LifeStyleType == LifestyleHome.Util.LifeStyleTypes.FrameTV)
            {
                Singleton<LifestyleFrameKPIManager>.GetInstance().SendArtEnterHomeKPIData();
            }
            else
            {
                LifestyleAmbientKPIManager.SendAmbientEnterHomeKPIData();
            }
        }

        /// <summary>
        /// Duration is rounded up to whole seconds; for example, 12.3 seconds after the enter stamp
        /// reports 13.
        /// </summary>
        private void SendHomeOutKPI()
        {
            double displayTime = Math.Ceiling((DateTime.Now - lifestyleWakeUpTime).TotalSeconds);
            if (Singleton<ProductUtil>.GetInstance().LifeStyleType == LifestyleHome.Util.LifeStyleTypes.FrameTV)
            {
                Singleton<LifestyleFrameKPIManager>.GetInstance().SendArtHomeOutKPIData(displayTime);
            }
            else
            {
                LifestyleAmbientKPIManager.SendAmbientHomeOutKPIData(displayTime);
            }
        }

        private void HomeCurrentPageChangedCallback(IntPtr node, IntPtr userData)
        {
            // Reads the new category string from the native key node passed by vconf.
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            var categoryId = Vconf.KeynodeGetStr(ref keyNode);

            // Server sync timer handling runs before the power check below, so it applies in any
            // power state.
            if (categoryId != LifestyleHomeId)
            {
                CommonUtil.PreviousPage = categoryId;
                // Only a move away from the lifestyle category arms the timer; switching between
                // other categories leaves it untouched.
                if (homeArtPageFocus == true)
                {
                    StartServersync();
                    homeArtPageFocus = false;
                }
            }
            else
            {
                CancelServerSync();
                homeArtPageFocus = true;
            }
            // When power is not On, the category is still recorded, so the first event after power
            // returns compares against it, but no KPI is sent.
            if (currentPWState != FSPowerManager.State.FS_POWER_MANAGER_STATE_ON)
            {
                FSLogger.ErrorC("HomeCurrentPageChangedCallback TV was not On state, ignore Current Page change event!");
                currentShowCategoryId = categoryId;
                return;
            }

            FSLogger.ErrorC("HomeCurrentPageChangedCallback >> Show Category : %s1", categoryId);

            // Enter case: the lifestyle category is now shown and was not before; a repeated event
            // for the same category falls to the last branch and sends nothing.
            if (categoryId == LifestyleHomeId && currentShowCategoryId != LifestyleHomeId)
            {
                currentShowCategoryId = categoryId;
                SendHomeEnterKPI();

                // For FrameTV after a cold boot entered through the return key, the default
                // disclaimer check runs once; the flag is set only on that path, so other entrance
                // types leave it open.
                if (!frameTermsCheckTag && Singleton<ProductUtil>.GetInstance().LifeStyleType == LifestyleHome.Util.LifeStyleTypes.FrameTV)
                {
                    if (CommonUtil.HomeEntranceType == HomeEntranceTypes.ReturnKeyArtAppColdBoot)
                    {
                        FSLogger.ErrorC("FrameTV Cold Start Exception T&C");
                        frameTermsCheckTag = true;
                        MessageBoxGUIUtil.CheckDefaultDisclaimerAgree();
                    }
                }
            }
            else if (categoryId != LifestyleHomeId && currentShowCategoryId == LifestyleHomeId)
            {
                // Leave case: moving from lifestyle to another category sends the out KPI with the
                // elapsed time.
                currentShowCategoryId = categoryId;
                SendHomeOutKPI();
            }
            else
            {
                currentShowCategoryId = categoryId;
            }
        }


        /// <summary>
        /// Each call runs Stop then Start, so repeated leaves push the sync out by a full interval;
        /// the timer is created on first use and then kept. Does nothing without ambient-lite
        /// support.
        /// </summary>
        private void StartServersync()
        {
            if (Singleton<ProductUtil>.GetInstance().IsAmbientLiteSupport)
            {
                if (servesyncTimer == null)
                {
                    servesyncTimer = BPIFactory.GetInstance()?.GetLibrary()?.GetTimer(WaitingTimeOfAmbientServerSynchronization);
                    servesyncTimer.SetHandler(this);
                }
                servesyncTimer.Stop();
                servesyncTimer.Start();
            }
        }

        private void CancelServerSync()
        {
            if (Singleton<ProductUtil>.GetInstance().IsAmbientLiteSupport)
            {
                servesyncTimer?.Stop();
            }
        }

        /// <summary>
        /// Checks the live category key rather than cached state. If lifestyle is showing again the
        /// sync is skipped; otherwise the art app wake-up is posted through FSEventManager. Returns
        /// false on both paths.
        /// </summary>
        public bool OnTimer()
        {
            if(Vconf.GetString(CommonVconfKeys.HOME_CURRENT_CATEGORY)==LifestyleHomeId)
            {
                FSLogger.ErrorC("Current Category Page was Lifestyle, SKIP this server sync request!");
            }
            else
            {
                FSEventManager.Send<FSEventManager.Object>(x =>
                {
                    FSLogger.ErrorC("Lifestyle  WakeUp ArtApp to ServerSync!");
                    Singleton<DeepLinkControl>.GetInstance().WakeUpArtApp("languageChanged", "true");
                });

            }
            return false;
        }

        /// <summary>
        /// The key argument is not checked; the constructor registers this listener only for the
        /// home-visible key, where 1 means shown and any other value means hidden.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            if (currentPWState != FSPowerManager.State.FS_POWER_MANAGER_STATE_ON)
            {
                FSLogger.ErrorC("HomeCurrentPageChangedCallback TV was not On state, ignore HOme state change event!");
                homeShowState = (changedValue == 1);
                return;
            }

            FSLogger.ErrorC("HomeCurrentPageChangedCallback >> Home Show State : %s1", changedValue == 1 ? "SHOW" : "HIDE");

            // Show and hide produce KPIs only when the tracked category is lifestyle; the category
            // callback covers switches made while home stays visible.
            if (changedValue == 1)
            {
                if (currentShowCategoryId == LifestyleHomeId)
                {
                    SendHomeEnterKPI();
                }
                homeShowState = true;
            }
            else
            {
                // The frame KPI group tag is reset on every hide, whatever the category or
                // lifestyle type.
                Singleton<LifestyleFrameKPIManager>.GetInstance().ResetPreviousGroupTag();
                if (currentShowCategoryId == LifestyleHomeId)
                {
                    SendHomeOutKPI();
                }
                homeShowState = false;
            }
        }

        /// <summary>
        /// Sends the out KPI when leaving On while lifestyle is showing and home is visible. The
        /// new state is stored only after that check, and no enter KPI is sent here.
        /// </summary>
        public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            FSLogger.ErrorC("HomeCurrentPageChangedCallback >> OnPowerChange current : %s1   previous : %s2", FSLogger.GetEnumName(current), FSLogger.GetEnumName(previous));
            /* when the state goes suspend state & home is closed we can't send home out KPI 
             * so we report it when the screen moves off from on. 
             * */
            if (previous == FSPowerManager.State.FS_POWER_MANAGER_STATE_ON &&
                currentShowCategoryId == LifestyleHomeId && homeShowState)
            {
                SendHomeOutKPI();
            }
            currentPWState = current;
        }

        /// <summary>
        /// Returns the state cached by the last OnPowerChange, or On if no change has arrived yet.
        /// </summary>
        public FSPowerManager.State GetPowerState()
        {
            return currentPWState;
        }
    }
}
