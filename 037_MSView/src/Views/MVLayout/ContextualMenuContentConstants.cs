namespace MSView.Views.MVLayout
{
    /// <summary>
    /// The contextual menu's category ids (the ids of the category entities, as
    /// ContextualMenuCategoryConstants maps them to icons).
    /// </summary>
    internal static class ContextualMenuConstants
    {
        public const string CATEGORY_CONTENT_MORE = "s/mvcontents@Left";
        public const string CATEGORY_PIP = "s/mvpictureinpicture@Left";
    }

    /// <summary>
    /// Keys of a content tile's UI JSON (the contents components, 015/166: extension.nativeId and
    /// extension.appId) and the instance id of the PC tile of the mobile layer (017: s/mvmobile.tile@PC).
    /// </summary>
    internal static class ContentListConstants
    {
        public const string Extension = "extension";
        public const string NativeId = "nativeId";
        public const string AppId = "appId";
        public const string MiniRemotePCClassId = "PC";
    }

    /// <summary>The class ids of the entities the content list shows.</summary>
    internal static class EntityClassID
    {
        public const string SourceL = "s/source.layer";
        public const string SourceHDMI = "s/source.layer.hdmi";
        public const string MVContentsApp = "s/mvcontentsapp.tile";
        public const string MVMobile = "s/mvmobile.tile";
    }

    /// <summary>Element names of the content list (FLUX ListH: "List", "ScrollBar"; its scroll shadows).</summary>
    internal static class UIDefine
    {
        public const string UI_CONTENT_LIST = "ContentList";
        public const string UI_SCROLL_BAR = "ScrollBar";
        public const string UI_SCROLL_SHADOW_LEFT = "ScrollShadowLeft";
        public const string UI_SCROLL_SHADOW_RIGHT = "ScrollShadowRight";
    }

    /// <summary>The remote keys by their key names.</summary>
    internal static class XFKeyDefine
    {
        public const string TVKeyUp = "Up";
        public const string TVKeyDown = "Down";
        public const string TVKeyLeft = "Left";
        public const string TVKeyRight = "Right";
        public const string TVKeyEnter = "Return";
        public const string TVKeyBack = "XF86Back";
        public const string TVKeyExit = "XF86Exit";
    }
}
