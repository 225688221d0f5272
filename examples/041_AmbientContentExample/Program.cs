using Tizen.TV.LCC.AmbientHelper;
using Tizen.TV.LCC.LegacyPlayer;

namespace AmbientContentExample
{
    /// <summary>An ambient content app as the LCC library builds one: its scene drawn by the legacy player and renderer.</summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            var app = new AmbientAppBase(new LegacyPlayer(), new LegacyRenderer());
            app.Run(args);
            app.Dispose();
        }
    }
}
