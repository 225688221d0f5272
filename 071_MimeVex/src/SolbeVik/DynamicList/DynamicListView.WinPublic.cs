using Tizen.NUI;
using Tizen.TV.FLUX;
using MimeVex.SolbeVik.DynamicList.Card;
using MimeVex.SolbeVik.DynamicList.Common;
using MimeVex.SolbeVik.DynamicList.ViewModel;
using MimeVex.SolbeVik.DynamicList.Internal;

namespace MimeVex.SolbeVik.DynamicList
{
    public partial class DynamicListView
    {
        /// <summary>
        /// Strategy used by FindNearestCard; it may be replaced or set to null.
        /// </summary>
        public IDynamicListNearestCardAlgorithm FindCommand { 
            get { return findNearestCardAlgorithm; } set { findNearestCardAlgorithm = value; } 
        }
    }
}
