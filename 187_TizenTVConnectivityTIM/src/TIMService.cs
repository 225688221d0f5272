/*
 * Gives the public API: it checks privileges when built, then forwards every call and every event
 * subscription to one TIMServiceImpl. Scan, advertise and request calls use the handle that
 * CreateService stores, and that handle is IntPtr.Zero before CreateService runs and after
 * DestroyService. Native failures reach the caller as exceptions raised by TIMExceptionThrower.
 */
using System;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Connectivity.TIM
{
    public class TIMService
    {
        private TIMServiceImpl m_TIMServiceImpl = null;

        public TIMService()
        {
            // Runs before the impl is built, so a denied privilege throws MethodAccessException
            // and no TIMService is created.
            TIMPrivilege.IsAllowed();
            m_TIMServiceImpl = new TIMServiceImpl();
        }

        public void CreateService(string serivceName)
        {
            m_TIMServiceImpl.CreateService(serivceName);
        }

        public void DestroyService()
        {
            m_TIMServiceImpl.DestroyService();
        }

        public void StartScan()
        {
            m_TIMServiceImpl.StartScan();
        }

        public void StopScan()
        {
            m_TIMServiceImpl.StopScan();
        }

        public void RequestInitiating(string deviceAddress)
        {
            m_TIMServiceImpl.RequestInitiating(deviceAddress);
        }

        public void RequestInitiating(string deviceAddress, string extraData)
        {
            m_TIMServiceImpl.RequestInitiating(deviceAddress, extraData);
        }

        public void StartAdevertise(AdvInterval interval)
        {
            m_TIMServiceImpl.StartAdevertise(interval);
        }

        public void StopAdvertise()
        {
            m_TIMServiceImpl.StopAdvertise();
        }

        /// <summary>
        /// Subscriptions go straight to the impl's event, so handlers receive a null sender and
        /// read everything from the arguments.
        /// </summary>
        public event EventHandler<StateChangedEventArgs> StateChagnedEvent
        {
            add
            {
                m_TIMServiceImpl.StateChangedEventHandler += value;
            }
            remove
            {
                m_TIMServiceImpl.StateChangedEventHandler -= value;
            }
        }
        /// <summary>
        /// A handler added here runs once for each device whose JSON parses. A parse failure is
        /// only logged and never reaches the handler.
        /// </summary>
        public event EventHandler<DeviceFoundEventArgs> DeviceFoundEvent
        {

            add
            {
                m_TIMServiceImpl.DeviceFoundEventHandler += value;
            }
            remove
            {
                m_TIMServiceImpl.DeviceFoundEventHandler -= value;
            }
        }
        /// <summary>
        /// Fires once for each native result; the RequestInitiating call only reports whether the
        /// request was accepted.
        /// </summary>
        public event EventHandler<RequestIntiatingResultEventArgs> RequestInitiatingResultEvent
        {

            add
            {
                m_TIMServiceImpl.RequestIntiatingEventHandler += value ;
            }
            remove
            {
                m_TIMServiceImpl.RequestIntiatingEventHandler -= value;
            }
        }
    }
}
