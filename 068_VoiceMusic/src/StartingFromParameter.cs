/*
 * Turns the launch parameter naming where the app was started from into StartingFromEnum and
 * stores it in the static StartingFrom field for later reads. Exact lowercase strings map to
 * values. Anything else, including null, leaves Unknown, and debug flags in Dbg may then override
 * the result.
 */
namespace VoiceMusic
{
    class StartingFromParameter
    {
        public enum StartingFromEnum
        {
            Unknown,
            Ambient,
            Art,
            TV,
            FirstConnection,
            AodContent,
            Aod,
            LuxoLightHome,
        }

        public static StartingFromEnum StartingFrom;

        public static void ParseParameter(string startingFromStr)
        {
            // Starts as Unknown; for example "Ambient" with a capital letter matches no branch and
            // stays Unknown.
            StartingFromEnum startingFrom = StartingFromEnum.Unknown;
            if (startingFromStr == "ambient")
            {
                startingFrom = StartingFromEnum.Ambient;
            }
            else if (startingFromStr == "art_app")
            {
                startingFrom = StartingFromEnum.Art;
            }
            else if (startingFromStr == "tv")
            {
                startingFrom = StartingFromEnum.TV;
            }
            else if (startingFromStr == "first_connection")
            {
                startingFrom = StartingFromEnum.FirstConnection;
            }
            else if (startingFromStr == "aod_content")
            {
                startingFrom = StartingFromEnum.AodContent;
            }
            else if (startingFromStr == "aod")
            {
                startingFrom = StartingFromEnum.Aod;
            }
            else if (startingFromStr == "luxo_light_home")
            {
                startingFrom = StartingFromEnum.LuxoLightHome;
            }

            // The debug checks run in order and each overwrites the last, so the last flag that is
            // set wins: with StartingFromAmbient and StartingFromTV both true the result is TV,
            // and StartingFromLuxoLightHome beats all the others.
            if (Dbg.StartingFromAmbient)
            {
                startingFrom = StartingFromEnum.Ambient;
            }
            if(Dbg.StartingFromTV)
            {
                startingFrom = StartingFromEnum.TV;
            }
            if(Dbg.StartingFromFirstConnection)
            {
                startingFrom = StartingFromEnum.FirstConnection;
            }
            if(Dbg.StartingFromLuxoLightHome)
            {
                startingFrom = StartingFromEnum.LuxoLightHome;
            }
            StartingFrom = startingFrom;

            Tizen.Log.Info("VOICEMUSIC", "startingFromStr:" + startingFromStr + "  startingFrom:" + StartingFrom.ToString());
        }
    }
}
