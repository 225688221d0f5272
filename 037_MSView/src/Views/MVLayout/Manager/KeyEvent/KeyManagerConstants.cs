/*
 * Holds the shared types of the key-event managers: the bundle of layout model, key event and
 * add-view visibility passed to a manager, and the enum that names which manager handles a key.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using MSView.Models.MVLayout;

namespace MSView.Views.MVLayout.Manager.KeyEvent
{
    public class KeyManagerConstants
    {
        public class KeyData
        {
            public MVLayoutStyleJson CurrentLayoutModel { get; private set; }
            public View.KeyEventArgs KeyEventArgs { get; private set; }
            public bool IsAddViewVisible { get; private set; }

            public KeyData(MVLayoutStyleJson layoutModel, View.KeyEventArgs eventArgs, bool isAddViewVisible)
            {
                this.CurrentLayoutModel = layoutModel;
                this.KeyEventArgs = eventArgs;
                this.IsAddViewVisible = isAddViewVisible;
            }
        }

        /// <summary>
        /// None is 0 and has no entry in the factory's manager map.
        /// </summary>
        public enum KeyManagerType
        {
            None = 0,
            RemoteControl,
            Wheel,
        }
    }
}
