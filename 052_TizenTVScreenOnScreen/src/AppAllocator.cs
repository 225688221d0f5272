/*
 * Relays requests to place an app at a multiview screen position, or to cancel one, to event
 * subscribers. It also tracks which position is focused and the top app id for each position.
 * AllocRequest and CancelAllocRequest only log and raise their events, so the actual work is done
 * by whoever subscribes. The focus and top-app state lives in the single instance's fields and is
 * read back by the getters. A position that was never set reads back as Invalid focus or an empty
 * app id.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

namespace Tizen.TV.ScreenOnScreen
{
    public class AppAllocator : Singleton<AppAllocator>
    {
        public delegate void AllocAppRequest(MVScreenPosition pos, string appid);
        /// <summary>
        /// Starts with an empty handler, so raising the event works even when nothing has
        /// subscribed.
        /// </summary>
        public event AllocAppRequest OnAllocAppRequest = (MVScreenPosition b, string e) => { };

        public delegate void CancelAllocAppRequest(MVScreenPosition pos, string appid);
        public event CancelAllocAppRequest OnCancelAllocAppRequest = (MVScreenPosition b, string e) => { };

        private static Dictionary<MVScreenPosition, string> ScreenPositionMap = new Dictionary<MVScreenPosition, string>()
        {
            { MVScreenPosition.Screen1, "VS1" },
            { MVScreenPosition.Screen2, "VS2" },
            { MVScreenPosition.Screen3, "VS3" },
            { MVScreenPosition.Screen4, "VS4" },
            { MVScreenPosition.Screen5, "VS5" },
        };

        /// <summary>
        /// Focus starts at Invalid. prePos holds the position that was focused before the most
        /// recent SetFocusedScreenPosition call.
        /// </summary>
        private MVScreenPosition prePos = MVScreenPosition.Invalid;
        private MVScreenPosition curPos = MVScreenPosition.Invalid;
        /// <summary>
        /// Holds the last app id recorded for each position by SetCurrentTopAppId. It is created in
        /// Init, which the private constructor calls.
        /// </summary>
        private Dictionary<MVScreenPosition, string> curTopAppMap;

        private AppAllocator()
        {
            Init();
        }

        private void Init()
        {
            FSLogger.Info("Init");
            this.curTopAppMap = new Dictionary<MVScreenPosition, string>();
        }

        /// <summary>
        /// Only logs and raises OnAllocAppRequest. Placing the app is left to the subscribers,
        /// which run synchronously on the caller's thread before this returns.
        /// </summary>
        public void AllocRequest(MVScreenPosition pos, string appId)
        {
            FSLogger.Error($"AllocRequest pos:[{pos}] appId:[{appId}]");
            this.OnAllocAppRequest(pos, appId);
        }

        public void CancelAllocRequest(MVScreenPosition pos, string appId)
        {
            FSLogger.Error($"CancelAllocRequest pos:[{pos}] appId:[{appId}]");
            this.OnCancelAllocAppRequest(pos, appId);
        }

        /// <summary>
        /// Returns string.Empty for a position that was never set, for example Screen3 before any
        /// SetCurrentTopAppId(Screen3, ...) call.
        /// </summary>
        public string GetCurrentTopAppId(MVScreenPosition pos)
        {
            FSLogger.Error($"GetCurrentTopAppId pos:{pos}");

            if (curTopAppMap.ContainsKey(pos))
            {
                FSLogger.Error($"GetCurrentAppId appid:{curTopAppMap[pos]}");
                return curTopAppMap[pos];
            }

            FSLogger.Error("Fail to get curTopAppID.");
            return string.Empty;
        }

        public MVScreenPosition GetFocusedScreenPosition()
        {
            FSLogger.Error($"GetFocusedScreenPosition pos:[{curPos}]");

            return curPos;
        }

        public void SetFocusedScreenPosition(MVScreenPosition pos)
        {
            this.prePos = curPos;
            this.curPos = pos;
            FSLogger.Info($"SetFocusedScreenPosition prev:cur = {this.prePos}:{this.curPos}");
        }

        public void SetCurrentTopAppId(MVScreenPosition pos, string appId)
        {
            FSLogger.Error($"SetCurrentTopAppId pos:{pos} appid:{appId}");
            // Removing first lets a second call for the same position replace the id, because
            // Dictionary.Add throws on an existing key.
            if (curTopAppMap.ContainsKey(pos))
            {
                curTopAppMap.Remove(pos);
            }
            curTopAppMap.Add(pos, appId);
        }
    }
}
