using Tizen.TV.Service.CoBA.BPI;

namespace WidgetHost
{
    /// <summary>
    /// The widget host's side of CoBA's presentation interface (the home UI's ImplNUI in 034), as
    /// far as the widgets ask it (BPIFactory.GetInstance()): the widgets registered over the home and
    /// the home's visibility; its timers, its app, its remote and the item calls that keep nothing are
    /// the view-plug-in host's (examples/ViewPluginHost/HostPresentation.cs, built here too).
    /// </summary>
    public class HostPresentation : ViewPluginHost.HostPresentation
    {
        private readonly System.Collections.Generic.List<ExternalWidget> widgets = new System.Collections.Generic.List<ExternalWidget>();

        /// <summary>A widget's view shown over the home: kept until it unregisters.</summary>
        public override void RegisterWidget(ExternalWidget widget)
        {
            if (widget != null && !widgets.Contains(widget))
            {
                widgets.Add(widget);
                StubHost.Host.Print("presentation", "widget " + widget.GetType().Name + " registered");
            }
        }

        public override void UnregisterWidget(ExternalWidget widget)
        {
            if (widget != null && widgets.Remove(widget))
            {
                StubHost.Host.Print("presentation", "widget " + widget.GetType().Name + " unregistered");
            }
        }

        /// <summary>Shows or hides the home (printed); hiding hides the registered widgets (their OnHide).</summary>
        public override void VisibleChange(bool visible, bool ani = true, DimType type = DimType.DEFAULT, bool keepVisible = false)
        {
            StubHost.Host.Print("presentation", (visible ? "show" : "hide") + " dim=" + type);
            foreach (var widget in widgets.ToArray())
            {
                if (visible)
                {
                    widget.OnShow();
                }
                else
                {
                    widget.OnHide();
                }
            }
        }
    }
}
