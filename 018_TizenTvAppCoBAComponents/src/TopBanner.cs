/*
 * Defines a component registered under CLASS_ID. It holds a single TopBannerElement as its current
 * element and a ComponentControl built over a TopBannerList cache.
 */
using System.ComponentModel;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Component = Tizen.TV.Service.CoBA.Core.Component;

namespace Tizen.Tv.App.CoBA.Components
{
    public class TopBanner : Component
    {
        public static readonly string CLASS_ID = "d/pconscreentopbanner" ;

        public TopBanner(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Info("[yyj] topbanner created");
            SetID(instanceId);
            Elements = new Element[] {new TopBannerElement(this)};
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new TopBannerList(this));
        }

        ~TopBanner()
        {
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// Static factory that returns a new TopBanner for the given parent and instance ID.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new TopBanner(parent, instanceId);
        }
    }
}
