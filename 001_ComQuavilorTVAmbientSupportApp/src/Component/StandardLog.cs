/*
 * Wraps Tizen logging in one delegate type, so callers pass only a message and an optional tag
 * while the compiler fills in the caller's file, member and line. StandardLog sends the four
 * levels to Tizen.Log. TestCaseLog adds a unit-test logger with a fixed tag. SerialLog hides the
 * four level fields with versions that go to Tizen.InternalLog. HWLog writes text to Tizen.Tracer
 * and keeps one shared instance that times the gap between a start mark and a later print.
 */
using System;
using System.Runtime.CompilerServices;
using Tizen;

namespace Com.Quavilor.TV.AmbientSupportApp.Component
{
  /*For whole Source*/
  public class StandardLog
  {
    public const string AMBIENT_LOG_GUI = "ambient-support-gui";
    public const string AMBIENT_LOG_DATA = "ambient-support-data";
    public const string AMBIENT_LOG_UNIT_TEST = "ambient--support-ut";

    /// <summary>
    /// The caller-info attributes fill file, func and line at each call site, and tag falls back to
    /// "ambient-support" when omitted. Every delegate casts errText to string, so callers must pass
    /// a string; any other type throws InvalidCastException.
    /// </summary>
    public delegate void AmbientLog(object errText, string tag ="ambient-support", [CallerFilePath]string file = "", [CallerMemberName]string func = "", [CallerLineNumber]int line = 0);
    public static AmbientLog I = (object str, string tag, string file, string func, int line) =>
                                    Tizen.Log.Info(tag, (string)str, file, func, line);
    public static AmbientLog D = (object str, string tag, string file, string func, int line) =>
                                    Tizen.Log.Debug(tag, (string)str, file, func, line);
    public static AmbientLog W = (object str, string tag, string file, string func, int line) =>
                                    Tizen.Log.Warn(tag, (string)str, file, func, line);
    public static AmbientLog E = (object str, string tag, string file, string func, int line) =>
                                    Tizen.Log.Error(tag, (string)str, file, func, line);
  }

  /*For UTC Source*/
  public class TestCaseLog : StandardLog
  {
    /// <summary>
    /// The tag argument is ignored, so unit-test messages always go at error level under
    /// AMBIENT_LOG_UNIT_TEST.
    /// </summary>
    public static AmbientLog UT = (object str, string tag, string file, string func, int line) =>
                                    Tizen.Log.Error(AMBIENT_LOG_UNIT_TEST, (string)str, file, func, line);
  }

  public class SerialLog : StandardLog
  {
      /// <summary>
      /// Because these fields are declared with new, a call written as SerialLog.I binds here while
      /// StandardLog.I still reaches Tizen.Log; the static type named at the call decides which one
      /// runs.
      /// </summary>
      public new static AmbientLog I = (object str, string tag, string file, string func, int line) =>
                                      Tizen.InternalLog.Info(tag, (string)str, file, func, line);
      public new static AmbientLog D = (object str, string tag, string file, string func, int line) =>
                                      Tizen.InternalLog.Debug(tag, (string)str, file, func, line);
      public new static AmbientLog W = (object str, string tag, string file, string func, int line) =>
                                      Tizen.InternalLog.Warn(tag, (string)str, file, func, line);
      public new static AmbientLog E = (object str, string tag, string file, string func, int line) =>
                                      Tizen.InternalLog.Error(tag, (string)str, file, func, line);
  }


  public class HWLog : StandardLog
  {
      public delegate void SerialLogHWClock(string msg);
      public static SerialLogHWClock H = (string msg) =>
                                      Tizen.Tracer.TraceValue(0, "[ambient-support]"+ msg);
      const int PR_TASK_PERF_USER_TRACE = 666;
      const string HW_LOG_TAG = "[ambient-support]";
      const int defaultSerialLogTagSize = 13;

      /// <summary>
      /// SetStartHWTime must run on this instance before PrintHWTime; otherwise startTime is still
      /// 0.
      /// </summary>
      private static HWLog logTime = new HWLog();
      public static HWLog LogTime
      {
          get { return logTime; }
      }

      long startTime;

      public HWLog() { }
  
      public void SetStartHWTime()
      {
          // Counts milliseconds within the current minute only, from 0 to 59999; at 12.345 s past
          // the minute it stores 12345.
          startTime = DateTime.Now.Millisecond + DateTime.Now.Second * 1000;
      }

      public void PrintHWTime(string msg)
      {
          long t_endTime = DateTime.Now.Millisecond + DateTime.Now.Second * 1000;
          // A start of 12345 and an end of 13045 print "[Time : 700 ]" ahead of the message.
          Tracer.TraceValue(0, HW_LOG_TAG + "[Time : " + (t_endTime - startTime).ToString() + " ] " + msg);
      }
  }
}
