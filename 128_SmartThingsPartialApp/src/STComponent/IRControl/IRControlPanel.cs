/*
 * Assembles a row of IRControlButton sets for one IR device from its IrDeviceParam and keeps a
 * cursor over them for focus navigation. CreateLayout makes the 120x44 container and, if
 * deviceParam is already set, fills it; UpdateIRParam later swaps the device and rebuilds the
 * sets. The cursor is serviceIndex plus topService and starts at the first set's top button.
 * UpdateService advances the cursor, and GetCurrentServiceText reads the caption under it. Every
 * button gets the focus parent and previously focused view passed to the constructor.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.GarvaVel;
using Tizen.TV.UIFW;

using SmartThingsPartialApp.Common;
using SmartThingsPartialApp.SmartThingsCore;
using SmartThingsPartialApp.SmartThingsCore.Event;
using SmartThingsAppResources.TextResources;

namespace SmartThingsPartialApp.STComponent.IRControl
{
    class IRControlPanel
    {
        View focusParentView;
        View prevFocusedView;
        Layout baseLayout = null;
        /// <summary>
        /// Holds the sets in on-screen order; serviceIndex points into it.
        /// </summary>
        List<IRControlButton> controlBtnList = new List<IRControlButton>();
        int serviceIndex = 0;
        /// <summary>
        /// True while the cursor is on a set's top button; only mode-2 sets ever make it false.
        /// </summary>
        bool topService = true;

        public bool IsRegistered { get; set; }
        public IrDeviceParam deviceParam { get; set; }

        public IRControlPanel(View focusedParent, View currentFocusedView)
        {
            focusParentView = focusedParent;
            prevFocusedView = currentFocusedView;
        }

        public void CreateLayout()
        {
            baseLayout = new Layout(LayoutTypes.BaseLayout) { Name = "IRControlPanel" };
            baseLayout.UnitSize = new UnitSize(120, 44);
            baseLayout.LayoutParam.ItemGap = 10;
            baseLayout.LayoutParam.Align = Aligns.CenterVertical;

            baseLayout.UpdateLayout();
            if (deviceParam != null)
                UpdatePanel();
        }

        void UpdatePanel()
        {
            Logger.Start("");

            //
            // Create control button sets accoridng to control state
            //
            if (deviceParam.ControlState == 1)
            {
                // Control state 1 gets a separate ON and OFF pair (mode 2).
                IRControlButton powerOnOff = new IRControlButton(focusParentView, prevFocusedView);
                powerOnOff.Prepare( IsRegistered, deviceParam.Codeset, IrCommand.ON, IrCommand.OFF, false);
                baseLayout.Add(powerOnOff.GetView());
                controlBtnList.Add(powerOnOff);
            }
            else if (deviceParam.ControlState != 8)
            {
                // Every state other than 1 and 8 gets a power set, and state 8 gets none. The
                // second command is CAJAN_START_STOP for robot vacuums and ETC for air
                // conditioners, both mode 2. Any other device gets ICE, which makes it a lone
                // power button in mode 0.
                IRControlButton powerBtn = new IRControlButton(focusParentView, prevFocusedView);
                IrCommand modeBtn = (deviceParam.DeviceType == IrDeviceTypeString.AirConditioner) ? IrCommand.ETC : IrCommand.ICE;
                powerBtn.Prepare(IsRegistered, deviceParam.Codeset, IrCommand.POWER, deviceParam.DeviceType == IrDeviceTypeString.RobotVacuumCleaner ? IrCommand.CAJAN_START_STOP: modeBtn, false);
                baseLayout.Add(powerBtn.GetView());
                controlBtnList.Add(powerBtn);
            }

            // Robot Cleaner has no temperature control.
            if (deviceParam.DeviceType == IrDeviceTypeString.AirConditioner)
            {
                // Air conditioners add a PLUS/MINUS dual set (mode 1).
                IRControlButton tempBtn = new IRControlButton(focusParentView, prevFocusedView);
                tempBtn.Prepare(IsRegistered, deviceParam.Codeset, IrCommand.PLUS, IrCommand.MINUS, true);
                baseLayout.Add(tempBtn.GetView());
                controlBtnList.Add(tempBtn);
            }


            // Speed set: none for robot vacuums, an UP/DOWN dual set for state 2, none for state
            // 4, and a lone FAN_UP button otherwise. For example, an air conditioner in state 2
            // ends with three sets: POWER/ETC, PLUS/MINUS and UP/DOWN.
            if (deviceParam.DeviceType == IrDeviceTypeString.RobotVacuumCleaner)
            {
                Logger.Info("Robot vacuum no need to show speed: " + deviceParam.DeviceType);
            }
            else if (deviceParam.ControlState == 2)
            {
                IRControlButton speedButton = new IRControlButton(focusParentView, prevFocusedView);
                speedButton.Prepare(IsRegistered, deviceParam.Codeset, IrCommand.UP, IrCommand.DOWN, true);
                baseLayout.Add(speedButton.GetView());
                controlBtnList.Add(speedButton);
            }
            else if (deviceParam.ControlState != 4)
            {
                IRControlButton speedButton = new IRControlButton(focusParentView, prevFocusedView);
                speedButton.Prepare(IsRegistered, deviceParam.Codeset, IrCommand.FAN_UP, IrCommand.ICE, false);
                baseLayout.Add(speedButton.GetView());
                controlBtnList.Add(speedButton);
            }

            baseLayout.UpdateLayout();
        }

        public string GetCurrentServiceText()
        {
            // Past the last set, as after UpdateService has returned false, the power caption is
            // returned.
            if (serviceIndex < controlBtnList.Count)
            {
                return controlBtnList[serviceIndex].GetService(topService);
            }
            return Resources.SID_POWER;
        }

        /// <summary>
        /// A mode-2 set takes two steps, top then bottom; every other set takes one, so a dual
        /// set's bottom button is never reached here. The set being left is made unfocusable. Trace
        /// for the three sets above: (0, top), (0, bottom), (1, top), (2, top), then index 3
        /// returns false. The list is indexed before any bounds check, so the cursor must be inside
        /// it when this is called.
        /// </summary>
        public bool UpdateService() {
            if (controlBtnList[serviceIndex].iType == 2)
            {
                if(topService)
                    topService = false;
                else
                {
                    topService = true;
                    controlBtnList[serviceIndex].MakeUnfocusable();
                    serviceIndex++;
                }
            }
            else
            {
                topService = true;
                controlBtnList[serviceIndex].MakeUnfocusable();
                serviceIndex++;
            }
            if (serviceIndex < controlBtnList.Count)
            {
                controlBtnList[serviceIndex].SetFocus(topService);
                return true;
            }
            return false;
        }

        public void UpdateIRParam(IrDeviceParam irItem, bool focusChange = true)
        {
            // The cursor is reset on every call, even when the device is unchanged.
            serviceIndex = 0;
            topService = true;
            // Compared with !=, so passing the same IrDeviceParam keeps the current buttons and
            // only their focusability may change.
            if (irItem != deviceParam)
            {
                deviceParam = irItem;
                // The old sets are removed from the layout before the list is cleared and rebuilt
                // for the new device.
                controlBtnList.ForEach(cntrlBtn =>
                {
                    baseLayout.Remove(cntrlBtn?.GetView());
                    cntrlBtn?.Dispose();
                });
                controlBtnList.Clear();
                UpdatePanel();
                // Focus moves to the first set only when focusChange is false. With true, the new
                // buttons keep the focusability that IsRegistered gave them.
                if(!focusChange)
                    SetFocus();
            }
            else
            {
                controlBtnList.ForEach(cntrlBtn =>
                {
                    if (focusChange)
                    {
                        cntrlBtn.MakeUnfocusable();
                    }
                });
            }
        }

        /// <summary>
        /// Focuses the first set's top or bottom button according to topService; does nothing on an
        /// empty list.
        /// </summary>
        public void SetFocus()
        {
            if (controlBtnList.Count > 0)
            {
                controlBtnList[0].SetFocus(topService);
            }
        }

        public Layout GetLayout() {
            return baseLayout;
        }
    }
}
