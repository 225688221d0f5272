/*
 * Raises or clears CPU boosting for the whole current process through the Tizen resource API,
 * passing a pid record to ShowCurrentBoostLevel before boosting and after clearing. The public
 * entry points catch and log every exception, so callers never see a failure. The process id is
 * read once and cached in a static field, and each call builds a fresh pid record that targets all
 * threads of that process.
 */
using System;
using System.Diagnostics;
using Tizen;
using Tizen.System;


namespace VoiceMusic
{
	public partial class PerformanceApi
	{
		private static int m_processId = -1;

		public static void Boost()
		{
			try
			{ 

				int curPid = GetCurrentProcessPid();
				// The level is shown even when boosting is disabled, because the disable flag is
				// checked only afterwards.
				ShowCurrentBoostLevel(GetCurrentProcessPidInfo(curPid));

				if (Dbg.PerformanceBoostDisable)
				{
					Log.Info("VOICEMUSIC", "Ignored");
					return;
				}

				Boost(GetCurrentProcessPidInfo(curPid));
			}
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}
		}
		public static void ClearBoost()
		{
			try 
			{
				if (Dbg.PerformanceBoostDisable)
				{
					Log.Info("VOICEMUSIC", "Ignored");
					return;
				}
				int curPid = GetCurrentProcessPid();
				ClearBoost(GetCurrentProcessPidInfo(curPid));
				ShowCurrentBoostLevel(GetCurrentProcessPidInfo(curPid));
			}
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}

		}

		public static void ShowBoost()
		{
			try
			{ 
                ShowCurrentBoostLevel(GetCurrentProcessPidInfo(GetCurrentProcessPid()));
            }
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}
		}



		static int GetCurrentProcessPid()
		{
			// -1 means the id has not been read yet. If reading it fails, the field stays -1 and
			// -1 is returned, so the lookup is tried again on the next call.
			if (m_processId == -1)
			{
				try 
				{
					using (Process currentProcess = Process.GetCurrentProcess())
					{
						m_processId = currentProcess.Id;
					}
				}
				catch (Exception e)
				{
					Log.Error("VOICEMUSIC", "exception:" + e);
				}
			}
			return m_processId;
		}

		static ResourcePidInfo GetCurrentProcessPidInfo(int pid)
		{
			ResourcePidInfo pidInfo;
			pidInfo.Pid = pid; //current process pid
			pidInfo.Tid = IntPtr.Zero;
			pidInfo.TidCount = 0; //apply the whole processes
			return pidInfo;
		}

		static void Boost(ResourcePidInfo pidInfo)
		{
			int observerTime = -1; //boost immediately
			Resource.ResourceSetCpuBoosting(pidInfo, CpuBoostingLevel.Lv1, CpuBoostingFlag.Instant, observerTime); //curPid
		}

		static void ClearBoost(ResourcePidInfo pidInfo)
		{
			Resource.ResourceClearCpuBoosting(pidInfo); //curPid
		}

	}
}
