/*
 * Holds a vconf key path as a static read-only string.
 */
using Tizen.TV.System;

namespace Common.mobile
{
    public static class VconfKeys
    {
        // vconf key
#pragma warning disable CS0414
        public static readonly string IOT_THING_STATUS = "memory/iot/thing/thing_status";
#pragma warning restore CS0414
        }
}
