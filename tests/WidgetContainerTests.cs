using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>The widget container (104) hosts the widgets of installed widget apps.</summary>
    public class WidgetContainerTests
    {
        /// <summary>The example widget app's DLL is loaded and its widget shows; with no widget app installed the container ends without running.</summary>
        [Fact]
        public void HostsTheWidgetOfAnInstalledWidgetApp()
        {
            string package = Path.Combine(System.AppContext.BaseDirectory, "widgets", "org.example.samplewidget");
            var run = Run.Start("104", new string[0], new[]
            {
                "app.org.example.samplewidget.metadata.http://tizen.org/metadata/widget/aliasid=com.quavilor.tv.widget.container",
                "package.org.example.samplewidget.sharedres=" + package,
            }, "dump\n");
            Assert.Contains("TextLabel \"SampleWidgetText\" text=\"Sample widget\"", run.Out);

            var none = Run.Start("104", new string[0], null, "dump\n");
            Assert.Equal(0, none.Code);
            Assert.Contains("Could not find any widget types: launch failed", none.Err);
            Assert.DoesNotContain("Window size=", none.Out);
        }
    }
}
