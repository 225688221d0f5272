/*
 * Starts the example widget host on a fresh root and drives the home's widgets through app
 * controls and keys. Each test builds a package directory whose shared/res is a symbolic link to
 * the test output, where the widget DLL is found. The widget apps are declared through metadata
 * settings that name each widget's class. The scripts wait for the host to load, send a command
 * app control and wait for the widget to register with the presentation layer. They then press
 * keys and wait for it to unregister, and the tests search the output for the service, dump and
 * reply lines.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The home's widgets, loaded by CoBA's WidgetLoader (support-fs-widget metadata,
    /// the DLL in the package's shared/res) in the widget host (examples/WidgetHost), as the home
    /// UI loads them.
    /// </summary>
    public class HomeUITests
    {
        /// <summary>
        /// Prefix of the metadata keys that mark an app as a widget and name its widget class.
        /// </summary>
        const string Key = "http://developer.quavilor.com/tizen/metadata/";

        [Fact]
        public void WidgetsLoadRegisterTheirCommandsAndThePopupsOpenThroughThem()
        {
            // A fresh root per test keeps package directories and symbolic links from clashing
            // between tests.
            string root = Run.NewRoot();
            string package = Path.Combine(root, "hotelpkg");
            Directory.CreateDirectory(Path.Combine(package, "shared"));
            Directory.CreateSymbolicLink(Path.Combine(package, "shared", "res"), AppContext.BaseDirectory);
            // The second widget app sets no package path of its own. It belongs to the first app's
            // package and so shares its DLL location.
            var settings = new[]
            {
                "appid=com.quavilor.tv.widgethost",
                "app.com.quavilor.tv.hotelwidget.package=com.quavilor.tv.hotelwidget",
                "app.com.quavilor.tv.hotelwidget.metadata." + Key + "support-fs-widget=true",
                "app.com.quavilor.tv.hotelwidget.metadata." + Key + "support-fs-widget-name=HotelWidget",
                "package.com.quavilor.tv.hotelwidget.path=" + package,
                "package.com.quavilor.tv.hotelwidget.privileges=http://tizen.org/privilege/internal/default/platform",
                // The contents browser widget (same package) registers its popups for a supported country and info link.
                "app.com.quavilor.tv.cbwidget.package=com.quavilor.tv.hotelwidget",
                "app.com.quavilor.tv.cbwidget.metadata." + Key + "support-fs-widget=true",
                "app.com.quavilor.tv.cbwidget.metadata." + Key + "support-fs-widget-name=ContentsBrowserWidget",
                "db/comss/countrycode=US",
                "db/comss/infolinkversion=T-INFOLINK2023-1010",
            };
            // The language popup opens by command, is dumped, and closes with Down and Return. The
            // CW popup then opens with one checked item, is dumped, and closes on Return with its
            // focused button.
            string input = "wait 1500\nappcontrol default command=launch_language_popup\nuntil presentation: widget LanguageView registered\ndump\n"
                + "key Down\nkey Return\nuntil presentation: widget LanguageView unregistered\n"
                + "appcontrol default command=CBShowCWPopup callbackId=7 data=[{\"cp_name\":\"Flixa\",\"app_id\":\"com.example.flixa\",\"bChecked\":true}]\n"
                + "until presentation: widget CWPopup registered\ndump\nkey Return\nuntil presentation: widget CWPopup unregistered\nquit\n";
            // The last argument runs the host under the fresh root.
            var run = Run.Start("examples/WidgetHost", new string[0], settings, input, root);

            // Each command must be reported as handled by the widget's service, and only then does
            // its popup register.
            Assert.Contains("service: launch_language_popup handled", run.Out);
            Assert.Contains("PopupRight", run.Out);
            Assert.Contains("text=\"COM_SID_LFD_LANGUAGE_SETUP\"", run.Out);
            Assert.Contains("presentation: widget LanguageView registered", run.Out);
            // Close (the popup's button) hides the home, which hides the widget.
            Assert.Contains("presentation: widget LanguageView unregistered", run.Out);
            Assert.Contains("service: CBShowCWPopup handled", run.Out);
            Assert.Contains("presentation: widget CWPopup registered", run.Out);
            Assert.Contains("PopupBottom \"CW popup\"", run.Out);
            // Close (its focused button) hides the CW popup; its HideEvent tears the widget down.
            Assert.Contains("presentation: widget CWPopup unregistered", run.Out);
        }

        [Fact]
        public void CWPopupShownAgainRepliesOnlyItsOwnClicks()
        {
            string root = Run.NewRoot();
            string package = Path.Combine(root, "cbpkg");
            Directory.CreateDirectory(Path.Combine(package, "shared"));
            Directory.CreateSymbolicLink(Path.Combine(package, "shared", "res"), AppContext.BaseDirectory);
            var settings = new[]
            {
                "appid=com.quavilor.tv.widgethost",
                "app.com.quavilor.tv.cbwidget.package=com.quavilor.tv.cbwidget",
                "app.com.quavilor.tv.cbwidget.metadata." + Key + "support-fs-widget=true",
                "app.com.quavilor.tv.cbwidget.metadata." + Key + "support-fs-widget-name=ContentsBrowserWidget",
                "package.com.quavilor.tv.cbwidget.path=" + package,
                "package.com.quavilor.tv.cbwidget.privileges=http://tizen.org/privilege/internal/default/platform",
                "db/comss/countrycode=US",
                "db/comss/infolinkversion=T-INFOLINK2023-1010",
            };
            // OK on the item toggles it, Down and OK close; the second showing only closes.
            string data = "data=[{\\\"cp_name\\\":\\\"Flixa\\\",\\\"app_id\\\":\\\"com.example.flixa\\\",\\\"bChecked\\\":true}]";
            // The two showings differ only in callbackId, 7 and 9, so the id in each reply tells
            // which showing it answers.
            string input = "wait 1500\nappcontrol default command=CBShowCWPopup callbackId=7 " + data + "\n"
                + "until presentation: widget CWPopup registered\nkey Return\nkey Down\nkey Return\nuntil presentation: widget CWPopup unregistered\n"
                + "appcontrol default command=CBShowCWPopup callbackId=9 " + data + "\n"
                + "until presentation: widget CWPopup registered\nkey Down\nkey Return\nuntil presentation: widget CWPopup unregistered\nquit\n";
            var run = Run.Start("examples/WidgetHost", new string[0], settings, input, root);

            // The first showing's reply lists the item toggled with OK, with its fields renamed
            // and an index of 1.
            Assert.Contains("reply: CBShowCWPopup kpiData=[{\"cpName\":\"Flixa\",\"appId\":\"com.example.flixa\",\"checked\":\"unset\",\"index\":\"1\"}]", run.Out);
            // The second reply, with callbackId 9, has an empty kpiData, so nothing toggled in the
            // first showing is sent again.
            Assert.Matches("reply: CBShowCWPopup kpiData=\\[\\] .* callbackId=9", run.Out);
        }

        [Fact]
        public void LifestyleWidgetLoadRegistersItsCommandsAndTheSleepOptionPopupAnswersThroughThem()
        {
            string root = Run.NewRoot();
            string package = Path.Combine(root, "lifepkg");
            Directory.CreateDirectory(Path.Combine(package, "shared"));
            Directory.CreateSymbolicLink(Path.Combine(package, "shared", "res"), AppContext.BaseDirectory);
            var settings = new[]
            {
                "appid=com.quavilor.tv.widgethost",
                "app.com.quavilor.tv.lifestylewidget.package=com.quavilor.tv.lifestylewidget",
                "app.com.quavilor.tv.lifestylewidget.metadata." + Key + "support-fs-widget=true",
                "app.com.quavilor.tv.lifestylewidget.metadata." + Key + "support-fs-widget-name=CobaLifestyleWidget",
                "package.com.quavilor.tv.lifestylewidget.path=" + package,
                "package.com.quavilor.tv.lifestylewidget.privileges=http://tizen.org/privilege/internal/default/platform",
            };
            // The sleep options as the lifestyle setting (053) sends them: a list (sleep after) and a switch (night mode).
            string input = "wait 1500\nappcontrol default command=sleep_option_popup \"title=Sleep options\" buttonText=Close callbackId=5 "
                + "\"sleepAfterData={\\\"optionType\\\":0,\\\"itemtype\\\":1,\\\"Title\\\":\\\"Sleep After\\\",\\\"StateIndex\\\":0,\\\"OptionList\\\":[\\\"Off\\\",\\\"5 min\\\"]}\" "
                + "\"nightModeData={\\\"optionType\\\":1,\\\"itemtype\\\":3,\\\"Title\\\":\\\"Night Mode\\\",\\\"StateIndex\\\":0}\"\n"
                + "until presentation: widget SleepOptionPopup registered\ndump\nkey Down\nkey Return\nuntil reply: sleep_option_popup\nquit\n";
            // The script's last wait is for the reply, so the run ends only after the popup has
            // answered.
            var run = Run.Start("examples/WidgetHost", new string[0], settings, input, root);

            Assert.Contains("service: sleep_option_popup handled", run.Out);
            Assert.Contains("presentation: widget SleepOptionPopup registered", run.Out);
            // The dump must show the switch's title, which proves the nightModeData JSON was read.
            Assert.Contains("text=\"Night Mode\"", run.Out);
            // OK on the night-mode switch turns it on and answers the caller with the item it changed.
            Assert.Contains("reply: sleep_option_popup KeepCB=true callbackId=5 UpdateType=Night Mode StateIndex=1", run.Out);
        }
    }
}
