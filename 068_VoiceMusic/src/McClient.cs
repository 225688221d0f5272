/*
 * Follows one media controller server, chosen by application id, and forwards its events and
 * commands. Start creates the manager and listens for servers starting and stopping;
 * SearchForExistingServer uses that manager, so it needs Start first, and picks up a matching
 * server that is already active. When a matching server is found, Initialize hooks its events and
 * stores its controller, and the handlers re-raise those events to this class's subscribers.
 * ProcessKeyEvent and Search send commands through the stored controller, which do nothing while
 * no controller is held. Stop, also reached through Destroy, removes every subscription and
 * disposes the manager.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen;
using Tizen.Applications;
using Tizen.Multimedia.Remoting;

namespace VoiceMusic
{
	public class McClient
	{
		/// <summary>
		/// Created by Start and disposed in Stop, so it is null before Start and after Stop.
		/// </summary>
		private MediaControllerManager m_mediaControllerManager;
		/// <summary>
		/// The controller of the matched server. While null, Request and RequestSearch send
		/// nothing.
		/// </summary>
		private MediaController m_mediaController;
		private bool bServerRunning;
		/// <summary>
		/// Compared with each server's ServerAppId to decide which server to follow.
		/// </summary>
		private string m_mcServerAppId;

		public event EventHandler<MediaControlServerStartedEventArgs> ServerStarted;
		public event EventHandler<MediaControlServerStoppedEventArgs> ServerStopped;
		public event EventHandler<MetadataUpdatedEventArgs> MetadataUpdated;
		public event EventHandler<PlaybackStateUpdatedEventArgs> PlaybackStateUpdated;
		public event EventHandler<CustomCommandReceivedEventArgs> CustomCommandReceived;

		public McClient(string mcServerAppId)
		{
			Log.Info("VOICEMUSIC", "mcServerAppId:" + mcServerAppId);
			this.m_mcServerAppId = mcServerAppId;
		}

		public void Destroy()
		{
			Log.Info("VOICEMUSIC", "Start");

			Stop();

			Log.Debug("VOICEMUSIC", "Finish");
		}

		public void SearchForExistingServer()
		{
			// Every active controller with a matching id is initialized and announced. If more
			// than one matches, the last one stays stored.
			IEnumerable<MediaController> mcs = m_mediaControllerManager.GetActiveControllers();
			foreach(MediaController mc in mcs)
			{
				Log.Info("VOICEMUSIC", "mc.ServerAppId:"+ mc.ServerAppId + "  mc.IsStopped:" + mc.IsStopped.ToString());
				if (mc.ServerAppId == m_mcServerAppId)
				{
					Log.Info("VOICEMUSIC", "");
					bServerRunning = !mc.IsStopped;
					Initialize(mc);
					if (ServerStarted != null)
					{
						ServerStarted(this, new MediaControlServerStartedEventArgs(mc));
					}
				}
			}
		}

		public void Start()
		{
			Log.Info("VOICEMUSIC", "");
			// The null check keeps a second Start from creating another manager or adding the
			// handlers twice.
			if (m_mediaControllerManager == null)
			{
				m_mediaControllerManager = new MediaControllerManager();
				m_mediaControllerManager.ServerStarted += ServerStartedHandler;
				m_mediaControllerManager.ServerStopped += ServerStoppedHandler;
			}
		}

		private void Initialize(MediaController mc)
		{
			Log.Debug("VOICEMUSIC", "");
			// Subscribe to events' handler
			mc.PlaybackStateUpdated += ServerPlaybackStateUpdatedHandler;
			mc.PlaylistUpdated += ServerPlaylistUpdatedHandler;
			mc.MetadataUpdated += ServerMetadataUpdatedHandler;
			mc.CustomCommandReceived += ServerCustomCommandReceivedHandler;
			mc.PlaybackCapabilityUpdated += ServerPlaybackCapabilityUpdatedHandler;

			// Later Request and RequestSearch calls go to this controller.
			this.m_mediaController = mc;

			return;
		}

		public void Stop()
		{
			Log.Info("VOICEMUSIC", "");
			// The manager's handlers come off first, then the controller's, and the manager is
			// disposed last. After this, Start can build a fresh manager.
			if (m_mediaControllerManager != null)
			{
				m_mediaControllerManager.ServerStarted -= ServerStartedHandler;
				m_mediaControllerManager.ServerStopped -= ServerStoppedHandler;
				Deinitialize(m_mediaController);
				m_mediaController = null;
				m_mediaControllerManager.Dispose();
				m_mediaControllerManager = null;
			}
		}

		private void Deinitialize(MediaController mc)
		{
			Log.Debug("VOICEMUSIC", "");
			// The controller is null here when Stop or ServerStoppedHandler runs with no matched
			// server.
			if (mc == null)
			{
				return;
			}

			// Unsubscribe to events' handler
			mc.PlaybackStateUpdated -= ServerPlaybackStateUpdatedHandler;
			mc.PlaylistUpdated -= ServerPlaylistUpdatedHandler;
			mc.MetadataUpdated -= ServerMetadataUpdatedHandler;
			mc.CustomCommandReceived -= ServerCustomCommandReceivedHandler;
			mc.PlaybackCapabilityUpdated -= ServerPlaybackCapabilityUpdatedHandler;

			return;
		}

		private void ServerStartedHandler(object sender, MediaControlServerStartedEventArgs ea)
		{
			try
			{
				Log.Info("VOICEMUSIC", "ea.Controller.serverAppId:" + ea.Controller.ServerAppId + "   ea.Controller.IsStopped:" + ea.Controller.IsStopped.ToString() );
				// Initialize runs only when the id matches and ServerStarted has a subscriber. For
				// example, a matching server that starts with no subscriber leaves no controller
				// stored, so requests are skipped.
				if (ServerStarted != null && ea.Controller.ServerAppId == m_mcServerAppId)
				{
					Initialize(ea.Controller);
					ServerStarted(sender, ea);
				}
			}
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}
		}

		private void ServerStoppedHandler(object sender, MediaControlServerStoppedEventArgs ea)
		{
			try
			{
				Log.Info("VOICEMUSIC", "ea.ServerAppId:" + ea.ServerAppId);
				// Subscribers are notified first, then the controller's handlers are removed and
				// the reference cleared. Teardown also runs only when ServerStopped has a
				// subscriber.
				if (ServerStopped != null && ea.ServerAppId == m_mcServerAppId)
				{
					ServerStopped(sender, ea);
					Deinitialize(m_mediaController);
					m_mediaController = null;
				}
			}
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}
		}

		// Called when playback state changes
		private void ServerPlaybackStateUpdatedHandler(object sender, PlaybackStateUpdatedEventArgs ea)
		{
			try
			{
				// Each handler catches and logs exceptions, including ones thrown by this class's
				// own subscribers, so they do not propagate into the controller's event dispatch.
				Log.Info("VOICEMUSIC", "ea.State:" + ea.State.ToString() + "  ea.Position:" + ea.Position.ToString());
				if (PlaybackStateUpdated != null)
				{
					PlaybackStateUpdated(sender, ea);
				}
			}
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}
		}

		// Called when playlist changes
		private void ServerPlaylistUpdatedHandler(object sender, PlaylistUpdatedEventArgs ea)
		{
			try
			{
				Log.Info("VOICEMUSIC","");
			}
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}
		}

		// Called when metadata changes
		private void ServerMetadataUpdatedHandler(object sender, MetadataUpdatedEventArgs ea)
		{
			try
			{
				Log.Info("VOICEMUSIC", "");
				MediaControlMetadata metadata = ea.Metadata;
				if (MetadataUpdated != null)
				{
					MetadataUpdated(sender, ea);
				}
			}
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}
		}

		private void ServerCustomCommandReceivedHandler(object sender, CustomCommandReceivedEventArgs ea)
		{
			try
			{
				CustomCommand command = ea.Command;
				Log.Info("VOICEMUSIC", "command.Action:" + command.Action);
				if (CustomCommandReceived != null)
				{
					CustomCommandReceived(sender, ea);
				}
			}
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}
		}

		// Called when Playback capabilities of supported capabilities changed
		private void ServerPlaybackCapabilityUpdatedHandler(object sender, PlaybackCapabilityUpdatedEventArgs ea)
		{
			try
			{
				Log.Info("VOICEMUSIC", "");
			}
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}
		}

		public async Task<Bundle> Search(string artist, string album, string genre, string title, string mood, string tpo)
		{
			Log.Info("VOICEMUSIC", "artist:" + artist + "  album:" + album + "  genre:" + genre + "  title:" + title + "  mood:" + mood + "  tpo:" + tpo);


			// Only non-empty arguments become conditions, all with content type Audio. If every
			// argument is empty, an empty list is still sent.
			List<MediaControlSearchCondition> searchCondition = new List<MediaControlSearchCondition>();

			if (!string.IsNullOrEmpty(artist))
				searchCondition.Add(new MediaControlSearchCondition(MediaControlContentType.Audio, MediaControlSearchCategory.Artist, artist));
			if (!string.IsNullOrEmpty(album))
				searchCondition.Add(new MediaControlSearchCondition(MediaControlContentType.Audio, MediaControlSearchCategory.Album, album));
			if (!string.IsNullOrEmpty(genre))
				searchCondition.Add(new MediaControlSearchCondition(MediaControlContentType.Audio, MediaControlSearchCategory.Genre, genre));
			if (!string.IsNullOrEmpty(title))
				searchCondition.Add(new MediaControlSearchCondition(MediaControlContentType.Audio, MediaControlSearchCategory.Title, title));
			// mood and tpo share the Tpo category and mood wins: with mood "calm" and tpo "work",
			// only "calm" is sent; with mood empty, "work" is sent.
			if (!string.IsNullOrEmpty(mood))
				searchCondition.Add(new MediaControlSearchCondition(MediaControlContentType.Audio, MediaControlSearchCategory.Tpo, mood));
			else if (!string.IsNullOrEmpty(tpo))
				searchCondition.Add(new MediaControlSearchCondition(MediaControlContentType.Audio, MediaControlSearchCategory.Tpo, tpo));

			SearchCommand searchCommand = new SearchCommand(searchCondition);
			// Gives null when no controller is stored.
			Bundle resultBundle = await RequestSearch(searchCommand);

			Log.Info("VOICEMUSIC", "");
			return resultBundle;
		}


		public void ProcessKeyEvent(string keyName)
		{
			Log.Info("VOICEMUSIC", "keyName: " + keyName);
			// Names must match exactly, case included, and unknown names are ignored. "Restart"
			// sends Rewind.
			if (keyName == "Play")
			{
				PlaybackCommand pc = new PlaybackCommand(MediaControlPlaybackCommand.Play);
				// Request is async void, so this call returns before the command completes, and
				// failures show up only in the log.
				Request(pc);
			}
			else if (keyName == "Pause")
			{
				PlaybackCommand pc = new PlaybackCommand(MediaControlPlaybackCommand.Pause);
				Request(pc);
			}
			else if (keyName == "Previous")
			{
				PlaybackCommand pc = new PlaybackCommand(MediaControlPlaybackCommand.Prev);
				Request(pc);
			}
			else if (keyName == "Next")
			{
				PlaybackCommand pc = new PlaybackCommand(MediaControlPlaybackCommand.Next);
				Request(pc);
			}
			else if (keyName == "Restart")
			{
				Log.Info("VOICEMUSIC", "NOT IMPLEMENTED!!!");
				PlaybackCommand pc = new PlaybackCommand(MediaControlPlaybackCommand.Rewind);
				Request(pc);
			}
			else if (keyName == "Stop")
			{
				PlaybackCommand pc = new PlaybackCommand(MediaControlPlaybackCommand.Stop);
				Request(pc);
			}
		}

		/// <summary>
		/// This is async void, so callers cannot await it. An exception from RequestCommandAsync
		/// is caught and logged here.
		/// </summary>
		private async void Request(PlaybackCommand pc)
		{
			Log.Info("VOICEMUSIC", "pc.Action:" + pc.Action);
			if (m_mediaController != null)
			{
				try
				{
					await m_mediaController.RequestCommandAsync(pc);
				}
				catch (Exception e)
				{
					Log.Error("VOICEMUSIC", "exception:" + e);
				}
				Log.Info("VOICEMUSIC", "Finish");
			}
		}

		private async Task<Bundle> RequestSearch(SearchCommand pc)
		{
			Log.Info("VOICEMUSIC", "Started");

			Bundle searchResult = null;
			if (m_mediaController != null)
			{
				Log.Info("VOICEMUSIC", "");
				// Item1 is the bundle the server returned. Unlike Request, exceptions here are not
				// caught and reach whoever awaits Search.
				searchResult = (await m_mediaController.RequestCommandAsync(pc)).Item1;
				if (searchResult != null)
				{
					foreach (string key in searchResult.Keys)
					{
						// Each value is read as a string only for logging; the bundle is returned
						// unchanged.
						string val = searchResult.GetItem<string>(key);
						Log.Debug("VOICEMUSIC", "key:" + key +"  value:" + val);
					}
				}
			}

			Log.Info("VOICEMUSIC", "Finished");
			return searchResult;
		}
	}
}
