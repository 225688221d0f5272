/*
 * Picks and launches a voice-assistant screen when the action is invoked, based on TV settings and
 * account state. Invoke runs LaunchBixbyVoice, which returns early if another voice assistant is
 * the default. Otherwise it reads the onboarding state from vconf, the SSO login status and a
 * China AI-service feature flag, and sends an AppControl request to one of several apps. In the
 * one case that is onboarded-no but logged-in, it first asks SSO for user info asynchronously.
 * OnBixbyVoiceCallback then sends an onboarding request that carries the user's name and ID.
 */
using RendaVan.Common;
using ZenlaLix.Common;
using MimeVex.Utility;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;
using Newtonsoft.Json.Linq;

namespace MimeVex.STComponent.ViewModels.Action
{
    /// <summary>
    /// launch Bixby Voice\n
    /// OnBoarded : O -> Bixby voice home\n
    /// OnBoarded : X -> Bixby voice onboarding popup\n
    /// </summary>
    internal class ActionLaunchBixbyVoice : IViewModelAction
    {
        /// <summary>
        /// Static, so every instance shares one sequence; the Interlocked increment gives each
        /// pending user-info request its own key.
        /// </summary>
        private static int counter = 0;
        /// <summary>
        /// Keeps each pending user-info callback handle under its key until the callback runs,
        /// which then disposes the entry and removes it.
        /// </summary>
        private readonly ConcurrentDictionary<int, NativeCallbackHandle<Sso.GetUserJsonInfoCallback>> launchBixbyCallbacks
            = new ConcurrentDictionary<int, NativeCallbackHandle<Sso.GetUserJsonInfoCallback>>();

        /// <summary>
        /// Perform the action
        /// </summary>
        public void Invoke()
        {
            // Any exception from the launch path is only logged, so invoking the action never
            // throws to its caller.
            try
            {
                LaunchBixbyVoice();
            }
            catch (Exception e)
            {
                Logger.Error("Failed to launch bixby voice: " + e.Message);
            }
        }

        /// <summary>
        /// Check whether Bixby is onboarded as the default voice assistant
        /// </summary>
        private bool IsBixbyOnboard()
        {
            try
            {
                string assistantAppid = Vconf.GetString("db/multi-assistant/default_assistant_appid");
                bool bActive = false;
                // A nonzero return means the flag could not be read, and that counts as not
                // onboarded.
                if (Vconf.GetBool("db/voice-app/activate_first_time", out bActive) != 0)
                {
                    return false;
                }

                Logger.Debug(string.Format("# assistantAppid[{0}] bActive[{1}]", assistantAppid, bActive));

                // Bixby counts as onboarded only when the first-time flag is false and the default
                // assistant is org.tizen.voice-app. For example, a flag of true with that app
                // gives false.
                if (!bActive && Equals(assistantAppid, "org.tizen.voice-app"))
                {
                    return true;
                }

                Logger.Debug("Bixby is not onBoarded");
                return false;
            }
            catch
            {
                // Any vconf exception here is treated as not onboarded.
                return false;
            }
        }

        /// <summary>
        /// to launch Bixby voice\n
        /// </summary>
        private void LaunchBixbyVoice()
        {
            bool bixbyOnboard = IsBixbyOnboard();
            bool ssoLogined = false;
            try
            {
                string assistantAppid = Vconf.GetString("db/multi-assistant/default_assistant_appid");
                // With any of these three apps as the default, nothing is launched. If the read
                // throws, the error is logged and the code goes on as if Bixby were the default.
                if (assistantAppid == "com.quavilor.tv.google-assistant"
                    || assistantAppid == "com.quavilor.tv.alexa-client"
                    || assistantAppid == "com.quavilor.tv.tencent-voice-client")
                {
                    Logger.Info("Default VA is not Bixby");
                    return;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }

            try
            {
                // If the status query throws, ssoLogined stays false and the not-logged-in
                // branches are used.
                ssoLogined = Sso.GetLoginStatus() == (int)Sso.SsoLoginStatus.SsoLogin;
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }

            bool isAis;
            // If the feature key is missing, isAis is set to false and the non-AIS path is taken.
            if (!Information.TryGetValue("com.quavilor/featureconf/cn_ai_service_supported", out isAis))
            {
                isAis = false;
            }

            if (!isAis)
            {
                // The four onboarded/logged-in combinations each choose a target. Both
                // not-logged-in cases send the same onboarding popup request to voice-instant-app.
                if (bixbyOnboard && ssoLogined)
                {
                    Logger.Debug("OnBoarded && SSO_LOGEDIN");

                    AppControl appControl = new AppControl();
                    appControl.ExtraData.Add("hint_page", "viv.smartThingsVIHApp");
                    appControl.ApplicationId = "com.quavilor.tv.mybixby";
                    CommonUtility.SendAppControlRequest(appControl);
                }
                else if (bixbyOnboard && !ssoLogined)
                {
                    Logger.Debug("OnBoarded && SSO_NOT_LOGIN");

                    AppControl appControl = new AppControl();
                    appControl.ExtraData.Add("show_popup", "VoiceAssistantSetupBixbyOnboarding");
                    appControl.ApplicationId = "com.quavilor.tv.voice-instant-app";
                    CommonUtility.SendAppControlRequest(appControl);
                }
                else if (!bixbyOnboard && ssoLogined)
                {
                    // The key is taken before registering, so the callback can find and clean up
                    // its own dictionary entry.
                    var newId = System.Threading.Interlocked.Increment(ref counter);
                    Logger.Debug($"NOT OnBoarded && SSO_LOGEDIN with key: {newId}");

                    // The native call gets the handle and newId as user data. If it does not
                    // report SsoErrorNone, RegisterBy gets null instead of the handle.
                    launchBixbyCallbacks[newId] = NativeCallback<Sso.GetUserJsonInfoCallback>
                        .RegisterBy(handle =>
                        {
                            if (Sso.GetUserJsonInfo(handle, newId) == SsoErrorCode.SsoErrorNone)
                            {
                                return handle;
                            }

                            return null;
                        })
                        .Subscribe((id, result, responseData) =>
                        {
                            // The id passed back is the newId given to GetUserJsonInfo, cast back
                            // to int to find the entry.
                            var key = (int)id;
                            Logger.Debug($"GetUserJsonInfoCallback is called with : {key}");
                            try
                            {
                                // Parse or launch failures are caught here so that the handle
                                // cleanup below still runs.
                                OnBixbyVoiceCallback(responseData);
                            }
                            catch (Exception e)
                            {
                                Logger.Error($"Failed to handle user info (result: {result}): " + e.Message);
                            }
                            if (launchBixbyCallbacks.ContainsKey(key))
                            {
                                // The handle is disposed and then its entry removed, so each
                                // request's handle is released once its response has been handled.
                                launchBixbyCallbacks[key]?.Dispose();
                                launchBixbyCallbacks.Remove(key, out _);
                            }
                        });
                }
                else if (!bixbyOnboard && !ssoLogined)
                {
                    Logger.Debug("NOT OnBoarded && SSO_NOT_LOGIN");

                    AppControl appControl = new AppControl();
                    appControl.ExtraData.Add("show_popup", "VoiceAssistantSetupBixbyOnboarding");
                    appControl.ApplicationId = "com.quavilor.tv.voice-instant-app";
                    CommonUtility.SendAppControlRequest(appControl);
                }
            }
            else
            {
                // The AIS path ignores onboarding and login. A true first-time flag opens the
                // onboarding popup, and false opens the smartthings page of the cnvoice app.
                bool activateFirstTime = false;
                Vconf.GetBool("db/voice-app/activate_first_time", out activateFirstTime);
                if (activateFirstTime)
                {
                    AppControl appControl = new AppControl();
                    appControl.ExtraData.Add("show_popup", "VoiceAssistantSetupBixbyOnboarding");
                    appControl.ApplicationId = "com.quavilor.tv.voice-instant-app";
                    CommonUtility.SendAppControlRequest(appControl);
                }
                else
                {
                    AppControl appControl = new AppControl();
                    appControl.ExtraData.Add("target_page", "smartthings");
                    appControl.ApplicationId = "com.quavilor.tv.cnvoice";
                    CommonUtility.SendAppControlRequest(appControl);
                }
            }
        }

        /// <summary>
        /// request Bixby Voice with login info
        /// </summary>
        private void OnBixbyVoiceCallback(string response)
        {
            // Malformed JSON makes Parse throw, and the callback's catch in LaunchBixbyVoice logs
            // it.
            JObject jsonObject = JObject.Parse(response);

            string firstName = string.Empty;
            string lastName = string.Empty;
            string userID = string.Empty;

            if (jsonObject.ContainsKey("first_name"))
            {
                // Casting a JSON null to string gives null, which is why the log line below guards
                // each value with ??.
                firstName = (string)jsonObject["first_name"];
            }

            if (jsonObject.ContainsKey("last_name"))
            {
                lastName = (string)jsonObject["last_name"];
            }

            if (jsonObject.ContainsKey("user_id"))
            {
                userID = (string)jsonObject["user_id"];
            }

            Logger.Debug("firstName [" + (firstName ?? string.Empty) + "]  lastName [" + (lastName ?? string.Empty) + "]  userID [" + (userID ?? string.Empty) + "]");

            // The first name is preferred, and the last name is used when it is null or empty. For
            // example, first "" and last "X" gives "X"; if both are missing the result is "".
            var name = firstName.IsNullOrEmpty() ? lastName : firstName;
            if (name == null)
            {
                name = string.Empty;
            }

            string userName = name;
            // No launch happens unless both a name and a user ID were found.
            if (userName.IsNullOrEmpty() || userID.IsNullOrEmpty())
            {
                Logger.Error("failed to launch bixby: name[" + (userName ?? "null") + "] id[" + (userID ?? "null") + "]");
                return;
            }

            AppControl appControl = new AppControl();
            // Same onboarding popup as the other branches, plus the user's name, ID and a
            // UserLogin flag of "true".
            appControl.ExtraData.Add("show_popup", "VoiceAssistantSetupBixbyOnboarding");
            appControl.ExtraData.Add("UserName", userName);
            appControl.ExtraData.Add("UserID", userID);
            appControl.ExtraData.Add("UserLogin", "true");
            appControl.ApplicationId = "com.quavilor.tv.voice-instant-app";
            CommonUtility.SendAppControlRequest(appControl);
        }
    }
}
