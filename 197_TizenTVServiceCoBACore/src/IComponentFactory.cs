namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// The entry point of a component DLL: its Tizen.Tv.App.CoBA.Components.Factory adds each of
    /// its components to cvm (cvm.Add(CLASS_ID, new ComponentAgent(X.Alloc, version))); false when
    /// it has none to give.
    /// </summary>
    public interface IComponentFactory
    {
        bool GetComponents(ref ComponentVersionManager cvm);
    }
}
