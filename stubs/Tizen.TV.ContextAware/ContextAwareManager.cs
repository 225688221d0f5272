// Stand-in for the TV's context-aware service (Tizen.TV.ContextAware): the home tells it what its
// first screen shows. The service is up between InitService and FiniService; the actions it is
// told are kept for the run. What it knows of the viewer's channels is the run's settings (JSON, as
// the service gives it): contextaware.current_channel=<{"ChMajor":..,"ChMinor":..,"ChName":..,
// "Source":..,"ServiceID":..}>, contextaware.recent_channels=<{"Status":"Ok","ChList":[...]}>,
// contextaware.pref_channels=<{"<provider>":{"list":[...]}}> (each default none).
using System.Collections.Generic;
using StubHost;

namespace Tizen.TV.ContextAware
{
    public static class ContextAwareManager
    {
        private static bool running;
        private static readonly Dictionary<string, string> firstscreenActions = new Dictionary<string, string>();

        public static bool InitService()
        {
            running = true;
            return true;
        }

        public static void FiniService()
        {
            running = false;
        }

        /// <summary>Deletes what the service learned of the viewer (printed: "contextaware: ResetData").</summary>
        public static void ResetData()
        {
            firstscreenActions.Clear();
            Host.Print("contextaware", "ResetData");
        }

        public static ContextAwareSrcType Source { get; private set; }
        public static ContextAwareModelType Model { get; private set; }

        /// <summary>Picks the history and model the next query reads.</summary>
        public static void SetSourceAndModel(ContextAwareSrcType source, ContextAwareModelType model)
        {
            Source = source;
            Model = model;
        }

        /// <summary>The channels of the chosen history (JSON) and how many.</summary>
        public static void GetChannelList(out string json, ref int count)
        {
            json = Host.Setting("contextaware.recent_channels", "");
            count = json.Split("ChMajor").Length - 1;
        }

        public static void GetCurrentChannelInfo(out string json)
        {
            json = Host.Setting("contextaware.current_channel", "");
        }

        public static void SetFirstscreenAction(string id, string json)
        {
            if (!running)
            {
                return;
            }
            lock (firstscreenActions)
            {
                firstscreenActions[id] = json;
            }
        }
    }

    public enum ContextAwareSrcType
    {
        ContentHist,
    }

    public enum ContextAwareModelType
    {
        ContentRecentHistModel,
    }

    public interface IContextAwareAPI
    {
        bool IntializeService();

        void FinalizeService();

        /// <summary>The channels most watched per service provider (JSON); input {"ServiceProvider":name}.</summary>
        bool ReadPrefChannelListByServiceProvider(string inputJson, out string outputJson);
    }

    public class ContextAwareAPI : IContextAwareAPI
    {
        static readonly ContextAwareAPI instance = new ContextAwareAPI();

        public static IContextAwareAPI GetInstance() => instance;

        public bool IntializeService() => ContextAwareManager.InitService();

        public void FinalizeService() => ContextAwareManager.FiniService();

        public bool ReadPrefChannelListByServiceProvider(string inputJson, out string outputJson)
        {
            outputJson = Host.Setting("contextaware.pref_channels", "{\"Size\":0}");
            return true;
        }
    }
}
