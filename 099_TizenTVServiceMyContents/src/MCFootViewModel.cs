/*
 * Holds the data shown in the footer info area and passes it to a view callback. It listens for
 * "SetFootviewModel", which stores a new MCFootModel, and for "FilterChange", which sets
 * ContentType. Every PropertyChanged raised by the ModelBase makes ChangeContent pass the current
 * footModel to the callback given to BindCmd, so BindCmd needs to run before any property changes.
 */
using System;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    class MCFootViewModel : ModelBase
    {
        public MCCommonDefine.ContentViewType ContentType { get; set; } = MCCommonDefine.ContentViewType.ALL;
        public delegate void UpdateInforAera(MCFootModel footModel);
        private MCFootModel footModel;
        private UpdateInforAera cb;
        //constructor
        public MCFootViewModel()
        {
            MCLogger.E("MCFootViewModel");
            EventMediator.On("SetFootviewModel", setValue);
            EventMediator.On("FilterChange", onContentTypeChange);
            PropertyChanged += ChangeContent;
        }

        void onContentTypeChange(Object o)
        {
            // The payload has to be a boxed int; it is unboxed and then cast to ContentViewType,
            // and a payload of any other type throws InvalidCastException.
            MCLogger.E("onContentTypeChange  type:" + ((int)o).ToString());
            MCCommonDefine.ContentViewType type = (MCCommonDefine.ContentViewType)(int)o;
            ContentType = type;
        }

        private void setValue(Object o)
        {
            MCLogger.E("setValue ");
            MCFootModel footModel = (MCFootModel)o;
            this.footModel = footModel;
            SetProperty(ref this.footModel, footModel);
        }

        public void UpdateValue(MCFootModel value)
        {
            // The model is replaced without raising PropertyChanged, so the callback sees the new
            // value only on the next change.
            this.footModel = value;
        }

        public void BindCmd(UpdateInforAera cb)
        {
            this.cb = cb;
        }

        public void ChangeContent(object sender, PropertyChangedEventArgs arg)
        {
            MCLogger.E("ChangeContent");
            // The callback is called without a null check, so it must be bound through BindCmd
            // before this handler runs.
            cb(footModel);
        }
    }
}
