/*
 * Base class for the test handlers, where each subclass implements Invoke for one received app
 * control. The shared LaunchApp helpers wrap a command, content type, id and optional extra into
 * deeplink JSON. That JSON is sent to the art app through ExApplicationControl under the single
 * key deeplink.
 */
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.UI;
using Tizen.Applications;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


public abstract class TestHandlerBase
{
    public abstract void Invoke(ReceivedAppControl arg);

    /// <summary>
    /// Logs every string when state is a List&lt;string&gt;, then logs the count; any other state,
    /// including null, logs nothing.
    /// </summary>
    private static void RelatedContentCallBack(object state)
    {
        var list = state as List<string>;
        if (list != null) 
        {
            foreach (var content in list)
            {
                ArtLog.I(content);
            }
            ArtLog.I($"result({list?.Count})");
        }
    }

    protected static void LaunchApp(string command, string contentType, string id)
    {
        // The whole JSON string goes into one key-value pair, and the trailing false and 1 are
        // passed unchanged to ExApplicationControl.LaunchApp.
        ExApplicationControl.LaunchApp("org.tizen.art-app", new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("deeplink", GetTestLaunchString(command, contentType, id)) }, false, 1);
    }

    protected static void LaunchApp(string command, string contentType, string id, string extra)
    {
        ExApplicationControl.LaunchApp("org.tizen.art-app", new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("deeplink", GetTestLaunchString(command, contentType, id, extra)) }, false, 1);
    }
    /// <summary>
    /// With command grid, content type art_artist and id 101, this yields an object holding mode
    /// deeplink, command grid, content_type art_artist and id 101, in that order.
    /// </summary>
    private static string GetTestLaunchString(string command, string contentType, string id)
    {            
        JObject launchObject = new JObject();
        launchObject.Add("mode", "deeplink");
        launchObject.Add("command", command);
        launchObject.Add("content_type", contentType);
        launchObject.Add("id", id);

        ArtLog.E($"{launchObject}");

        // JObject.ToString returns indented JSON, unlike the compact SerializeObject output built
        // in VideoTestHandler.
        return launchObject.ToString();
    }

    private static string GetTestLaunchString(string command, string contentType, string id, string extra)
    {            
        JObject launchObject = new JObject();
        launchObject.Add("mode", "deeplink");
        launchObject.Add("command", command);
        launchObject.Add("content_type", contentType);
        launchObject.Add("id", id);
        // extra is stored as a JSON string value rather than a nested object, so the receiver gets
        // escaped JSON text in that field.
        launchObject.Add("extra", extra);

        ArtLog.E($"{launchObject}");

        return launchObject.ToString();
    }
}
