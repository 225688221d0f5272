/*
 * Contract for the store of multi-view layout styles. It loads them synchronously or
 * asynchronously, tracks the current layout, and finds layouts by index, name, rotation or
 * maximization type. Each GetNext method turns a LayoutChangeAction into the next layout. The
 * layout comes back through an out parameter, and a ChangeLayoutResult of Fail, SameLayout or
 * Success is returned.
 */
using MSView.Models.MVLayout;
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.MVLayout.Interface
{
    public interface IMVLayoutDataManager : IDisposable
    {
        MVLayoutStyleJson CurrentLayout { get; set; }

        void Initialize();

        void InitializeAsync();

        MVLayoutStyleJson GetMVLayoutStyle(int index);

        MVLayoutStyleJson GetMVLayoutStyle(string name);

        MVLayoutStyleJson GetMVDefaultMobileLayoutStyle(ScreenRotationType screenRotationType);

        MVLayoutStyleJson GetMVDefaultLayout();

        MVLayoutStyleJson GetMVFullScreenLayout();

        MVLayoutStyleJson GetMVScreenMaximizationTypeLayout(DeviceRotationType deviceRotationType, MaximizationType currentType);

        MaximizationType GetNextMaximizationType(MaximizationType currentType, ScreenInfo screenInfo);

        MVLayoutStyleJson GetLayoutByOrdered();

        List<LayoutChangeAction> GetActionList();

        ChangeLayoutResult GetNextLayout(string name, LayoutChangeAction action, out MVLayoutStyleJson layout);

        ChangeLayoutResult GetNextLayout(LayoutChangeAction action, out MVLayoutStyleJson layout);

        /// <summary>
        /// name defaults to null, so callers may leave it out.
        /// </summary>
        ChangeLayoutResult GetScreenSizeChangeNextLayout(LayoutChangeAction action, out MVLayoutStyleJson layout, string name = null);
        ChangeLayoutResult GetScreenSwitchNextLayout(LayoutChangeAction action, out MVLayoutStyleJson layout);
    }
}
