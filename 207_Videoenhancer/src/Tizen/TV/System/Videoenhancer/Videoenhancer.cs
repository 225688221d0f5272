using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Videoenhancer.VideoenhancerEnum;

namespace Tizen.TV.System.Videoenhancer
{
    /// <summary>
    /// @file VideoenhancerClass.cs                                                                                                                                                                                                             <br />
    /// @brief  Cscape APIs for Tizen.TV.System.Videoenhancer                                                                             <br />
    ///
    /// Video2Enhancer API namespace is Tizen.TV.System.Videoenhancer.
    /// All the APIs will return VIDEOENHANCER_ERROR_NONE if the operation is a success.<br />
    /// </summary>
    public class Videoenhancer
  {
    private static string PlatformPrivilege = "http://tizen.org/privilege/internal/default/platform";
    private const string LogTag = "Tizen.TV.Videoenhancer";
    /// <summary>
    /// @brief This API is used to sets panel ageing<br />
    /// This function is used to sets panel ageing.The ageing should be done for particular modellist bin given from panel supplier
    /// @remark <strong> none </strong>
    /// @param[in]  VEPPIPanelAgingPattern :VE_PPI_PANEL_AGING_PARTTEN_NORMAL                                                                         <br />
    ///                                    :VE_PPI_PANEL_AGING_PARTTEN_192X256                                                                         <br />
    ///                                    :VE_PPI_PANEL_AGING_PARTTEN_RANDOM                                                                          <br />
    ///                                    :VE_PPI_PANEL_AGING_PARTTEN_SHINE                                                                           <br />
    ///                                    :VE_PPI_PANEL_AGING_PARTTEN_COLT                                                                            <br />
    ///                                    :VE_PPI_PANEL_AGING_PARTTEN_64X256                                                                          <br />
    ///                                    :VE_PPI_PANEL_AGING_PARTTEN_NONE
    /// @type #VEPPIPanelAgingPattern_k
    /// @param[out] Null
    /// @return VIDEOENHANCER_ERROR_NONE                               On success<br />
    ///         VIDEOENHANCER_ERROR_UNSUPPORTED_FEATURE                On error
    /// @see VEPPIPanelAgingPattern_k
    /// @pre None <br/>
    /// @post None <br/>
    ///
    ///Sample Code ex.
    ///@code
    /// int iRet;
    /// iRet= Tizen.TV.System.Videoenhancer.CsVeSetAgingPattern(VEPPIPanelAgingPattern_k.VE_PPI_PANEL_AGING_PARTTEN_NORMAL);
    /// @endcode
    /// </summary>

    public static int CsVeSetAgingPattern(VideoenhancerEnum.VEPPIPanelAgingPattern_k VEPPIPanelAgingPattern)
    {
      // The request is logged before the native call. The native return code goes back to the
      // caller with no mapping.
      Log.Info("Tag", "Public CsVeSetAgingPattern " + VEPPIPanelAgingPattern.ToString() + " ");

      // The enum value is passed through with no range check on this side.
      int ret = Interop.Videoenhancer.CsVeSetAgingPattern(VEPPIPanelAgingPattern);

      return ret;
    }

    /// <summary>
    /// @brief This API is used to retrieve panel configuration Information to factory mode<br />
    /// This function is used to retrieves panel configuration Information to factory mode
    /// @remark <strong> none </strong>
    /// @param[in]  option: the panel configuration option to read
    /// @type #VEPPIOptionType_k
    /// @param[out] *value
    /// @return VIDEOENHANCER_ERROR_NONE                               On success<br />
    ///         VIDEOENHANCER_ERROR_UNSUPPORTED_FEATURE                On error
    /// @see VEPPIOptionType_k
    /// @pre None <br/>
    /// @post None <br/>
    ///
    ///Sample Code ex.
    ///@code
    /// int iRet;
    /// int iVRR;
    ///
    /// iRet= Tizen.TV.System.Videoenhancer.CsVeGetPanelConfigType(VEPPIOptionType_k.VE_PPI_OPTION_TYPE_VRR_PARAMATERS, out iVRR);
    /// @endcode
    /// </summary>

    public static int CsVeGetPanelConfigType(VideoenhancerEnum.VEPPIOptionType_k option, out int value)
    {
      Log.Info("Tag", "Public CsVeGetPanelConfigType " + option.ToString() + " ");

      // value is returned whatever the native call did; ret is not checked here.
      int ret = Interop.Videoenhancer.CsVeGetPanelConfigType(option, out value);

      return ret;
    }
    /// <summary>
    /// @brief This API is used to set frc pattern in factory mode<br />
    /// This function is used to control frc pattern in factory mode.
    /// @remark <strong> none </strong>
    /// @param[in]  frcpattern: the frc pattern to control
    /// @type #VEPPIFRCPatternType_k
    /// @param[in]  on_off: To control frc pattern on/off
    /// @return VIDEOENHANCER_ERROR_NONE                               On success<br />
    ///         VIDEOENHANCER_ERROR_UNSUPPORTED_FEATURE                On error
    /// @see VEPPIFRCPatternType_k
    /// @pre None <br/>
    /// @post None <br/>
    ///
    ///Sample Code ex.
    ///@code
    /// int iRet;
    /// iRet= Tizen.TV.System.Videoenhancer.CsVeSetFrcPattern(VEPPIFRCPatternType_k.VE_PPI_FRC_PATTERN_PTRN_NORMAL, 0);
    /// @endcode
    /// </summary>

    public static int CsVeSetFrcPattern(VideoenhancerEnum.VEPPIFRCPatternType_k frcpattern, int on_off)
    {
      Log.Info("Tag", "Public CsVeSetFrcPattern " + frcpattern.ToString() + " [on_off]" + on_off.ToString() + " ");

      // on_off is passed through unchanged; no check holds it to 0 or 1.
      int ret = Interop.Videoenhancer.CsVeSetFrcPattern(frcpattern, on_off);

      return ret;
    }
    /// <summary>
    /// @brief This API is used to enable/disable factory mode<br />
    /// This function is used to set on/off factory mode.
    /// @remark <strong> none </strong>
    /// @param[in]  on_off: Turn on factory mode
    ///                     Turn off factory mode
    /// @type BOOL
    /// @param[out] Null
    /// @return VIDEOENHANCER_ERROR_NONE                               On success<br />
    ///         VIDEOENHANCER_ERROR_UNSUPPORTED_FEATURE                On error
    /// @pre None <br/>
    /// @post None <br/>
    ///
    ///Sample Code ex.
    ///@code
    /// int iRet;
    /// iRet= Tizen.TV.System.Videoenhancer.CsVeSetFactoryOnoff(1);
    /// @endcode
    /// </summary>

    public static int CsVeSetFactoryOnoff(int on_off)
    {
      Log.Info("Tag", "Public CsVeSetFactoryOnoff " + on_off.ToString() + " ");

      // Same rule as the other switches: any int reaches the native side as given.
      int ret = Interop.Videoenhancer.CsVeSetFactoryOnoff(on_off);

      return ret;
    }

    /// <summary>
    /// @brief This API is used to control the limit-bright-mode.<br />
    /// This function is used to turn on  or off limit-bright-mode
    /// @remark <strong> none </strong>
    /// @param[in]  on_off: 0-off/ 1-on
    /// @type BOOL
    /// @param[out] Null
    /// @return VIDEOENHANCER_ERROR_NONE                               On success<br />
    ///         VIDEOENHANCER_ERROR_UNSUPPORTED_FEATURE                On error
    /// @pre None <br/>
    /// @post None <br/>
    /// Sample Code ex.
    /// @code
    /// int iRet;
    /// iRet= Tizen.TV.System.Videoenhancer.CsVeSetLimitBrightMode(0);
    /// @endcode
    /// </summary>
    public static int CsVeSetLimitBrightMode(int on_off)
    {
      // The log text names this switch as the ambient shop mode.
      Log.Info("Tag", "Ambient Shop mode " + on_off.ToString() + " ");

      int ret = Interop.Videoenhancer.CsVeSetLimitBrightMode(on_off);

      return ret;
    }
    /// <summary>
    /// @brief This API is used to set the limit contents lux information.<br />
    /// This function will set contents lux in pq engine and limit lux will be controlled according to that
    /// @remark <strong> none </strong>
    /// @param[in]  contents lux: 0~1023  - signed intenger
    /// @param[out] Null
    /// @return VIDEOENHANCER_ERROR_NONE                               On success<br />
    ///         VIDEOENHANCER_ERROR_UNSUPPORTED_FEATURE                On error
    /// @pre None <br/>
    /// @post None <br/>
    /// Sample Code ex.
    /// @code
    /// int iRet;
    /// iRet= Tizen.TV.System.Videoenhancer.CsVeSetLightContentsInfo(10);
    /// @endcode
    /// </summary>
    public static int CsVeSetLightContentsInfo(int limit_lux)
    {
      Log.Info("Tag", "light contents lux: " + limit_lux.ToString() + " ");

      // The documented range 0 to 1023 is not enforced here; any int reaches the pq engine as
      // given.
      int ret = Interop.Videoenhancer.CsVeSetLightContentsInfo(limit_lux);

      return ret;
    }
    /// <summary>
    /// @brief This API is used to retrieve ambient light sensor detected or not.<br />
    /// This function ia used to retrieve ambient light sensor detected or not
    /// @remark <strong> none </strong>
    /// @type BOOL
    /// @param[out] *status:    0 - not detected /1 - detected
    /// @return VIDEOENHANCER_ERROR_NONE                               On success<br />
    ///         VIDEOENHANCER_ERROR_UNSUPPORTED_FEATURE                On error
    /// @pre None <br/>
    /// @post None <br/>
    /// Sample Code ex.
    /// @code
    /// int iRet, status;
    /// iRet= Tizen.TV.System.Videoenhancer.CsVeGetSensorDetected(out status);
    /// @endcode
    /// </summary>
    public static int CsVeGetSensorDetected(out int status)
    {
      // This is logged after the call because status only holds a value once the native side has
      // filled it.
      int ret = Interop.Videoenhancer.CsVeGetSensorDetected(out status);

      Log.Info("Tag", "sensor detected: " + status.ToString() + " ");
      return ret;
    }
    /// <summary>
    /// @brief This API is used to get ambient light sensor information.<br />
    /// This function is used to retrieve ambient light sensor value like LUX and CCT
    /// @remark <strong> none </strong>
    /// @type ::VEPPIColorSensorInfo_t
    /// @param[out] *status: the sensor information, including iLux and iCCT
    /// @return VIDEOENHANCER_ERROR_NONE                               On success<br />
    ///         VIDEOENHANCER_ERROR_UNSUPPORTED_FEATURE                On error
    /// @pre None <br/>
    /// @post None <br/>
    /// @code
    /// int iRet;
    /// VEPPIColorSensorInfo_t sensinfo;
    /// iRet = Tizen.TV.System.Videoenhancer.CsVeGetColorsensorInfo(out sensinfo);
    /// @endcode
    /// </summary>
    public static int CsVeGetColorsensorInfo(out VideoenhancerEnum.VEPPIColorSensorInfo_t status)
    {
      // iLux and iCCT are read after the call, once the native side has written the struct.
      int ret = Interop.Videoenhancer.CsVeGetColorsensorInfo(out status);

      Log.Info("Tag", "sensor Lux: " + status.iLux.ToString() + " CCT:" + status.iCCT.ToString());
      return ret;
    }
    /// <summary>
    /// @brief This API is used to set lifestyle content type in case of Appflag ON.<br />
    /// This API will set the lifestyle content type sent from the App to pq engine
    /// @remark <strong> none </strong>
    /// @type ::VEPPILifeStyleType_k
    /// @param[in]   app_type_info: the lifestyle content type
    /// @return VIDEOENHANCER_ERROR_NONE                               On success<br />
    ///         VIDEOENHANCER_ERROR_UNSUPPORTED_FEATURE                On error
    /// @pre None <br/>
    /// @post None <br/>
    /// Sample Code ex.
    /// @code
    /// int iRet;
    /// iRet = Tizen.TV.System.Videoenhancer.CsVeSetLifestyleEnhance(VE_PPI_LIFE_STYLE_NONE);
    /// @endcode
    /// </summary>
    public static int CsVeSetLifestyleEnhance(VideoenhancerEnum.VEPPILifeStyleType_k app_type_info)
    {
      Log.Info("Tag", "App type is: " + app_type_info.ToString() + " ");

      // The lifestyle type is passed through unchecked.
      int ret = Interop.Videoenhancer.CsVeSetLifestyleEnhance(app_type_info);

      return ret;
    }
    /// <summary>
    /// @brief This API is used to set the frame curve information.<br />
    /// This function is used to set user parameter of frame backlight
    /// @remark <strong> none </strong>
    /// @type ::VEPPIFrameUserBacklightParam_t
    /// @param[in] userinfo : struct VEPPIFrameUserBacklightParam_t{                                    <br />
    ///                        int osd_level                                                                    <br />
    ///                        int user_controled                                                              <br />
    ///                        }                                                                                </br>
    /// @param[in] osdrange :  Osd range
    /// @return VIDEOENHANCER_ERROR_NONE                               On success<br />
    ///         VIDEOENHANCER_ERROR_UNSUPPORTED_FEATURE                On error
    /// @pre None <br/>
    /// @post None <br/>
    /// Sample Code ex.
    /// @code
    /// int iRet;
    /// VEPPIFrameUserBacklightParam_t []framecurve_t= new VEPPIFrameUserBacklightParam_t[30];
    /// for(int k=0; k<=20;k++)
    /// {
    ///   framecurve_t[k].osd_level = k;
    ///   framecurve_t[k].user_controled=1;
    /// }
    /// iRet= Tizen.TV.System.Videoenhancer.CsVeSetFrameCurveInfo(framecurve_t, 1);
    /// @endcode
    /// </summary>
    public static int CsVeSetFrameCurveInfo(VideoenhancerEnum.VEPPIFrameUserBacklightParam_t[] userinfo, int osdrange)
    {
      // The curve is sent first, and only then does the log read indexes 3, 4 and 5. So userinfo
      // needs at least six elements. A shorter array throws IndexOutOfRangeException after the
      // native call has already taken effect, and ret never reaches the caller.
      int ret = Interop.Videoenhancer.CsVeSetFrameCurveInfo(userinfo, osdrange);

      Log.Info("Tag", " controlOSD:" + userinfo[3].osd_level.ToString() + " controlOSD:" +
              userinfo[4].osd_level.ToString() + " controlOSD:" + userinfo[5].osd_level.ToString());
      return ret;
    }
    /// <summary>
    /// @brief This API is used for the ambient-mode.<br />
    /// This function only logs the requested ambient-mode and returns success
    /// @remark <strong> none </strong>
    /// @param[in] on_off: 0-OFF/ other-on
    /// @type BOOL
    /// @return VIDEOENHANCER_ERROR_NONE                               On success
    /// @pre None <br/>
    /// @post None <br/>
    /// Sample Code ex.
    /// @code
    /// int iRet;
    /// iRet= Tizen.TV.System.Videoenhancer.CsVeSetAmbientMode(0);
    /// @endcode
    /// </summary>
    public static int CsVeSetAmbientMode(int on_off)
    {
      // Ambient mode never reaches the native library. on_off is only logged.
      Log.Info("Tag", "Public CsVeSetAmbientMode " + on_off.ToString() + " ");

      // Whatever on_off is, the result is always 0.
      int ret = 0;

      return ret;
    }

    /// <summary>
    /// @brief This API is used to set frame backlight.<br />
    /// This function will return the frame backlight setting.
    /// @remark <strong> none </strong>
    /// @param[in] controlOSD
    /// @type VEPPIFrameUserBacklightParam_t
    /// @param[out] newuserinfo : array of 21 struct VEPPIFrameUserBacklightParam_t{                                    <br />
    ///                        int osd_level                                                                    <br />
    ///                        int user_controled                                                              <br />
    ///                        }
    /// @return VIDEOENHANCER_ERROR_NONE                               On success<br />
    ///         VIDEOENHANCER_ERROR_UNSUPPORTED_FEATURE                On error
    /// @pre None <br/>
    /// @post None <br/>
    /// @code
    /// int iRet;
    /// VEPPIFrameUserBacklightParam_t []newuserinfo= new VEPPIFrameUserBacklightParam_t[30];
    /// iRet= Tizen.TV.System.Videoenhancer.CsVeSetFrameBacklight(controlOSD, newuserinfo);
    /// @endcode
    /// </summary>
    public static int CsVeSetFrameBacklight(int controlOSD, [Out] VideoenhancerEnum.VEPPIFrameUserBacklightParam_t[] newuserinfo)
    {
      // Sized for 21 entries of 8 bytes each (Pack = 1), so 21 × 8 = 168 bytes.
      IntPtr pOut = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VideoenhancerEnum.VEPPIFrameUserBacklightParam_t)) * 21);

      // The same size is worked out again only for the log line.
      int _bufsize = Marshal.SizeOf(typeof(VideoenhancerEnum.VEPPIFrameUserBacklightParam_t)) * 21;
      Log.Info("Tag", "allocated size is " + _bufsize.ToString());

      // The native call replaces pOut through the out parameter. The table is read from the
      // pointer it returns.
      int ret = Interop.Videoenhancer.CsVeSetFrameBacklight(controlOSD, out pOut);
      // A null pointer ends the call with the native return code. newuserinfo is left untouched.
      if (pOut == IntPtr.Zero)
      {
        Log.Info("Tag", " [Call failed Null pointer is returned from libave ]");
        return ret;
      }
      else
      {
        IntPtr p = pOut;

        // Stride per entry, 8 bytes, so entry i starts at pOut + 8 × i; for example, entry 20
        // starts at byte 160.
        int size = Marshal.SizeOf(typeof(VideoenhancerEnum.VEPPIFrameUserBacklightParam_t));

        // The count of 21 is fixed. newuserinfo must hold at least 21 elements, and the sample
        // uses 30. A shorter array throws IndexOutOfRangeException partway through, after the
        // earlier entries are already written. A null array throws NullReferenceException on the
        // first entry.
        for (int i = 0; i < 21; i++)
        {
          VideoenhancerEnum.VEPPIFrameUserBacklightParam_t temp =
          (VideoenhancerEnum.VEPPIFrameUserBacklightParam_t)Marshal.PtrToStructure(p,
              typeof(VideoenhancerEnum.VEPPIFrameUserBacklightParam_t));
          // Fields are copied one at a time into the caller's array. Elements from index 21 on
          // keep their old values.
          newuserinfo[i].osd_level = temp.osd_level;
          newuserinfo[i].user_controled = temp.user_controled;
          Log.Info("Tag", " controlOSD:" + "[" + newuserinfo[i].osd_level.ToString() + "]"
                + "[" + newuserinfo[i].user_controled.ToString() + "]");
          // Steps one entry forward. p is advanced here; pOut stays on the start of the table for
          // the release below.
          p = IntPtr.Add(p, size);
        }
        // The table pOut points to is released only after all 21 entries are copied, and nothing
        // reads p after this.
        Marshal.FreeHGlobal(pOut);

        return ret;
      }
    }
  }
}
