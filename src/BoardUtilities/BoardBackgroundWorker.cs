/*
 * Runs a caller-supplied handler on a thread-pool thread and reports its outcome through events.
 * RunWorkerAsync queues Work, which wraps the argument in an args object and invokes DoWork. A
 * DoWork handler passes its output back by setting Result on that same args object. Work then
 * raises RunWorkerFailed if DoWork threw, or RunWorkerCompleted with that Result otherwise, all on
 * the pool thread.
 */
using System;
using System.Threading;

namespace BoardUtilities
{
    /// <summary>
    /// Runs DoWork on a pool thread with a typed argument, then raises RunWorkerCompleted,
    /// or RunWorkerFailed when DoWork throws.
    /// </summary>
    public class BoardBackgroundWorker<TArg, TResult>
    {
        public event EventHandler<BoardDoWorkEventArgs<TArg, TResult>> DoWork;
        public event EventHandler<BoardRunWorkerCompletedEventArgs<TResult>> RunWorkerCompleted;
        public event EventHandler<BoardRunWorkerFailedEventArgs> RunWorkerFailed;

        public void RunWorkerAsync(TArg argument)
        {
            ThreadPool.QueueUserWorkItem(state => Work(argument));
        }

        private void Work(TArg argument)
        {
            var doWorkArgs = new BoardDoWorkEventArgs<TArg, TResult>(argument);
            try
            {
                // The delegate is copied to a local so that a handler removed on another thread
                // between the null check and the call cannot make it null.
                var doWork = DoWork;
                if (doWork != null)
                    doWork(this, doWorkArgs);
            }
            catch (Exception ex)
            {
                var failed = RunWorkerFailed;
                if (failed != null)
                    failed(this, new BoardRunWorkerFailedEventArgs(ex));
                // Returning here keeps RunWorkerCompleted from also being raised after a failure.
                return;
            }

            // With no DoWork subscriber, Result is still default(TResult), such as null or 0.
            var completed = RunWorkerCompleted;
            if (completed != null)
                completed(this, new BoardRunWorkerCompletedEventArgs<TResult>(doWorkArgs.Result));
        }
    }

    public class BoardDoWorkEventArgs<TArg, TResult> : EventArgs
    {
        public BoardDoWorkEventArgs(TArg argument)
        {
            Argument = argument;
        }

        public TArg Argument { get; private set; }

        public TResult Result { get; set; }
    }

    public class BoardRunWorkerCompletedEventArgs<TResult> : EventArgs
    {
        public BoardRunWorkerCompletedEventArgs(TResult result)
        {
            Result = result;
        }

        public TResult Result { get; private set; }
    }

    public class BoardRunWorkerFailedEventArgs : EventArgs
    {
        public BoardRunWorkerFailedEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; private set; }
    }
}
