/*
 * Callback shapes for jobs: DelegateJob returns nothing, WorkerTask returns an object.
 */
using System;

namespace Tizen.TV.Service.CoBA.Common
{
    public delegate void DelegateJob(Object obj);
    public delegate Object WorkerTask(Object obj);
}
