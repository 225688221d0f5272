// Stand-in for the usage-log library's callback: the result of an event logged asynchronously.
using System;

namespace Tizen.TV.Logger
{
    public delegate void NativeCallback(int errorCode, IntPtr userData);
}
