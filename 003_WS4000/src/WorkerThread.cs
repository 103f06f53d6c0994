/*
 * Base for background jobs that report progress to a form. A subclass supplies beginwork;
 * StartThread runs it on a named thread while holding a lock on Startup.config, so only one job at
 * a time works on the config. Each message to the form is an object array whose first element
 * names it ("statusmsg", "stepbar", "barmax", "error", "msgbox", "done"), posted with BeginInvoke
 * to processThreadMsg so the worker never waits on the UI thread. Other exceptions are wrapped and
 * sent to raiseException.
 */
using System.Threading;
using System.Windows.Forms;
using System;

namespace WS4000
{
    public abstract class WorkerThread
    {
        private Thread workThread;
        protected ThreadMarshalForm callingForm;
        public bool Alive
        {
            get { return workThread.IsAlive; }
        }

        /// <summary>
        /// The thread is created here but runs only after StartThread.
        /// </summary>
        public WorkerThread(string threadName, ref ThreadMarshalForm cFrm)
        {
            workThread = new Thread(start);
            workThread.Name = threadName;
            this.callingForm = cFrm;
        }

        /// <summary>
        /// The array is wrapped in an outer object array so BeginInvoke passes it as one argument
        /// instead of spreading its elements.
        /// </summary>
        protected void invokeMethod(ref object[] parms)
        {
            callingForm.BeginInvoke(new ThreadMarshalForm.processThreadMsgDel(callingForm.processThreadMsg), new Object[] { parms });
        }

        private void start()
        {
            // Sent before the lock is taken, so the form shows the wait while another job holds
            // the config.
            updateStatus("Obtaining lock on config..");
            try
            {
                lock (Startup.config)
                {
                    beginwork();
                    // Posted while the lock is still held, just before it is released.
                    var parms = new object[2] { "statusmsg", "Releasing lock on config.." };
                    invokeMethod(ref parms);
                }
            }
            catch (ThreadAbortException)
            {
                // this means we are closing- don't do anything
                return;
            }
            catch (Exception e)
            {
                // Wrapped so the form receives a single exception with the job's original error
                // inside.
                Exception te = new Exception("Thread exception", e);
                callingForm.BeginInvoke(new ThreadMarshalForm.raiseExceptionDel(callingForm.raiseException), te);
                Abort();
            }
            // Reached after normal completion, telling the form with "done" that the job finished.
            threadDone();
        }

        private void threadDone()
        {
            var parms = new object[] { "done" };
            invokeMethod(ref parms);
        }

        protected abstract void beginwork();

        /// <summary>
        /// A Thread can be started only once, so each instance runs its job at most once.
        /// </summary>
        public void StartThread()
        {
            workThread.Start();
        }

        public void Abort()
        {
            workThread.Abort();
        }

        public void updateStatus(string msg)
        {
            var parms = new object[2] { "statusmsg", msg };
            invokeMethod(ref parms);
        }

        /// <summary>
        /// The step count travels as a boxed int in the second element.
        /// </summary>
        public void stepBar(int stepBy)
        {
            var parms = new object[2] { "stepbar", stepBy };
            invokeMethod(ref parms);
        }

        /// <summary>
        /// Sets the progress bar's maximum, normally before stepBar calls begin.
        /// </summary>
        protected void setMax(int max)
        {
            var parms = new object[] { "barmax", max };
            invokeMethod(ref parms);
        }

        protected void showError(string errorMsg)
        {
            var parms = new object[] { "error", errorMsg };
            invokeMethod(ref parms);
        }

        /// <summary>
        /// The form reads message, caption, buttons and icon from elements 1 to 4 in that order.
        /// </summary>
        protected void showMsgBox(string msg, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            object[] parms = new object[] { "msgbox", msg, caption, buttons, icon };
            invokeMethod(ref parms);
        }
    }
}
