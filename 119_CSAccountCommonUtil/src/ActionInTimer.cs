using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
namespace CSAccount.Common_Util { 
    /// <summary>action in timer </summary> 
    public delegate void ActionInTimer(SSOTimer timer);
}
