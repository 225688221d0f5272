/*
 * Puts a vertical scroll view, filling its parent, into the given root layout and uses its
 * animatable scroll layout as the background layout the base scroll view works with. When a child
 * is brought on screen, its scroll type is compared with the stored one. Only on a change is the
 * new type stored and ScrollTypeChanged raised with "bottom", "top" or "offset", before the base
 * class scrolls.
 */
using System;
using System.Runtime.ConstrainedExecution;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common.Extensions;
using Tizen.TV.Service.ViewPlugin.Page;
using static Tizen.TV.FLUX.Component.ScrollView;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class OffsetScrollView : BaseScrollView
    {
        internal event Action<string> ScrollTypeChanged;
        public OffsetScrollView(Layout rootLayout) : base(rootLayout)
        {
            scrollView = new ScrollView("C_ScrollViewV_02")
            {
                Name = "ScrollView",
            };
            scrollView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            scrollView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            scrollView.FastScrollEnabled = true;

            rootLayout.Add(scrollView);

            // Starts fully transparent; nothing in this class raises the opacity.
            scrollView.Opacity = 0.0f;

            if (scrollView.GetElement("AnimatableScrollLayout") is Layout bg)
            {
                this.bgLayout = bg;
            }
            else
            {
                // Without that element the error is logged and bgLayout is left as it was.
                FSLogger.Exception(new Exception("ScrollView's BGLayout is null"));
            }


        }

        public override void RequestChildOnScreen(Layout bg, bool withAnimation)
        {
            if (bg is ScrollItemLayout)
            {
                // Only ScrollItemLayout children report a type, and the event fires once per
                // change rather than once per request.
                if (CurrentState.CurrentScrollType != (bg as ScrollItemLayout).ScrollType)
                {
                    CurrentState.CurrentScrollType = (bg as ScrollItemLayout).ScrollType;
                    // Other scroll types are stored but raise no event.
                    switch ((bg as ScrollItemLayout).ScrollType)
                    {
                        case ScrollItemLayout.ScrollTypes.Bottom:
                            ScrollTypeChanged?.Invoke("bottom");
                            break;
                        case ScrollItemLayout.ScrollTypes.Top:
                            ScrollTypeChanged?.Invoke("top");
                            break;
                        case ScrollItemLayout.ScrollTypes.CenterAlignment:
                            ScrollTypeChanged?.Invoke("offset");
                            break;
                    }

                }

            }
            base.RequestChildOnScreen(bg, withAnimation);
        }
    }

}
