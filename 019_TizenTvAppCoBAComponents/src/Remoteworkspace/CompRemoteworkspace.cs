/*
 * Exposes a remote workspace source entry that launches a separate screen app when selected, and
 * hides or shows its menu depending on an add-to-home setting, the board configuration and whether
 * another copy of the component already exists. Behaviour depends on placement: an "original" copy
 * sits under a source layer, a featured layer, or in sidebar mode with no parent, and only it
 * refreshes its menu on setting changes and app removals. Run registers a service command that
 * toggles the visibleMemu flag, and OnExit unregisters it. The AppListManager created in the
 * constructor drives IsDuplicated until OnExit clears it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Remoteworkspace
{
    /// <summary>
    /// Implements IHandleService through OnCommand and IChangeApp through the OnAddApp, OnRemoveApp
    /// and OnMoveApp callbacks.
    /// </summary>
    public class CompRemoteworkspace : Component, IHandleService, IChangeApp
    {
        public static readonly string CLASS_ID = "s/source.layer.remoteworkspace";

        private static readonly string SERVICE_CMD_MENU = "change_source_menu_visibility";
        private static readonly string SERVICE_CMD_MENU_ON = "On";
        private static readonly string SERVICE_CMD_MENU_OFF = "Off";
        private static readonly string SERVICE_CMD_DOXYGEN = "";

        public readonly string SOURCE_LAYER_CLASSID = "s/source.layer";
        private AppListManager alm = null;
        private object serviceCommand = null;
        /// <summary>
        /// Menu visibility passed to the element's UpdateMenu; set from GetVisibleState at
        /// construction and on setting changes, and overwritten by the On/Off service command.
        /// </summary>
        public bool visibleMemu = true;

        public readonly string FEATURED_LAYER_CLASSID = "s/source.featuredlayer";

        public CompRemoteworkspace(Component parent, string instanceId)
        : base(parent, CLASS_ID, instanceId)
        {
            // Only one element is created, so CurrentElement is always Elements[0].
            Elements = new BPI.Element[1] {
                new CompRemoteworkspaceElement(this, IsOriginalComponent()),
            };

            if (Elements != null) CurrentElement = Elements[0];

            // Must exist before the callback below and the later IsDuplicated calls, since
            // IsDuplicated returns false while alm is null.
            alm = new AppListManager(this);

            // Non-original copies ignore this setting change, so only the original refreshes its
            // menu and item.
            ResourceRemoteworkspace.SetAddToHomeVconfCallback((node, ud) =>
            {
                if (IsOriginalComponent())
                {
                    visibleMemu = GetVisibleState();

                    CompRemoteworkspaceElement e = CurrentElement as CompRemoteworkspaceElement;
                    if (e != null)
                    {
                        e.UpdateMenu(visibleMemu, IsDuplicated());
                        UpdateItem();
                    }
                }
            }, IntPtr.Zero);


            if(IsDuplicated() && !IsOriginalComponent())
            {
                FSLogger.Debug("Duplicated Remote Workspace component");
            }

            visibleMemu = GetVisibleState();

            if(IsOriginalComponent())
            {
                CompRemoteworkspaceElement e = CurrentElement as CompRemoteworkspaceElement;
                if (e != null)
                {
                    e.UpdateMenu(visibleMemu, IsDuplicated());
                }
            }
        }

        ~CompRemoteworkspace()
        {
        }

        /// <summary>
        /// Returns true only when the add-to-home value is present, does not contain
        /// "remoteworkspace", and the board is not an HTV model without the search TV app. For
        /// example, a null value gives false, and a value without "remoteworkspace" on a non-HTV
        /// board gives true.
        /// </summary>
        private bool GetVisibleState()
        {
            string addToHomeVconf = null;
            ResourceRemoteworkspace.GetVconfAddToHome(out addToHomeVconf);

            bool isBoardConfigSearchTvUsed = system_info.GetBoolean(SystemInfoKeye.ProductIsSearchTvModelAppUsed);

            if (addToHomeVconf != null)
            {
                if (addToHomeVconf.Contains("remoteworkspace"))
                {
                    return false;
                }
                else if ((!isBoardConfigSearchTvUsed) && ResourceRemoteworkspace.IsHTV)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        public override void OnExit()
        {
            base.OnExit();

            FSLogger.Info();
            // Clearing alm makes IsDuplicated return false from now on.
            alm = null;

            // serviceCommand is only set once Run has executed, so an exit before Run skips
            // unregistering.
            if (serviceCommand != null)
                ServiceManager.GetInstance().UnregisterCommand(serviceCommand);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompRemoteworkspace(parent, instanceId);
        }

        /// <summary>
        /// Asks for focus with priority 10 when the launcher's current sub source is
        /// "remoteworkspace", and otherwise leaves the decision to the base class.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            SourceManager.GetInstance().GetCurrentSourceIDForLauncher(out var mainSource, out var subSource);

            if ((subSource != null) && subSource.Equals("remoteworkspace"))
            {
                priority = 10;
                return true;
            }

            return base.WantToFocus(ref priority);
        }

        /// <summary>
        /// Selection may stop at two gates before the launch: a Valsalin popup being shown, or a
        /// disclaimer warning when enforced login is set and an account is mandatory. Only when
        /// neither returns early is the KPI select sent and the source changed.
        /// </summary>
        public override void OnSelected(BPI.Element element)
        {
            FSLogger.Debug("OnSelected!!!");
            base.OnSelected(element);

            // Valsalin Popup
            if (Valsalin.ShowPopup())
            {
                return;
            }

            bool isEnforceLogin = false;
            ResourceRemoteworkspace.GetVconfEnforceLogin(out isEnforceLogin);


            if ((isEnforceLogin == true) && (ResourceRemoteworkspace.IsAccountMandatory))
            {
                FSLogger.Debug("Enforcelogin is true, return - qrs");
                // If the enforced-login check passes but Message.Show returns false, execution
                // continues to the KPI send and the launch.
                if (Message.Show(Message.Type.DisclaimerWarning, DB.PACKAGE_NAME))
                {
                    FSLogger.Debug("[wmt] DisclaimerWarning return");
                    return;
                }
            }

            KPIManager.SendSelect(this);

            DoSourceChange();
        }

        public override void OnFocused(BPI.Element element)
        {
            FSLogger.Debug("OnFocused!!!");
            base.OnFocused(element);
        }

        public override void OnUnfocused(BPI.Element element)
        {
            base.OnUnfocused(element);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            // The returned handle is kept so OnExit can unregister this command.
            serviceCommand = ServiceManager.GetInstance().RegisterCommand(SERVICE_CMD_MENU, SERVICE_CMD_DOXYGEN, this);
        }

        public override string ContentInfo()
        {
            // The original component reports a fixed "SOURCE" label; other copies report their
            // element title, or the localized workspace text when there is no element.
            if (IsOriginalComponent())
                return "SOURCE"; // This term is not change

            CompRemoteworkspaceElement e = CurrentElement as CompRemoteworkspaceElement;

            return e != null ? e.title : ResourceHelper.Text("COM_SID_WORKSPACE_CBDEC_WORKSPACE");
        }

        public override string ContentType()
        {
            return "source";
        }

        public override string AcceleratorSectionInfo()
        {
            return "Sources"; // This term is not change
        }

        public override string AcceleratorInfo()
        {
            CompRemoteworkspaceElement e = CurrentElement as CompRemoteworkspaceElement;
            return e != null ? e.title : ResourceHelper.Text("COM_SID_WORKSPACE_CBDEC_WORKSPACE");
        }

        public override string AcceleratorType()
        {
            return "source"; // For Sorting order
        }

        public override string VoiceName()
        {
            return ResourceHelper.Text("COM_SID_WORKSPACE_CBDEC_WORKSPACE");
        }

        /// <summary>
        /// Launches the screen app with a single key mapped to this package's name; no other
        /// parameters are passed.
        /// </summary>
        public void DoSourceChange()
        {
            Dictionary<string, string> usedPkgList = new Dictionary<string, string>();
            usedPkgList.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

            AppLauncher.LaunchApp("com.quavilor.tv.coba.pconscreen", usedPkgList, false);

            FSLogger.Debug("Launch RemoteWorkspace!!!");
        }

        public bool IsDuplicated()
        {
            // Short-circuits to false after OnExit has cleared alm.
            return (alm != null) && alm.CheckComponent(ID);
        }

        public virtual bool IsOriginalComponent()
        {
            // A component without a parent counts as original only in sidebar mode.
            if (Parent == null)
            {
                return IsSidebarMode;
            }
            else
            {
                return Parent.ClassID.Equals(SOURCE_LAYER_CLASSID) || Parent.ClassID.Equals(FEATURED_LAYER_CLASSID);
            }
        }

        /// <summary>
        /// Reads whether the SidebarMode file exists under the package root once per process and
        /// caches the answer in the static sidebarMode field; later calls return the cached value
        /// even if the file appears or disappears.
        /// </summary>
        public static bool IsSidebarMode
        {
            get
            {
                if (sidebarMode == null)
                {
                    string path = DB.PATH_ROOT + "shared/res/SidebarMode";
                    sidebarMode = File.Exists(path);
                    FSLogger.ErrorC($"SidebarMode : {(((bool)sidebarMode) == true ? "T" : "F")}");
                }

                return (bool)sidebarMode;
            }
        }

        public bool IsMovableState()
        {
            // Only a non-original copy whose status is WaitResume counts as movable.
            if (!IsOriginalComponent() && (GetStatus() == Status.WaitResume))
            {
                FSLogger.Info("MovableState : " + this.ID + " is waiting for user response on " + Parent?.ID + ".");
                return true;
            }

            return false;
        }

        public void DelegateAddToHome()
        {
            FSLogger.Debug("DelegateAddToHome() called!!!");

            // Any exception from the add-to-home manager is logged and ends the method before the
            // menu refresh below.
            try
            {
                // Switches the page and adds the component only when MakeAddInfo returns true; the
                // menu refresh after the try block runs either way.
                if (Singleton<AddToHomeManager>.GetInstance().MakeAddInfo(ID,
                    AddToHomeManager.AddType.Source, AddToHomeManager.AddToHomeFrom.RWWorkspace))
                {
                    Singleton<AddToHomeManager>.GetInstance().SwitchPageAndAddComponent(AddToHomeManager.AddType.Source);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(String.Format("[{0}] ==> Exception: {1}", ID, e));
                return;
            }

            CompRemoteworkspaceElement e2 = CurrentElement as CompRemoteworkspaceElement;
            if (e2 != null)
            {
                e2.UpdateMenu(visibleMemu, IsDuplicated());
                UpdateItem();
            }
        }
        /// <summary>
        /// Accepts only change_source_menu_visibility, matched case-insensitively with invariant
        /// culture. Keys are ignored and each value is compared with On or Off, so with values {a:
        /// "off", b: "ON"} the flag ends true. Unmatched values leave it unchanged, and only the
        /// flag changes: no menu refresh happens here.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            if( 0 != string.Compare( command, SERVICE_CMD_MENU, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.CompareOptions.IgnoreCase) )
            {
                FSLogger.Error("Invalid Command:[" + command +"]");
            }
            else
            {
                if( values == null || values.Count == 0 )
                {
                    FSLogger.Error("Wrong KVP!!!");
                }
                else
                {
                    foreach( KeyValuePair<string, string> kvp in values )
                    {
                        try
                        {
                            if( 0 == string.Compare(kvp.Value, SERVICE_CMD_MENU_OFF, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.CompareOptions.IgnoreCase) )
                            {
                                visibleMemu = false;
                                FSLogger.Debug($"OFF Menu Flag: {visibleMemu}");
                            }
                            else if ( 0 == string.Compare(kvp.Value, SERVICE_CMD_MENU_ON, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.CompareOptions.IgnoreCase) )
                            {
                                visibleMemu = true;
                                FSLogger.Debug($"ON Menu Flag: {visibleMemu}");
                            }
                        }
                        catch( Exception e )
                        {
                            FSLogger.Error("Exception: " + e.Message);
                        }
                    }
                }
            }
        }

        // IChangeApp
        public void OnAddApp(string id)
        {
        }
        public void OnRemoveApp(string id)
        {
            FSLogger.Error("CompRemoteworkspace OnRemoveApp");
            // The comparison is exact and case-sensitive, so only this class ID passes.
            if( id.Equals(CLASS_ID) == false )
            {
                FSLogger.Error("CompRemoteworkspace OnRemoveApp skip >> " + id + " != " + CLASS_ID );
            }
            else if( IsOriginalComponent() )
            {
                CompRemoteworkspaceElement e = CurrentElement as CompRemoteworkspaceElement;
                // UpdateItem runs only when UpdateMenu reports true.
                if( e != null && e.UpdateMenu(visibleMemu, IsDuplicated()) )
                {
                    FSLogger.Info("CompRemoteworkspace UpdateItem");
                    UpdateItem();
                }
            }
        }
        public void OnMoveApp(string id)
        {
        }

        /// <summary>
        /// Shared by all instances through IsSidebarMode; null means the SidebarMode file has not
        /// yet been checked.
        /// </summary>
        static bool? sidebarMode = null; // If null then SDB state is not checked.
    }
}
