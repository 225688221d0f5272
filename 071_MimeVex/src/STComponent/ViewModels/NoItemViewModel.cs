/*
 * Serves as the list group shown when a tab has nothing to display: a group view model that adds
 * one no-item card for the given card type in its constructor. IsExecutable and IsControllable
 * pass straight through to that card. Style goes to a private style selector whose change
 * notification reapplies its current style to this group, and disposing releases that selector.
 */
using MimeVex.STComponent.DynamicList.ViewModel;
using System;
using MimeVex.Style;
using static MimeVex.Style.AppStyle;
using MimeVex.STComponent.ViewModels.Generals;
using MimeVex.STComponent.ViewModels.Items;
using System.ComponentModel;

namespace MimeVex.STComponent.ViewModels
{
    internal class NoItemViewModel : DynamicListGroupViewModel, IDisposable
    {
        private bool disposedValue;

        /// <summary>
        /// Separate from any tab's selector, so this group's style is set on its own.
        /// </summary>
        private DynamicListGroupStyleSelector noItemStyle = new DynamicListGroupStyleSelector();

        private NoItemCardViewModel noItemCardViewModel;

        public NoItemViewModel(NoCardType type)
        {
            noItemCardViewModel = ViewModelConverter.Convert(type);
            List.Add(noItemCardViewModel);
            noItemStyle.PropertyChanged += OnStyleChanged;
        }

        protected virtual void Dispose(bool disposing)
        {
            if(!disposedValue)
            {
                if(disposing)
                {
                    noItemStyle.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool IsExecutable
        {
            get { return noItemCardViewModel.IsExecutable; }
            set { noItemCardViewModel.IsExecutable = value; }
        }

        public bool IsControllable
        {
            get { return noItemCardViewModel.IsControllable; }
            set { noItemCardViewModel.IsControllable = value; }
        }

        public DynamicListGroupStyle Style
        {
            get { return noItemStyle.Style; }
            set { noItemStyle.Style = value; }
        }

        private void OnStyleChanged(object sender, PropertyChangedEventArgs e)
        {
            this.ApplyStyle(noItemStyle.CurrentStyle);
        }

    }
}
