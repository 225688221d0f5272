namespace Tizen.TV.Service.ViewPlugin.Page
{
    // The list layers of other kinds that the layer views test for (their own looks are not in
    // this DLL's files): a row of the partial UI, of a setting page, and a row that keeps its own
    // background colour. Each is a common list layer.

    internal class PartialUINListLayerView : CommonNListLayerView
    {
        public PartialUINListLayerView(MultiLayerViewModel vm, Description description = null) : base(vm, description)
        {
        }
    }

    internal class SettingNListLayerView : CommonNListLayerView
    {
        public SettingNListLayerView(MultiLayerViewModel vm, Description description = null) : base(vm, description)
        {
        }
    }

    internal class DynamicNListLayerView : CommonNListLayerView
    {
        public DynamicNListLayerView(MultiLayerViewModel vm, Description description = null) : base(vm, description)
        {
        }
    }
}
