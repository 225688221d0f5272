namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// How widely a component package shares the instances of a class it registers, given as the
    /// agent's version (ComponentAgent): one instance for the application, or one for each task
    /// (layer) that asks. The core keeps the agents of a class by this number like any version.
    /// </summary>
    public enum SingletonMask
    {
        SingletonTask = 1,
        SingletonApplication = 2,
    }
}
