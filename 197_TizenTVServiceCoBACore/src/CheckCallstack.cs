/*
 * Registers itself as a logger and as a watchdog handler when constructed. For FATAL entries in
 * develop mode, it formats the time, thread, level, message and stack trace, then sends them
 * through FSEventManager to show as a BPI debug toast. OnDeadlock only times a develop-mode check.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
	class CheckCallstack : FSLogger.ILogger, IWatchdogHandler
	{
		public CheckCallstack()
		{
			FSLogger.RegisterLogger(this);

			CheckDeadlock.SetWatchdogEvent(this, 4);
		}

		~CheckCallstack()
		{
			FSLogger.UnregisterLogger(this);
		}

		public void OnDeadlock()
		{
			using (var logTime = new CheckTime("OnDeadlock"))
			{
				if (!FSSystemProperty.IsDevelopMode) return;
			}
		}

		public void Print(LogLevel level, string tag, string message, string member, string file, int line, int threadId, long time)
		{
			if (level != LogLevel.FATAL)
			{
				return;
			}

			if (!FSSystemProperty.IsDevelopMode) return;

			string msg = string.Format("NS{0, 10}, T{1, 10} {2} {3} {4}", time, threadId, level.ToString(), message, FSLogger.StackTrace);

			FSEventManager.Send(
				(data) => BPIFactory.GetInstance().ShowToastDebugPopup(new ToastPopup(data)),
				msg);
		}
	}
}
