/*
 * Holds the process-wide flag that decides whether the first screen lists its setting item.
 */
namespace Com.Quavilor.TV.VirtualRemote
{
  public class VirtualRemoteLoadMgr
  {
    public static bool IsNeedLoad = false;
  }
}
