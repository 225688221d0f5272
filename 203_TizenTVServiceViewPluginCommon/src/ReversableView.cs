using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// A view that the plug-ins mirror when the UI direction changes (right-to-left languages):
    /// it holds the view and, with EnableAutoReverse, is mirrored with the UI.
    /// </summary>
    public class ReversableView<V> where V : View
    {
        public ReversableView(V view)
        {
            Value = view;
        }

        public V Value { get; private set; }

        public bool EnableAutoReverse { get; set; }

        /// <summary>Takes the view off the screen and disposes of it.</summary>
        public void Dispose()
        {
            V view = Value;
            EraseUtil.DisposeAndErase(ref view);
            Value = null;
        }
    }
}
