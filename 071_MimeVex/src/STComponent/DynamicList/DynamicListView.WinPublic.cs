/*
 * Lets callers swap the algorithm FindNearestCard uses. Setting it to null makes FindNearestCard
 * return null.
 */
using MimeVex.STComponent.DynamicList.ViewModel;
using Tizen.NUI;
using Tizen.TV.FLUX;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.Common;
using MimeVex.STComponent.DynamicList.Internal;

namespace MimeVex.STComponent.DynamicList
{
    public partial class DynamicListView
    {
        public IDynamicListNearestCardAlgorithm FindCommand { 
            get { return findNearestCardAlgorithm; } set { findNearestCardAlgorithm = value; } 
        }
    }
}
