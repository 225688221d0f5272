/*
 * Coordinates a music player's on-screen views from incoming media events. Events go through
 * ProcessEvent into a shared PlayerUiArg, which feeds whichever view exists: a home-menu player, a
 * sound wall or an AoV scene. m_uiMode records which of these is current, and only UiSwitch
 * changes it. A one-second NUI timer advances the stored playback position between events. Key
 * presses, the sound wall's GUI events and ambient or TV mode changes can swap one view for
 * another, and the resulting notifications are passed on through guiEvent.
 */
using System;
using Tizen;
using Tizen.Multimedia.Remoting;

using System.Diagnostics;
using System.Threading;
using Tizen.NUI;
using R = VoiceAssistantMusicTextResources.TextResources.Resources;

namespace VoiceMusic
{
  internal class PlayerUI
  {
    /// <summary>
    /// Unknown means no view is active. Hide and Destroy return the class to this state.
    /// </summary>
    private enum UiMode { Unknown, Hmp, SoundWall, Aov };
    /// <summary>
    /// These are requested transitions, not states. UiSwitch turns each one into a UiMode, except
    /// AovToHide, which changes nothing.
    /// </summary>
    private enum UiSwitchTypeEnum {
      Unknown,
      ToHmp, ToSoundWall, ToHide,
      HideToAov, AovToAov, AovToHide,
    };

    private const String LogTag = "VOICEMUSIC";

    /// <summary>
    /// This is the single model that every view reads. It is cleared on a first SHOW, on Hide and
    /// on Destroy, and otherwise it keeps merging fields across events.
    /// </summary>
    private PlayerUiArg m_playerUiArg;
    private UiMode m_uiMode;
    /// <summary>
    /// This is true after a media SHOW has been handled for the current CP. Later SHOWs then take
    /// the update path, which keeps their RequestId check.
    /// </summary>
    private bool m_bAlreadyHandleShow;
    /// <summary>
    /// Only the UPDATE/repeat-SHOW branch writes this. It is used to detect a playing-state change
    /// there.
    /// </summary>
    private String m_storedPlayingState = "";
    private CPId m_storedCpId;
    /// <summary>
    /// This is set only by createSceneAov, so SimpleShow, SimpleHide and playTts have an effect
    /// only while the AoV scene exists.
    /// </summary>
    private PlayerUiParent m_playerUiP;  //for aov player interface
    private PlayerUiHmp m_playerUiHmp;
    private PlayerUiSoundWall m_playerUiSoundWall;
    private PlayerUiModeAov m_playerUiModeAov;
    /// <summary>
    /// The last value given to NotifyPopupVisible. It decides whether a SHOW restores sound wall
    /// focus by hand.
    /// </summary>
    private bool m_bPopupVisible;

    //time update
    Tizen.NUI.Timer m_positionAutoUpdateTimer = new Tizen.NUI.Timer(0);

    //event
    public event EventHandler<GuiEventArgs> guiEvent;



    //============================================
    public PlayerUI()
    {
      // The handlers subscribed below are to static events, so Destroy must be called to remove
      // them.
      Log.Info(LogTag, "");
      m_playerUiArg = new PlayerUiArg();
      m_positionAutoUpdateTimer.Tick += PositionAutoUpdateTimer_Tick;


      AmbientModeApi.LastAppEvent += OnAmbientLastAppChanged;
      TvModeManager.StartModeEvent += OnStartTvModeEvent;

      // The result is only logged here. RegisterKey and ProcessEvent query it again at the moment
      // of use.
      bool bPossibleToShowUI = ExternalApi.IsPossibleToShowUI();
      Log.Info(LogTag, "bPossibleToShowUI:" + bPossibleToShowUI.ToString());
    }


    public void Destroy()
    {
      Log.Info(LogTag, "");
      // The model is cleared before the views are torn down, so the views must not be expected to
      // read old content while they are destroyed.
      m_playerUiArg.Clear();
      destroyUi();

      AmbientModeApi.LastAppEvent -= OnAmbientLastAppChanged;
      TvModeManager.StartModeEvent -= OnStartTvModeEvent;
    }

    private void destroyUi()
    {
      Log.Info(LogTag, "start");
      // The timer is stopped first, so a tick cannot push timing updates into views that are being
      // destroyed.
      StopPositionAutoUpdateTimer();
      destroyUiSoundWall();
      destroyUiHmp();
      destroySceneAov();
      Log.Info(LogTag, "finish");
    }

    private void destroyUiHmp()
    {
      Log.Info(LogTag, "");
      m_playerUiHmp?.Destroy();
      m_playerUiHmp = null;
    }



    /// <summary>
    /// This does nothing if an HMP view already exists, so bShow and bMini then have no effect.
    /// Callers that need a minimized view from a full one call destroyUiHmp first.
    /// </summary>
    private void createUiHmp(bool bShow=true, bool bMini=false)
    {
      Log.Info(LogTag, "bShow:" + bShow.ToString() + "  bMini:" + bMini.ToString());

      if(m_playerUiHmp == null)
      {
        m_playerUiHmp = new PlayerUiHmp();
        // The content is pushed before the scene is built, so the first frame shows current data.
        m_playerUiHmp.updateContent(m_playerUiArg);

        if(bMini)
        {
          m_playerUiHmp.createSceneMini(bShow);
        }
        else
        {
          m_playerUiHmp.createSceneFull(bShow);
        }
      }
    }


    /// <summary>
    /// This creates and shows the AoV scene once, then speaks its TTS. It also becomes m_playerUiP,
    /// the target for SimpleShow, SimpleHide and playTts.
    /// </summary>
    private void createSceneAov()
    {
      Log.Info(LogTag, "");
      if(m_playerUiModeAov == null)
      {
        m_playerUiModeAov = new PlayerUiModeAov();
        m_playerUiModeAov.UpdateContent(m_playerUiArg);
        m_playerUiModeAov.Show();
        m_playerUiP = m_playerUiModeAov;
        UIUtils.playTTS(m_playerUiModeAov.getTts());
      }
    }


    private void destroySceneAov()
    {
      if(m_playerUiModeAov != null)
      {
        Log.Info(LogTag, "");
        m_playerUiModeAov.Destroy();
        m_playerUiModeAov = null;
        m_playerUiP = null;
      }
    }


    /// <summary>
    /// The sound wall is the only view whose GUI events are subscribed. They go to GuiEventHandler,
    /// which may replace it with the HMP view.
    /// </summary>
    private void createUiSoundWall(bool bShow=true)
    {
      Log.Info(LogTag, "bShow:" + bShow.ToString());

      if(m_playerUiSoundWall == null)
      {
        m_playerUiSoundWall = new PlayerUiSoundWall();
        m_playerUiSoundWall.updateContent(m_playerUiArg);
        m_playerUiSoundWall.createSceneFull(bShow);
        m_playerUiSoundWall.guiEvent += GuiEventHandler;
      }
    }
    

    private void destroyUiSoundWall()
    {
      Log.Info(LogTag, "");
      if(m_playerUiSoundWall != null)
      {
        // The handler is removed before Destroy, so the view being disposed cannot call back into
        // this class.
        m_playerUiSoundWall.guiEvent -= GuiEventHandler;
        m_playerUiSoundWall.Destroy();
        m_playerUiSoundWall = null;
      }
    }
    
    
    /// <summary>
    /// Dispatches SHOW, UPDATE and HIDE requests. A first SHOW per CP rebuilds the model and picks
    /// or refreshes a view. Later SHOWs and UPDATEs merge fields only when their RequestId matches.
    /// HIDE delegates to Hide. Any exception is logged rather than thrown to the caller.
    /// </summary>
    public void ProcessEvent(UIEventArgs s)
    {
      try
      {
        Log.Info(LogTag, "Start " + s);
        
        // A request with no media UI is always treated as a paused SHOW, whatever type it arrived
        // with.
        if (s.NoMediaUI)
        {
          s.RequestType = UIEventArgs.EventType.SHOW;
          s.State = "PAUSED";
        }

        Tracer.TraceValue(PerfTracer.Id, "[VOICE_PERF][PlayerUI.cs] ProcessEvent:" + s.RequestType.ToString());

        //re-action the SHOW when CP is changed
        if (m_storedCpId != s.CP)
        {
          m_storedCpId = s.CP;
          m_bAlreadyHandleShow = false;
        }

        if (s.RequestType == UIEventArgs.EventType.SHOW && (!m_bAlreadyHandleShow))
        {
          Log.Info(LogTag, "");
          if (!s.NoMediaUI)
          { //noMediaUi can be shown multiple times because one without MediaUi will not get CONTENTCHANGED event
            m_bAlreadyHandleShow = true;
          }
          // This is read before Clear resets it. The sound wall branch uses it to detect a change
          // from a no-media UI to real media.
          bool bWasNoMediaUi = m_playerUiArg.IsNoMediaUi;
          m_playerUiArg.Clear();
          m_playerUiArg.IsNoMediaUi = s.NoMediaUI;
          // A null RequestId is stored as "", so later comparisons and Hide matching use the same
          // normalized value.
          m_playerUiArg.RequestId = (s.RequestID == null) ? "" : s.RequestID;
          updateContent(s);
          Log.Debug(LogTag, "m_uiMode:" + m_uiMode.ToString());
          // With no active view, the view is chosen in this order: the AoV TV mode wins, then a
          // Bluetooth sound wall request, then HMP by default.
          if (m_uiMode == UiMode.Unknown)
          {
            if (TvModeManager.GetTvModeEnum() == TvMode.TvModeEnum.AoV)
            {
              createSceneAov();
              UiSwitch(UiSwitchTypeEnum.HideToAov);
            }
            else if(s.SoundWall && s.CP == CPId.CP_ID_BLUETOOTH)
            {
              createUiSoundWall(true);
              UiSwitch(UiSwitchTypeEnum.ToSoundWall);
            }
            else
            {
              createUiHmp(true);
              UiSwitch(UiSwitchTypeEnum.ToHmp);
            }
          }
          else if(m_uiMode == UiMode.Hmp)
          {
            m_playerUiHmp.updateContent(m_playerUiArg);
            m_playerUiHmp.SimpleShow();
            playTts();
            UiSwitch(UiSwitchTypeEnum.ToHmp);
          }
          else if(m_uiMode == UiMode.Aov)
          {
            // This pushes the model to m_playerUiP, which here is the AoV scene.
            updateContent(m_playerUiArg);
            playTts();
            UiSwitch(UiSwitchTypeEnum.AovToAov);
          }
          else if(m_uiMode == UiMode.SoundWall)
          {
            m_playerUiSoundWall.updateContent(m_playerUiArg);
            // The sound wall is refreshed even when the UI cannot be shown, and the mode is still
            // switched, so a later show has current content.
            if (ExternalApi.IsPossibleToShowUI())
            {
              m_playerUiSoundWall.SimpleShow();
              Log.Info(LogTag, "bWasNoMediaUi:" + bWasNoMediaUi.ToString() + "  m_bPopupVisible:" + m_bPopupVisible.ToString());
              if (bWasNoMediaUi && (!m_bPopupVisible))
              { //request focus manually because the automatic focus will fail when the window is invisible
                //PlayerMediaUi part will delay 500ms to request the focus again if the m_bPopupVisible is true
                m_playerUiSoundWall.RestoreFocus();
              }
            }
            UiSwitch(UiSwitchTypeEnum.ToSoundWall);
          }
        }
        else if (s.RequestType == UIEventArgs.EventType.UPDATE ||
                 s.RequestType == UIEventArgs.EventType.SHOW
                 )
        {
          Log.Info(LogTag, "");
          // For example, after a SHOW with RequestID "r1", an UPDATE carrying "r2" or null (which
          // becomes "") is dropped, so stale requests cannot overwrite the current content.
          if(m_playerUiArg.RequestId != ((s.RequestID == null) ? "" : s.RequestID))
          {
            Log.Info(LogTag, "RequestId:[" + s.RequestID + "] not equal with last SHOW:[" + m_playerUiArg.RequestId
              + "], update ignored");
            return;
          }
          // The event is merged into the model first, and the model is then pushed to every
          // existing view.
          updateContent(s);
          updateContent(m_playerUiArg);
          bool bPlayingStateChanged = false;
          if(m_storedPlayingState != m_playerUiArg.PlayerState)
          {
            m_storedPlayingState = m_playerUiArg.PlayerState;
            bPlayingStateChanged = true;
          }
          Log.Debug(LogTag, "bPlayingStateChanged:" + bPlayingStateChanged.ToString());
          // Views are re-shown only when the playing state changes. Plain field updates rely on
          // the push above. AoV mode needs no re-show here.
          if(bPlayingStateChanged)
          {
            if(m_uiMode == UiMode.Hmp)
            {
              m_playerUiHmp.SimpleShow();
              UiSwitch(UiSwitchTypeEnum.ToHmp);
            }
            else if(m_uiMode == UiMode.SoundWall)
            {
              if (ExternalApi.IsPossibleToShowUI())
              {
                m_playerUiSoundWall.SimpleShow();
              }
              UiSwitch(UiSwitchTypeEnum.ToSoundWall);
            }
          }
        }
        else if(s.RequestType == UIEventArgs.EventType.HIDE)
        {
          String msgStr = "";
          msgStr += "RequestID:" + s.RequestID;
          Log.Debug(LogTag, msgStr);
          // A null ID becomes "", which Hide treats as a match for any request.
          String requestId = (s.RequestID == null) ? "" : s.RequestID;
          Hide(requestId);
        }
      }
      catch(Exception e)
      {
        Log.Warn(LogTag, "exception: " + e);
      }

      Log.Debug(LogTag, "Finish RequestType:" + s.RequestType.ToString());
    }


    
    /// <summary>
    /// Speaks only when m_playerUiP exists and returns non-empty text. Otherwise this is a no-op.
    /// </summary>
    private void playTts()
    {
      String tts = "";
      if(m_playerUiP != null)
      {
        tts = m_playerUiP.getTts();
      }
      if(tts != "")
      {
        UIUtils.playTTS(tts);
      }
    }




    private void StopPositionAutoUpdateTimer()
    {
      Log.Debug(LogTag, "");
      m_positionAutoUpdateTimer.Stop();
    }


    /// <summary>
    /// One second matches the 1000 ms that each tick adds to the position.
    /// </summary>
    private void StartPositionAutoUpdateTimer()
    {
      uint timeoutMillis = 1000;
      Log.Info(LogTag, "timeoutMillis:" + timeoutMillis.ToString());
      m_positionAutoUpdateTimer.Interval = timeoutMillis;
      m_positionAutoUpdateTimer.Start();
    }


    /// <summary>
    /// Merges one event into the model. A null field in the event keeps the previous value, so
    /// partial updates accumulate. The order matters: player info runs before item info, and that
    /// step may start or stop the timer.
    /// </summary>
    private void updateContent(UIEventArgs uiEventArgs)
    {
      Log.Debug(LogTag, "");
      Tracer.TraceValue(PerfTracer.Id, "[VOICE_PERF][PlayerUI.cs] updateContent");

      if (uiEventArgs.AlbumArt != null)
      {
        m_playerUiArg.AlbumArtUrl = uiEventArgs.AlbumArt;
      }

      updateContentCpInfo(uiEventArgs);
      updateContentPlayerInfo(uiEventArgs);
      updateContentItemInfo(uiEventArgs);

      if (uiEventArgs.SoundMirroringDeviceName != null)
      {
        m_playerUiArg.SoundMirroringDeviceName = uiEventArgs.SoundMirroringDeviceName;
      }
    }
    private void updateContentCpInfo(UIEventArgs uiEventArgs)
    {
      m_playerUiArg.CpId = uiEventArgs.CP;
      if (uiEventArgs.cpIcon != null)
      {
        m_playerUiArg.CpIcon = uiEventArgs.cpIcon;
      }
      // An icon from the event, or one kept from an earlier event, wins. The lookup by CP id is
      // used only when the stored icon is null or empty.
      string cpIconPath = m_playerUiArg.CpIcon;
      if(cpIconPath?.Length > 0)
      { //use the cpIconPath from CONTENTCHANGED event
      }
      else
      { //try load by cp id
        ContentProvidersInfo.getInstance().GetIconPath(m_playerUiArg.CpId, out cpIconPath);
        Log.Debug(LogTag, "CP icon by CpId: " + cpIconPath);
      }

      m_playerUiArg.CpIconPath = cpIconPath;

    }

    /// <summary>
    /// Builds display strings from the merged title, artist and album. Title, Artist and Album must
    /// be non-null at this point, or Length throws and ProcessEvent logs the exception.
    /// </summary>
    private void updateContentItemInfo(UIEventArgs uiEventArgs)
    {

      if (uiEventArgs.Title != null)
      {
        m_playerUiArg.Title = uiEventArgs.Title;
      }
      bool bTitleUnknown = false;
      if(m_playerUiArg.Title.Length == 0)
      {
        bTitleUnknown = true;
      }

      if (uiEventArgs.Artist != null)
      {
        m_playerUiArg.Artist = uiEventArgs.Artist;
      }
      bool bArtistUnknown = false;
      if(m_playerUiArg.Artist.Length == 0)
      {
        bArtistUnknown = true;
      }

      if (uiEventArgs.Album != null)
      {
        m_playerUiArg.Album = uiEventArgs.Album;
      }
      bool bAlbumUnknown = false;
      if(m_playerUiArg.Album.Length == 0)
      {
        bAlbumUnknown = true;
      }

      //in case of Artist or Album is unknown, do not show the "-" or "/" for that field


      //determine the [full] ui title
      String uiTitle = "";
      String uiArtist = "";
      String uiArtist_soundWall = "";

      // For example, with Title "", Artist "A" and Album "", the title becomes the localized
      // unknown text (or "Unknown" if that resource is empty). The artist lines become
      // joinString("A", "", ...) with "-" for HMP and "/" for the sound wall.
      if(bTitleUnknown)
      {
        uiTitle = R.COM_SID_UNKNOWN;
        if(string.IsNullOrEmpty(uiTitle))
        {
          uiTitle = "Unknown";
        }

        if(bArtistUnknown && bAlbumUnknown)
        {
          uiArtist = "";
          uiArtist_soundWall = uiArtist;
        }
        else
        {
          uiArtist = UIUtils.joinString(m_playerUiArg.Artist, m_playerUiArg.Album, "-");
          uiArtist_soundWall = UIUtils.joinString(m_playerUiArg.Artist, m_playerUiArg.Album, "/");
        }
      }
      else
      {
        uiTitle = m_playerUiArg.Title;
        // If a title is known but artist and album are both empty, the artist line shows the
        // unknown text instead of an empty join.
        if(bArtistUnknown && bAlbumUnknown)
        {
          uiArtist = R.COM_SID_UNKNOWN;
          uiArtist_soundWall = uiArtist;
        }
        else
        {
          uiArtist = UIUtils.joinString(m_playerUiArg.Artist, m_playerUiArg.Album, "-");
          uiArtist_soundWall = UIUtils.joinString(m_playerUiArg.Artist, m_playerUiArg.Album, "/");
        }
      }

      // The no-media case overrides everything computed above with a fixed prompt and no artist
      // line.
      if ( m_playerUiArg.IsNoMediaUi )
      {
        uiTitle = R.TV_SID_PLAY_MUSIC_YOUR_MOBILE_DEVICE;
        bTitleUnknown = false;
        uiArtist = "";
        uiArtist_soundWall = uiArtist;
      }
      
      //save the UI title and artist to "UI Arg" for display use
      m_playerUiArg.UiTitle = uiTitle;
      m_playerUiArg.UiArtist = uiArtist;
      m_playerUiArg.UiArtistSoundWall = uiArtist_soundWall;
    }

    private void updateContentPlayerInfo(UIEventArgs uiEventArgs)
    {
      if (uiEventArgs.State != null)
      {
        m_playerUiArg.PlayerState = uiEventArgs.State;
      }

      // The event fields are nullable, so only values that are present overwrite the model.
      if (uiEventArgs.PositionAutoIncrement != null)
      {
        m_playerUiArg.PositionAutoIncrement = (bool)uiEventArgs.PositionAutoIncrement;
      }

      if(uiEventArgs.Duration != null)
      {
        m_playerUiArg.Duration = Convert.ToInt64(uiEventArgs.Duration);
      }

      if(uiEventArgs.Position != null)
      {
        m_playerUiArg.CurrentPosition = -1;  //reset the currentpostion before set to force UI update
        m_playerUiArg.CurrentPosition = Convert.ToInt64(uiEventArgs.Position);
      }

      // The timer runs only while the state is exactly "PLAYING" and auto-increment is set. Any
      // other combination stops it, including a state that was kept from an earlier event.
      if(m_playerUiArg.PlayerState == "PLAYING" && m_playerUiArg.PositionAutoIncrement)
      {
        StartPositionAutoUpdateTimer();
      }
      else
      {
        StopPositionAutoUpdateTimer();
      }
    }
    

    /// <summary>
    /// The parameter shadows the field of the same name. Each view that currently exists receives
    /// the given model, and missing views are skipped.
    /// </summary>
    protected void updateContent(PlayerUiArg m_playerUiArg)
    {
      Log.Debug(LogTag, "");
      m_playerUiP?.UpdateContent(m_playerUiArg);
      m_playerUiHmp?.updateContent(m_playerUiArg);
      m_playerUiSoundWall?.updateContent(m_playerUiArg);
    }
    
    /// <summary>
    /// Switches to the sound wall from nothing or from HMP. If the sound wall is already current,
    /// it is re-shown. In AoV mode it does nothing.
    /// </summary>
    public void ShowSoundWall()
    {
      Log.Info(LogTag, "start m_uiMode:" + m_uiMode.ToString());
      if(m_uiMode == UiMode.Unknown)
      {
        createUiSoundWall(true);
        UiSwitch(UiSwitchTypeEnum.ToSoundWall);
      }
      else if(m_uiMode == UiMode.Hmp)
      {
        destroyUiHmp();
        createUiSoundWall(true);
        UiSwitch(UiSwitchTypeEnum.ToSoundWall);
      }
      else if(m_uiMode == UiMode.SoundWall)
      {
        m_playerUiSoundWall.SimpleShow();
        m_playerUiSoundWall.AfterShow();
      }

      Log.Info(LogTag, "finished");
    }
    
    /// <summary>
    /// This acts only in SoundWall or Hmp mode. From Unknown or AoV it just logs.
    /// </summary>
    public void ShowHmp()
    {
      Log.Info(LogTag, "start m_currentUiMode:" + m_uiMode.ToString());
      if(m_uiMode == UiMode.SoundWall)
      {
        destroyUiSoundWall();
        createUiHmp(true);
        UiSwitch(UiSwitchTypeEnum.ToHmp);
      }
      else if(m_uiMode == UiMode.Hmp)
      {
        updateContent(m_playerUiArg);
        m_playerUiHmp.SimpleShow();
        UiSwitch(UiSwitchTypeEnum.ToHmp);
      }
      Log.Info(LogTag, "finished");
    }
    
    public void ShowHmpMini()
    {
      Log.Info(LogTag, "start m_uiMode:" + m_uiMode.ToString());
      if(m_uiMode == UiMode.SoundWall)
      {
        destroyUiSoundWall();
        // The HMP view was destroyed just above, so createUiHmp builds it minimized here rather
        // than skipping.
        createUiHmp(true, true);
        UiSwitch(UiSwitchTypeEnum.ToHmp);
      }
      else if(m_uiMode == UiMode.Hmp)
      {
        m_playerUiHmp.ShowMini(true);
        UiSwitch(UiSwitchTypeEnum.ToHmp);
      }
    }
    
    
    /// <summary>
    /// This is the only place m_uiMode changes. ToHide also tears down every view, and AovToHide is
    /// accepted but changes nothing.
    /// </summary>
    private void UiSwitch(UiSwitchTypeEnum uiSwitchType)
    {
      Log.Info(LogTag, "uiSwitchType:" + uiSwitchType.ToString());
      Tracer.TraceValue(PerfTracer.Id, "[VOICE_PERF][PlayerUI.cs] UiSwitch");

      if (uiSwitchType == UiSwitchTypeEnum.ToHmp)
      {
        m_uiMode = UiMode.Hmp;
      }
      else if (uiSwitchType == UiSwitchTypeEnum.ToSoundWall)
      {
        m_uiMode = UiMode.SoundWall;
      }
      else if (uiSwitchType == UiSwitchTypeEnum.ToHide)
      {
        m_uiMode = UiMode.Unknown;
        destroyUi();
      }
      else if (uiSwitchType == UiSwitchTypeEnum.HideToAov ||
               uiSwitchType == UiSwitchTypeEnum.AovToAov
               )
      {
        m_uiMode = UiMode.Aov;
      }
      else
      {
        //do nothing
      }
    }
    
    /// <summary>
    /// The IDs "" and "any" hide unconditionally. Any other ID must equal the RequestId of the last
    /// handled SHOW. A hide resets the SHOW flag, so the next SHOW rebuilds.
    /// </summary>
    public void Hide(String requestId)
    {
      Log.Info(LogTag, "requestId:" + requestId);
      bool bProcess = false;
      if(requestId == "" || requestId == "any")
      {
        bProcess = true;
      }
      else if( (m_playerUiArg.RequestId != null) && (requestId == m_playerUiArg.RequestId) )
      {
        bProcess = true;
      }
      else
      {
        Log.Info(LogTag, "ignored because requestId:[" + requestId
          + "] with m_playerUiArg.RequestId:[" + m_playerUiArg.RequestId + "]");
      }

      if(bProcess)
      {
        Log.Debug(LogTag, "m_uiMode:" + m_uiMode.ToString());
        m_bAlreadyHandleShow = false;
        m_playerUiArg.Clear();
        // UiSwitch(ToHide) calls destroyUi again. Every destroy step checks for null, so the
        // second pass has no effect.
        destroyUi();
        UiSwitch(UiSwitchTypeEnum.ToHide);
      }
    }

    /// <summary>
    /// This acts only on m_playerUiP, so it affects the AoV scene and leaves the mode unchanged.
    /// </summary>
    public void SimpleHide()
    {
      Log.Info(LogTag, "m_uiMode:" + m_uiMode.ToString());
      m_playerUiP?.Hide();
    }

    public void SimpleShow()
    {
      Log.Info(LogTag, "m_uiMode:" + m_uiMode.ToString());
      m_playerUiP?.Show();
    }

    public void SetUiVisibility(bool bVsible)
    {
      Log.Info(LogTag, "bVisible:" + bVsible.ToString());
      if (bVsible)
      {
        UICommon.WindowShow();
      }
      else
      {
        UICommon.WindowHide();
      }
    }

    //============================ timing info for UI ============================
    private bool PositionAutoUpdateTimer_Tick(object source, Tizen.NUI.Timer.TickEventArgs a)
    {
      try
      {
        if (m_playerUiArg.CurrentPosition >= 0)
        { //-1 means disabled, this is calibrated by audio devcie
          m_playerUiArg.CurrentPosition += 1000;
        }
        m_playerUiP?.updateTimingInfo();
        m_playerUiHmp?.updateTimingInfo();
        m_playerUiSoundWall?.updateTimingInfo();
      }
      catch (Exception e)
      {
        Log.Error(LogTag, "exception:" + e);
      }

      return true;
    }

    //============================ UI key event ============================
    public void ProcessKeyEvent(object sender, KeyEventArgs keyEa)
    {
      Log.Debug(LogTag, keyEa + "  m_uiMode:" + m_uiMode.ToString());
      if(m_uiMode == UiMode.Hmp)
      {
        // A long Play on a Bluetooth source, where the sound wall is supported, turns HMP into a
        // hidden sound wall, enters MusicFlex mode and reports the switch. Any other key goes to
        // HMP.
        if (keyEa.KeyName == "LongPlay" && 
            m_playerUiArg.CpId == CPId.CP_ID_BLUETOOTH &&
            Settings.IsSoundWallSupported()
            )
        {
          // This is marked before MusicFlex is launched, so OnAmbientLastAppChanged sees the
          // transition and does not switch back to HMP.
          UIExceptional.AmbientToMusicFlexStarting();
          destroyUiHmp();
          createUiSoundWall(false);
          UiSwitch(UiSwitchTypeEnum.ToSoundWall);
          TvModeManager.SetMode(TvMode.TvModeEnum.MusicFlex);
          MusicFlex.LaunchMusicFlex();

          //send SoundWall event to WindowManager
          GuiEventArgs guiEa = new GuiEventArgs();
          guiEa.GuiType = GuiEventArgs.GuiTypeEnum.Other;
          guiEa.Button = GuiEventArgs.ButtonEnum.ToSoundWall;
          SendEvent(guiEa);
        }
        else
        {
          m_playerUiHmp.ProcessKeyEvent(sender, keyEa);
        }
      }
      else if(m_uiMode == UiMode.SoundWall)
      {
        m_playerUiSoundWall.ProcessKeyEvent(sender, keyEa);
      }
    }


    /// <summary>
    /// Keys are registered only when the UI can be shown. Unregistering is unconditional, so
    /// calling it is always allowed.
    /// </summary>
    public void RegisterKey()
    {
      bool bPossibleToShowUI = ExternalApi.IsPossibleToShowUI();
      Log.Info(LogTag, "m_uiMode:" + m_uiMode.ToString() + "  isPossibleToShowUI:" + bPossibleToShowUI.ToString());

      if (bPossibleToShowUI)
      {
        m_playerUiP?.RegisterKey();
        m_playerUiHmp?.RegisterKey();
        m_playerUiSoundWall?.RegisterKey();
      }
    }
    
    public void UnregisterKey()
    {
      Log.Info(LogTag, "m_uiMode:" + m_uiMode.ToString());

      m_playerUiP?.UnregisterKey();
      m_playerUiHmp?.UnregisterKey();
      m_playerUiSoundWall?.UnregisterKey();
    }

    
    /// <summary>
    /// The flag is stored for the SHOW path and also forwarded to the sound wall if one exists.
    /// </summary>
    public void NotifyPopupVisible(bool bPopupVisible)
    {
      Log.Info(LogTag, "bPopupVisible:" + bPopupVisible.ToString());
      m_bPopupVisible = bPopupVisible;
      m_playerUiSoundWall?.NotifyPopupVisible(m_bPopupVisible);
    }
    

    public void RestoreFocus()
    {
      Log.Info(LogTag, "m_uiMode:" + m_uiMode.ToString());
      if(m_uiMode == UiMode.SoundWall)
      {
        m_playerUiSoundWall?.RestoreFocus();
      }
    }

    private void ClearFocus()
    {
      Log.Info(LogTag, "");
      AppWindowManager.SetAppFocus(false);
    }
    
    //====Event Send===================
    private void SendEvent(GuiEventArgs ea)
    {
      Log.Info(LogTag, ea.ToString() ?? "");
      guiEvent?.Invoke(this, ea);
    }


    //=== Event ====================
    private void GuiEventHandler(object sender, GuiEventArgs guiEa)
    {
      Log.Info(LogTag, guiEa + "");

      if(guiEa.GuiType == GuiEventArgs.GuiTypeEnum.SoundWallFull)
      {
        if(guiEa.Button == GuiEventArgs.ButtonEnum.SoundWallMini)
        {
          Log.Info(LogTag, "Switch to HMP NormalUi");
          destroyUiSoundWall();
          bool bToBeShown = false;
          createUiHmp(bToBeShown);
          UiSwitch(UiSwitchTypeEnum.ToHmp);
          SendEvent(guiEa);
        }
        else
        {
          Log.Debug(LogTag, "");
          SendEvent(guiEa);
        }
      }
      else
      {
        Log.Debug(LogTag, "");
        SendEvent(guiEa);
      }
    }
    
    
    private void OnAmbientLastAppChanged(object sender, AmbientModeApi.LastAppEventArgs laEventArgs)
    {
      Log.Info(LogTag, "m_uiMode:" + m_uiMode.ToString());
      // The ambient-to-MusicFlex flag set in ProcessKeyEvent blocks this handler, so the new sound
      // wall is not torn down.
      if(UIExceptional.IsAmbientToMusicFlexTransition())
      {
        Log.Info(LogTag, "AmbientToMusicFlexTransition, do nothing");
        return;
      }

      // Only the sound wall reacts. It is replaced by a visible HMP view.
      if(m_uiMode == UiMode.SoundWall)
      {
        destroyUiSoundWall();
        createUiHmp(true);
        UiSwitch(UiSwitchTypeEnum.ToHmp);
      }

    }


    private void OnStartTvModeEvent(object sender, TvMode.TvModeEventArgs ea)
    {
      Log.Info(LogTag, ea + "");

      // For FullHomeMenu, the listeners are told before the sound wall is replaced by a hidden,
      // minimized HMP view.
      if(ea.TvMode == TvMode.TvModeEnum.FullHomeMenu)
      {
        if(m_uiMode == UiMode.SoundWall)
        {
          GuiEventArgs guiEa = new GuiEventArgs();
          guiEa.GuiType = GuiEventArgs.GuiTypeEnum.Other;
          guiEa.Button = GuiEventArgs.ButtonEnum.ToMiniByFullHomeMenu;
          SendEvent(guiEa);
          destroyUiSoundWall();
          bool bToBeShown = false;
          bool bMinimized = true;
          createUiHmp(bToBeShown, bMinimized);
          UiSwitch(UiSwitchTypeEnum.ToHmp);
        }
        else if(m_uiMode == UiMode.Hmp)
        {
          // The HMP view is destroyed first so that createUiHmp actually rebuilds it minimized.
          // The mode stays Hmp.
          UICommon.WindowHide();  //full home need background color in Luxo terms
          destroyUiHmp();
          bool bToBeShown = false;
          bool bMinimized = true;
          createUiHmp(bToBeShown, bMinimized);
        }
      }
      else if(ea.TvMode == TvMode.TvModeEnum.LuxoLightHome)
      {
        /*
         * SoundWall is destroyed by exceptionalMgr, and Now the ambient screen is displayed, then launchMusicFlex
         * When music info is recvd, we restore the SW or HMP.
         * No need to destroy SW
         */
        Log.Info(LogTag, "Entering luxoLightHome -> event for UI show");
        UIExceptional.MusicFlexToAmbientFinished();  //set MF state to PREPARED
        // SimpleShow shows only m_playerUiP, so this has a visible effect only when the AoV scene
        // exists.
        SimpleShow(); //now to show the UI. SoundWall or HMP.
      }
      else if(ea.TvMode == TvMode.TvModeEnum.Ambient &&
              m_uiMode == UiMode.SoundWall
              )
      {
        GuiEventArgs guiEa = new GuiEventArgs();
        guiEa.GuiType = GuiEventArgs.GuiTypeEnum.Other;
        guiEa.Button = GuiEventArgs.ButtonEnum.ToAmbient;
        SendEvent(guiEa);
        destroyUiSoundWall();
        bool bToBeShown = false;
        bool bMinimized = false;
        createUiHmp(bToBeShown, bMinimized);
        UiSwitch(UiSwitchTypeEnum.ToHmp);
      }
    }




  }
}
