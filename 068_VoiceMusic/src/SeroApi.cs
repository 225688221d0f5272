/*
 * Tracks the screen rotation state of the display rotator and forwards rotation start and finish
 * to subscribers of notifyRotation. InitializeDisplayRotator must run first: it subscribes to
 * rotator updates and to a vconf key holding the rotation reason, and it seeds the static
 * Orientation and IsRotatingNow fields from the current rotator status. A change of the reason key
 * is treated as the start of a rotation and raises a Started event. A rotator update with Finished
 * status is treated as the end and raises a Stopped event with the new orientation.
 * FinalizeDisplayRotator removes both subscriptions.
 */
using System;
using Tizen;
using Tizen.TV.System;
using Tizen.TV.System.DisplayRotator;

namespace VoiceMusic
{
	public class SeroApi
	{
		const string SeroRotationReasonKey = "memory/sero/rotation_reason";

		public static SeroApi.OrientationEnum Orientation;
		public static bool IsRotatingNow;

		public static bool IsRotateKeyPressed = false;

		public enum OrientationEnum
		{
			Unknown = 0,

			Landscape = 1,

			Portrait = 2,
		}

		public static event EventHandler<ScreenRotationEventArgs> notifyRotation;

		private static DisplayRotator displayRotator;
		private static EventHandler<DisplayRotatorDataUpdatedEventArgs> DisplayRotatorHandler;
		public static void InitializeDisplayRotator()
		{
			displayRotator = new DisplayRotator();

			// On hardware without a rotator, no handlers are attached and Orientation is fixed to
			// Landscape, so readers always see a defined value.
			if (DisplayRotator.IsSupported == false)
			{
				Log.Info("VOICEMUSIC", "DisplayRotator is not supported!");
				Orientation = OrientationEnum.Landscape;
				return;
			}

			Log.Info("VOICEMUSIC", "DisplayRotator is supported!");

			DisplayRotatorHandler = DisplayRotateCallback;
			displayRotator.DataUpdated += DisplayRotatorHandler;

			// The delegate is kept in a static field so that the same instance can later be passed
			// to IgnoreKeyChanged.
			m_seroRotationReasonCallback += OnSeroRotationReasonChanged;
			Vconf.NotifyKeyChanged(SeroRotationReasonKey, m_seroRotationReasonCallback, IntPtr.Zero);

			DisplayRotatorStatus displayRotatorStatus = displayRotator.Status;
			Log.Debug("VOICEMUSIC", "displayRotatorStatus:" + displayRotatorStatus);
			// A rotation that is already running at startup (Ongoing or Paused) sets IsRotatingNow
			// here, and the reason key decides IsRotateKeyPressed, matching what the callbacks set
			// during a rotation.
			if (displayRotatorStatus == DisplayRotatorStatus.Ongoing || displayRotatorStatus == DisplayRotatorStatus.Paused)
			{
				IsRotatingNow = true;
				if (IsRotationByProperKey())
				{
					Log.Info("VOICEMUSIC", "Rotation to Aod/Ambient by Key");
					IsRotateKeyPressed = true;
				}
			}


			// Any other rotator orientation leaves Orientation unchanged.
			switch (displayRotator.Orientation)
			{
				case DisplayRotatorOrientation.Landscape:
				case DisplayRotatorOrientation.LandscapeFlipped:
					Orientation = OrientationEnum.Landscape;
					break;

				case DisplayRotatorOrientation.Portrait:
				case DisplayRotatorOrientation.PortraitFlipped:
					Orientation = OrientationEnum.Portrait;
					break;

				default:
					break;
			}
		}

		public static void FinalizeDisplayRotator()
		{
			Log.Debug("VOICEMUSIC", "");
			if (m_seroRotationReasonCallback != null)
			{
				Vconf.IgnoreKeyChanged(SeroRotationReasonKey, m_seroRotationReasonCallback);
				m_seroRotationReasonCallback -= OnSeroRotationReasonChanged;
			}
			displayRotator.DataUpdated -= DisplayRotatorHandler;
		}

		static void DisplayRotateCallback(object sender, DisplayRotatorDataUpdatedEventArgs e)
		{
			try
			{ 
				Log.Info("VOICEMUSIC", "Status:" + e.Status + "  Orientation:" + e.Orientation + "  Angle:" + e.Angle);
				// Only the Finished status is acted on; other statuses are only logged. An
				// unrecognized orientation still raises Stopped, with Unknown, and leaves the
				// static Orientation as it was.
				if (e.Status == DisplayRotatorStatus.Finished)
				{
					IsRotatingNow = false;
					var orientation = ScreenRotationEventArgs.OrientationEnum.Unknown;
					switch (e.Orientation)
					{
						case DisplayRotatorOrientation.Landscape:						
						case DisplayRotatorOrientation.LandscapeFlipped:
							orientation = ScreenRotationEventArgs.OrientationEnum.Landscape;
							Orientation = OrientationEnum.Landscape;
							break;

						case DisplayRotatorOrientation.Portrait:						
						case DisplayRotatorOrientation.PortraitFlipped:
							orientation = ScreenRotationEventArgs.OrientationEnum.Portrait;
							Orientation = OrientationEnum.Portrait;
							break;
					}

					var args = new ScreenRotationEventArgs();
					args.Status = ScreenRotationEventArgs.StatusEnum.Stopped;
					args.Orientation = orientation;
					notifyRotation?.Invoke(null, args);
					// The key flag is reset only after subscribers have handled the Stopped event.
					IsRotateKeyPressed = false;
				}
			}

			catch(Exception exception)
			{
				Log.Error("VOICEMUSIC", "exception:" + exception);
			}
		}

		static bool IsRotationByProperKey()
		{
			string seroRotationReason = Vconf.GetString(SeroRotationReasonKey);
			Log.Debug("VOICEMUSIC", "seroRotationReason:" + seroRotationReason);

			// True only for an exact match with one of the two key-name strings; a null or any
			// other reason returns false.
			if (seroRotationReason == "XF86KeyRotatePanel" || seroRotationReason == "XF86KeyAod")
			{
				return true;
			}

			return false;
		}

		static Vconf.VconfCallBack m_seroRotationReasonCallback = null;
		static void OnSeroRotationReasonChanged(IntPtr node, IntPtr userData)
		{
			try
			{
				string seroRotationReason = Vconf.GetString(SeroRotationReasonKey);
				Log.Info("VOICEMUSIC", "seroRotationReason:" + seroRotationReason);

				IsRotateKeyPressed = IsRotationByProperKey();

				IsRotatingNow = true; // must write here to guarantee the non -order problem. From stopped to started problem.
				var args = new ScreenRotationEventArgs();
				args.Status = ScreenRotationEventArgs.StatusEnum.Started;
				args.IsRotateKeyPressed = IsRotateKeyPressed;
				notifyRotation?.Invoke(null, args); //notify startRotation to AppAmbient/AppMusic to close
			}
			catch(Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}

		}
	}

}
