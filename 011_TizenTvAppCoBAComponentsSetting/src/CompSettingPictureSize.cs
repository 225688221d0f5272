// CoBA
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

// CoBA4TV
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System;

// System
using System.Collections.Generic;

// ExternalLibraries
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
  public sealed class CompSettingPictureSize : CompSettingAcceleratorBase, IConfigIntListener, IConfigStrListener, ITvsSignalListener, IEnableListener
          , ITimer
          , IAdditionalConfigIntListener
  {
    /// <summary>
    /// Class identifier handed to the base constructor; Alloc creates instances of this component
    /// under it.
    /// </summary>
    public static readonly string CLASS_ID = "s/setting.layer.picturesize";
    /// <summary>
    /// Length of the throttle window: while the timer runs, further refresh requests are collapsed
    /// into a single rebuild when it fires.
    /// </summary>
    private static readonly uint TIMER_UPDATE_DELAY = 800; /* ms */
    /// <summary>
    /// Created in Run with this object as handler, so its expiry is delivered to OnTimer;
    /// UpdateCurrentElement starts and restarts it.
    /// </summary>
    private CSTimer updateTimer = null;
    /// <summary>
    /// True from the first refresh in a burst until OnTimer runs; decides whether a new request
    /// rebuilds at once or is deferred.
    /// </summary>
    private bool timerInProgress = false;
    /// <summary>
    /// Set when requests arrive inside the window, so OnTimer performs one trailing rebuild instead
    /// of one per event.
    /// </summary>
    private bool updateRequested = false;
    /// <summary>
    /// Keys are consecutive list positions 0..Count-1 assigned in GenerateElements, so a key here
    /// equals the index of the same item in Elements; TogglePictureSize relies on this when it
    /// cycles with a modulo.
    /// </summary>
    private Dictionary<int, PictureSizeData> pictureSizeData = new Dictionary<int, PictureSizeData>();
    /// <summary>
    /// UI resource used to build each size's element; ElementByPictureSize falls back to the 16:9
    /// resource for a size missing here.
    /// </summary>
    private Dictionary<PictureSize, ResourcePictureSize.UIType> pictureSizeUiData = new Dictionary<PictureSize, ResourcePictureSize.UIType>();
    /// <summary>
    /// Decides which sizes are listed; reset to defaults at the start of every GenerateElements,
    /// then overridden by the player list or the video control checks.
    /// </summary>
    private Dictionary<PictureSize, bool> pictureSizeEnableData = new Dictionary<PictureSize, bool>();
    /// <summary>
    /// String written to a config key when the media player is in the foreground; only sizes with
    /// an entry here can be set that way.
    /// </summary>
    private Dictionary<PictureSize, string> pictureSizePayloadData = new Dictionary<PictureSize, string>();
    /// <summary>
    /// Position of the applied size within Elements and pictureSizeData.
    /// </summary>
    private int currentIndex = 0;
    /// <summary>
    /// Guards the signal subscription so Subscribe and Unsubscribe are never doubled, whether
    /// called from register, unregister or focus handling.
    /// </summary>
    private bool flagRegisterPictureSizeChanged = false;

    /// <summary>
    /// The numbers matter: values are cast directly to and from PictureSizeType and read from
    /// config integers, so each member must keep its counterpart's number. Enum.GetValues returns
    /// them in ascending order, which fixes the list and toggle order as 16:9, Custom, 4:3, 21:9,
    /// 32:9.
    /// </summary>
    private enum PictureSize
    {
      Ratio16x9 = 0,
      Custom = 2,
      Ratio4x3 = 3,
      Ratio21x9 = 4,
      Ratio32x9 = 15,
    }

    private struct PictureSizeData
    {
      public PictureSize pictureSize;
      public Element element;
    }

    /// <summary>
    /// The lookup tables must be filled before GenerateElements reads them; when the base reports
    /// that a cache is in use, the list is built later through UpdateByOnShow instead.
    /// </summary>
    public CompSettingPictureSize(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
    {
      InitializePictureSizeUiData();
      InitializePictureSizePayloadData();
      InitializePictureSizeEnableData();
      
      if (!useCache)
      {
        GenerateElements();
      }
    }

    /// <summary>
    /// A failure to create the timer is only logged. Listeners are registered here only without
    /// cache; in cached mode they are registered on first show.
    /// </summary>
    public override void Run(int syncCount = 0)
    {
      base.Run(syncCount);
      try
      {
        updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
        updateTimer.SetHandler(this);
      }
      catch (Exception e)
      {
        FSLogger.ErrorC("Can't create timer %s1", e.Message);
      }

      if (!useCache)
      {
        RegisterUpdateHandler();
      }
    }

    /// <summary>
    /// UpdateByOnShow clears useCache, so handlers it registered in cached mode are also removed
    /// here once the component has been shown.
    /// </summary>
    public override void OnExit()
    {
      base.OnExit();

      if (!useCache)
      {
        UnregisterUpdateHandler();
      }
    }

    /// <summary>
    /// force false skips the immediate UpdateEnable; UpdateByOnShow passes false because it
    /// refreshes the element right afterwards.
    /// </summary>
    private void RegisterUpdateHandler(bool force = true)
    {
      FSLogger.DebugC("RegisterUpdateHandler");
      FSConfigAdapter.GetInstance().RegisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);
      FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.MultiviewLaunchStatus, this);
      FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.PictureSizeValue, this);
      FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PictureSizeList, this);
      FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.VideoPictureSizeList, this);
      FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.KEY_SBP_KR_ZOOM, this);
      Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MENU_ID, this);
      Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_VIDEO, this);
      Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_VIDEO, this);
      Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_PHOTO, this);
      Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_PHOTO, this);

      // Goes through the flag-guarded helper so the signal is not subscribed twice if focus
      // handling already did it.
      RegisterPicutreSizeChanged();
      if (force)
      {
        UpdateEnable();
      }
    }

    /// <summary>
    /// Must remove exactly the keys and ids that RegisterUpdateHandler added, or callbacks keep
    /// reaching this object.
    /// </summary>
    private void UnregisterUpdateHandler()
    {
      FSLogger.DebugC("UnregisterUpdateHandler");
      FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(CompSettingCommon.VCONF_HOME_SETTING_CHANGED, this);
      FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.MultiviewLaunchStatus, this);
      FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.PictureSizeValue, this);
      FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PictureSizeList, this);
      FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.VideoPictureSizeList, this);
      FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.KEY_SBP_KR_ZOOM, this);
      Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MENU_ID, this);
      Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_VIDEO, this);
      Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_VIDEO, this);
      Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_PHOTO, this);
      Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_PHOTO, this);
      
      UnRegisterPictureSizeChanged();
    }

    /// <summary>
    /// Idempotent: a second call without an unsubscribe in between does nothing.
    /// </summary>
    void RegisterPicutreSizeChanged()
    {
      if (!flagRegisterPictureSizeChanged)
      {
        Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.PicturesizeChanged, this);
        flagRegisterPictureSizeChanged = true;
      }
    }

    void UnRegisterPictureSizeChanged()
    {
      if (flagRegisterPictureSizeChanged)
      {
        Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.PicturesizeChanged, this);
        flagRegisterPictureSizeChanged = false;
      }
    }

    /// <summary>
    /// While focused, PicturesizeChanged signals no longer reach OnTvsSignalReceived; config and
    /// enable listeners stay registered, so refreshes can still arrive through them.
    /// </summary>
    public override void OnFocused(Element element)
    {
    FSLogger.DebugC("OnFocused flagRegisterPictureSizeChanged: %s1", flagRegisterPictureSizeChanged ? "T" : "F");
      base.OnFocused(element);
      UnRegisterPictureSizeChanged();
    }

    /// <summary>
    /// Resubscribes when focus leaves; the flag makes this a no-op if the subscription already
    /// exists.
    /// </summary>
    public override void OnUnfocused(Element element)
    {
    FSLogger.DebugC("OnUnfocused flagRegisterPictureSizeChanged: %s1", flagRegisterPictureSizeChanged ? "T" : "F");
      base.OnUnfocused(element);
      RegisterPicutreSizeChanged();
    }

    /// <summary>
    /// In cached mode, handlers are registered now without the immediate enable update, the list is
    /// refreshed, and useCache is cleared so later selection and OnExit act as in non-cached mode.
    /// </summary>
    public override void UpdateByOnShow()
    {
      FSLogger.DebugC("UpdateByOnShow");
      if (useCache) RegisterUpdateHandler(false);
      UpdateCurrentElement();
      useCache = false;
      base.UpdateByOnShow();
    }

    /// <summary>
    /// Only PicturesizeChanged triggers a refresh; other signal types are ignored.
    /// </summary>
    public void OnTvsSignalReceived(SignalType signal)
    {
      if (signal != SignalType.PicturesizeChanged) return;
      UpdateCurrentElement();
    }

    /// <summary>
    /// Any change of a watched integer key, whatever its value, triggers the same throttled
    /// refresh.
    /// </summary>
    public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
    {
      FSLogger.DebugC("key: %s1 /changedValue: %d1", key, (int)changedValue);
      UpdateCurrentElement();
    }

    /// <summary>
    /// Same throttled refresh for watched string keys; the new value itself is only logged.
    /// </summary>
    public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
    {
      FSLogger.DebugC("key: %s1 /changedValue: %s2", key, (string)changedValue);
      UpdateCurrentElement();
    }

    /// <summary>
    /// Order matters: TogglePictureSize advances currentIndex before CurrentElement reads it.
    /// </summary>
    private void ToggleCurrentElement()
    {
      TogglePictureSize();
      CurrentElement = Elements[currentIndex];
      UpdateItem();
    }

    /// <summary>
    /// Ignored while quick settings are not shown. The first request rebuilds at once and starts
    /// the timer; later ones restart it and set updateRequested. Example: events at 0, 300 and 600
    /// ms rebuild at 0 and once more about 800 ms after the last restart, near 1400 ms.
    /// </summary>
    private void UpdateCurrentElement()
    {
      if (CompSettingCommon.QuickSettingShowState() == false) {
        return;
      }

      FSLogger.DebugC("timerInProgress:%s1", timerInProgress ? "T" : "F");
      if (timerInProgress)
      {
        updateRequested = true;
        // Stopping and starting again makes the window count from this latest request.
        updateTimer.Stop(true);
        updateTimer.Start();
      }
      else
      {
        updateTimer.Start();
        timerInProgress = true;

        UpdateAsync();
      }
    }

    /// <summary>
    /// The list is rebuilt first, then the enable state is refreshed for the new context.
    /// </summary>
    private void UpdateAsync()
    {
      GenerateElements();
      UpdateEnable();
    }

    public static Component Alloc(Component parent, string instanceId)
    {
      return new CompSettingPictureSize(parent, instanceId);
    }

    public override string VoiceSelectCommandSid()
    {
      return "COM_SID_PICTURE_SIZE";
    }

    /// <summary>
    /// Nothing is toggled when disable information is shown or while the component still runs on
    /// cached data before its first show.
    /// </summary>
    public override void OnSelected(Element element)
    {
      base.OnSelected(element);
      if (PictureSizeCommon.ShowDisableInfomation() == true) return;
      if (useCache) return;
      ToggleCurrentElement();
      KPIManager.SendSelect(this);
    }

    /// <summary>
    /// Maps the current size to a short code; a value read from config or the service that matches
    /// no member falls through to "n".
    /// </summary>
    public override string AcceleratorInfo()
    {
      var pictureSize = CurrentPictureSize();
      switch(pictureSize)
      {
        case PictureSize.Ratio16x9:
          return "PS_16:9";
        case PictureSize.Custom:
          return "PS_Custom";
        case PictureSize.Ratio4x3:
          return "PS_4:3";
        case PictureSize.Ratio21x9:
          return "PS_21:9";
        case PictureSize.Ratio32x9:
          return "PS_32:9";
      }
      FSLogger.ErrorC("Wrong Type: %s1", pictureSize);
      return "n";
    }

    private void InitializePictureSizeUiData()
    {
      pictureSizeUiData.Add(PictureSize.Ratio16x9, ResourcePictureSize.UIType._16_x_9);
      pictureSizeUiData.Add(PictureSize.Custom, ResourcePictureSize.UIType.Custom);
      pictureSizeUiData.Add(PictureSize.Ratio4x3, ResourcePictureSize.UIType._4_x_3);
      pictureSizeUiData.Add(PictureSize.Ratio21x9, ResourcePictureSize.UIType._21_x_9);
      pictureSizeUiData.Add(PictureSize.Ratio32x9, ResourcePictureSize.UIType._32_x_9);
    }

    /// <summary>
    /// Used only by SetPictureSize on the media player path.
    /// </summary>
    private void InitializePictureSizePayloadData()
    {
      pictureSizePayloadData.Add(PictureSize.Ratio16x9, "set_16_9");
      pictureSizePayloadData.Add(PictureSize.Custom, "set_custom");
      pictureSizePayloadData.Add(PictureSize.Ratio4x3, "set_4_3");
      pictureSizePayloadData.Add(PictureSize.Ratio32x9, "set_32_9");
    }

    /// <summary>
    /// Defaults: 16:9, Custom and 4:3 listed, 21:9 and 32:9 hidden unless a later check enables
    /// them. The indexer overwrites, so repeated calls do not throw as Add would.
    /// </summary>
    private void InitializePictureSizeEnableData()
    {
      pictureSizeEnableData[PictureSize.Ratio16x9] = true;
      pictureSizeEnableData[PictureSize.Custom] = true;
      pictureSizeEnableData[PictureSize.Ratio4x3] = true;
      pictureSizeEnableData[PictureSize.Ratio21x9] = false;
      pictureSizeEnableData[PictureSize.Ratio32x9] = false;
    }

    /// <summary>
    /// Resets the tables, reads the current size, decides the enabled sizes from the player JSON or
    /// from the TV service checks, then lists enabled sizes in enum order and points CurrentElement
    /// at the current one.
    /// </summary>
    private void GenerateElements()
    {
      currentIndex = 0;
      pictureSizeData.Clear();
      int index = 0;
      InitializePictureSizeEnableData();

      var currentPictureSize = CurrentPictureSize();

      try
      {
        string videoPictureSizeList = null;
        // On the player path only four keys are read, so 21:9 stays at its default false; a
        // missing key yields null through ?. and keeps the default.
        if (PictureSizeCommon.IsMMPlayerForeground())
        {
          FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.VideoPictureSizeList, out videoPictureSizeList);
          FSLogger.DebugC("videoPictureSizeList: %s1", videoPictureSizeList);
          if (!string.IsNullOrEmpty(videoPictureSizeList))
          {
            // JObject.Parse throws on malformed text; the catch below logs it, leaving whatever
            // enable values were set before the failure.
            var obj = JObject.Parse(videoPictureSizeList);
            if (obj["16:9"]?.ToString() == "disable")
            {
              pictureSizeEnableData[PictureSize.Ratio16x9] = false;
            }
            if (obj["4:3"]?.ToString() == "disable")
            {
              pictureSizeEnableData[PictureSize.Ratio4x3] = false;
            }
            if (obj["custom"]?.ToString() == "disable")
            {
              pictureSizeEnableData[PictureSize.Custom] = false;
            }
            if (obj["32:9"]?.ToString() == "enable")
            {
              pictureSizeEnableData[PictureSize.Ratio32x9] = true;
            }
          }
        }
        else
        {
          // The TV service path runs under FSTimeoutCall with a 5000 ms limit; a timeout is only
          // logged, and the enable table keeps whatever state it had reached.
          bool successCheckPictureSize = FSTimeoutCall.Run(delegate(object o)
          {
            using (var videoControl = TVServiceAPI.Instance().CreateVideoControl(Profile.ProfileMain))
            {
              foreach (PictureSize pictureSize in Enum.GetValues(typeof(PictureSize)))
              {
                bool flagCurrentPictureSize = (pictureSize == currentPictureSize);
                // The current size is always kept enabled, so it stays in the list and the index
                // search below finds it.
                if (flagCurrentPictureSize)
                {
                  pictureSizeEnableData[pictureSize] = true;
                  FSLogger.DebugC("TVS picturesize: %s1 is current picture size just add item", pictureSize);
                }
                else
                {
                  // Starts true; CheckPictureSize may overwrite it through the ref argument.
                  var enable = true;
                  videoControl.CheckPictureSize((PictureSizeType)pictureSize, ref enable);
                  FSLogger.DebugC("TVS picturesize: %s1, enable: %s2 ", pictureSize, (bool)enable ? "T" : "F");
                  pictureSizeEnableData[pictureSize] = enable;
                }
              }
            }
          }, null, 5000);
          if (!successCheckPictureSize)
          {
            FSLogger.ErrorC("Cannot check picture size!!");
          }
        }
      }
      catch(Exception e)
      {
        FSLogger.Exception(e);
      }

      // Positions are assigned only to enabled sizes: if 16:9, 4:3 and 32:9 are enabled, keys 0, 1
      // and 2 map to them in that order.
      foreach (PictureSize pictureSize in Enum.GetValues(typeof(PictureSize)))
      {
        if (pictureSizeEnableData[pictureSize] == false)
        {
          FSLogger.DebugC("%s1 is disabled", pictureSize);
          continue;
        }

        PictureSizeData data = new PictureSizeData
        {
          pictureSize = pictureSize,
          element = ElementByPictureSize(pictureSize)
        };
        this.pictureSizeData.Add(index++, data);
      }

      // The list is never left empty: a single 16:9 entry guarantees Elements has one item and
      // that the modulo in TogglePictureSize never divides by zero.
      if (this.pictureSizeData.Count == 0)
      {
        FSLogger.ErrorC("pictureSizeData can not be empty! check TVS or MMPlayer");
        PictureSizeData data = new PictureSizeData
        {
          pictureSize = PictureSize.Ratio16x9,
          element = ElementByPictureSize(PictureSize.Ratio16x9)
        };
        this.pictureSizeData.Add(index++, data);
      }

      Elements = new Element[this.pictureSizeData.Count];

      // If the current size is not listed, currentIndex stays 0 and the first element is shown.
      for (int index2 = 0; index2 < this.pictureSizeData.Count; index2++)
      {
        Elements[index2] = this.pictureSizeData[index2].element;
        if (currentPictureSize == this.pictureSizeData[index2].pictureSize)
        {
          currentIndex = index2;
        }
      }

      CurrentElement = Elements[currentIndex];
    }

    /// <summary>
    /// Each element gets the component's current settingEnable value.
    /// </summary>
    private Element ElementByPictureSize(PictureSize pictureSize)
    {
      if (pictureSizeUiData.ContainsKey(pictureSize))
      {
        return new PictureSizeElement(this, pictureSizeUiData[pictureSize], this.settingEnable);
      }

      FSLogger.DebugC("Wrong Picture Size: %s1", pictureSize);
      return new PictureSizeElement(this, ResourcePictureSize.UIType._16_x_9, this.settingEnable);
    }

    /// <summary>
    /// Returns Ratio16x9 if reading fails or times out. On the player path the integer comes from
    /// vconf on smart monitors with a wide panel, otherwise from config, and is cast without a
    /// range check.
    /// </summary>
    private PictureSize CurrentPictureSize()
    {
      var pictureSize = PictureSize.Ratio16x9;

      using(new CheckDeadlock("TVServiceAPI: GetPictureSize"))
      {
        try
        {
          if (PictureSizeCommon.IsMMPlayerForeground())
          {
            var pictureSizeType = 0;
            if (FSSystemProperty.IsSmartMonitor && PictureSizeCommon.IsPanelWideTV)
            {
              //wide tv
              if (Vconf.GetInt("db/video-player-tv/picture_size_widetv", out pictureSizeType) != 0)
              {
                FSLogger.Error("Failed to get vconf db/video-player-tv/picture_size_widetv");
              }
            }
            else
            {
              FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VideoPictureSizeValue, out pictureSizeType);
            }

            pictureSize = (PictureSize)pictureSizeType;
            FSLogger.DebugC("MM pictureSizeType: %d1 /pictureSize: %s1", pictureSizeType, (PictureSize)pictureSize);
          }
          else
          {
            FSLogger.DebugC("Get Information Start");
            bool successGetPictureSize = FSTimeoutCall.Run(delegate(object o)
            {
              using (var videoControl = TVServiceAPI.Instance().CreateVideoControl(Profile.ProfileMain))
              {
                // This initial value stands if GetPictureSize does not overwrite it, and is then
                // cast to PictureSize like any other result.
                PictureSizeType temptPictureSize = PictureSizeType.PICTURE_SIZE_TYPE_H_FILL;
                videoControl.GetPictureSize(ref temptPictureSize);
                // pictureSize is captured by the delegate, so this assignment updates the local
                // that is returned below.
                pictureSize = (PictureSize)temptPictureSize;
                FSLogger.DebugC("TVS pictureSizeType: %s1 /pictureSize: %s2", (PictureSizeType)temptPictureSize, pictureSize);
              }
            }, null, 5000);

            if (!successGetPictureSize)
            {
              FSLogger.ErrorC("Cannot get picture size from GetPictureSize!!");
            }
          }
        }
        catch(Exception e)
        {
          FSLogger.Exception(e);
        }
      }

      FSLogger.DebugC("TVS pictureSizeType: pictureSize: %s1", pictureSize);
      return pictureSize;
    }

    /// <summary>
    /// Cycles through the listed sizes: with 3 entries and currentIndex 2, (2 + 1) % 3 = 0 returns
    /// to the first.
    /// </summary>
    private void TogglePictureSize()
    {
      currentIndex = (currentIndex + 1) % pictureSizeData.Count;
      SetPictureSize(pictureSizeData[currentIndex].pictureSize);
    }

    /// <summary>
    /// With the player in the foreground the payload string is written to a config key; otherwise
    /// the TV service sets the size. Exceptions are caught only on the service path.
    /// </summary>
    private void SetPictureSize(PictureSize pictureSize)
    {
      FSLogger.DebugC("Set pictureSize: %s1", (PictureSize)pictureSize);

      bool flagMMPlayerForeground = PictureSizeCommon.IsMMPlayerForeground();
      if (flagMMPlayerForeground)
      {
        var sizeControlValue = pictureSizePayloadData[pictureSize];
        FSLogger.DebugC("Set sizeControlValue: %s1", sizeControlValue);
        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.SubtitlePictureSizeControlEvent, sizeControlValue);
      }
      else
      {
        try
        {
          var pictureSizeType = (PictureSizeType)pictureSize;
          FSLogger.DebugC("TVS pictureSizeType: %s1", pictureSizeType);
          using (var videoControl = TVServiceAPI.Instance().CreateVideoControl(Profile.ProfileMain))
          {
            videoControl.SetPictureSize(pictureSizeType, true);
          }
        }
        catch(Exception e)
        {
          FSLogger.Exception(e);
        }
      }
    }

    /// <summary>
    /// The enable key depends on the context PictureSizeCommon reports; the cached flag for that
    /// key is refreshed first and then applied.
    /// </summary>
    public override void UpdateEnable()
    {
      var key = PictureSizeCommon.GetEnableKey();
      FSLogger.DebugC("%s1", key);
      Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(key);
      bool flag;
      Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(key, out flag);
      SetEnableStatus(flag);
    }

    /// <summary>
    /// Applies the pushed enable value directly without asking the checker again.
    /// </summary>
    public void OnChange(string key, bool changedValue)
    {
      FSLogger.DebugC("key: %s1, changedValue: %s2", key , (bool)changedValue ? "T" : "F");
      SetEnableStatus(changedValue);
    }

    /// <summary>
    /// Performs the trailing rebuild under autoLock only if requests arrived during the window,
    /// then clears timerInProgress so the next request rebuilds immediately.
    /// </summary>
    public bool OnTimer()
    {
      FSLogger.DebugC("OnTimer");
      if (updateRequested == true)
      {
        lock (autoLock)
        {
          UpdateAsync();
        }
        updateRequested = false;
      }
      timerInProgress = false;
      return false;
    }

    /// <summary>
    /// For these additional integer keys only the enable state is refreshed; the list is not
    /// rebuilt.
    /// </summary>
    public void OnChange(string key, int changedValue)
    {
      FSLogger.DebugC("key: %s1 /changedValue: %d1", key, (int)changedValue);
      UpdateEnable();
    }
  }
}
