/*
 * Public entry points that resolve an activity ID to a WizardActivity and forward lifecycle calls
 * to it. Instance looks the ID up in the shared wvm map while holding its lock, then invokes the
 * stored fork delegate after the lock is released. Every lifecycle method goes through Instance
 * again, so each call invokes the fork once more, and what it returns decides which activity
 * object receives the call.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Wizard.Api;


namespace Tizen.TV.Service.Wizard.Core
{
    sealed partial class WizardActivityManager : Singleton<WizardActivityManager>
    {
        /// <summary>
        /// Returns null for an empty ID, an unregistered ID, or a null fork; an exception thrown by
        /// the fork is logged and also gives null.
        /// </summary>
        public WizardActivity Instance(string activityId)
        {
            using (new CheckTime("ActivityID:" + activityId))
            {
                WizardActivity wa = null;
                if (string.IsNullOrEmpty(activityId))
                {
                    FSLogger.Debug("ActivityID is Null");
                    return wa;
                }

                try
                {
                    DelegateFork fork = null;
                    lock (wvm.hashs)
                    {
                        if (!wvm.hashs.ContainsKey(activityId))
                        {
                            FSLogger.Debug("Can't find the key Extension activity:"
                                    + activityId + ", CNT:"
                                    + wvm.hashs.Count);
                            return null;
                        }

                        fork = wvm.Data(activityId);
                        if (fork == null)
                        {
                            FSLogger.Debug("Can't find the key Activity ID ");
                            return null;
                        }
                    }

                    // The fork runs outside the lock, so building an activity does not block other
                    // lookups or plugin merges on wvm.hashs.
                    wa = fork();
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }

                return wa;
            }
        }


        /// <summary>
        /// Only checks that the ID is registered; unlike Instance it never invokes the fork, so no
        /// activity gets built.
        /// </summary>
        public bool Verification(string activityId)
        {
            if (string.IsNullOrEmpty(activityId))
            {
                FSLogger.Debug("Can't find the key, classId is null");
                return false;
            }

            using (new CheckTime("Verify ViewPlugin"))
            {
                try
                {
                    lock (wvm.hashs)
                    {
                        if (!wvm.hashs.ContainsKey(activityId))
                        {
                            FSLogger.Debug("Can't find the key Extension class:"
                                    + activityId + ", CNT:"
                                    + wvm.hashs.Count);
                            return false;
                        }

                        return true;
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }

                return false;
            }
        }

        /// <summary>
        /// Passes the parent layer into OnCreate and returns that same object; null means the ID
        /// could not be resolved.
        /// </summary>
        public WizardActivity Create(string activityID, Tizen.NUI.Layer parentlayer)
        {
            using (new CheckTime("Create"))
            {
                WizardActivity wa = WizardActivityManager.GetInstance().Instance(activityID);
                if (wa != null)
                {
                    FSLogger.Debug("wizardActivity != null");
                    wa.OnCreate(parentlayer);
                    return wa;
                }
                else
                {
                    FSLogger.Error("wizardActivity is null");
                }

                return null;
            }
        }

        public void Destroy(string activityID)
        {
            using (new CheckTime("Destroy " + activityID))
            {
                WizardActivity wa = WizardActivityManager.GetInstance().Instance(activityID);
                if (wa != null)
                {
                    FSLogger.Debug("wizardActivity != null");
                    wa?.OnDestory();
                }
                else
                {
                    FSLogger.Error("wizardActivity is null");
                }
            }
        }


        /// <summary>
        /// An unresolved ID is silently ignored here, as in Pause and Resume, whereas Create and
        /// Destroy log it.
        /// </summary>
        public void AppControlReceived(string activityID, AppControlReceivedEventArgs e)
        {
            using (new CheckTime("OnAppControlReceived " + activityID))
            {
                WizardActivity wa = WizardActivityManager.GetInstance().Instance(activityID);
                if (wa == null)
                {
                    return;
                }
                wa?.OnAppControlReceived(e);
            }

        }

        public void Pause(string activityID)
        {
            using (new CheckTime("OnPause " + activityID))
            {
                WizardActivity wa = WizardActivityManager.GetInstance().Instance(activityID);
                if (wa == null)
                {
                    return;
                }
                wa?.OnPause();
            }

        }

        public void Resume(string activityID)
        {
            using (new CheckTime("OnResume " + activityID))
            {
                WizardActivity wa = WizardActivityManager.GetInstance().Instance(activityID);
                if (wa == null)
                {
                    return;
                }
                wa?.OnResume();
            }

        }

        /// <summary>
        /// Returns false and leaves reply unchanged when the activity cannot be resolved; otherwise
        /// the activity's own result and reply are passed back.
        /// </summary>
        public bool MessageReceived(string activityID, string from, string message, ref string reply)
        {
            bool result = false;
            using (new CheckTime("OnMessageReceived " + activityID))
            {
                WizardActivity wa = WizardActivityManager.GetInstance().Instance(activityID);
                if (wa != null)
                {
                    result = wa.OnMessageReceived(from, message, ref reply);
                }
            }
            return result;
        }
    }
}
