using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Starts and ends the FLUX components of a program: Initialize puts the FLUX focus algorithm
    /// (<see cref="AutoFocusAlgorithm"/>) on the window's focus manager; CleanUp takes it off.
    /// </summary>
    public static partial class ComponentEntry
    {
        public static bool Initialized { get; private set; }

        public static void Initialize()
        {
            FocusManager.Instance.SetCustomAlgorithm(AutoFocusAlgorithm.Instance);
            Initialized = true;
        }

        public static void CleanUp()
        {
            if (Initialized)
            {
                FocusManager.Instance.SetCustomAlgorithm(null);
                Initialized = false;
            }
        }
    }
}
