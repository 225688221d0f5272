/*
 * Receives commands from the voice app and the onboarding caller over one Tizen message port, and
 * sends commands back over the same port. Init creates the local port, attaches the handler and
 * starts listening. Every message is a bundle with a command key and a data key. The handler
 * checks the sender's app id, then dispatches on the command: it stores terms, registration or SSO
 * data, copies onboarding step values into ProgramControl and starts the page controller, or
 * exits. Both send methods need Init to have assigned the port, and Release must come after them.
 * Failures are logged, not rethrown.
 */
using System;
using Tizen.Applications;
using com.quavilor.tv.VoiceInstant.Common;

namespace com.quavilor.tv.VoiceInstant.Control
{
    internal class MessagePortControl
    {
        private Tizen.Applications.Messages.MessagePort messagePort;

        #region singleTon Instance
        //Get Instance
        public static MessagePortControl Instance
        {
            get { return _MessagePortManager; }
        }
        /// <summary>
        /// Created by the static initializer, so Instance never returns null, but the port inside
        /// stays null until Init assigns it.
        /// </summary>
        private static readonly MessagePortControl _MessagePortManager = new MessagePortControl();
        #endregion


        #region Message Port 내부모듈
        public void Init()
        {
            try
            {
                //프로바이더에 어플이름, 수신할 포트명 변경시 수정필요
                this.messagePort = new Tizen.Applications.Messages.MessagePort("voice-instant-api", false);
                // The handler is attached before Listen, so the first incoming message already has
                // a receiver.
                messagePort.MessageReceived += MessagePort_MessageReceived;
                VoiceInstantLogger.E("Listen");
                messagePort.Listen();
            }
            catch (Exception exception)
            {
                // Errors are only logged, so the app keeps running even when the port is not
                // listening.
                VoiceInstantLogger.E("message port listen failed " + exception.Message);
            }
        }

        public void Release()
        {
            // Listening stops before the port is disposed, and both calls use the port that Init
            // assigned.
            messagePort.StopListening();
            messagePort.Dispose();
        }

        /// <summary>
        /// Both directions use these two keys: a bundle carries the command under one and its
        /// payload under the other, even when the payload is empty.
        /// </summary>
        const string MSG_CMD = "command";
        const string MSG_RESPONSE = "data";

        private void MessagePort_MessageReceived(object sender, Tizen.Applications.Messages.MessageReceivedEventArgs e)
        {
            VoiceInstantLogger.E("MessageReceived");
            if (e.Message == null)
            {
                VoiceInstantLogger.E("Message is null");
                return;
            }

            // Remote may be null, in which case the null-conditional gives null and the empty
            // check rejects the message; only the voice app id and the onboarding caller id pass.
            string _senderAppId = e.Remote?.AppId;
            if (string.IsNullOrEmpty(_senderAppId) ||
                (_senderAppId != "org.tizen.voice-app" && _senderAppId != Common.CommonFunc.OnboardingCallerApplicationId))
            {
                VoiceInstantLogger.E("Message from unknown sender");
                return;
            }

            try
            {
                // A message missing either key is dropped without a log, so even commands that
                // ignore the payload must send the data key.
                if (e.Message.TryGetItem(MSG_CMD, out string _cmd) == false)
                    return;

                if (e.Message.TryGetItem(MSG_RESPONSE, out string _data) == false)
                    return;

                VoiceInstantLogger.E("command : " + _cmd );
                VoiceInstantLogger.E("result : " + _data );

                //"Multiple Message I/F" 참고
                if ( _cmd == "IsFetchedBixbyTerms" && _data =="ok")
                {
                    // Reached only when the data is exactly ok; the same command with any other
                    // data fails every later test and ends at the invalid-command log.
                    VoiceInstantLogger.E("FetchedBixbyTerms ok.");

                    TermsUtil.SetFetchedBixbyTermsFlag(true);

                }
                else if ( _cmd == "GetOnboardingTerms" )
                {
                    VoiceInstantLogger.E("GetOnboardingTerms ok.");

                    // Onboarding terms and revised terms are handled the same way: the payload is
                    // stored first, and only then is the receive flag raised.
                    TermsUtil.SetBixbyTerms(_data);

                    //if회선 : bixby약관 받는 flag 설정(이 flag를 설정한 후에 앱다운로드 하는 로직)
                    TermsUtil.IsReceiveBixbyTerms = true;
                }
                else if (_cmd == "GetRevisedTerms")
                {
                    VoiceInstantLogger.E("GetRevisedTerms ok.");

                    TermsUtil.SetBixbyTerms(_data);

                    //if회선 : bixby약관 받는 flag 설정(이 flag를 설정한 후에 앱다운로드 하는 로직)
                    TermsUtil.IsReceiveBixbyTerms = true;
                }
                else if (_cmd == "BixbyRegistration")
                {
                    VoiceInstantLogger.E("BixbyRegistration receive.");

                    // The registration payload is stored before its flag is set, for the same
                    // ordering reason as the terms.
                    TermsUtil.SetBixbyRegistration(_data);
                    TermsUtil.SetReceiveBixbyRegistrationFlag(true);
                }
                else if (_cmd == "GetSSOInformation")
                {
                    VoiceInstantLogger.E("GetSSOInformation ok.");
                    // The payload is JSON parsed by SSOControl, and a parse failure throws into
                    // the catch below, where it is only logged.
                    SSOControl.SetSSOInformation(_data);


                }
                else if (_cmd == "SingleAlexa" || _cmd == "SetupLater" )
                {
                    // All four step fields are required, and a missing one drops the message
                    // before any shared state changes.
                    if ( e.Message.TryGetItem("totalstep", out string _totalStep ) == false )
                        return;

                    if (e.Message.TryGetItem("currentstep", out string _currentStep) == false)
                        return;

                    if (e.Message.TryGetItem("userlogin", out string _userLogin) == false)
                        return;

                    if (e.Message.TryGetItem("wizardtype", out string _wizardType) == false)
                        return;


                    // The language field is required only when this VConf check is true; if it is
                    // then missing, the message is dropped before the step values are stored.
                    if (VConfKeyControl.IsVAAlexa())
                    {
                        if (e.Message.TryGetItem("alexaLanguage", out string _alexaLang) == false)
                            return;

                        VoiceInstantLogger.E("alexaLanguage : " + _alexaLang);

                        ProgramControl.AlexaLanguageOfOnboardingUG = _alexaLang;
                    }


                    VoiceInstantLogger.E("totalstep : " + _totalStep + " currentstep: " + _currentStep + " userlogin: " + _userLogin + " wizardtype: " + _wizardType);
                    ProgramControl.TotalStepOfOnboardingUG = _totalStep;
                    ProgramControl.CurrentStepOfOnboardingUG = _currentStep;
                    // Only the exact lowercase string true gives true; True or TRUE give false.
                    ProgramControl.UserLoginOfOnboardingUG = _userLogin.Equals("true") ? true : false;
                    ProgramControl.WizardtTypeOfOnboardingUG = _wizardType;

                    // The data field carries the page direction, and any value other than the two
                    // move strings leaves PAGE_MOVE_NONE; for example, PAGE_MOVE_PREVIOUS gives
                    // PAGE_MOVE_PREVIOUS.
                    Onboarding.EPAGE_MOVE_DIRECTION _direction = Onboarding.EPAGE_MOVE_DIRECTION.PAGE_MOVE_NONE;

                    if (_data.Equals("PAGE_MOVE_NEXT"))
                        _direction = Onboarding.EPAGE_MOVE_DIRECTION.PAGE_MOVE_NEXT;
                    else if (_data.Equals("PAGE_MOVE_PREVIOUS"))
                        _direction = Onboarding.EPAGE_MOVE_DIRECTION.PAGE_MOVE_PREVIOUS;

                    // Runs last, so the page controller sees every step value set above; it also
                    // receives the command name.
                    Onboarding.PageController.Instance.Initialize(_cmd, _direction);
                }
                else if (_cmd == "ExitApp")
                {
                    ProgramControl.ExitProgram();
                }
                else
                {
                    VoiceInstantLogger.E("Not valid command");
                }
            }
            catch ( Exception ex )
            {
                // Any exception from the branches ends here, and state that was set before the
                // throw stays changed.
                VoiceInstantLogger.E("error:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns false only when Send throws; true means the call returned, not that the voice
        /// app handled the message.
        /// </summary>
        public bool SendMsgToVoiceApp(string command, string data = "")
        {
            using (Tizen.Applications.Bundle _bundle = new Tizen.Applications.Bundle())
            {
                _bundle.AddItem(MSG_CMD, command);
                _bundle.AddItem(MSG_RESPONSE, data);

                try
                {
                    VoiceInstantLogger.E("send " + command);
                    // The listening port is used as the local sender, so the receiver sees this
                    // app as the remote; a null port throws inside the try and is turned into
                    // false.
                    messagePort.Send(_bundle, "org.tizen.voice-app", "voice-app-api");
                }
                catch (System.Exception ex)
                {
                    VoiceInstantLogger.E(ex.Message);
                    return false;
                }
            }
            return true;
        }

        //Onboarding UG로 메세지를 송신
        public void SendMsgToOnboarding(string command, string data="")
        {
            using (Tizen.Applications.Bundle _bundle = new Tizen.Applications.Bundle() )
            {
                _bundle.AddItem(MSG_CMD, command);
                _bundle.AddItem(MSG_RESPONSE, data);

                try
                {
                    VoiceInstantLogger.E("send " + command);
                    // Unlike SendMsgToVoiceApp, a failure here is only logged and the caller gets
                    // no result.
                    messagePort.Send(_bundle, Common.CommonFunc.OnboardingCallerApplicationId, "voice-onboarding-api");
                }
                catch ( System.Exception ex )
                {
                    VoiceInstantLogger.E(ex.Message);
                }
            }

        }
        #endregion
    }
}
