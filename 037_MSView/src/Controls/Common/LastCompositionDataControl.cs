namespace MSView.Controls.Common
{
    /// <summary>
    /// Made when MSView starts, for the last composition (the layout and apps shown when Multi
    /// View last ended), which SaveControl.SaveLastComposition stores through the save data
    /// manager; it holds nothing of its own.
    /// </summary>
    internal class LastCompositionDataControl
    {
    }
}
