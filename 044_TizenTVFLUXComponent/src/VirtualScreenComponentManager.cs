using System;
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Moves and resizes virtual screen components together: AnimateTo adds a property change of a
    /// component ("UnitPosition", "UnitSize", "Position", "Size" ...) from a start to an end time,
    /// PlayAnimation runs all of them as one animation, ClearAnimation stops and forgets them. When
    /// the animation ends, each component gives the window manager its new geometry and
    /// <see cref="AnimationFinished"/> is raised.
    /// </summary>
    public partial class VirtualScreenComponentManager
    {
        public class FinishedEventArgs : EventArgs
        {
        }

        static VirtualScreenComponentManager instance;

        readonly List<VirtualScreenComponent> components = new List<VirtualScreenComponent>();
        FluxAnimation animation;

        public static VirtualScreenComponentManager Instance => instance ??= new VirtualScreenComponentManager();

        public event EventHandler<FinishedEventArgs> AnimationFinished;

        public void AnimateTo(VirtualScreenComponent component, string property, object destinationValue, int startTime, int endTime, AlphaFunction alphaFunction)
        {
            if (animation == null)
            {
                animation = new FluxAnimation(0);
                animation.Finished += OnFinished;
            }
            animation.AnimateTo(component, property, destinationValue, startTime, endTime, alphaFunction);
            animation.Duration = Math.Max(animation.Duration, endTime);
            if (!components.Contains(component))
            {
                components.Add(component);
            }
        }

        public void PlayAnimation()
        {
            animation?.Play();
        }

        public void ClearAnimation()
        {
            if (animation != null)
            {
                animation.Finished -= OnFinished;
                animation.Clear();
                animation.Dispose();
                animation = null;
            }
            components.Clear();
        }

        void OnFinished(object sender, EventArgs e)
        {
            foreach (var component in components.ToArray())
            {
                component.ReportGeometry();
            }
            AnimationFinished?.Invoke(this, new FinishedEventArgs());
        }
    }
}
