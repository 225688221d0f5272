/*
 * Reference-counts CPU boosting for the process across all Booster instances, with every count
 * changed under one static lock. The first instance creates a shared BoosterST, the first Start
 * turns boosting on, and the Stop that brings the count back to zero clears it. For example, if
 * two callers Start (count 2) and one Stops (count 1), boosting continues until the second Stops
 * (count 0).
 */
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.System
{
    class Booster
    {
        static BoosterST st = null;

        static int refCnt = 0;

        static int refStCnt = 0;

        static readonly object autolock = new object();

        public Booster()
        {
            lock (autolock)
            {
                refCnt++;

                FSLogger.InfoC(">Ref:[%d1|%d2]", refCnt, refStCnt);

                if (refCnt == 1)
                {
                    st = new BoosterST();
                }
            }
        }

        ~Booster()
        {
            lock (autolock)
            {
                refCnt--;

                FSLogger.InfoC("<Ref:[%d1|%d2]", refCnt, refStCnt);

                // The shared BoosterST is dropped only when no instance and no outstanding Start
                // remain.
                if (refCnt == 0 && refStCnt == 0)
                {
                    st = null;
                }
            }
        }

        public void Start([CallerMemberName] string caller = "")
        {
            lock (autolock)
            {
                refStCnt++;

                FSLogger.InfoC(">>Ref:[%d1|%d2] by %s1", refCnt, refStCnt, caller);

                if (refStCnt == 1)
                {
                    st.Start();
                }
            }
        }

        public void Stop([CallerMemberName] string caller = "")
        {
            lock (autolock)
            {
                refStCnt--;

                FSLogger.InfoC("<<Ref:[%d1|%d2] by %s1", refCnt, refStCnt, caller);

                if (refStCnt == 0)
                {
                    st.Stop();
                }
            }
        }
    }
}
