/*
 * Queues clone and installation mode names and reports each one as an event log entry once the
 * default disclaimer setting is agreed. SendCloneKPIEvent appends the modes to the shared pending
 * list and then sends right away or registers for changes to that setting. OnChange sends when the
 * setting turns to 1 and then drops the registration. Entries whose logging throws stay queued for
 * the next send, so the list also serves as a retry buffer.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Logger;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.HomeMedia.AutoIntialize
{
    class HotelKPIManager : Singleton<HotelKPIManager>, IConfigIntListener
    {
        /// <summary>
        /// Log type passed as the first argument to every event that SendKPIEvent logs.
        /// </summary>
        private const string LOG_TYPE = "21_htv_hotelapp";
        /// <summary>
        /// Pending mode names, filled by SendCloneKPIEvent; after each send it holds only the modes
        /// whose logging threw.
        /// </summary>
        private List<string> lstEventTypes = new List<string>();

        /// <summary>
        /// Maps each queued mode to an event name, category and description, logs it synchronously,
        /// then rebuilds the queue from the failures. Example: with ["PNP", "XYZ"] where logging
        /// PNP throws, the queue ends as ["PNP"]; "XYZ" matches no case, so it is never logged and
        /// is not kept.
        /// </summary>
        private void SendKPIEvent()
        {
            FSLogger.Debug($"Sending KPIs: {lstEventTypes.Count}");
            List<string> lstFailed = new List<string>();

            foreach (string strMode in lstEventTypes)
            {
                string strEventName = string.Empty;
                string strCategory = string.Empty;
                string strDescription = string.Empty;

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

                    // Unknown modes leave the event name empty, so the check below skips them and
                    // they are lost when the queue is cleared.
                    default:
                        FSLogger.Debug($"strMode: {strMode}");
                        break;
                }

                if (!string.IsNullOrWhiteSpace(strEventName))
                {
                    FSLogger.Debug($"strEventName: {strEventName} , strCategory: , {strCategory} strDescription: {strDescription}");
                    try
                    {
                        Tizen.TV.Logger.Logger.AddEventLogSync(LOG_TYPE, strEventName, strCategory, strDescription);
                    }
                    catch (LoggerException ex)
                    {
                        // A LoggerException is logged only by its error code, and the mode is kept
                        // for another attempt, just as in the general catch below.
                        FSLogger.Debug($"ErrorCode: {ex.ErrorCode.ToString()}");
                        lstFailed.Add(strMode);
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Exception(ex);
                        lstFailed.Add(strMode);
                    }
                }
            }
            // Failures are collected in a separate list because the queue cannot change while the
            // foreach above enumerates it; clearing and refilling after the loop keeps only those
            // modes.
            lstEventTypes.Clear();
            foreach (string strItem in lstFailed)
            {
                lstEventTypes.Add(strItem);
            }
        }

        /// <summary>
        /// Modes are appended before the setting is checked, so modes queued while waiting go out
        /// together with earlier ones. lstCloneModes must not be null, since its Length is read
        /// first.
        /// </summary>
        internal void SendCloneKPIEvent(string[] lstCloneModes)
        {
            FSLogger.Debug($"Before count: {lstEventTypes.Count} , Adding: {lstCloneModes.Length}");
            lstEventTypes.AddRange(lstCloneModes);
            FSLogger.Debug($"After count: {lstEventTypes.Count}");

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, out int iDefaultDisclaimer);
            FSLogger.Debug($"DefaultDisclaimerAgree: {iDefaultDisclaimer}");
            // A value of 0 defers sending until OnChange sees the setting change; any other value
            // sends at once. Each deferred call registers this listener again.
            if (iDefaultDisclaimer == 0)
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, this);
            else
                SendKPIEvent();
        }

        /// <summary>
        /// Only DefaultDisclaimerAgree changing to exactly 1 triggers the send; any other key or
        /// value leaves both the queue and the registration unchanged.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug($"Key: {key.ToString()} , Changed value: {changedValue}");
            if (key.Equals(FSConfigAdapter.IntKey.DefaultDisclaimerAgree))
            {
                if (changedValue == 1)
                {
                    SendKPIEvent();
                    // Unregistering after the send stops later changes from sending again; modes
                    // that failed stay queued until the next SendCloneKPIEvent call.
                    FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, this);
                }
            }
        }
    }
}
