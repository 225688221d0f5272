/*
 * Builds a screen saver app from a legacy player and renderer, runs it until Run returns, then
 * disposes it, logging each stage.
 */
using Tizen.TV.LCC.ScreenSaverHelper;
using Tizen.TV.LCC.LegacyPlayer;
using Tizen.TV.LCC.Common;
using Tizen.Applications;
namespace ScreenSaverContent
{
	public class ScreenSaverContent
	{
		static void Main(string[] args)
		{
			Log.E("Start ScreenSaverContent");

			IPlayer Ply= new LegacyPlayer();
			IRenderer Rnd = new LegacyRenderer();

			ScreenSaverAppBase App = new ScreenSaverAppBase(Ply, Rnd);
			Log.E("new ScreenSaverContent");

			App.Run(args);

			Log.E("App Run End");

			// Disposal comes only after Run has returned.
			App.Dispose();

			Log.E("Main END!");
		}
	}
}
