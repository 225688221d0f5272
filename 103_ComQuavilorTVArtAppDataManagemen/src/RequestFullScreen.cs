/*
 * Describes a request to show content full screen: category, content, requester, request type,
 * path, extra data and an interval. The copy constructor and Clone copy references, so they share
 * the same Category, Content and ExtraData objects rather than duplicating them. Neither copies
 * ErrorType, RotationInfo or Context. InitData returns the main fields to their defaults.
 * ConvertType maps the request type onto a SaveFullScreenType, and GetPath picks a configured path
 * based on IsPreviewType.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using Tizen.Applications;

    public class RequestFullScreen
    {
        public RequestFullScreen()
        {
        }

        /// <summary>
        /// Interval defaults to -1 here and in InitData, but the parameterless constructor leaves
        /// it at 0.
        /// </summary>
        public RequestFullScreen(Category category, Content content, FullScreenRequester requester, RequestFullScreenType requestType, string path = null, object extraData = null, int interval = -1)
        {
            this.Category = category;
            this.Content = content;
            this.Requester = requester;
            this.Type = requestType;
            this.Path = path;
            this.ExtraData = extraData;
            this.Interval = interval;
        }

        /// <summary>
        /// info must not be null; a null argument throws NullReferenceException on the first read.
        /// </summary>
        public RequestFullScreen(RequestFullScreen info)
        {
            this.Category = info.Category;
            this.Content = info.Content;
            this.Requester = info.Requester;
            this.Type = info.Type;
            this.Path = info.Path;
            this.ExtraData = info.ExtraData;
            this.Interval = info.Interval;
        }

        public Category Category { get; set; }
        public Content Content { get; set; }
        public FullScreenRequester Requester { get; set; }
        public RequestFullScreenType Type { get; set; }
        public object ExtraData { get; set; }
        public ErrorDefine.ErrorType ErrorType { get; set; }
        public string Path { get; set; }
        public int Interval { get; set; }
        public PanelInfo.RotationState RotationInfo { get; set; }
        public ApplicationRunningContext Context { get; set; }

        /// <summary>
        /// Returns object, so callers must cast the result back. The copy is shallow and leaves
        /// ErrorType, RotationInfo and Context at their defaults.
        /// </summary>
        public object Clone()
        {
            return new RequestFullScreen
            {
                Category = this.Category,
                Content = this.Content,
                Requester = this.Requester,
                Type = this.Type,
                Path = this.Path,
                ExtraData = this.ExtraData,
                Interval = this.Interval
            };
        }

        /// <summary>
        /// Requester goes back to UI rather than to the enum's zero value. ErrorType and
        /// RotationInfo are not reset and keep their earlier values.
        /// </summary>
        public void InitData()
        {
            ArtLog.E("Init data");

            this.Category = null;
            this.Content = null;
            this.Requester = FullScreenRequester.UI;
            this.Type = RequestFullScreenType.None;
            this.Path = null;
            this.ExtraData = null;
            this.Context = null;
            this.Interval = -1;
        }
        public bool IsPreviewType()
        {
            // Logs the type on every call, including each call made through GetPath.
            ArtLog.I($"Type:{this.Type}");

            if (this.Type == RequestFullScreenType.ContentPreview || this.Type == RequestFullScreenType.FilePreview)
                return true;

            return false;
        }

        public bool IsSlideShowType()
        {
            if (this.Type != RequestFullScreenType.SlideShow)
                return false;

            return true;
        }

        /// <summary>
        /// Only SlideShow, Full, ScreenSetting and Routine give a non-None result. Example: Routine
        /// maps to FullScreen, while ContentPreview or None maps to SaveFullScreenType.None.
        /// </summary>
        public SaveFullScreenType ConvertType()
        {
            switch (this.Type)
            {
                case RequestFullScreenType.SlideShow:
                    return SaveFullScreenType.SlideShow;

                case RequestFullScreenType.Full:
                case RequestFullScreenType.ScreenSetting:
                case RequestFullScreenType.Routine:
                    return SaveFullScreenType.FullScreen;

                default:
                    return SaveFullScreenType.None;
            }
        }

        /// <summary>
        /// ContentPreview and FilePreview get FullscreenPreview and every other type gets
        /// Fullscreen; the Path property is not consulted.
        /// </summary>
        public string GetPath()
        {
            if (!this.IsPreviewType())
                return Config.Path.Fullscreen;

            return Config.Path.FullscreenPreview;
        }
    }
}
