/*
 * Wraps an Action that Dispatch queues on LeanThreadPool. When the pool calls Run, the action
 * executes at most once; any exception is logged rather than thrown, the delegate is dropped, and
 * isDone is then set so callers can poll for completion.
 */
using UnityEngine;

namespace Cute
{
    public class ParallelJob
    {
        private System.Action _action;

        /// <summary>
        /// The constructor is private, so every job is created through Dispatch and is always
        /// queued.
        /// </summary>
        private ParallelJob(System.Action action) 
        {
            isDone = false;
            _action = action;
        }

        public bool isDone { get; private set; }

        public static ParallelJob Dispatch(System.Action action)
        {
            var job = new ParallelJob(action);
            LeanThreadPool.Instance.AddJob(job);

            return job;
        }

        internal void Run() 
        {
            if (!isDone)
            {
                if (_action != null)
                {
                    try
                    {
                        _action();
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                    // Clearing the delegate releases whatever state the action captured.
                    _action = null;
                }

                // isDone becomes true even when the action was null or threw.
                isDone = true;
            }
        }
    }
}
