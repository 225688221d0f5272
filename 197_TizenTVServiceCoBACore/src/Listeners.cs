using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>Told when a web app's lock, USB state, set-up preview or icon changes.</summary>
    public interface IChangedWebAppListener
    {
        void OnChangedLockApp(string storeId, bool islocked);

        void OnChangedUSBApp(string storeId, bool isExist);

        void OnChangedSetupPreview(string storeId);

        void OnWASIconUpdated();
    }

    /// <summary>Told when the user's agreement to the disclaimer changes.</summary>
    public interface IDisclaimerChangedListener
    {
        void OnDisclaimerChanged(object arg);
    }

    /// <summary>Told when the launcher list changed.</summary>
    public interface ILauncherChanged
    {
        void OnLauncherListUpdated(LauncherListChangedEventArgs args);
    }

    /// <summary>Told when an item is added to, moved in or removed from the launcher.</summary>
    public interface IChangeApp
    {
        void OnAddApp(string id);

        void OnMoveApp(string id);

        void OnRemoveApp(string id);
    }

    /// <summary>Told how an app's installation goes.</summary>
    public interface IAppSync
    {
        void OnProgress(bool dim, int percent, string progress_image);

        void OnInstallcomplete();
    }

    /// <summary>Told when the preview content of id changed.</summary>
    public interface IContentStatusListener
    {
        void OnUpdate(string id);
    }

    /// <summary>Hears the components' events (ComponentObserver); true from OnCompPreCondition stops the event.</summary>
    public interface IComponentListener
    {
        bool OnCompPreCondition(CompEventType eventType, object obj);

        void OnCompPostCondition(CompEventType eventType, object obj);

        void OnCompNotify(CompNotifyType notifyType, object obj);
    }

    /// <summary>Adds a source to the home, or removes it (AddToHomeManager).</summary>
    public interface IAddToHome
    {
        void OnAddToHome(FSEventManager.Object context);

        void OnRemoveFromHome(FSEventManager.Object context);
    }

    /// <summary>Told when the launcher is reset, with the list of its ids.</summary>
    public interface IReset
    {
        void OnReset(List<string> list);
    }

    public interface IDownloadManagerListener
    {
        void OnDownloadComplete(bool success, DownloadManager.Url url);
    }

    /// <summary>The list of a launcher layer that AppListManager works on.</summary>
    public interface IAppListHandler
    {
        void SetAppListComponent(Component componentFirstScreen);

        Component GetAppListComponent(AppListManager.Type type);

        bool AddComponent(string id, bool move, object userdata = null);

        Component InsertComponent(string previous, string id, bool move, object userdata);

        void RemoveComponent(string id);

        string MoveComponent(int from, int to);

        void RenameComponent(string oldname, string newname);

        bool CheckComponent(string id);

        List<string> Components();

        int VisibleChildCount(AppListManager.Type type);

        void NotifyComponent();

        void LauncherReset();
    }

    /// <summary>A set-up preview of a component package (loaded by SetupPreviewHandler).</summary>
    public interface ISetupPreview
    {
        bool NeedToShowSetupPreview();

        void UIData(out Dictionary<string, string> uiData);

        void ActionData(out string actionType, out string application, out Dictionary<string, string> payload);

        void SetRefreshCallback(Action callback);
    }
}
