/*
 * Shows the current picture size as a quick-setting tile and changes it to the next allowed size
 * each time the tile is selected. GenerateElements asks for the current size and builds the list
 * of allowed sizes. When the media player is in the foreground, both come from config values;
 * otherwise they come from the TV service video control. Run subscribes to config, enable-state
 * and picture-size signal changes, and OnExit removes those subscriptions. Each change rebuilds
 * the list while the quick setting is shown. Selection advances an index through the rebuilt list
 * and writes the chosen size back through the same source it was read from.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Tizen.Tv.App.CoBA.Components.Hotel;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
  public sealed class CompSettingPictureSize : CompSettingAcceleratorBase,
    IConfigIntListener, IConfigStrListener, ITvsSignalListener, IEnableListener
  {
    /// <summary>
    /// Identifier passed to the base constructor for this component.
    /// </summary>
    public static readonly string CLASS_ID = "s/setting.layer.picturesize";

    /// <summary>
    /// The numeric values are cast directly to and from PictureSizeType in both directions.
    /// Enum.GetValues returns them in ascending order (0, 2, 3, 4, 15), and that order sets the
    /// order of the tiles.
    /// </summary>
    private enum PictureSize
    {
      Ratio16x9 = 0,
      Custom = 2,
      Ratio4x3 = 3,
      Ratio21x9 = 4,
      Ratio32x9 = 15
    }

    /// <summary>
    /// Pairs one allowed size with the element that displays it.
    /// </summary>
    private struct PictureSizeData
    {
      public PictureSize pictureSize;
      public Element element;
    }
    /// <summary>
    /// Keyed by consecutive indices 0..Count-1, so it works as an ordered list that currentIndex
    /// and the modulo in TogglePictureSize can index.
    /// </summary>
    private Dictionary<int, PictureSizeData> pictureSizeData = new Dictionary<int, PictureSizeData>();
    private Dictionary<PictureSize, ResourcePictureSize.UIType> pictureSizeUiData = new Dictionary<PictureSize, ResourcePictureSize.UIType>();
    /// <summary>
    /// Starts with all five sizes present, so the indexer reads in GenerateElements never miss a
    /// key.
    /// </summary>
    private Dictionary<PictureSize, bool> pictureSizeEnableData = new Dictionary<PictureSize, bool>();
    /// <summary>
    /// String values written to sizeControlValue when the media player is the target. Only three
    /// sizes have an entry.
    /// </summary>
    private Dictionary<PictureSize, string> pictureSizePayloadData = new Dictionary<PictureSize, string>();
    private int currentIndex = 0;
    /// <summary>
    /// Guards the signal subscription so that repeated focus changes never subscribe or unsubscribe
    /// twice.
    /// </summary>
    private bool flagRegisterPictureSizeChanged = false;

    // Constructor
    public CompSettingPictureSize(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
    {
      // The maps must be filled before GenerateElements, because it reads the enable map and
      // builds elements from the UI map.
      InitializePictureSizeUiData();
      InitializePictureSizePayloadData();
      InitializePictureSizeEnableData();
      GenerateElements();
    }

    // Override
    public override void Run(int syncCount = 0)
    {
      base.Run(syncCount);
      // Subscriptions last from Run until OnExit.
      RegisterUpdateHandler();
    }

    public override void OnExit()
    {
      base.OnExit();
      UnregisterUpdateHandler();
    }

    //Auxiliary method
    private void RegisterUpdateHandler()
    {
      FSLogger.DebugC("RegisterUpdateHandler");
      FSConfigAdapter.IntKey[] intConfigArray =
      {
                FSConfigAdapter.IntKey.TVS_SETTING_PICTURESIZE,
                FSConfigAdapter.IntKey.warnDisableInfomation
            };

      foreach (var key in intConfigArray)
      {
        FSConfigAdapter.GetInstance().RegisterConfigIntChanged(key, this);
      }

      FSConfigAdapter.StrKey[] strConfigArray =
      {
                FSConfigAdapter.StrKey.videoPictureSizeList,
                FSConfigAdapter.StrKey.photoPictureSizeList
            };
      foreach (var key in strConfigArray)
      {
        FSConfigAdapter.GetInstance().RegisterConfigStrChanged(key, this);
      }

      Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MENU_ID, this);
      Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_VIDEO, this);
      Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_VIDEO, this);
      Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_PHOTO, this);
      Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_PHOTO, this);

      // Subscribes to the picture-size signal, then pulls the enable state once so the tile is
      // correct before the first change arrives.
      RegisterPicutreSizeChanged();
      UpdateEnable();
    }
    private void UnregisterUpdateHandler()
    {
      FSLogger.DebugC("UnregisterUpdateHandler");
      FSConfigAdapter.IntKey[] intConfigArray =
      {
                FSConfigAdapter.IntKey.TVS_SETTING_PICTURESIZE,
                FSConfigAdapter.IntKey.warnDisableInfomation
            };
      foreach (var key in intConfigArray)
      {
        FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(key, this);
      }
      FSConfigAdapter.StrKey[] strConfigArray =
      {
                FSConfigAdapter.StrKey.videoPictureSizeList,
                FSConfigAdapter.StrKey.photoPictureSizeList
            };
      foreach (var key in strConfigArray)
      {
        FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(key, this);
      }

      Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MENU_ID, this);
      Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_VIDEO, this);
      Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_VIDEO, this);
      Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_PHOTO, this);
      Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_PHOTO, this);

      // Goes through the flag, so nothing is unsubscribed if focus already removed the signal
      // subscription.
      UnRegisterPictureSizeChanged();
    }
    private void RegisterPicutreSizeChanged()
    {
      if (!flagRegisterPictureSizeChanged)
      {
        Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.Picturesize, this);
        flagRegisterPictureSizeChanged = true;
      }
    }
    private void UnRegisterPictureSizeChanged()
    {
      if (flagRegisterPictureSizeChanged)
      {
        Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.Picturesize, this);
        flagRegisterPictureSizeChanged = false;
      }
    }

    public override void OnFocused(Element element)
    {
      FSLogger.DebugC("OnFocused flagRegisterPictureSizeChanged: %s1", flagRegisterPictureSizeChanged ? "T" : "F");
      base.OnFocused(element);
      // While the tile has focus, picture-size signals are ignored; the size changed by selection
      // is applied through ToggleCurrentElement instead.
      UnRegisterPictureSizeChanged();
    }

    public override void OnUnfocused(Element element)
    {
      FSLogger.DebugC("OnUnfocused flagRegisterPictureSizeChanged: %s1", flagRegisterPictureSizeChanged ? "T" : "F");
      base.OnUnfocused(element);
      // Restores the signal subscription once focus leaves, so outside changes rebuild the list
      // again.
      RegisterPicutreSizeChanged();
    }

    public override void UpdateByOnShow()
    {
      FSLogger.Debug();
      base.UpdateByOnShow();
      UpdateCurrentElement();
    }

    // ITvsSignalListener
    public void OnTvsSignalReceived(SignalType signal)
    {
      // Only the picture-size signal triggers a rebuild.
      if (signal != SignalType.Picturesize)
        return;

      UpdateCurrentElement();
    }

    // IConfigListener
    public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
    {
      FSLogger.DebugC("key: %s1 /changedValue: %d1",
          changedValue, FSLogger.GetEnumName(key));
      // Any watched int key, including the picture-size setting and warnDisableInfomation, causes
      // a full rebuild rather than an update of a single value.
      UpdateCurrentElement();
    }

    public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
    {
      FSLogger.DebugC("key: %s1 /changedValue: %s2",
          FSLogger.GetEnumName(key), changedValue);
      UpdateCurrentElement();
    }

    //Auxiliary method
    private void ToggleCurrentElement()
    {
      // Advances currentIndex and applies the new size. The element then follows the index,
      // without querying the size again.
      TogglePictureSize();
      CurrentElement = Elements[currentIndex];
      UpdateItem();
    }

    private void UpdateCurrentElement()
    {
      // Rebuilds only while the quick setting is showing; otherwise the list is left as it is
      // until UpdateByOnShow.
      if (!CompSettingCommon.QuickSettingShowState())
        return;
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

    public override void OnSelected(Element element)
    {
      base.OnSelected(element);
      // When the disable-information check returns true, selection neither changes the size nor
      // sends the KPI event.
      if (PictureSizeCommon.ShowDisableInfomation())
        return;
      ToggleCurrentElement();
      KPIManager.SendSelect(this);
    }

    public override string AcceleratorInfo()
    {
      PictureSize pictureSize = CurrentPictureSize();
      switch (pictureSize)
      {
      case PictureSize.Custom:
        return "PS_Custom";
      case PictureSize.Ratio16x9:
        return "PS_16:9";
      case PictureSize.Ratio4x3:
        return "PS_4:3";
      case PictureSize.Ratio21x9:
        return "PS_21:9";
      case PictureSize.Ratio32x9:
        return "PS_32:9";
      default:
        FSLogger.ErrorC("Wrong Type: %s1", FSLogger.GetEnumName(pictureSize));
        break;
      }
      // Reached only for a value outside the five known sizes, such as an unmapped number read
      // from the media-player config.
      return "n";
    }

    ///=========================================================================
    ///                               Private Method
    ///=========================================================================
    private void InitializePictureSizeUiData()
    {
      pictureSizeUiData.Add(PictureSize.Ratio16x9, ResourcePictureSize.UIType.Ratio16x9);
      pictureSizeUiData.Add(PictureSize.Custom, ResourcePictureSize.UIType.Custom);
      pictureSizeUiData.Add(PictureSize.Ratio4x3, ResourcePictureSize.UIType.Ratio4x3);
      pictureSizeUiData.Add(PictureSize.Ratio21x9, ResourcePictureSize.UIType.Ratio21x9);
      pictureSizeUiData.Add(PictureSize.Ratio32x9, ResourcePictureSize.UIType.Ratio32x9);
    }

    private void InitializePictureSizePayloadData()
    {
      pictureSizePayloadData.Add(PictureSize.Ratio16x9, "set_16_9");
      pictureSizePayloadData.Add(PictureSize.Custom, "set_custom");
      pictureSizePayloadData.Add(PictureSize.Ratio4x3, "set_4_3");
    }

    private void InitializePictureSizeEnableData()
    {
      pictureSizeEnableData[PictureSize.Ratio16x9] = true;
      pictureSizeEnableData[PictureSize.Custom] = true;
      pictureSizeEnableData[PictureSize.Ratio4x3] = true;
      // The 21:9 and 32:9 sizes start disabled and are enabled only by the TV service check. On
      // the media-player path they stay out of the list.
      pictureSizeEnableData[PictureSize.Ratio21x9] = false;
      pictureSizeEnableData[PictureSize.Ratio32x9] = false;
    }

    /// <summary>
    /// Generate picture size element depend on TVS API and set selected index. 
    /// </summary>
    private void GenerateElements()
    {
      // Resets the index, so a current size missing from the rebuilt list leaves the first element
      // selected.
      currentIndex = 0;
      pictureSizeData.Clear();
      int count = 0;

      // Resets the enable flags before each rebuild, so a size disabled by an earlier query can
      // appear again.
      InitializePictureSizeEnableData();

      PictureSize currentPictureSize = CurrentPictureSize();

      // use MMPlayer API Check only MMPlayer is foreground, else use TVS API
      try
      {
        String videoPictureSizeList = null;
        bool isMMPlayer = PictureSizeCommon.IsMMPlayerForeground();
        if (isMMPlayer)
        {
          FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.videoPictureSizeList, out videoPictureSizeList);

          FSLogger.DebugC("videoPictureSizeList: %s1", videoPictureSizeList);

          // The media-player list is a JSON object. Only the value "disable" removes a size. For
          // example, {"16:9":"enable","4:3":"disable"} leaves 16:9 and Custom, and a missing key
          // leaves the size enabled.
          if (!string.IsNullOrEmpty(videoPictureSizeList))
          {
            var jo = Newtonsoft.Json.Linq.JObject.Parse(videoPictureSizeList);
            if (jo["16:9"]?.ToString() == "disable")
            {
              pictureSizeEnableData[PictureSize.Ratio16x9] = false;
            }
            if (jo["4:3"]?.ToString() == "disable")
            {
              pictureSizeEnableData[PictureSize.Ratio4x3] = false;
            }
            if (jo["custom"]?.ToString() == "disable")
            {
              pictureSizeEnableData[PictureSize.Custom] = false;
            }
          }
        }
        else
        {
          using (var videoControl = TVServiceAPI.Instance().CreateVideoControl((Profile)Component.CompMediaTypeTV.CompMediaType, 0))
          {
            // Each size other than the current one is asked through CheckPictureSize, starting
            // from true, so the service decides whether it appears.
            foreach (PictureSize value in Enum.GetValues(typeof(PictureSize)))
            {
              //- Agent TVS just Add Current PictureSize
              if (value == currentPictureSize)
              {
                // The current size is always listed, even when it is 21:9 or 32:9, so the tile can
                // show what is active.
                pictureSizeEnableData[value] = true;
                FSLogger.DebugC("TVS picturesize: %s1 is current picture size just add item", FSLogger.GetEnumName(value));
                continue;
              }

              bool tempEnable = true;
              videoControl.CheckPictureSize((PictureSizeType)value, ref tempEnable);
              FSLogger.DebugC("TVS picturesize: %s1, enable: %s2 ", FSLogger.GetEnumName(value), (tempEnable) ? "T" : "F");
              pictureSizeEnableData[value] = tempEnable;
            }
          }
        }
      }
      catch (Exception err)
      {
        // On failure, flags not yet set keep their defaults from InitializePictureSizeEnableData.
        FSLogger.Exception(err);
      }

      // Builds the list in enum order, skipping disabled sizes. For example, if 16:9, Custom and
      // 4:3 are enabled, the indices become 0 → 16:9, 1 → Custom, 2 → 4:3.
      foreach (PictureSize value in Enum.GetValues(typeof(PictureSize)))
      {
        if (!pictureSizeEnableData[value])
        {
          FSLogger.DebugC("%s1 is disabled", FSLogger.GetEnumName(value));
          continue;
        }

        PictureSizeData temp = new PictureSizeData
        {
          pictureSize = value,
          element = ElementByPictureSize(value)
        };
        pictureSizeData.Add(count++, temp);
      }

      // The fallback keeps Elements non-empty. That protects Elements[currentIndex] below and the
      // modulo by Count in TogglePictureSize.
      if (pictureSizeData.Count == 0)
      {
        FSLogger.ErrorC("pictureSizeData can not be empty! check TVS or MMPlayer");
        PictureSizeData defaultValue = new PictureSizeData
        {
          pictureSize = PictureSize.Ratio16x9,
          element = ElementByPictureSize(PictureSize.Ratio16x9)
        };
        pictureSizeData.Add(count++, defaultValue);
      }

      Elements = new Element[pictureSizeData.Count];
      for (int i = 0; i < pictureSizeData.Count; i++)
      {
        Elements[i] = pictureSizeData[i].element;
        // Finds where the current size landed in the rebuilt list. If it is absent, currentIndex
        // stays 0.
        if (currentPictureSize == pictureSizeData[i].pictureSize)
        {
          currentIndex = i;
        }
      }
      CurrentElement = Elements[currentIndex];
    }

    /// <summary>
    /// Create the element for the given picture size.
    /// </summary>
    private Element ElementByPictureSize(PictureSize pictureSize)
    {
      // A size without a UI mapping is shown with the 16:9 UI type instead of failing.
      if (pictureSizeUiData.ContainsKey(pictureSize))
        return new PictureSizeElement(this, pictureSizeUiData[pictureSize], settingEnable);
      else
      {
        FSLogger.DebugC("Wrong Picture Size: %s1", FSLogger.GetEnumName(pictureSize));
        return new PictureSizeElement(this, ResourcePictureSize.UIType.Ratio16x9, settingEnable);
      }
    }

    private PictureSize CurrentPictureSize()
    {
      // Default returned when the query throws, or when the timed call ends before the delegate
      // assigns a value.
      PictureSize pictureSize = PictureSize.Ratio16x9;
      using (new CheckDeadlock("TVServiceAPI: GetPictureSize"))
      {
        // use MMPlayer API Check only MMPlayer is foreground, else use TVS API
        try
        {
          if (PictureSizeCommon.IsMMPlayerForeground())
          {
            int pictureSizeType;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.mmCurrentPictureSize, out pictureSizeType);
            // The stored int is cast unchecked, so an unknown number produces a PictureSize
            // outside the five names. AcceleratorInfo logs that case and returns "n".
            pictureSize = (PictureSize)pictureSizeType;

            FSLogger.DebugC("MM pictureSizeType: %d1 /pictureSize: %s1", pictureSizeType, FSLogger.GetEnumName(pictureSize));
          }
          else
          {
            FSLogger.DebugC("Get Information Start");

            // The video-control query runs through FSTimeoutCall with a 5000 timeout argument. A
            // false result is only logged, and the value held at that point is returned.
            bool returnValue = FSTimeoutCall.Run(delegate (object o)
                {
                  using (IVideoControl videoControl = TVServiceAPI.Instance().CreateVideoControl((Profile)Component.CompMediaTypeTV.CompMediaType, 0))
                  {
                    // Starts at Sizemax, so the cast below yields that number unless
                    // GetPictureSize overwrites it.
                    PictureSizeType pictureSizeType = PictureSizeType.Sizemax;
                    videoControl.GetPictureSize(ref pictureSizeType);
                    pictureSize = (PictureSize)pictureSizeType;
                    FSLogger.DebugC("TVS pictureSizeType: %s1 /pictureSize: %s2", FSLogger.GetEnumName(pictureSizeType), FSLogger.GetEnumName(pictureSize));
                  }
                }, null, 5000);

            if (returnValue == false)
            {
              FSLogger.ErrorC("Cannot get picture size from GetPictureSize!!");
            }
          }
        }
        catch (Exception err)
        {
          FSLogger.Exception(err);
        }
      }

      FSLogger.DebugC("TVS pictureSizeType: pictureSize: %s1", FSLogger.GetEnumName(pictureSize));
      return pictureSize;
    }

    private void TogglePictureSize()
    {
      // Wraps around at the end. With three entries and currentIndex 2, the result is (2+1) % 3 =
      // 0.
      currentIndex = (currentIndex + 1) % pictureSizeData.Count;
      // The new size is taken from the list built at the last rebuild, so only sizes allowed at
      // that time can be chosen.
      SetPictureSize(pictureSizeData[currentIndex].pictureSize);
    }

    /// <summary>
    /// Set picture size depend on TVS API.
    /// </summary>
    /// <param name="pictureSize">Picture Size</param>
    private void SetPictureSize(PictureSize pictureSize)
    {
      FSLogger.DebugC("Set pictureSize: %s1", FSLogger.GetEnumName(pictureSize));

      // use MMPlayer API Check only MMPlayer is foreground, else use TVS API
      bool isMMPlayer = PictureSizeCommon.IsMMPlayerForeground();
      // Writes through the same source that CurrentPictureSize and GenerateElements read from,
      // depending on whether the media player is in the foreground.
      if (isMMPlayer)
      {
        // The payload is looked up by dictionary indexer from the map filled in
        // InitializePictureSizePayloadData.
        string sizeControlValue = pictureSizePayloadData[pictureSize];
        FSLogger.DebugC("Set sizeControlValue: %s1", sizeControlValue);
        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.sizeControlValue, sizeControlValue);
      }
      else
      {
        try
        {
          // The same numeric cast used when reading. The value the service receives is the
          // PictureSize number itself.
          PictureSizeType pictureSizeType = (PictureSizeType)pictureSize;
          FSLogger.DebugC("TVS pictureSizeType: %s1", FSLogger.GetEnumName(pictureSizeType));

          using (IVideoControl videoControl = TVServiceAPI.Instance().CreateVideoControl((Profile)Component.CompMediaTypeTV.CompMediaType, 0))
          {
            videoControl.SetPictureSize(pictureSizeType);
          }
        }
        catch (Exception err)
        {
          FSLogger.Exception(err);
        }
      }
    }

    public override void UpdateEnable()
    {
      // The enable key is chosen by PictureSizeCommon and is used both to recompute and to read
      // back the cached flag.
      String key = PictureSizeCommon.GetEnableKey();
      FSLogger.DebugC("%s1", key);
      // Recomputes the enable state first, so the cache read next reflects the current conditions.
      Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(key);
      bool enable;
      Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(key, out enable);
      SetEnableStatus(enable);
    }

    /// <summary>
    /// IEnableListener callback for the five registered picture-size ids. The pushed value is
    /// applied directly, without consulting the cache.
    /// </summary>
    public void OnChange(String key, bool changedValue)
    {
      FSLogger.DebugC("key: %s1, changedValue: %s2", key, changedValue ? "T" : "F");
      SetEnableStatus(changedValue);
    }
  }
}
