/*
 * Runs a test handler chosen by the "type" extra of a received app control. TestMode splits that
 * value on underscores, looks up the first segment in TestHandlerDic, creates the mapped handler
 * type and invokes it with the same app control.
 */
using ArtApp.src.Common.Test;
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    static class Test
    {
        /// <summary>
        /// Keys are ModeKeywordType constants and lookup is case-sensitive, so "Slideshow_x" finds
        /// no handler.
        /// </summary>
        private static readonly Dictionary<string, Type> TestHandlerDic = new Dictionary<string, Type>
        {
            {ModeKeywordType.Content,            typeof(ContentTestHandler)},
            {ModeKeywordType.AutoFreeTrial,      typeof(AutoFreeTrialTestHandler)},
            {ModeKeywordType.HotelClone,         typeof(HotelCloneTestHandler)},
            {ModeKeywordType.Json,               typeof(JsonDataTestHandler)},
            {ModeKeywordType.Preference,         typeof(PreferenceTestHandler)},
            {ModeKeywordType.ServerSync,         typeof(ServerSyncTestHandler)},
            {ModeKeywordType.Slideshow,          typeof(SlideShowTestHandler)},
            {ModeKeywordType.UnEditable,         typeof(UnEditableTestHandler)},
            {ModeKeywordType.Video,              typeof(VideoTestHandler)},
            {ModeKeywordType.View,               typeof(ViewTestHandler)},
            {ModeKeywordType.State,              typeof(StateTestHandler)},
            {ModeKeywordType.MainControlUtil,    typeof(MainControlUtilTestHandler)},
        };

        private const string KeywordSplit = "_";

        public static void TestMode(ReceivedAppControl arg)
        {
            string contentTypeStr = string.Empty;
            arg.ExtraData?.TryGet("type", out contentTypeStr);
            ArtLog.E("type(" + contentTypeStr + ")");

            // Example: "slideshow_start" splits to "slideshow", which maps to
            // SlideShowTestHandler; a value without an underscore is used whole, and "_x" gives an
            // empty first segment that matches nothing.
            if (!string.IsNullOrEmpty(contentTypeStr)
                && TestHandlerDic.TryGetValue(contentTypeStr.Split(KeywordSplit)[0], out Type classType))
            {
                // CreateInstance needs a parameterless constructor; a type that isn't a
                // TestHandlerBase becomes null through as, and the null-conditional call then
                // skips it.
                TestHandlerBase handler = Activator.CreateInstance(classType) as TestHandlerBase;
                ArtLog.E("Handler Invoke");
                handler?.Invoke(arg);
            }
        }

    }
}
