/*
 * Wraps DeleteListSelectPopupView as an IPopupViewControl for a pending MMOSaveData. Show creates
 * the list popup once on a root in the Popup window layer and gives it focus; Hide removes it,
 * unhooks it and destroys it. The list popup's close reason decides the result: SaveAndExit saves
 * the pending data and raises OnFinish, ExitOnly requests the app to exit, and Cancel only raises
 * OnFinish.
 */
using MSView.Common;
using MSView.Models;
using MSView.Controls.Layout;
using MSView.Models.Multiview;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using NUI = Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.StateChange;

namespace MSView.Views.PopupState
{
    class DeletePopupView : IPopupViewControl
    {
        public PopupType PopupType
        {
            get;
            set;
        } = PopupType.DeleteSaved;

        /// <summary>
        /// Created together with this object on the Popup layer. Destroy disposes it, so the object
        /// is not reused after that.
        /// </summary>
        public PopupRootLayout PopupRoot
        {
            get;
            set;
        } = new PopupRootLayout(Singleton<MSWindowLayer>.GetInstance().GetLayer(MSWindowLayer.MSLayerType.Popup));

        public event PopupFinishEvent OnFinish;

        DeleteListSelectPopupView deleteListPopupView;
        MMOSaveData newSaveData;

        /// <summary>
        /// The data is held and saved only if the user confirms a delete in the list popup.
        /// </summary>
        public DeletePopupView(MMOSaveData saveData)
        {
            newSaveData = saveData;
        }

        /// <summary>
        /// Disposes only the root. The list popup itself is released in Hide.
        /// </summary>
        public void Destroy()
        {
            PopupRoot.Dispose();
        }

        public void Hide()
        {
            PopupRoot.Remove(deleteListPopupView);
            PopupRoot.Hide();

            if (deleteListPopupView != null)
            {
                deleteListPopupView.OnPopupHide -= OnPopupHide;
                deleteListPopupView.Hide();
                deleteListPopupView.Destroy();
                deleteListPopupView = null;

            }
        }

        public void Show()
        {
            // Repeated Show calls reuse the existing popup and only move focus back to it.
            if (deleteListPopupView == null)
            {
                deleteListPopupView = new DeleteListSelectPopupView();
                deleteListPopupView.OnPopupHide += OnPopupHide;
                PopupRoot.Add(deleteListPopupView);
                PopupRoot.UpdateLayout();
                PopupRoot.Show();

            }
            NUI.FocusManager.Instance.SetCurrentFocusView(deleteListPopupView);
            // Index 1 is Exit only with auto-save and Cancel without; Delete (index 0) starts
            // disabled.
            deleteListPopupView.FocusedButtonIndex = 1;

        }

        void OnPopupHide(PopupHideEvent with, string name)
        {
            FSLogger.Error($"OnPopupHide {with} : {name}");
            switch (with)
            {
                case PopupHideEvent.SaveAndExit:
                    // SaveAndExit is raised only after the checked entries were deleted, so the
                    // pending data is saved after that deletion.
                    SaveDataManager();
                    break;
                case PopupHideEvent.ExitOnly:
                    Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.RETURN_KEY, false);
                    break;
                case PopupHideEvent.Cancel:
                    OnFinish?.Invoke(PopupType);
                    break;
                default:
                    break;
            }
        }

        void SaveDataManager()
        {
            Singleton<SaveControl>.GetInstance().SaveShortcutData(newSaveData);
            OnFinish?.Invoke(PopupType);
        }

        /// <summary>
        /// Closes the popup whenever the current app id equals CommonConfig.CSFSAppID. The counts
        /// and the previous app id are ignored.
        /// </summary>
        public void EdenVSUpdate(int preCount, int curCount, string preAppId, string curAppId)
        {
            if (curAppId == CommonConfig.CSFSAppID)
            {
                OnFinish?.Invoke(PopupType);
            }
        }
    }
}
