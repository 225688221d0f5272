namespace Tizen.Tv.App.CoBA.ViewDB
{
  /// <summary>
  /// Entity status definition
  /// </summary>
  public enum EntityStatus
  {
    /// <summary>
    /// none
    /// </summary>
    None = 0,
    /// <summary>
    /// add
    /// </summary>
    New,
    /// <summary>
    /// remove
    /// </summary>
    Remove,
    /// <summary>
    /// Entity updated.
    /// </summary>
    Update,
    /// <summary>
    /// Entity moved.
    /// </summary>
    Move,
    /// <summary>
    /// Update done. flushed.
    /// </summary>
    Done
  }

  /// <summary>
  /// Function name for calling application's entry function.
  /// </summary>
  static class FunctionName
  {
    /// <summary>
    /// Show event has come.
    /// </summary>
    public const string OnShow = "OnShow";
    /// <summary>
    /// Hide event has come.
    /// </summary>
    public const string OnHide = "OnHide";
    /// <summary>
    /// Focused event has come.
    /// </summary>
    public const string OnFocused = "OnFocused";
    /// <summary>
    /// Unfocused event has come.
    /// </summary>
    public const string OnUnfocused = "OnUnfocused";
    /// <summary>
    /// Selected event has come.
    /// </summary>
    public const string OnSelected = "OnSelected";
    /// <summary>
    /// Menu selected event has come.
    /// </summary>
    public const string OnMenuSelected = "OnMenuSelected";
    /// <summary>
    /// Moved event has come.
    /// </summary>
    public const string OnMove = "OnMove";
    /// <summary>
    /// BPI event has come.
    /// </summary>
    public const string OnBPIEvent = "OnBPIEvent";
    /// <summary>
    /// Reply callback  event has come.
    /// </summary>
    public const string InvokeReplyCB = "InvokeReplyCB";
    /// <summary>
    /// Message box button callback event has come.
    /// </summary>
    public const string InvokeMsgBoxButtonCB = "InvokeMsgBoxButtonCB";
    /// <summary>
    /// Stored events.
    /// </summary>
    public const string StoredCompEvents = "StoredCompEvents";
    /// <summary>
    /// Common events.
    /// </summary>
    public const string CommonEvent = "CommonEvent";
  }
}
