/*
 * Wraps the FLUX GridV grid so callers can size it with WidgetSize values, set its height resize
 * policy and hide its scroll bar. Each size setter converts a WidgetSize into the UnitSize the
 * base grid uses. The constructor attaches a key handler and a list handler, and Dispose detaches
 * both before the base grid is disposed. The key handler finds a wheel-detection method by
 * reflection at run time and returns true only for Left or Right keys that come from a wheel. The
 * list handler only logs.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Reflection;


namespace CSAccount.Common_Util.Widget
{
    public class SSOGridV : GridV
    {
        /// <summary>
        /// Stored as a plain value; nothing in this class reads it.
        /// </summary>
        public WidgetSize StartPoint { get; set; }
        /// <summary>
        /// Write-only: each assignment builds a new UnitSize from Width and Height and replaces the
        /// base grid's UnitSize.
        /// </summary>
        public WidgetSize WidgetSize
        {
            set
            {
                UnitSize = new UnitSize(value.Width, value.Height);
            }
        }
        public WidgetSize MinWidgetSize
        {
            set
            {
                MinimumUnitSize = new UnitSize(value.Width, value.Height);
            }
        }
        public WidgetSize MaxWidgetSize
        {
            set
            {
                MaximumUnitSize = new UnitSize(value.Width, value.Height);
            }
        }

        /// <summary>
        /// The prefix string defaults to "P_GridV_01" and goes unchanged to the GridV constructor.
        /// </summary>
        public SSOGridV(string pre = "P_GridV_01") : base(pre)
        {
            KeyEvent += GridV_KeyEvent;
            ListEvent += GridV_ListEvent;
        }

        public void SetHeightResizePolicy(SSOResizePolicy p)
        {
            // The cast works only while SSOResizePolicy values match ResizePolicyTypes values one
            // for one.
            LayoutParam.HeightResizePolicy = (ResizePolicyTypes)p;
        }

        public void HideScrollBar()
        {
            // If the "ScrollBar" element is missing or is not a Component, the as-cast gives null
            // and nothing is hidden.
            Tizen.TV.FLUX.Component.Component cp = GetElement("ScrollBar") as Tizen.TV.FLUX.Component.Component;
            if (cp != null)
            {
                cp.Hide();
            }    
        }

        public void AddGridGroup(int columnCount, int rowCount, int columnWidth, int rowHeight, int groupIndex = -1)
        {
        }
        public View GetFocusedItem(View view)
        {
            return view;
        }
        public void Dispose()
        {
            // Removes the same two handlers the constructor attached.
            KeyEvent -= GridV_KeyEvent;
            ListEvent -= GridV_ListEvent;
            base.Dispose();
        }



        /// <summary>
        /// Logs the event type and, when data holds at least two entries and the second is an
        /// SSOImageTileBottom, logs its MainText, or an empty string when that text is null.
        /// </summary>
        private void GridV_ListEvent(object source, ListBase.ListEventArgs e)
        {
            SSOLogger.Start($"{e.EventType} ");
            if (e.data != null)
            {
                if (e.data.Length > 1)
                {
                    SSOImageTileBottom item = e.data[1] as SSOImageTileBottom;

                    if (item != null)
                    {
                        SSOLogger.Info(item.MainText ?? "");
                    }
                }

            }
        }

        private bool GridV_KeyEvent(object source, View.KeyEventArgs e)
        {
            try
            {
                bool isWheelEvent = false;

                if (e?.Key != null)
                {
                    // The type is resolved by its assembly-qualified name. If the type or its
                    // IsWheelEvent method cannot be found, isWheelEvent stays false and the key is
                    // treated as an ordinary key.
                    Type ktype = Type.GetType("Tizen.TV.FLUX.Component.TVKeyExtension, Tizen.TV.FLUX.Component");
                    SSOLogger.Info($"{ktype}");

                    if (ktype != null)
                    {
                        MethodInfo method = ktype.GetMethod("IsWheelEvent");
                        SSOLogger.Info($"{method}");

                        if (method != null)
                        {
                            // The key is passed as the single argument, and the result is used
                            // only when it is a bool.
                            object returnValue = method.Invoke(e.Key, new object[] { e.Key });

                            if (returnValue is bool)
                            {
                                isWheelEvent = (bool)returnValue;
                            }
                        }
                    }

                    SSOLogger.Info($"{e.Key.KeyPressedName}, {isWheelEvent}");

                    // Only wheel-originated Left or Right keys return true; other wheel keys and
                    // all non-wheel keys fall through to false.
                    if (isWheelEvent)
                    {
                        if (e.Key.KeyPressedName == "Left" || e.Key.KeyPressedName == "Right")
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the reflection lookup, the invoke or the logging is logged,
                // and the handler then returns false.
                SSOLogger.Err($"{ex.Message} : {ex.StackTrace}");
            }
            return false;
        }

    }
}
