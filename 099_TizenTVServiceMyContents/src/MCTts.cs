/*
 * Wraps the shared TtsWrapper instance for text-to-speech: InitTts calls Init, DestroyTts calls
 * Deinitialize, and Play passes text and a continuous-reading flag that is false unless given.
 * Each call fetches the instance anew and only logs an exception, so callers never see a speech
 * failure.
 */
using System;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    public static class MCTts
    {
        public static void InitTts()
        {
            try
            {
                TtsWrapper tts = TtsWrapper.GetInstance();
                tts.Init();
            }
            catch (Exception ex)
            {
                MCLogger.E("Exception e = " + ex.Message);
            }
        }

        public static void DestroyTts()
        {
            try
            {
                TtsWrapper tts = TtsWrapper.GetInstance();
                tts.Deinitialize();
            }
            catch (Exception ex)
            {
                MCLogger.E("Exception e = " + ex.Message);
            }
        }

        public static void Play(string content, bool continuousReading = false)
        {
            try
            {
                // The whole spoken text is written to the log.
                MCLogger.E(string.Format("mycontents Play content = [{0}] & continuousReading: [{1}]", content, continuousReading));
                TtsWrapper tts = TtsWrapper.GetInstance();
                tts.Play(content, continuousReading);
            }
            catch (Exception ex)
            {
                MCLogger.E("Exception e = " + ex.Message);
            }
        }
    }
}
