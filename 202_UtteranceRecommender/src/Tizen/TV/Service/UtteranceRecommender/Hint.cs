/*
 * Mutable value type carrying one hint's fields; copies are independent.
 */
using System;
using System.Collections;

namespace Tizen.TV.Service.UtteranceRecommender
{
    public struct Hint
    {
        public Int32 id;
        public String name;
        /// <summary>
        /// An untyped ArrayList, so nothing here fixes its element type.
        /// </summary>
        public ArrayList mwuc;
        public String triggerState;
        public String shortAnswerGoal;
        public Int32 latency;
        public Int32 duration;
    }
}
