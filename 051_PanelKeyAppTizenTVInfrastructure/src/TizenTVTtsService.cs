/*
 * Owns one text-to-speech client: Create makes and prepares it, and Destroy unprepares it,
 * disposes it and clears the field.
 */
using PanelKeyApp.Core.Infrastructures;
using Tizen.Uix.Tts;

namespace PanelKeyApp.TizenTV.Infrastructures
{
    /// <summary>The app's text-to-speech client: prepared on Create, released on Destroy.</summary>
    public class TizenTVTtsService
    {
        private readonly ILogger _logger;
        private TtsClient _client;

        public TizenTVTtsService(ILogger logger)
        {
            _logger = logger;
        }

        public void Create()
        {
            _client = new TtsClient();
            _client.Prepare();
            _logger.Info("tts prepared");
        }

        public void Destroy()
        {
            // Does nothing if Create never ran or Destroy already did, because the field is
            // cleared after release.
            if (_client != null)
            {
                _client.Unprepare();
                _client.Dispose();
                _client = null;
            }
        }
    }
}
