/*
 * Decides whether a live TV layer shows one recent-channel PIG child, using a marker file in the
 * data directory as a persistent flag. Until the file exists, GetItems returns no children and the
 * instance listens for BPI events. The first UpdateDVBData event creates the file, stops
 * listening, and queues a reload so the recent PIG child appears. Once the file exists, later
 * instances skip BPI registration entirely.
 */
using System;
using System.IO;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    ///////////////////////////////////////////////////////////////////////////////////////////////////
    // @class : CacheRecentPIGLayer
    // @brief : CacheRecentPIGLayer class can handle ui and event of RecentPIGLayer
    ///////////////////////////////////////////////////////////////////////////////////////////////////
    public class CompCacheRecentPIGLayer : ComponentCache, OnBPIListener
    {
        private static readonly string CHECK_RESET = "check_reset";
        /// <summary>
        /// The marker lives under the data path, so its presence lasts across instances.
        /// </summary>
        private static readonly string CHECK_RESET_PATH = DB.PATH_DATA + "/" + CHECK_RESET;
        private PIGType type = PIGType.None;
        /// <summary>
        /// Tracks registration so Dispose unregisters only when still listening.
        /// </summary>
        private bool isRegisteredBPI = false;

        public CompCacheRecentPIGLayer(Component component, PIGType type) : base(component)
        {
            this.type = type;

            // With the marker already present, the recent PIG is shown at once and no BPI event is
            // needed.
            if (!ExistCheckResetFile())
            {
                isRegisteredBPI = true;
                BPIFactory.GetInstance().RegisterEvent(this);
            }
        }

        ~CompCacheRecentPIGLayer()
        {
        }

        public void Dispose()
        {
            if (isRegisteredBPI)
            {
                BPIFactory.GetInstance().UnregisterEvent(this);
            }
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.DebugC("%s1", FSLogger.GetEnumName(e));
            if (e == BPIEvent.UpdateDVBData)
            {
                CreateCheckResetFile();
                // One-shot: after the marker is written, later DVB updates change nothing, so the
                // listener is removed.
                BPIFactory.GetInstance().UnregisterEvent(this);
                isRegisteredBPI = false;

                if (!m_component.Valid)
                {
                    FSLogger.ErrorC("%s1 is invalid", m_component.ID);
                }
                else
                {
                    // The reload runs inside a callback handed to FSEventManager.Send, after which
                    // the parent updates its item to match the new child list.
                    FSEventManager.Send<FSEventManager.Object>(new FSEventManager.FunctionCallback<FSEventManager.Object>((FSEventManager.Object o) =>
                    {
                        FSLogger.DebugC("%s1 ReloadChild", m_component.ID);
                        m_component.ReloadChild();
                        m_component.Parent?.UpdateItem();
                    }));
                }
            }
        }

        public override bool GetItems(out string[] items)
        {
            if (!ExistCheckResetFile())
            {
                FSLogger.DebugC("%s1 is not exist. Do not add Recent PIG", CHECK_RESET_PATH);
                // Returns true with null items, meaning no children rather than a failure.
                items = null;
                return true;
            }

            items = new string[] {Component.ComponentID("s/livetv.recent_pig", string.Format("{0}", this.type))};
            return true;
        }

        private void CreateCheckResetFile()
        {
            if (!ExistCheckResetFile())
            {
                // File.Create returns an open stream; disposing it at once leaves an empty marker
                // file without holding the handle.
                File.Create(CHECK_RESET_PATH).Dispose();
            }
            else
            {
                FSLogger.DebugC("%s1 is exist.", CHECK_RESET_PATH);
            }
        }

        private bool ExistCheckResetFile()
        {
            return File.Exists(CHECK_RESET_PATH);
        }
    }
}
