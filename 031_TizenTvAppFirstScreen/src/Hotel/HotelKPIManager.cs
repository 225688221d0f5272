/*
 * Queues mode names and sends each one as a KPI event log entry, holding them back until the
 * default disclaimer has been agreed to. SendCloneKPIEvent appends the modes to a shared list,
 * then reads the DefaultDisclaimerAgree config int. If it is 0, the singleton registers itself as
 * a listener; otherwise it sends at once. OnChange sends when that key becomes 1 and then
 * unregisters. SendKPIEvent maps each mode to an event name, category and description, and keeps
 * only the modes whose logging call threw.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Logger;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.FirstScreen.Hotel
{
    class HotelKPIManager : Singleton<HotelKPIManager>, IConfigIntListener
    {
        /// <summary>
        /// Pending mode names. Duplicates are kept, so a mode queued twice is sent twice.
        /// </summary>
        private List<string> lstEventTypes = new List<string>();
        private void SendKPIEvent()
        {
            FSLogger.Debug(string.Format("Sending KPIs: {0}", lstEventTypes.Count));
            // Modes whose send threw; these replace the queue at the end.
            List<string> lstNotSentEvents = new List<string>();
            foreach (string strMode in lstEventTypes)
            {
                string strEventName = string.Empty;
                string strCategory = string.Empty;
                string strDescription = string.Empty;
                // PNP and FACTORY share the event name and category, and differ only in the
                // description.
                switch (strMode)
                {
                    case "USBTOTV":
                        strEventName = "CLONINGUSBTOTV";
                        strCategory = "EV009";
                        strDescription = "{clone=y}";
                        break;
                    case "LONGENTER":
                        strEventName = "CLONINGLONGENTER";
                        strCategory = "EV010";
                        strDescription = "{clone=y}";
                        break;
                    case "MBRICON":
                        strEventName = "MBRICON_CLONE";
                        strCategory = "EV007";
                        strDescription = "{mbricon=y}";
                        break;
                    case "PNP":
                        strEventName = "OOBE_INSTALLATION";
                        strCategory = "EV001";
                        strDescription = "{instype=TV_SID_HOTEPL_PNP_CLONING_MODE}";
                        break;
                    case "FACTORY":
                        strEventName = "OOBE_INSTALLATION";
                        strCategory = "EV001";
                        strDescription = "{instype=TV_SID_HOTEPL_PNP_FACTORY_MENU}";
                        break;
                    default:
                        // An unknown mode leaves the event name empty, so it is skipped. Because
                        // it is not added to the retry list, it is dropped from the queue.
                        FSLogger.Debug("strMode: " + strMode);
                        break;
                }

                if (!string.IsNullOrWhiteSpace(strEventName))
                {
                    FSLogger.Debug("strEventName: " + strEventName + " strCategory: " + strCategory + " strDescription: " + strDescription);
                    try
                    {
                        // Sent synchronously. A LoggerException or any other exception puts the
                        // mode on the retry list.
                        Logger.AddEventLogSync("21_htv_hotelapp", strEventName, strCategory, strDescription);
                    }
                    catch (LoggerException e1)
                    {
                        FSLogger.Debug("ErrorCode: " + e1.ErrorCode.ToString());
                        lstNotSentEvents.Add(strMode);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                        lstNotSentEvents.Add(strMode);
                    }
                }
            }

            // The queue is rebuilt from the failures alone. For example, a queue of [PNP, X,
            // MBRICON] where only MBRICON throws becomes [MBRICON], and the unknown X is gone.
            lstEventTypes.Clear();
            foreach (string strRemain in lstNotSentEvents)
            {
                lstEventTypes.Add(strRemain);
            }
        }

        internal void SendCloneKPIEvent(string[] lstCloneModes)
        {
            // A null array throws here, before anything is queued.
            FSLogger.Debug($"Before count: {lstEventTypes.Count} Adding: { lstCloneModes.Length}");
            lstEventTypes.AddRange(lstCloneModes);
            FSLogger.Debug($"After count: {lstEventTypes.Count}");

            int DefaultDisclaimerAgree = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, out DefaultDisclaimerAgree);
            FSLogger.Debug($"DefaultDisclaimerAgree: {DefaultDisclaimerAgree}");
            // Any non-zero value sends immediately; only 0 defers sending until OnChange.
            if (DefaultDisclaimerAgree == 0)
            {
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, this);
            }
            else
            {
                SendKPIEvent();
            }
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug($"Key: {key} Changed value: {changedValue}");
            // Only a change of DefaultDisclaimerAgree to exactly 1 sends. Other keys or values are
            // ignored, and the listener stays registered.
            if (key.Equals(FSConfigAdapter.IntKey.DefaultDisclaimerAgree) && changedValue == 1)
            {
                SendKPIEvent();
                // After unregistering, modes that failed here stay queued until a later
                // SendCloneKPIEvent call.
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, this);
            }
        }
    }
}
