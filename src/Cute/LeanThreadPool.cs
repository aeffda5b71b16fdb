using System;
using System.Collections.Generic;
using System.Threading;

namespace Cute
{
    /// <summary>
    /// A small pool of background threads that run ParallelJob actions in the order they were
    /// added. Created on first use; the threads wait on the queue and never block the main thread.
    /// </summary>
    public class LeanThreadPool
    {
        private static LeanThreadPool _instance;
        private static readonly object _instanceLock = new object();

        private readonly Queue<ParallelJob> _jobs = new Queue<ParallelJob>();
        private readonly Thread[] _threads;

        public static LeanThreadPool Instance
        {
            get
            {
                lock (_instanceLock)
                {
                    if (_instance == null)
                    {
                        _instance = new LeanThreadPool(Environment.ProcessorCount);
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// スレッド数
        /// </summary>
        public int threadMax
        {
            get { return _threads.Length; }
        }

        private LeanThreadPool(int threadCount)
        {
            _threads = new Thread[threadCount];
            for (int i = 0; i < threadCount; i++)
            {
                _threads[i] = new Thread(Work);
                _threads[i].IsBackground = true;
                _threads[i].Start();
            }
        }

        public void AddJob(ParallelJob job)
        {
            lock (_jobs)
            {
                _jobs.Enqueue(job);
                Monitor.Pulse(_jobs);
            }
        }

        private void Work()
        {
            while (true)
            {
                ParallelJob job;
                lock (_jobs)
                {
                    while (_jobs.Count == 0)
                    {
                        Monitor.Wait(_jobs);
                    }
                    job = _jobs.Dequeue();
                }
                job.Run();
            }
        }
    }
}
