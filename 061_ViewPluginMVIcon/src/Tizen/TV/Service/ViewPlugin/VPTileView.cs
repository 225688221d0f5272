/*
 * Serves as a base tile plugin: each lifecycle override logs at error level and forwards to
 * ViewPluginBase, except Hide and Show, which only log. The constructor caches the ResourceManager
 * instance in a protected field. A set of protected static helpers forwards disposal of views,
 * text labels and animations to EraseUtil, so subclasses can call them unqualified.
 */
using System.IO;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPTileView : ViewPluginBase
    {
        public static readonly string CLASS_ID = "VPTileView";
        public static readonly string DOXYGEN = "Base";

        /// <summary>
        /// Fetched once in the constructor, so it is already set before Create or any other member
        /// runs.
        /// </summary>
        protected ResourceManager rmInstance = null;

        public VPTileView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Error("");
            rmInstance = ResourceManager.GetInstance();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Error("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPTileView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Error("Create: " + ClassID + " - " + InstanceID);
            base.Create(myView, entity);
        }

        public override void Destroy()
        {
            FSLogger.Error("Destroy " + ClassID + " - " + InstanceID);
            base.Destroy();
        }

        public override void Hide()
        {
            FSLogger.Error("Hide " + ClassID + " - " + InstanceID + " ");
        }

        public override void Show()
        {
            FSLogger.Error("Show " + ClassID + " - " + InstanceID);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Error("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Error("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// Unlike the other handlers, this one runs the base call before the log line.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
            FSLogger.Error("OnSelected " + ClassID + " - " + InstanceID + " ");
        }

        public override void Update(Entity entity)
        {
            FSLogger.Error("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);
        }

        /// <summary>
        /// Falls back to 0 x 0 when no view exists yet, for example before Create.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            return MyFluxView?.UnitSize ?? new UnitSize(0, 0);
        }

        /// <summary>
        /// C# overload resolution picks this non-generic version for an argument typed exactly as
        /// TextLabel; other View types use the generic helper below.
        /// </summary>
        protected static void DisposeAndErase(ref Tizen.NUI.BaseComponents.TextLabel label)
        {
            EraseUtil.DisposeAndErase(ref label);
        }

        protected static void DisposeAndErase<T>(ref T view) where T : Tizen.NUI.BaseComponents.View
        {
            EraseUtil.DisposeAndErase(ref view);
        }

        /// <summary>
        /// The two animation helpers mirror the view helpers: a generic one for NUI Animation
        /// subtypes and a separate overload for FrameAnimation.
        /// </summary>
        protected static void DisposeAndEraseAni<T>(ref T animation) where T : Tizen.NUI.Animation
        {
            EraseUtil.DisposeAndEraseAni<T>(ref animation);
        }

        protected static void DisposeAndEraseAni(ref Tizen.TV.NUI.FrameAnimation animation)
        {
            EraseUtil.DisposeAndEraseAni(ref animation);
        }
    }
}
