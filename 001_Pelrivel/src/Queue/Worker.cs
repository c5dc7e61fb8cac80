using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

namespace Pelrivel.Queue
{
    /// <summary>
    /// A unit of work run by a Worker thread.
    /// </summary>
    public abstract class AbstractJob
    {
        public abstract void Execute();
    }

    /// <summary>
    /// Runs queued jobs on a fixed number of background threads. After Stop no new job is taken,
    /// but the jobs already queued still run.
    /// </summary>
    public class Worker<T> where T : AbstractJob
    {
        private readonly BlockingCollection<T> _jobs = new BlockingCollection<T>();
        private readonly Thread[] _threads;

        public Worker(int threads)
        {
            _threads = new Thread[Math.Max(threads, 0)];
            for (int i = 0; i < _threads.Length; i++)
            {
                _threads[i] = new Thread(Run) { IsBackground = true, Name = "[Worker] " + i };
                _threads[i].Start();
            }
        }

        private void Run()
        {
            foreach (T job in _jobs.GetConsumingEnumerable())
            {
                try
                {
                    job.Execute();
                }
                catch (Exception)
                {
                    // A failing job must not end the thread; the jobs log their own errors.
                }
            }
        }

        public void AddJob(T job)
        {
            try
            {
                _jobs.Add(job);
            }
            catch (InvalidOperationException)
            {
                // Stopped: no new jobs are taken.
            }
        }

        public void Stop()
        {
            _jobs.CompleteAdding();
        }

        public bool IsStoppedAndCompleted()
        {
            return _jobs.IsAddingCompleted && _threads.All(t => !t.IsAlive);
        }
    }
}
