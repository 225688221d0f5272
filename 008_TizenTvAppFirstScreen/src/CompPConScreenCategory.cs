/*
 * Builds the "d/pconscreencategory" component and the cache that picks its child classes from
 * device features. GetItems always lists the top banner, service and web entries. It adds the
 * device entry only when the TV feature is not reported as true. It adds the video entry only when
 * TV support, ResourcePConScreen.videoMode and FFMPEG support all hold. The component links that
 * cache to its ComponentControl and exposes one element as current.
 */
using System.Collections.Generic;
using Tizen.Tv.App.CoBA.Text.PConScreen;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.FirstScreen
{
    public class CompPConScreenCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            // Entries are appended in a fixed order, and the returned array keeps that order.
            List<string> _items = new List<string>();

            _items.Add("d/pconscreentopbanner");

            // Comparing with != true also covers a TV feature that is not reported. On such a
            // device the list becomes banner, device, service, web.
            if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.TV) != true)
            {
                FSLogger.Info("GetItems : device");
                _items.Add("d/pconscreen@device");
            }

            _items.Add("d/pconscreen@service");
            _items.Add("d/pconscreen@web");
            
            // All three conditions must hold. On a TV with videoMode set and FFMPEG supported the
            // list is banner, service, web, video. On the same TV without FFMPEG it is banner,
            // service, web.
            if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.TV) == true 
                && ResourcePConScreen.videoMode
                && SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.SupportFFMPEG) == true )
            {
                FSLogger.Info("GetItems : video");
                _items.Add("d/pconscreen@video");
            }

            // ToArray copies the list into items. The method always returns true.
            items = _items.ToArray();
            return true;
        }
    }
    
    public class CompPConScreenCategory : Component
    {
        // Home Widget add component class 정보는 "d/home@preview" 와 같이 d/ 형식으로 사용한다
        public static readonly string CLASS_ID = "d/pconscreencategory";

        // Widget을 실제 생성하는 곳 에서 CompPConScreenCategory instance 생성
        public CompPConScreenCategory(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompPConScreenCache());

            // Element 정보 생성후 데이터 전달 객체로 사용
            Elements = new Element[] {
                new CompPConScreenCategoryElement(this)
            };
            // Elements was just built with one entry, so index 0 always exists.
            CurrentElement = Elements[0];
            
        }

        // WidgetLoader에서 Alloc함수 호출하여 CompPConScreenCategory instance 생성
        public static Component Alloc(Component parent, string instanceId)
        {
            Component inst = new CompPConScreenCategory(parent, instanceId);

            return inst;
        }

        // 자기 위젯의 element가 선택되어졌을때 OnSelected 이벤트 발생
        public override void OnSelected(Element element)
        {
            // Logs the component id, then leaves selection handling to the base class.
            FSLogger.Debug(ID + " Selected");
            base.OnSelected(element);
        }
    }
}
