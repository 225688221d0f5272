using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// @class VPTileView
    /// @brief ViewPlugin for tile view.
    /// @see ViewPluginBase
    internal class VPTileView : ViewPluginBase
    {
        /// @brief Class name of this ViewPlugin.
        public static readonly string CLASS_ID = "VPTileView";
        /// @brief Doxygen tag. @see VPHome#Doxygen
        public static readonly string DOXYGEN = "Base";
        /// @brief Manager of resource.
        protected ResourceManager rmInstance;

        /// @brief A constructor to VPTileView.
        /// @param parent The parent of this ViewPlugin
        /// @param classId The class identifier of this ViewPlugin.
        /// @param instanceId The instance identifier of this ViewPlugin.
        public VPTileView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            // The resource manager is fetched once per instance and kept for subclasses to use.
            rmInstance = ResourceManager.GetInstance();
        }

        /// @brief As doxygen tag
        /// @remark This is for only development phase. The doxygen tag will be removed when you commit your code to the repository.
        /// @return doxygen tag
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        #region implement ViewPluginBase
        /// @brief allocate new ViewPlugin class.
        /// @param parent - parent ViewPlugin which will have this as a children.
        /// @param instacneId - identifier of this ViewPlugin instance
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            // This logs the instance id before the class id, in reverse order from the other
            // lifecycle logs.
            FSLogger.InfoC("[CBHome] Alloc %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, instanceId, CLASS_ID);

            return new VPTileView(parent, CLASS_ID, instanceId);
        }

        /// @brief function to create required UIs for this view plugin.
        public override void Create(global::Tizen.TV.FLUX.FluxView myView, global::Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            FSLogger.InfoC("[CBHome] Create %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);

            // This class creates no UI of its own; subclasses add their content after calling this
            // base Create.
            base.Create(myView, entity);
        }

        /// @brief function to terminate this ViewPlugin
        /// Implementation of this funcion must guarantee followings.
        ///  * stop all running animations
        ///  * clear all resources allocated
        ///  * detach all attached signal handler.
        public override void Destroy()
        {
            FSLogger.InfoC("[CBHome] Destroy %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);

            // There is nothing of its own to release here, so subclasses should free their views
            // and animations before calling this.
            base.Destroy();
        }

        /// @brief function to invoke when changing the state of ViewPlugin as 'invisible'
        public override void Hide()
        {
            // Hide and Show only log and leave visibility as it is; subclasses that need visual
            // changes must override them.
            FSLogger.InfoC("[CBHome] Hide %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);

        }

        /// @brief function to invoke when changing the state of ViewPlugin as 'visible'
        public override void Show()
        {
            FSLogger.InfoC("[CBHome] Show %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);

        }

        /// @brief function to invoke when changing the focused state.
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.InfoC("[CBHome] OnFocused %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);
            base.OnFocused(notifyEvent);
        }

        /// @brief function to invoke when changing the focused state.
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.InfoC("[CBHome] OnUnfocused %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);
            base.OnUnfocused(selected, notifyEvent);
        }

        /// @brief function to invoke when changing the focused state.
        public override void OnSelected()
        {
            // The base handler runs before the log line, unlike the focus handlers, which log
            // first.
            base.OnSelected();
            FSLogger.InfoC("[CBHome] OnSelected %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);
        }

        /// @brief function to refresh this ViewPlugin.
        public override void Update(Entity entity)
        {
            FSLogger.InfoC("[CBHome] Update %s1 - %s2", LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, LogMacros.DEC_VAL, ClassID, InstanceID);

            base.Update(entity);
        }

        /// @brief function to inform the size when this ViewPlugin is unfocused.
        public override UnitSize UnfocusedUnitSize()
        {
            // Before a view is attached, this reports a 0 by 0 size instead of failing on a null
            // view.
            return MyFluxView?.UnitSize ?? new UnitSize(0,0);
        }
        #endregion
        #region static functions
        /// @brief disposes and erase textlabel
        protected static void DisposeAndErase(ref TextLabel label)
        {
            // This overload for text labels passes the call on to the same helper as the generic
            // view overload.
            EraseUtil.DisposeAndErase<TextLabel>(ref label);
        }

        /// @brief disposes and erase view
        protected static void DisposeAndErase<T>(ref T view) where T : Tizen.NUI.BaseComponents.View
        {
            // The call goes through to the shared erase helper; the argument is passed by
            // reference so the helper can reset the caller's field.
            EraseUtil.DisposeAndErase<T>(ref view);
        }

        /// @brief disposes and erase view
        protected static void DisposeAndErase<T>(ref ReversableView<T> view) where T : Tizen.NUI.BaseComponents.View
        {
            // This overload takes the wrapped form of a view and hands it to the same helper.
            EraseUtil.DisposeAndErase<T>(ref view);
        }

        /// @brief disposes and erase animtion
        protected static void DisposeAndEraseAni<T>(ref T animation) where T : Tizen.NUI.Animation
        {
            // Animations go through a separate helper from views, which is why these methods carry
            // a distinct name.
            EraseUtil.DisposeAndEraseAni<T>(ref animation);
        }

        /// @brief disposes and erase animtion
        protected static void DisposeAndEraseAni(ref FrameAnimation animation)
        {
            // Frame animations have their own overload of the animation helper.
            EraseUtil.DisposeAndEraseAni(ref animation);
        }
        #endregion
    }

    /// @brief ViewPlugin reversable interface
    public interface IReversable
    {
        /// @brief For update string if exist
        void Update();
    }

}
