/*
 * Keeps a cached, parsed copy of the disclaimer agreement JSON from the DISCLAIMER_AGREE_NEW
 * config string and answers whether viewing, or both tnc and pp, are agreed. The private
 * constructor fills the cache and then registers for config change callbacks. When the string
 * changes, the new value is parsed and compared with the cache, and only a real difference
 * replaces the cache and notifies weakly held listeners on the event manager. The same singleton
 * also shows the one-time revised-terms message box and launches the wizard setups. The Smart Hub
 * and network setups first check a config-driven block toast, and Smart Hub setup is skipped when
 * the defaults are already agreed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.TV.Service.CoBA.Core.Util
{
    /// <summary>
    /// <para>
    /// Provides Disclaimer Agreement related features.
    /// </para>
    /// </summary>
    public sealed class Disclaimer : Singleton<Disclaimer>, IConfigIntListener, IConfigStrListener
    {

        /// <summary>
        /// Stays null when the config string is missing or unparsable, or when a change parses to
        /// null; every query treats null as not agreed.
        /// </summary>
        private DisclaimerAgreeData DisclaimerDataCache = null;

        /// <summary>
        /// Weak references let a registered listener be collected without unregistering. The list
        /// is also the lock object for every access to it.
        /// </summary>
        private List<WeakReference<IDisclaimerChangedListener>> listDisclaimerChangedNotify = new List<WeakReference<IDisclaimerChangedListener>>();

        /// <summary>
        /// The cache is read before registering, so a change that arrives during construction is
        /// compared against a filled cache rather than null.
        /// </summary>
        private Disclaimer()
        {
                DisclaimerDataCache = GetDisclaimerAgree();

                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(
                  FSConfigAdapter.StrKey.DISCLAIMER_AGREE_NEW, this);

                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(
                  FSConfigAdapter.IntKey.BO_DISCLAIMER_REVISED, this);
        }

        /// <summary>
        /// Undoes both registrations made in the constructor, for the same keys.
        /// </summary>
        ~Disclaimer()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(
              FSConfigAdapter.StrKey.DISCLAIMER_AGREE_NEW, this);

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(
              FSConfigAdapter.IntKey.BO_DISCLAIMER_REVISED, this);
        }

        /// <summary>
        /// <para>
        /// Register an event handler.
        /// </para>
        /// </summary>
        /// <param name="handler"><para>[Required] A handler to receive notification.</para></param>
        public void RegisterEventHandler(IDisclaimerChangedListener handler)
        {
            lock (listDisclaimerChangedNotify)
            {
                // No duplicate check is made, so registering the same handler twice makes it
                // notified twice per change.
                listDisclaimerChangedNotify.Add(new WeakReference<IDisclaimerChangedListener>(handler));
                FSLogger.DebugC("RegisterEventHandler " + handler + " Total : " + listDisclaimerChangedNotify.Count);
            }
        }

        /// <summary>
        /// <para>
        /// Remove a registered event handler.
        /// </para>
        /// </summary>
        /// <param name="handler"><para>[Required] A handler to receive notification.</para></param>
        public void UnregisterEventHandler(IDisclaimerChangedListener handler)
        {
            lock (listDisclaimerChangedNotify)
            {
                // The first pass drops every entry for this handler, including duplicates. The
                // second pass prunes entries whose target Ext.Get reports as null, so cleanup of
                // dead references happens only here.
                listDisclaimerChangedNotify.RemoveAll(item => Ext.Get(item) == handler);
                listDisclaimerChangedNotify.RemoveAll(item => (Ext.Get(item) == null));
                FSLogger.DebugC("UnregisterEventHandler " + handler + " Total : " + listDisclaimerChangedNotify.Count);
            }
        }

        /// <summary>
        /// <para>
        /// Provides Disclaimer Agreed viewing.
        /// </para>
        /// </summary>
        /// <returns>
        ///   <para>True if Disclaimer is viewed.</para>
        /// </returns>
        public bool IsDisclaimerAgreeViewing()
        {
            // A null cache or a missing "viewing" member counts as not viewing rather than as an
            // error.
            if (DisclaimerDataCache == null || DisclaimerDataCache.viewing == null)
            {
                return false;
            }

            FSLogger.DebugC("DisclaimerAgree.viewing: " + DisclaimerDataCache.viewing);
            // The comparison ignores case, so "true" or "True" gives true, while any other text
            // such as "1" or "yes" gives false.
            return DisclaimerDataCache.viewing.ToUpperInvariant().Equals("TRUE");
        }

        /// <summary>
        /// <para>
        /// Provides Disclaimer Agreed default.
        /// </para>
        /// </summary>
        /// <returns>
        ///   <para>True if Disclaimer is agreed.</para>
        /// </returns>
        public bool IsDisclaimerAgreeDefault()
        {
            // On the SDK emulator the defaults always count as agreed, whatever the cache holds.
            if (FSSystemProperty.IsSdkEmulator)
            {
                FSLogger.DebugC("IsSdkEmulator, IsDisclaimerAgreeDefault return true");
                return true;
            }

            if (DisclaimerDataCache == null ||
                DisclaimerDataCache.tnc == null ||
                DisclaimerDataCache.pp == null)
            {
                return false;
            }

            FSLogger.DebugC("DisclaimerAgree.tnc: " + DisclaimerDataCache.tnc + ", pp: " + DisclaimerDataCache.pp);
            // Both members must read "TRUE" in any case; with tnc "True" and pp "false" the result
            // is false.
            return DisclaimerDataCache.tnc.ToUpperInvariant().Equals("TRUE") &&
                    DisclaimerDataCache.pp.ToUpperInvariant().Equals("TRUE");
        }

        /// <summary>
        /// <para>
        /// Provides Disclaimer Revised UI.
        /// </para>
        /// </summary>
        public void CheckDisclaimerRevised()
        {
            int revised;
            // The flag is read on demand here; its change callback only logs.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BO_DISCLAIMER_REVISED, out revised);

            // Zero means there is nothing to show, so no message box is built.
            if (revised == 0)
            {
                return;
            }

            int fieldType = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(
              FSConfigAdapter.IntKey.DISCLAIMER_FIELD_TYPE, out fieldType);
            string strLink;
            FSConfigAdapter.GetInstance().GetConfigStr(
              FSConfigAdapter.StrKey.DISCLAIMER_REVISED_LINK, out strLink);

            string strTitle = ResourceCommon.Text(ResourceCommon.TextType.TermAndPolish);
            string strContent = ResourceCommon.Text(ResourceCommon.TextType.COM_SID_TERMS_AND_CONDITIONS_UPDATED_OK_FESURES_SERVICE);

            // A field type of 1 selects the single-term text. Any other value, 0 included, selects
            // the mixed text with {0} replaced by the number; for example, fieldType 3 yields "3"
            // in place of {0}.
            if (fieldType == 1)
            {
                strContent += "\n\n" + ResourceCommon.Text(ResourceCommon.TextType.TV_SID_EDEN_1_TERM_BEEN_UPDATED);
            }
            else
            {
                // If the resource text is null, the null-conditional call yields null and the
                // concatenation appends only the two line breaks.
                strContent += "\n\n" + ResourceCommon.Text(ResourceCommon.TextType.TV_SID_EDEN_MIX_TERMS_UPDATED)?.Replace("{0}", fieldType + "");
            }

            // The revised link from config goes on its own line after the message.
            strContent += "\n" + strLink;

            FSLogger.DebugC("Show DisclaimerRevised MessageBox.");
            FSLogger.DebugC("[Title] " + strTitle);
            FSLogger.DebugC("[Text] " + strContent);

            List<MessageBox.Button> list = new List<MessageBox.Button>();
            list.Add(new MessageBox.Button(ResourceCommon.Text(ResourceCommon.TextType.Ok),
                            new MessageBox.Button.ButtonSelectHandler(OnRevisedBtnOk)));

            // The only button is OK, which launches the home setting app through OnRevisedBtnOk.
            new MessageBox(strTitle, strContent, list, 0, DimType.DIM_3).Show();

            // The flag is cleared right after Show is called, so the message box appears once per
            // time the config sets the flag again.
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.BO_DISCLAIMER_REVISED, 0);
        }
        /// <summary>
        /// Takes a snapshot of the live listeners under the lock and then notifies them outside it.
        /// A listener that unregisters or is collected meanwhile cannot change the list being
        /// iterated, and callbacks cannot deadlock on the lock.
        /// </summary>
        private void NotifyDisclaimerAgreeChanged()
        {
            List<IDisclaimerChangedListener> listeners = new List<IDisclaimerChangedListener>();

            // [START] other process might unsubscribe and dispose before notifying the evnet.
            lock (listDisclaimerChangedNotify)
            {
                // Entries whose target was collected are skipped here but stay in the list until
                // an unregister call prunes them.
                foreach (WeakReference<IDisclaimerChangedListener> item in listDisclaimerChangedNotify)
                {
                    IDisclaimerChangedListener woRef;
                    item.TryGetTarget(out woRef);
                    if (woRef != null)
                    {
                        listeners.Add(woRef);
                    }
                }
            }
            // [END]

            using (new CheckTime("Notifying DisclaimerAgree Changed Event"))
            {
                foreach (IDisclaimerChangedListener listener in listeners)
                {
    #pragma warning disable 4014
                    // Each listener gets its own event dispatch with a null argument. The returned
                    // task is not awaited, so this method returns before the listeners run.
                    FSEventManager.Send((FSEventManager.Object o) =>
                    {
                        listener.OnDisclaimerChanged(null);
                    }, new FSEventManager.Object(null));
    #pragma warning restore 4014
                }
            }
        }

        /// <summary>
        /// Only DISCLAIMER_AGREE_NEW is acted on, and listeners hear about it only when the parsed
        /// content actually differs from the cache.
        /// </summary>
        void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC("VConf Changed: [" + key + "] => [" + changedValue + "]");

            if (key == FSConfigAdapter.StrKey.DISCLAIMER_AGREE_NEW)
            {
                if (UpdateDisclaimerDataCache(changedValue))
                {
                    NotifyDisclaimerAgreeChanged();
                }
            }
        }

        /// <summary>
        /// Returns true only when the cache was replaced. Old null and new parsed gives true; old
        /// parsed and new null gives true and clears the cache; equal content or both null gives
        /// false.
        /// </summary>
        private bool UpdateDisclaimerDataCache(string changedValue)
        {
            bool updated = false;

            // A null value from the callback is treated as unknown, so the current config string
            // is read instead.
            if (changedValue == null)
            {
                FSConfigAdapter.GetInstance().GetConfigStr(
                     FSConfigAdapter.StrKey.DISCLAIMER_AGREE_NEW, out changedValue);
            }

            using (new CheckTime("Compare disclaimer data is updated"))
            {
                DisclaimerAgreeData newDisclaimerDataCache = GetDisclaimerAgree(changedValue);

                // True unless both are non-null and equal in every member, which means any null
                // side counts as changed at this point.
                updated = !(DisclaimerDataCache != null && newDisclaimerDataCache != null && DisclaimerDataCache.Equals(newDisclaimerDataCache));

                // Two nulls are no change, so a string that still cannot be parsed does not notify
                // listeners again.
                if(DisclaimerDataCache == null && newDisclaimerDataCache == null) {
                    updated = false;
                }

                FSLogger.DebugC("updated:" + (updated ? "T" : "F"));
                if (updated) {
                    DisclaimerDataCache = newDisclaimerDataCache;
                }
            }

            return updated;
        }

        /// <summary>
        /// This is registered for BO_DISCLAIMER_REVISED but only logs. The revised message box is
        /// shown only when CheckDisclaimerRevised is called.
        /// </summary>
        void IConfigIntListener.OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("VConf Changed: [" + key + "] => [" + changedValue + "]");
        }

        /// <summary>
        /// The "task" entry set to "revised" is passed to the home setting app as launch data.
        /// </summary>
        private void OnRevisedBtnOk()
        {
            FSLogger.InfoC("Launching Home Setting MessageBox.");
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("task", "revised");
            AppLauncher.LaunchApp("org.tizen.homesetting", dic);
        }

        /// <summary>
        /// The field names are the JSON keys the config string is parsed by. Any member absent from
        /// the JSON stays null.
        /// </summary>
        [DataContract]
        private class DisclaimerAgreeData
        {
            [DataMember]
            public string pp = null;

            [DataMember]
            public string pp_sub1 = null;

            [DataMember]
            public string rm = null;

            [DataMember]
            public string rm_pn = null;

            [DataMember]
            public string service_request = null;

            [DataMember]
            public string syncplus = null;

            [DataMember]
            public string tnc = null;

            [DataMember]
            public string viewing = null;

            [DataMember]
            public string voice_new = null;

            [DataMember]
            public string voice_service = null;

            /// <summary>
            /// Compares all ten members by string value, with null equal only to null. The caller
            /// makes sure comparedData is not null.
            /// </summary>
            public bool Equals(DisclaimerAgreeData comparedData)
            {
                return (pp == comparedData.pp
                    && pp_sub1 == comparedData.pp_sub1
                    && rm == comparedData.rm
                    && rm_pn == comparedData.rm_pn
                    && service_request == comparedData.service_request
                    && syncplus == comparedData.syncplus
                    && tnc == comparedData.tnc
                    && viewing == comparedData.viewing
                    && voice_new == comparedData.voice_new
                    && voice_service == comparedData.voice_service);

            }
        }

        /// <summary>
        /// Any exception, such as malformed JSON, is logged and turned into null, so callers never
        /// see a parse failure.
        /// </summary>
        private DisclaimerAgreeData GetDisclaimerAgree(string data = null)
        {
            try
            {
                // Without an argument the current config string is read, as the constructor does.
                if (data == null)
                {
                    FSConfigAdapter.GetInstance().GetConfigStr(
                         FSConfigAdapter.StrKey.DISCLAIMER_AGREE_NEW, out data);
                }

                // A JSON literal null also yields a null result here.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<DisclaimerAgreeData>(data);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return null;
            }
        }

    /// <summary>
    /// <para>
    /// Launches the setup application of the given type.
    /// </para>
    /// </summary>
    /// <param name="type"><para>[Required] The kind of setup to launch.</para></param>
    /// <param name="actionType"><para>[Optional] The action type of another setup.</para></param>
    /// <param name="application"><para>[Optional] The application of another setup.</para></param>
    /// <param name="payload"><para>[Optional] The launch data of another setup.</para></param>
    /// <returns>True if the request was handled.</returns>
    public bool Launch(
      LaunchType type,
      string actionType = null,
      string application = null,
      Dictionary<string, string> payload = null)
    {
      FSLogger.DebugC("type: " + type);
      // Alias names share their values with the four main members, so they reach the same cases.
      switch (type)
      {
        case LaunchType.SmartHubSetup:
          return LaunchSmartHubSetup();
        case LaunchType.TvSetup:
          return LaunchTvSetup();
        case LaunchType.NetworkSetup:
          return LauncherNetworkSetup();
        // Other setups need a payload. Without one, nothing is launched and false is returned, and
        // the same holds for unknown values.
        case LaunchType.OtherSetup:
          if (payload != null)
          {
            return LaunchOtherSetup(actionType, application, payload);
          }
          return false;
        default:
          return false;
      }
    }

    /// <summary>
    /// The block toast takes precedence and still counts as handled. Otherwise the Smart Hub setup
    /// wizard is opened at the network page.
    /// </summary>
    private bool LauncherNetworkSetup()
    {
      if (ShowCISBlock())
      {
        return true;
      }

      Dictionary<string, string> dic = new Dictionary<string, string>();
      dic.Add("type", "SMARTHUB_SETUP");
      dic.Add("start_page", "SystemSetupNetworkUG-efl");
      // DB.PACKAGE_NAME is passed as it stands under this key, as in every wizard launch here.
      dic.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
      AppLauncher.LaunchApp("org.tizen.wizard", dic);
      return true;
    }

    /// <summary>
    /// Returns true when either the block toast or the wizard was shown, and false only when the
    /// defaults are already agreed and nothing is launched.
    /// </summary>
    private bool LaunchSmartHubSetup()
    {
      if (ShowCISBlock())
      {
        return true;
      }

      if (IsDisclaimerAgreeDefault())
      {
        return false;
      }

      Dictionary<string, string> dic = new Dictionary<string, string>();
      dic.Add("type", "SMARTHUB_SETUP");
      dic.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
      AppLauncher.LaunchApp("org.tizen.wizard", dic);
      return true;
    }

    /// <summary>
    /// Unlike the other wizard launches, TV setup skips the block check and always launches.
    /// </summary>
    private bool LaunchTvSetup()
    {
      Dictionary<string, string> dic = new Dictionary<string, string>();
      dic.Add("type", "TV_SETUP");
      dic.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
      AppLauncher.LaunchApp("org.tizen.wizard", dic);
      return true;
    }

    /// <summary>
    /// actionType is only logged. The application string is used as the app id, with the payload as
    /// its launch data.
    /// </summary>
    private bool LaunchOtherSetup(
      string actionType = null,
      string application = null,
      Dictionary<string, string> payload = null)
    {
      FSLogger.DebugC("actionType:" + actionType + " / application:" + application);
      AppLauncher.LaunchApp(application, payload);
      return true;
    }

    /// <summary>
    /// <para>
    /// Provides an API to show CIS block popup.
    /// </para>
    /// </summary>
    /// <returns>True if the popup is shown.</returns>
    public bool ShowCISBlock()
    {
      // Only the config value 2 shows the toast; every other value, including 0, returns false
      // with nothing shown.
      int cisBlock;
      FSConfigAdapter.GetInstance().GetConfigInt(
        FSConfigAdapter.IntKey.DISCLAIMER_SHOW_NOT_SUPPORT, out cisBlock);
      FSLogger.DebugC("cisBlock: " + cisBlock);
      if (cisBlock != 2)
      {
        return false;
      }

      // This generic device text stays in use when reading the model's resource id fails.
      string modelName = ResourceHelper.Text("REP.DEVICE.TV");
      try
      {
        // A failure here is logged and the default name is kept, so the toast is still shown.
        string tvModelSid = Tizen.TV.System.Config.system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
        modelName = ResourceHelper.Text(tvModelSid);
      }
      catch (Exception e)
      {
        FSLogger.Error(e);
      }

      // The model name fills the resource's format placeholder before the toast is displayed.
      string strContent = string.Format(ResourceHelper.Text("PJT_SID_TV_NOT_FULLY_FUNCTION_REGION"), modelName);
      ToastPopup feature = new ToastPopup(strContent);
      feature.Show();
      return true;
    }

        /// <summary>
        /// <para>
        /// Kinds of setup that can be launched.
        /// </para>
        /// </summary>
        public enum LaunchType
        {
            /// <summary>
            /// These four explicit values are what the switch in Launch branches on.
            /// </summary>
            SmartHubSetup = 0,
            TvSetup = 1,
            NetworkSetup = 2,
            OtherSetup = 3,
            // The names the hotel setup preview (013) uses.
            SMARTHUB = SmartHubSetup,
            COBARUN = TvSetup,
            SATP = OtherSetup,
            // The name the multi-view setup preview (080) uses: the Smart Hub terms again.
            Relaunch = SmartHubSetup,
            // The name the lifestyle components (053) use: the Smart Hub terms setup.
            LAUNCH = SmartHubSetup,
        }
  }
}
