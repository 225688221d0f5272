/*
 * Provides a one-element settings entry that resets only album photos, dimmed while
 * PHOTO_RESET_ENABILITY reads 0. Run initializes photo-reset enability and watches that key, and
 * each change posts UpdateAll through the event manager; OnExit removes the watch. Selecting the
 * entry re-reads the key. When dimmed, it shows a toast and records KPI false. Otherwise it opens
 * a confirmation message box whose confirm and cancel actions reset photos or not and send the
 * matching KPI value.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.KPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    ///  SettingResetPhotos class.
    /// </summary>
    internal class SettingResetPhotos : Component
    {
        /// <summary>
        /// Class Name
        /// </summary>
        public static readonly string CLASS_ID = "d/art.category.setting.layer.resetphotos";
        /// <summary>
        /// Holds the most recent result, but the getter recomputes it from vconf on every read.
        /// </summary>
        private bool isDim;

        internal bool IsDim {
            get {
                Vconf.GetInt(CommonVconfKeys.PHOTO_RESET_ENABILITY, out int value);
                // Only exactly 0 dims the entry, so any other value, negative ones included,
                // enables it; SettingReset instead requires a value above 0.
                isDim = ((value==0)?true:false);
                FSLogger.DebugC($"SettingResetPhotos isDim : {CommonUtil.Bool2String(isDim)}");
                return isDim;
            }
        }

        /// <summary>
        /// The constructor of SettingResetPhotos class.
        /// </summary>
        /// <param name="parent">The parent object</param>
        /// <param name="instanceId">The instance ID of this component</param>
        public SettingResetPhotos(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[]
            {
                new SettingResetPhotosElement(this),
            };
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Called when SettingResetPhotos entered.
        /// </summary>
        /// <param name="syncCount">event count</param>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            Singleton<PhotoResetControl>.GetInstance().InitEnabilityPhotoReset();
            Vconf.NotifyKeyChanged(CommonVconfKeys.PHOTO_RESET_ENABILITY, PhotoEnabilityChangedCB, IntPtr.Zero);
        }

        /// <summary>
        /// Called when SettingResetPhotos exited.
        /// </summary>
        public override void OnExit()
        {
            Vconf.IgnoreKeyChanged(CommonVconfKeys.PHOTO_RESET_ENABILITY, PhotoEnabilityChangedCB);
            base.OnExit();
        }

        /// <summary>
        /// Create SettingResetPhotos component instance.
        /// </summary>
        /// <param name="parent">The parent component.</param>
        /// <param name="instanceId">The instance ID of this component.</param>
        /// <returns>The component instance.</returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new SettingResetPhotos(parent, instanceId);
        }

        /// <summary>
        /// Called when a element of the component is selected.
        /// </summary>
        /// <param name="element">The selected element.</param>
        public override void OnSelected(Element element) {
            base.OnSelected(element);

            // The key is read fresh on each selection, not taken from the cached field.
            if (IsDim == true)
            {
                ToastPopupWidget.Instance.ShowCoustomToastpopup(ToastPopupWidget.EToastPopupID.UNABLE_RESET_PHOTOS, "");
                // A blocked attempt is recorded as KPI false even though no dialog was shown.
                LifestyleAmbientKPIManager.SendDeletePhotoKPIData(false);
                return;
            }

            // Only the confirm action resets photos and sends KPI true; cancel sends KPI false.
            MessageBoxWidget.MessageAttributes msg = MessageBoxGUIUtil.GetResetPhotoMessageAttributes(
                () =>
                {
                    FSLogger.DebugC("Reset button selected. Request reset all photos");
                    Singleton<PhotoResetControl>.GetInstance().ResetPhotoData();
                    LifestyleAmbientKPIManager.SendDeletePhotoKPIData(true);
                },
                () =>
                {
                    FSLogger.DebugC("Cancel button selected. Don't need to reset all photos");
                    LifestyleAmbientKPIManager.SendDeletePhotoKPIData(false);
                }
            );
            MessageBoxWidget.Instance.ShowMessageBox(msg);
        }

        private void PhotoEnabilityChangedCB(IntPtr node, IntPtr userData)
        {
            // Posts UpdateAll through the event manager instead of calling it inside the vconf
            // callback.
            FSEventManager.Send(o =>
            {
                UpdateAll();
            });
        }
    }

    internal class SettingResetPhotosElement : Element
    {
        public SettingResetPhotosElement(Entity parent) : base (parent) { }

        public override void Update()
        {
            SettingResetPhotos setting = Parent as SettingResetPhotos;
            // If Parent is not a SettingResetPhotos, isDim falls back to false and the entry
            // renders enabled.
            bool isDim = setting?.IsDim ?? false;
            UIJson = ResourceSettingResetPhotos.Data(isDim).ToString();
        }
    }
}
