using Tizen.TV.Service.CoBA.Common;
namespace MSView.Controls.ContextualMenu
{
    /// <summary>
    /// The Invalid members bracket the size steps, so a step below Small or above Large lands on a
    /// marker.
    /// </summary>
    public enum ScreenSizeAction
    {
        DownInvalid,
        ToSmall,
        ToMediumSmall,
        ToMedium,
        ToMediumLarge,
        ToLarge,
        UpInvalid,
        // Further values MSView's files use, each its own.
        ChangeOrder = 100,
        // The last size the size actions run to (the order map walks ToSmall..ToXSmall).
        ToXSmall = UpInvalid,
    }

    /// <summary>
    /// Actions that can be applied to picture-in-picture.
    /// </summary>
    public enum PIPAction
    {
        ToPIP,
        ChangePosition,
        Switch,
        Off,
        // Further values MSView's files use, each its own.
        Swap,
    }
}
