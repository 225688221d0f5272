using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class VoiceTests
    {
        const string VoiceInstant = "appid=com.quavilor.tv.voice-instant-app";
        const string Terms = "data=\"{UserTerms:[{order:1,title:'Voice service terms',type:'TNC',isOptional:'false',isAgreed:'false'},{order:2,title:'Voice recordings',type:'PN',isOptional:'true',isAgreed:'false'}]}\"";

        /// <summary>Alexa set-up from the onboarding app: the sign-in page asks the Alexa client for a code; Back on the first page hands back to the onboarding app.</summary>
        [Fact]
        public void OnboardingShowsTheSignInPageAndGoesBackToTheOnboardingApp()
        {
            var run = Run.Start("073", new[] { "show_onboarding=SingleAlexa" },
                new[] { VoiceInstant, "caller=org.tizen.voice-onboarding", "db/multi-assistant/default_assistant_appid=com.quavilor.tv.alexa-client" },
                "wait 300\ndump\nkey XF86Back\nuntil command=GotoPrevPage\n");

            Assert.Contains("launch: com.quavilor.tv.alexa-client http://tizen.org/appcontrol/operation/default StartOOBELogin=com.quavilor.tv.voice-instant-app", run.Out);
            Assert.Contains("text=\"TV_SID_ASSISTANT_CAAPR_SET_UP_ALEXA\"", run.Out);
            Assert.Contains("message: org.tizen.voice-onboarding/voice-onboarding-api command=GotoPrevPage", run.Out);
        }

        /// <summary>Set-up later in the first-time set-up wizard (Alexa chosen): the page shows with the wizard's buttons, and Next sends the wizard to its next page.</summary>
        [Fact]
        public void SetupLaterInTheWizardGoesToTheNextPage()
        {
            var run = Run.Start("073", new[] { "show_onboarding=SetupLater" },
                new[] { VoiceInstant, "caller=org.tizen.wizard", "db/multi-assistant/default_assistant_appid=com.quavilor.tv.alexa-client",
                    "vapolicy.1=ALEXA com.quavilor.tv.alexa-client en_US en_US" },
                // Once the assistant policy is in, the page fills its text and focuses Next.
                "until VAPolicyList size is:1\nkey Return\nuntil command=GotoNextPage\n");

            Assert.Contains("message: org.tizen.wizard/voice-onboarding-api command=ShowPrevNextButton", run.Out);
            Assert.Contains("message: org.tizen.wizard/voice-onboarding-api command=GotoNextPage", run.Out);
        }

        /// <summary>Bixby set-up: Smart Hub terms not agreed bring the nudge popup (and the app ends); agreed terms open the Bixby onboarding page.</summary>
        [Fact]
        public void BixbySetupNudgesForTermsElseStartsOnboarding()
        {
            string[] settings = { VoiceInstant, "caller=org.tizen.voice-app", "app.org.tizen.alert-syspopup.label=Alert", "package.org.tizen.alert-syspopup.version=0.2.2",
                "db/multi-assistant/default_assistant_appid=org.tizen.voice-app" };
            var nudge = Run.Start("073", new[] { "show_onboarding=VoiceAssistantSetupBixbyOnboarding" }, settings, "dump\n");
            var onboarding = Run.Start("073", new[] { "show_onboarding=VoiceAssistantSetupBixbyOnboarding" },
                new[] { "terms.tnc=1", "terms.pp=1", "sso.login=1", "network.type=Ethernet" }.Concat(settings).ToArray(), "wait 300\ndump\n");

            Assert.Contains("launch: org.tizen.alert-syspopup http://tizen.org/appcontrol/operation/default type=nudge app_name=com.quavilor.tv.voice-instant-app", nudge.Out);
            Assert.DoesNotContain("Window size=", nudge.Out);
            Assert.Contains("message: org.tizen.voice-app/voice-app-api command=ProcessFetchTermsForOnBoarding", onboarding.Out);
            Assert.Contains("RootLayout \"PageRootLayout\"", onboarding.Out);
        }

        /// <summary>The terms popup: Continue agrees to the mandatory terms and sends the result to the voice app.</summary>
        [Fact]
        public void TermsPopupSavesTheAgreement()
        {
            var run = Run.Start("073", new string[0], new[] { VoiceInstant, "caller=org.tizen.voice-app" },
                "message voice-instant-api command=GetOnboardingTerms " + Terms + "\n" +
                "appcontrol default show_popup=TermsAgreement UserName=Kim UserID=kim@example.com UserLogin=true\nwait 300\n" +
                "key Return\nuntil command=SetUserAgreementResult\n");

            string result = run.Out.Substring(run.Out.IndexOf("command=SetUserAgreementResult"));
            Assert.Matches("\"title\": \"Voice service terms\",[^}]*\"isAgreed\": true", result);
            Assert.Matches("\"title\": \"Voice recordings\",[^}]*\"isAgreed\": false", result);
        }

        /// <summary>"Set up now" on the Bixby-deleted popup closes the popup and restarts onboarding, its page not covered.</summary>
        [Fact]
        public void SetupNowOnTheBixbyDeletedPopupClosesItAndStartsOnboarding()
        {
            var run = Run.Start("073", new[] { "show_popup=PerAccountBixbyDeleteDone" },
                new[] { VoiceInstant, "caller=org.tizen.voice-app", "terms.tnc=1", "terms.pp=1", "sso.login=1", "network.type=Ethernet" },
                "wait 300\nkey Return\nuntil command=ProcessFetchTermsForOnBoarding\nwait 300\ndump\n");

            string after = run.Out.Substring(run.Out.IndexOf("command=ProcessCompanionState"));
            Assert.Contains("RootLayout \"PageRootLayout\"", after);
            Assert.DoesNotContain("PopupBottom", after);
        }

        /// <summary>The voice app's port: a SingleAlexa message opens the onboarding pages, ExitApp ends the app.</summary>
        [Fact]
        public void ServicePortOpensPagesAndExits()
        {
            var run = Run.Start("073", new string[0], new[] { VoiceInstant, "caller=org.tizen.voice-onboarding", "db/multi-assistant/default_assistant_appid=com.quavilor.tv.alexa-client" },
                "message voice-instant-api command=SingleAlexa data=PAGE_MOVE_NEXT totalstep=5 currentstep=3 userlogin=true wizardtype=OOBE alexaLanguage=en_US\nuntil command=ShowPrevSkipButton\n" +
                "message voice-instant-api command=ExitApp data=\nwait 200\ndump\n");

            Assert.Contains("message: org.tizen.voice-onboarding/voice-onboarding-api command=ShowPrevSkipButton", run.Out);
            Assert.Contains("CancelOOBELogin=com.quavilor.tv.voice-instant-app", run.Out);
            Assert.DoesNotContain("Window size=", run.Out);
        }

        /// <summary>A play request finds the track through the music app's media control, plays it, shows it and skips on the key command.</summary>
        [Fact]
        public void PlayRequestFindsPlaysShowsAndSkips()
        {
            string root = Run.NewRoot();
            File.WriteAllText(Path.Combine(root, "catalogue.json"),
                "{\"YgmIZRmiap.MelOn\": [{\"title\": \"Blue Night\", \"artist\": \"The Harbour Lights\", \"duration\": 215}," +
                " {\"title\": \"Quiet Harbour\", \"artist\": \"The Harbour Lights\"}, {\"title\": \"Morning Run\", \"artist\": \"Velocity\"}]}");
            var run = Run.Start("068", new string[0],
                new[] { "appid=com.quavilor.tv.voiceassistant-music", "app.YgmIZRmiap.MelOn.label=Melon", "db/multi-assistant/aov_normal_off=1",
                    "mediacontrol.catalogue=" + Path.Combine(root, "catalogue.json") },
                "appcontrol default cmd=play_request play_request_cp=Melon play_request_artist=Harbour\nwait 500\ndump\n" +
                "appcontrol default cmd=key key_value=next\nuntil title=Quiet Harbour\n", root);

            Assert.Contains("mediacontrol: request YgmIZRmiap.MelOn search artist=Harbour\nmediacontrol: play YgmIZRmiap.MelOn title=Blue Night", run.Out.Replace("\r", ""));
            Assert.Contains("text=\"The Harbour Lights  -  Blue Night\"", run.Out);
            Assert.Contains("mediacontrol: request YgmIZRmiap.MelOn Next\nmediacontrol: play YgmIZRmiap.MelOn title=Quiet Harbour", run.Out.Replace("\r", ""));
        }

        /// <summary>An empty voice-response entry for the language means the default, on: a reply after the request was answered is spoken locally.</summary>
        [Fact]
        public void EmptyVoiceResponseEntryCountsAsOn()
        {
            string root = Run.NewRoot();
            File.WriteAllText(Path.Combine(root, "catalogue.json"), "{\"YgmIZRmiap.MelOn\": [{\"title\": \"Blue Night\", \"artist\": \"The Harbour Lights\"}]}");
            var run = Run.Start("068", new string[0],
                new[] { "appid=com.quavilor.tv.voiceassistant-music", "caller=org.tizen.voice-client", "app.YgmIZRmiap.MelOn.label=Melon", "db/multi-assistant/aov_normal_off=1",
                    "mediacontrol.catalogue=" + Path.Combine(root, "catalogue.json"), "voice.language=en_US", "db/mybixby/bixby_voice_response={\"en_US\":\"\"}" },
                "appcontrol default\nmessage bixby action=tvHeadlessMusic.PlayMusic serviceName=Melon artistName=Nobody\nuntil playing_state=Empty\n", root);

            Assert.Contains("launch: org.tizen.voice-client http://tizen.org/appcontrol/operation/default nlg_request=", run.Out);
        }
    }
}
